// Stand-in for Boo.Lang.Runtime.RuntimeServices: the dynamic conversion, equality, truthiness and concatenation helpers compiled UnityScript calls.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null) return null;
			if (toType == null) throw new ArgumentNullException(nameof(toType));
			if (toType.IsInstanceOfType(value)) return value;
			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (target.IsInstanceOfType(value)) return value;
			if (target == typeof(string)) return value.ToString();
			if (IsNumeric(value) && target.IsEnum) return Enum.ToObject(target, value);
			if ((IsNumeric(value) || value is bool) && (IsNumericType(target) || target == typeof(bool)))
				return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			MethodInfo op = FindConversion(value.GetType(), target);
			if (op != null) return op.Invoke(null, new[] { value });
			throw new InvalidCastException($"Cannot coerce {value.GetType().FullName} to {toType.FullName}.");
		}

		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type owner in new[] { from, to })
				foreach (string name in new[] { "op_Implicit", "op_Explicit" })
					foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
					{
						if (m.Name != name || m.ReturnType != to) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
					}
			return null;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null && rhs == null) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumeric(lhs) && IsNumeric(rhs))
			{
				if (IsIntegral(lhs) && IsIntegral(rhs) || lhs is decimal || rhs is decimal)
					return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		public static bool ToBool(object value)
		{
			switch (value)
			{
				case null: return false;
				case bool b: return b;
				case string s: return s.Length > 0;
			}
			if (IsNumeric(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			return !value.Equals(null);
		}

		public static bool UnboxBoolean(object value)
		{
			if (value is bool b) return b;
			if (value == null) throw new InvalidCastException("Cannot unbox null to System.Boolean.");
			if (value is IConvertible) return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			throw new InvalidCastException($"Cannot unbox {value.GetType().FullName} to System.Boolean.");
		}

		public static string op_Addition(string lhs, object rhs) => lhs + (rhs == null ? string.Empty : rhs.ToString());

		static bool IsIntegral(object v) => v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong;

		static bool IsNumeric(object v) => IsIntegral(v) || v is float || v is double || v is decimal;

		static bool IsNumericType(Type t) => t == typeof(sbyte) || t == typeof(byte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint)
			|| t == typeof(long) || t == typeof(ulong) || t == typeof(float) || t == typeof(double) || t == typeof(decimal);
	}
}
