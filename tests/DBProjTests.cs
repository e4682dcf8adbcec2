/*
 * Runs DBProj's entry point inside the test process, taking the command line split on spaces. It
 * captures what the tool writes to Console.Out and reads Environment.ExitCode afterwards. Each
 * test works on .sqlcmdvars files written by WriteVars into a fresh temporary folder. That folder
 * is the current directory for the test's lifetime, so plain file names resolve there. The tests
 * cover listing, querying, setting, adding, removing and deleting properties, the usage text, and
 * each error's message and exit code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DBProj.Tools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs DBProj.exe's entry point as its users do, on .sqlcmdvars files in a temporary folder
    /// (the current directory while a test runs, so that file names do not start with '/').
    /// </summary>
    [Collection("Console")]
    public class DBProjTests : IDisposable
    {
        /// <summary>
        /// XML namespace of every element in a .sqlcmdvars file; WriteVars and ReadVars both build
        /// names in it.
        /// </summary>
        const string Ns = "urn:Microsoft.VisualStudio.Data.Schema.Project.SqlCmdVars";
        /// <summary>
        /// Captured when the test object is created, before the constructor changes the current
        /// directory, so Dispose can go back to it.
        /// </summary>
        readonly string oldDirectory = Environment.CurrentDirectory;
        readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DBProjTests()
        {
            Directory.CreateDirectory(directory);
            // The current directory is process-wide, which is one reason this class is in the
            // "Console" collection.
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// Takes name/value pairs in turn; an odd count would index past the end. Returns the
        /// file's text so a test can later check the file is unchanged character for character.
        /// </summary>
        static string WriteVars(string fileName, params string[] namesAndValues)
        {
            var properties = new XElement(XName.Get("Properties", Ns));
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                properties.Add(new XElement(XName.Get("Property", Ns),
                    new XElement(XName.Get("PropertyName", Ns), namesAndValues[i]),
                    new XElement(XName.Get("PropertyValue", Ns), namesAndValues[i + 1])));
            }
            // Version 1.0 is what the tool accepts; v2.sqlcmdvars below, with 2.0, is rejected as
            // an invalid format.
            new XElement(XName.Get("SqlCommandVariables", Ns), new XElement(XName.Get("Version", Ns), "1.0"), properties).Save(fileName);
            return File.ReadAllText(fileName);
        }

        /// <summary>
        /// Also asserts the tool kept Version at 1.0 when it rewrote the file. ToDictionary throws
        /// on a repeated name, so a duplicated property fails the test.
        /// </summary>
        static Dictionary<string, string> ReadVars(string fileName)
        {
            var root = XDocument.Load(fileName).Root;
            Assert.Equal("1.0", (string)root.Element(XName.Get("Version", Ns)));
            return root.Descendants(XName.Get("Property", Ns)).ToDictionary(
                p => (string)p.Element(XName.Get("PropertyName", Ns)), p => (string)p.Element(XName.Get("PropertyValue", Ns)));
        }

        /// <summary>
        /// Splitting drops empty entries, so several spaces count as one and no argument can
        /// contain a space. Console.Out is restored in finally even when the entry point throws.
        /// The "\r" characters are removed so expected output can be written with "\n" alone.
        /// </summary>
        static (string Output, int ExitCode) Run(string commandLine)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                typeof(SqlCommandVariables).Assembly.EntryPoint.Invoke(null,
                    new object[] { commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) });
            }
            finally
            {
                Console.SetOut(console);
            }
            return (output.ToString().Replace("\r", ""), Environment.ExitCode);
        }

        [Fact]
        public void List_PrintsEveryProperty()
        {
            WriteVars("in.sqlcmdvars", "DatabaseName", "Core", "Path", @"C:\Data");

            // Properties are printed as "name = value" in file order.
            Assert.Equal(("DatabaseName = Core\nPath = C:\\Data\n", 0), Run("/list in.sqlcmdvars"));
        }

        [Theory]
        [InlineData("/q:path", "C:\\Data\n", 1)]
        [InlineData("/query:Missing", "", 2)]
        public void Query_PrintsTheValue_ExitCodeTellsWhetherFound(string query, string output, int exitCode)
        {
            WriteVars("in.sqlcmdvars", "DatabaseName", "Core", "Path", @"C:\Data");

            Assert.Equal((output, exitCode), Run("in.sqlcmdvars " + query));
        }

        [Theory]
        [InlineData("")]
        [InlineData("out.sqlcmdvars")]
        public void Properties_AreSetAddedAndRemoved_InPlaceOrInTheOutputFile(string outputFileName)
        {
            var input = WriteVars("in.sqlcmdvars", "DatabaseName", "Core", "Path", @"C:\Data");

            // /properties is the long form of /p. An empty value, as in DatabaseName=, removes
            // that property. Conn's value keeps its own '=' signs, so only the first '=' splits
            // name from value.
            var run = Run(@"in.sqlcmdvars /p:Path=D:\x /properties:New=1 /p:DatabaseName= /p:Conn=Server=.;Database=Core " + (outputFileName == "" ? "" : "/o:" + outputFileName));

            Assert.Equal(("", 0), run);
            Assert.Equal(new Dictionary<string, string> { { "Path", @"D:\x" }, { "New", "1" }, { "Conn", "Server=.;Database=Core" } },
                ReadVars(outputFileName == "" ? "in.sqlcmdvars" : outputFileName));
            if (outputFileName != "")
            {
                // With /o the result goes only to the output file and the input file stays as
                // written.
                Assert.Equal(input, File.ReadAllText("in.sqlcmdvars"));
            }
        }

        [Fact]
        public void Delete_RemovesTheNamedProperties()
        {
            WriteVars("in.sqlcmdvars", "DatabaseName", "Core", "Path", @"C:\Data", "User", "sa");

            // /d:path removes Path ignoring case, /delete is the long form, and deleting the
            // absent Missing is not an error.
            Assert.Equal(("", 0), Run("in.sqlcmdvars /d:path /delete:User /d:Missing"));
            Assert.Equal(new Dictionary<string, string> { { "DatabaseName", "Core" } }, ReadVars("in.sqlcmdvars"));
        }

        [Theory]
        [InlineData("/help", "")]
        [InlineData("in.sqlcmdvars /bogus", "Error: unrecognized argument '/bogus'\n")]
        [InlineData("in.sqlcmdvars /o", "Error: invalid value for argument '/outputFileName'\n")]
        [InlineData("in.sqlcmdvars /q:a -q:b", "Error: duplicate argument '/query'\n")]
        public void Usage_IsShownOnHelpAndAfterABadArgument(string commandLine, string error)
        {
            var input = WriteVars("in.sqlcmdvars", "DatabaseName", "Core");

            var run = Run(commandLine);

            Assert.StartsWith(error + "Usage: DBProj <inputFileName> [options]\n", run.Output);
            Assert.Contains("/properties:<value> (/p)", run.Output);
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(input, File.ReadAllText("in.sqlcmdvars"));
        }

        [Theory]
        [InlineData("in.sqlcmdvars /p:Path", "Error: invalid argument (Path)\n", 100)]
        [InlineData("/l", "Error: invalid argument (InputFileName)\n", 100)]
        [InlineData("other.xml", "Error: invalid file format (other.xml)\n", 101)]
        [InlineData("v2.sqlcmdvars", "Error: invalid file format (v2.sqlcmdvars)\n", 101)]
        [InlineData("missing.sqlcmdvars", "Error: unhandled exception occorred\nmissing.sqlcmdvars\n", 99)]
        public void Errors_AreReportedWithTheirExitCode(string commandLine, string output, int exitCode)
        {
            // All error files exist in every case, and in.sqlcmdvars must come out of each failure
            // unchanged.
            var input = WriteVars("in.sqlcmdvars", "Path", @"C:\Data");
            File.WriteAllText("other.xml", "<Other><Version>1.0</Version></Other>");
            File.WriteAllText("v2.sqlcmdvars", "<SqlCommandVariables xmlns=\"" + Ns + "\"><Version>2.0</Version></SqlCommandVariables>");

            Assert.Equal((output, exitCode), Run(commandLine));
            Assert.Equal(input, File.ReadAllText("in.sqlcmdvars"));
        }
    }
}
