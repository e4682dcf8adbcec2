/*
 * Parses the command line into AppArgs, then either prints usage or runs the SqlCmdVars edit, and
 * turns failures into process exit codes. Usage is printed both when parsing fails and when help
 * is set. Argument errors give 100, bad file format gives 101, and any other exception gives 99.
 */
using System;
using CommandLine;

namespace DBProj.Tools
{
    class Program
    {
        static void Main(string[] args)
        {
            // Success starts at zero, but query mode in SqlCmdVars.Run replaces it with 1 or 2.
            Environment.ExitCode = 0;

            try
            {
                AppArgs appArgs = new AppArgs();
                if (Parser.ParseArguments(args, appArgs))
                {
                    SqlCmdVars sqlCmdVars = new SqlCmdVars(appArgs);

                    if (appArgs.help)
                    {
                        Console.Write(Parser.ArgumentsUsage(typeof(AppArgs)));
                    }
                    else
                    {
                        sqlCmdVars.Run();
                    }
                }
                else
                {
                    Console.Write(Parser.ArgumentsUsage(typeof(AppArgs)));
                }
            }
            catch (ArgumentException e)
            {
                // ParamName is printed rather than Message; for a bad name=value pair it holds the
                // whole offending text.
                Console.WriteLine("Error: invalid argument ({0})", e.ParamName);
                Environment.ExitCode = 100;
            }
            catch (InvalidFileFormatException e)
            {
                Console.WriteLine("Error: invalid file format ({0})", e.Message);
                Environment.ExitCode = 101;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: unhandled exception occorred\n{0}", e.Message);
                Environment.ExitCode = 99;
            }
        }
    }
}
