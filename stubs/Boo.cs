// Replacements for the two runtime helpers of the scripting languages the game was converted
// from: Boo's string addition and UnityScript's array length.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>String plus any value, as string concatenation.</summary>
		public static string op_Addition(string lhs, object rhs) => lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture);
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array array) => array.Length;
	}
}
