namespace CommandLine
{
	using System;

	/// <summary>
	/// The type of the argument determines how or if they appear in usage messages and how they
	/// are parsed.
	/// </summary>
	[Flags]
	public enum ArgumentType
	{
		/// <summary>
		/// This indicates that the behaviour of an argument must be specified.
		/// </summary>
		Required = 1,
		/// <summary>
		/// If the argument is a Unique argument, it will appear in examples discoverable
		/// via the ArgumentUsage function.  There can be only one Unique argument.
		/// </summary>
		Unique = 2,
		/// <summary>
		/// This indicates that the argument may occur multiple times and that each value will
		/// be added (in order of occurence) to the field.
		/// </summary>
		Multiple = 4,
		/// <summary>
		/// This indicates that the argument may occur at most once and must be associated with the
		/// field.
		/// </summary>
		AtMostOnce = 0,
		/// <summary>
		/// This indicates that the argument may occur multiple times and that the last value is
		/// the one which should be associated with the field.
		/// </summary>
		LastOccurenceWins = Multiple,
		/// <summary>
		/// A combination of Multiple and Unique.
		/// <see cref="Unique"/>
		/// <see cref="Multiple"/>
		/// </summary>
		MultipleUnique = Multiple | Unique
	}

	/// <summary>
	/// This allows applications to receive a callback with error messages produced while
	/// parsing the arguments.
	/// </summary>
	public delegate void ErrorReporter( string message );
}
