// Stand-in for UnityScript.Lang.UnityBuiltins: UnityScript's global parseFloat.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// Like JavaScript parseFloat: skips leading white space, reads the longest numeric prefix, NaN when there is none.
		public static float parseFloat(string value)
		{
			if (value == null) return float.NaN;
			int i = 0, n = value.Length;
			while (i < n && char.IsWhiteSpace(value[i])) i++;
			int start = i;
			if (i < n && (value[i] == '+' || value[i] == '-')) i++;
			if (string.CompareOrdinal(value, i, "Infinity", 0, 8) == 0)
				return value[start] == '-' ? float.NegativeInfinity : float.PositiveInfinity;
			int digits = 0;
			while (i < n && char.IsAsciiDigit(value[i])) { i++; digits++; }
			if (i < n && value[i] == '.')
			{
				i++;
				while (i < n && char.IsAsciiDigit(value[i])) { i++; digits++; }
			}
			if (digits == 0) return float.NaN;
			int end = i;
			if (i < n && (value[i] == 'e' || value[i] == 'E'))
			{
				int j = i + 1;
				if (j < n && (value[j] == '+' || value[j] == '-')) j++;
				int expStart = j;
				while (j < n && char.IsAsciiDigit(value[j])) j++;
				if (j > expStart) end = j;
			}
			return float.Parse(value.AsSpan(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
