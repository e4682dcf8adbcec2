using System;

namespace DBProj.Tools
{
    /// <summary>
    /// The file is not a SQLCMD variables file; the message is the file's name.
    /// </summary>
    class InvalidFileFormatException : Exception
    {
        public InvalidFileFormatException(string fileName)
            : base(fileName)
        {
        }

        public InvalidFileFormatException(string fileName, Exception inner)
            : base(fileName, inner)
        {
        }
    }
}
