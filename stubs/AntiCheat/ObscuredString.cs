// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString (outside code not available here): it just holds the text.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A string kept "hidden" in the original; here the text is held as it is. It is a class, so an
	/// unset field or array slot is null; both conversions keep null as null.
	/// Equality compares the text: <c>==</c>/<c>!=</c> are defined against string only, so that
	/// ObscuredString against ObscuredString, against string and against null all resolve to it.
	/// </summary>
	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		private readonly string _value;

		private ObscuredString(string value)
		{
			_value = value;
		}

		public static implicit operator ObscuredString(string value)
		{
			if (value == null)
				return null;
			return new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			if (ReferenceEquals(value, null))
				return null;
			return value._value;
		}

		public static bool operator ==(ObscuredString a, string b)
		{
			return string.Equals((string)a, b);
		}

		public static bool operator !=(ObscuredString a, string b)
		{
			return !string.Equals((string)a, b);
		}

		public bool Equals(ObscuredString other)
		{
			if (ReferenceEquals(other, null))
				return false;
			return string.Equals(_value, other._value);
		}

		public override bool Equals(object obj)
		{
			if (obj is ObscuredString)
				return Equals((ObscuredString)obj);
			if (obj is string)
				return string.Equals(_value, (string)obj);
			return false;
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value;
		}
	}
}
