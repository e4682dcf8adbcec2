/*
 * Maps a .sqlcmdvars file for XmlSerializer: the root element and its items sit in the SqlCmdVars
 * namespace, and Properties is read from a wrapping element holding one Property element per name
 * and value pair.
 */
using System.Xml.Serialization;

namespace DBProj.Tools
{
    /// <summary>
    /// A SQLCMD variables file (.sqlcmdvars).
    /// </summary>
    [XmlType(Namespace = "urn:Microsoft.VisualStudio.Data.Schema.Project.SqlCmdVars")]
    [XmlRoot(Namespace = "urn:Microsoft.VisualStudio.Data.Schema.Project.SqlCmdVars", IsNullable = false)]
    public class SqlCommandVariables
    {
        public decimal Version;

        [XmlArrayItem("Property")]
        public SqlCommandVariablesProperty[] Properties;
    }

    [XmlType(Namespace = "urn:Microsoft.VisualStudio.Data.Schema.Project.SqlCmdVars")]
    public class SqlCommandVariablesProperty
    {
        public string PropertyName;

        public string PropertyValue;
    }
}
