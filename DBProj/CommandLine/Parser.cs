namespace CommandLine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Text;

	/// <summary>
	/// Marks a public field of an arguments class as a command line switch,
	/// given as /name:value or -name:value (a bool switch as /name, /name+ or /name-).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ArgumentAttribute : Attribute
	{
		public ArgumentAttribute( ArgumentType type )
		{
			Type = type;
		}

		public ArgumentType Type { get; private set; }

		/// <summary>
		/// The short switch name; none when not given.
		/// </summary>
		public string ShortName { get; set; }

		/// <summary>
		/// The long switch name; the field's name when not given.
		/// </summary>
		public string LongName { get; set; }

		public string HelpText { get; set; }
	}

	/// <summary>
	/// Marks the one field that takes the argument given without a switch name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DefaultArgumentAttribute : ArgumentAttribute
	{
		public DefaultArgumentAttribute( ArgumentType type ) : base( type )
		{
		}
	}

	/// <summary>
	/// Parses command line arguments into the fields of an object that carry an ArgumentAttribute.
	/// </summary>
	public static class Parser
	{
		/// <summary>
		/// Sets the destination's fields from the arguments; stops at the first error, reported to the console.
		/// </summary>
		/// <returns>false when the arguments are not valid</returns>
		public static bool ParseArguments( string[] args, object destination )
		{
			ErrorReporter reporter = Console.WriteLine;
			var fields = Fields( destination.GetType() );
			var seen = new Dictionary<FieldInfo, ArrayList>();

			foreach ( string arg in args )
			{
				FieldInfo field;
				string value = arg;
				if ( arg.Length > 0 && ( arg[0] == '/' || arg[0] == '-' ) )
				{
					string name = arg.Substring( 1 );
					value = null;
					int colon = name.IndexOf( ':' );
					if ( colon >= 0 )
					{
						value = name.Substring( colon + 1 );
						name = name.Substring( 0, colon );
					}
					else if ( name.Length > 1 && ( name.EndsWith( "+" ) || name.EndsWith( "-" ) ) )
					{
						value = name.Substring( name.Length - 1 );
						name = name.Substring( 0, name.Length - 1 );
					}
					field = fields.FirstOrDefault( f => !( Attr( f ) is DefaultArgumentAttribute ) &&
						( string.Equals( name, LongName( f ), StringComparison.OrdinalIgnoreCase ) ||
						  string.Equals( name, Attr( f ).ShortName, StringComparison.OrdinalIgnoreCase ) ) );
					if ( field == null )
					{
						reporter( string.Format( "Error: unrecognized argument '{0}'", arg ) );
						return false;
					}
				}
				else
				{
					field = fields.FirstOrDefault( f => Attr( f ) is DefaultArgumentAttribute );
					if ( field == null )
					{
						reporter( string.Format( "Error: unrecognized argument '{0}'", arg ) );
						return false;
					}
				}

				object converted;
				Type elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
				if ( elementType == typeof( bool ) && ( value == null || value == "+" || value == "-" ) )
				{
					converted = value != "-";
				}
				else if ( elementType == typeof( string ) && value != null )
				{
					converted = value;
				}
				else
				{
					reporter( string.Format( "Error: invalid value for argument '{0}'", Name( field ) ) );
					return false;
				}

				ArrayList values;
				if ( !seen.TryGetValue( field, out values ) )
				{
					seen.Add( field, values = new ArrayList() );
				}
				else if ( ( Attr( field ).Type & ArgumentType.Multiple ) == 0 )
				{
					reporter( string.Format( "Error: duplicate argument '{0}'", Name( field ) ) );
					return false;
				}
				values.Add( converted );
			}

			foreach ( var field in fields )
			{
				ArrayList values;
				if ( seen.TryGetValue( field, out values ) )
				{
					// arrays take every value in order, other fields the last one
					field.SetValue( destination, field.FieldType.IsArray ?
						values.ToArray( field.FieldType.GetElementType() ) : values[values.Count - 1] );
				}
				else if ( ( Attr( field ).Type & ArgumentType.Required ) != 0 )
				{
					reporter( string.Format( "Error: missing required argument '{0}'", Name( field ) ) );
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The usage text: a synopsis showing the Required and Unique arguments, then one line
		/// per argument with its help text.
		/// </summary>
		public static string ArgumentsUsage( Type argumentType )
		{
			var fields = Fields( argumentType );
			var usage = new StringBuilder( "Usage: " + argumentType.Assembly.GetName().Name );
			foreach ( var field in fields.Where( f => ( Attr( f ).Type & ( ArgumentType.Required | ArgumentType.Unique ) ) != 0 ) )
			{
				usage.Append( " " + Syntax( field ) );
			}
			usage.AppendLine( " [options]" );

			var lines = fields.Select( f => new
			{
				Syntax = Syntax( f ) + ( Attr( f ).ShortName != null ? " (/" + Attr( f ).ShortName + ")" : "" ),
				Help = Attr( f ).HelpText + ( ( Attr( f ).Type & ArgumentType.Multiple ) != 0 && f.FieldType.IsArray ? " (may be repeated)" : "" )
			} ).ToList();
			int width = lines.Max( l => l.Syntax.Length ) + 2;
			foreach ( var line in lines )
			{
				usage.AppendLine( "  " + line.Syntax.PadRight( width ) + line.Help );
			}
			return usage.ToString();
		}

		static List<FieldInfo> Fields( Type type )
		{
			return type.GetFields( BindingFlags.Public | BindingFlags.Instance ).Where( f => Attr( f ) != null ).ToList();
		}

		static ArgumentAttribute Attr( FieldInfo field )
		{
			return (ArgumentAttribute)Attribute.GetCustomAttribute( field, typeof( ArgumentAttribute ) );
		}

		static string LongName( FieldInfo field )
		{
			return Attr( field ).LongName ?? field.Name;
		}

		static string Name( FieldInfo field )
		{
			return Attr( field ) is DefaultArgumentAttribute ? "<" + LongName( field ) + ">" : "/" + LongName( field );
		}

		static string Syntax( FieldInfo field )
		{
			if ( Attr( field ) is DefaultArgumentAttribute || field.FieldType == typeof( bool ) )
			{
				return Name( field );
			}
			return Name( field ) + ":<value>";
		}
	}
}
