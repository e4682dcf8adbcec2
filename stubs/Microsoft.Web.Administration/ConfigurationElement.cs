// Stand-in for IIS's management API (IIS does not run here); only what Iis7Service calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// An object that reads and writes its values in one element of the loaded state.
    /// </summary>
    public abstract class ConfigurationElement
    {
        internal ConfigurationElement(XElement element)
        {
            this.Element = element;
        }

        internal XElement Element { get; private set; }

        internal string GetString(string name, string defaultValue)
        {
            return (string)this.Element.Attribute(name) ?? defaultValue;
        }

        internal T GetEnum<T>(string name, T defaultValue) where T : struct
        {
            string value = (string)this.Element.Attribute(name);
            return value == null ? defaultValue : (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// The public API checks attribute names against the IIS schema and throws on unknown ones;
        /// this stub writes any name.
        /// </summary>
        internal void Set(string name, object value)
        {
            this.Element.SetAttributeValue(name, value);
        }

        internal XElement Child(string name)
        {
            XElement child = this.Element.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                this.Element.Add(child);
            }
            return child;
        }
    }

    /// <summary>
    /// The child elements of one name under one element, keyed by one attribute (case-insensitive).
    /// </summary>
    public abstract class ConfigurationElementCollectionBase<T> : IEnumerable<T> where T : ConfigurationElement
    {
        private readonly XElement element;
        private readonly string childName;
        private readonly string keyName;
        private readonly Func<XElement, T> create;

        internal ConfigurationElementCollectionBase(XElement element, string childName, string keyName, Func<XElement, T> create)
        {
            this.element = element;
            this.childName = childName;
            this.keyName = keyName;
            this.create = create;
        }

        public int Count
        {
            get { return this.element.Elements(this.childName).Count(); }
        }

        public void Remove(T item)
        {
            item.Element.Remove();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.element.Elements(this.childName).Select(this.create).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal T Find(string key)
        {
            XElement child = this.element.Elements(this.childName)
                .FirstOrDefault(e => String.Equals((string)e.Attribute(this.keyName), key, StringComparison.OrdinalIgnoreCase));
            return child == null ? null : this.create(child);
        }

        internal T AddNew(string key, params object[] content)
        {
            if (this.Find(key) != null)
            {
                throw new InvalidOperationException(String.Format("Cannot add duplicate collection entry: {0}", key));
            }
            XElement child = new XElement(this.childName, new XAttribute(this.keyName, key), content);
            this.element.Add(child);
            return this.create(child);
        }
    }
}
