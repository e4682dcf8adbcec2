/*
 * Loads an XML variables file and checks that it is version 1. It then does one of three things:
 * lists the file's properties, answers a single query through the exit code, or applies name=value
 * edits and deletions and writes the file back. Run drives the whole flow: Validate fills in the
 * output path first, then the file is deserialized, and only after that are properties copied into
 * a case-insensitive dictionary. Edits and Query work on that dictionary, which is turned back
 * into the property array before serializing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DBProj.Tools
{
    class SqlCmdVars
    {
        AppArgs args;
        SqlCommandVariables sqlCmdVars;
        Dictionary<string, string> sqlCmdProperties;

        /// <summary>
        /// One serializer is used both to read and to write, so the same type mapping applies in
        /// both directions.
        /// </summary>
        XmlSerializer sqlCommandVariablesSerializer = new XmlSerializer(typeof(SqlCommandVariables));

        public SqlCmdVars(AppArgs args)
        {
            this.args = args;
            // Names compare ignoring case, so "Db" and "DB" are one property. A file holding both
            // makes the copying loop in Run throw ArgumentException, which Main reports with exit
            // code 100.
            sqlCmdProperties = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        public void Run()
        {
            // Validate must run first: it rejects a missing input and defaults the output path to
            // the input path.
            Validate();

            try
            {
                using (FileStream fileStream = new FileStream(args.inputFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    sqlCmdVars = (SqlCommandVariables)sqlCommandVariablesSerializer.Deserialize(fileStream);
                }
            }
            catch (InvalidOperationException e)
            {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException;
                // rethrowing it this way makes Main exit with 101.
                throw new InvalidFileFormatException(args.inputFileName, e);
            }

            // A file that deserializes but whose Version is not 1 is rejected the same way.
            if (!IsSqlCmdVarsFile())
            {
                throw new InvalidFileFormatException(args.inputFileName);
            }

            if (args.list)
            {
                // Listing reads the deserialized array directly, before the dictionary is filled,
                // and writes nothing.
                List();
                return;
            }

            // populate current properties
            foreach (var property in sqlCmdVars.Properties)
            {
                sqlCmdProperties.Add(property.PropertyName, property.PropertyValue);
            }

            if (args.query != null)
            {
                // Exit code 1 means the name has a non-empty value and 2 means it does not; no
                // file is written.
                var isFound = Query();
                if (isFound)
                {
                    Environment.ExitCode = 1;
                }
                else
                {
                    Environment.ExitCode = 2;
                }
                return;
            }

            if (args.properties != null)
            {
                foreach (var property in args.properties)
                {
                    // split at the first '=' only, so a value may itself hold '='
                    var pv = property.Split(new char[] { '=' }, 2);
                    // For "Server=a=b" the name is "Server" and the value is "a=b"; a bare
                    // "Server" yields one part and is rejected.
                    if (pv.Length == 2)
                    {
                        string value;
                        sqlCmdProperties.TryGetValue(pv[0], out value);

                        // TryGetValue leaves value null when the name is absent.
                        if (value == null)
                        {
                            // property does not exist, new one; an empty value adds nothing
                            if (!string.IsNullOrEmpty(pv[1]))
                            {
                                sqlCmdProperties.Add(pv[0], pv[1]);
                            }
                        }
                        else if (string.IsNullOrEmpty(pv[1]))
                        {
                            // set empty value, delete property
                            sqlCmdProperties.Remove(pv[0]);
                        }
                        else if (string.Compare(value, pv[1]) != 0)
                        {
                            // update property value
                            sqlCmdProperties.Remove(pv[0]);
                            // Removing and then adding stores the key with the casing given on the
                            // command line.
                            sqlCmdProperties.Add(pv[0], pv[1]);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Error: invalid property definition", property);
                    }
                }
            }

            // Deletions run after the edits, so a name that is both set and deleted ends up
            // removed. Names that are not present are ignored.
            if (args.delete != null)
            {
                foreach (var property in args.delete)
                {
                    if (sqlCmdProperties.ContainsKey(property))
                    {
                        sqlCmdProperties.Remove(property);
                    }
                }
            }

            // update properties
            int i = 0;
            // The array is sized from the dictionary count so that every remaining entry gets a
            // slot.
            var newProperties = new SqlCommandVariablesProperty[sqlCmdProperties.Count];
            foreach (var pair in sqlCmdProperties)
            {
                newProperties[i] = new SqlCommandVariablesProperty();
                newProperties[i].PropertyName = pair.Key;
                newProperties[i].PropertyValue = pair.Value;
                i++;
            }
            sqlCmdVars.Properties = newProperties;

            // save file
            using (FileStream fileStream = new FileStream(args.outputFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter w = XmlWriter.Create(fileStream, settings))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // The empty prefix makes this the default namespace, so elements are written
                    // without a prefix.
                    ns.Add("", "urn:Microsoft.VisualStudio.Data.Schema.Project.SqlCmdVars");

                    sqlCommandVariablesSerializer.Serialize(w, sqlCmdVars, ns);
                }
            }
        }

        void Validate()
        {
            if (args == null)
            {
                throw new NullReferenceException("args");
            }

            if (string.IsNullOrEmpty(args.inputFileName))
            {
                throw new ArgumentException("Error: input file name is required", "InputFileName");
            }

            if (!File.Exists(args.inputFileName))
            {
                // Main has no specific handler for this exception, so it ends with exit code 99.
                throw new FileNotFoundException(args.inputFileName);
            }

            if (string.IsNullOrEmpty(args.outputFileName))
            {
                args.outputFileName = args.inputFileName;
            }
        }

        void List()
        {
            foreach (var property in sqlCmdVars.Properties)
            {
                Console.WriteLine("{0} = {1}", property.PropertyName, property.PropertyValue);
            }
        }

        bool Query()
        {
            string value;
            sqlCmdProperties.TryGetValue(args.query, out value);
            // An empty value is treated like a missing name.
            if (!string.IsNullOrEmpty(value))
            {
                Console.WriteLine("{0}", value);
                return true;
            }
            return false;
        }

        bool IsSqlCmdVarsFile()
        {
            if (sqlCmdVars != null && sqlCmdVars.Version == 1)
            {
                return true;
            }
            return false;
        }
    }
}
