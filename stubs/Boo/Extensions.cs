// Stand-in for UnityScript.Lang.Extensions: the `.length` property of compiled UnityScript arrays.
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) => a.Length;
	}
}
