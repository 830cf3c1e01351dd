// Stand-in for the Parse client SDK (the game's race-record backend): ParseException, the error of a failed call.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public ParseException(string message) : base(message)
		{
		}
	}
}
