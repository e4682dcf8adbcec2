/*
 * Declares DBProj's switches for Parser.ParseArguments, which matches each /name or -name to a
 * field by long or short name, ignoring case; an argument without a leading slash or dash fills
 * inputFileName.
 */
using CommandLine;

#pragma warning disable 0649 // fields set by the command line parser

namespace DBProj.Tools
{
    /// <summary>
    /// The command line of DBProj.
    /// </summary>
    class AppArgs
    {
        [DefaultArgument(ArgumentType.Unique, HelpText = "The .sqlcmdvars file to read")]
        public string inputFileName;

        /// <summary>
        /// A string switch needs its value after a colon, as /o:out.sqlcmdvars; a bare /o is
        /// rejected as an invalid value.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "o", HelpText = "The file to write; the input file when not given")]
        public string outputFileName;

        [Argument(ArgumentType.AtMostOnce, ShortName = "l", HelpText = "List the properties")]
        public bool list;

        [Argument(ArgumentType.AtMostOnce, ShortName = "q", HelpText = "Print the value of a property; exit code 1 when found, 2 when not")]
        public string query;

        /// <summary>
        /// Each /p:name=value adds one element, kept in command line order.
        /// </summary>
        [Argument(ArgumentType.Multiple, ShortName = "p", HelpText = "Set or add a property as name=value, or remove it as name=")]
        public string[] properties;

        [Argument(ArgumentType.Multiple, ShortName = "d", HelpText = "Delete a property by name")]
        public string[] delete;

        [Argument(ArgumentType.AtMostOnce, ShortName = "?", HelpText = "Show this help")]
        public bool help;
    }
}
