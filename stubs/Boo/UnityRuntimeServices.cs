// Stand-in for UnityScript.Lang.UnityRuntimeServices: the for-in enumeration helper of compiled UnityScript.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			switch (obj)
			{
				case null: return new object[0].GetEnumerator();
				case IEnumerator e: return e;
				case IEnumerable e: return e.GetEnumerator();
				default: return new[] { obj }.GetEnumerator();
			}
		}
	}
}
