// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool (outside code not available here): it just holds the value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A bool kept "hidden" in the original; here the value is held as it is. <c>!</c>, <c>&amp;&amp;</c>,
	/// <c>==</c> and <c>if</c> work through the implicit conversion to bool.
	/// </summary>
	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private bool _value;

		private ObscuredBool(bool value)
		{
			_value = value;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value._value;
		}

		public bool Equals(ObscuredBool other)
		{
			return _value == other._value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ObscuredBool)
				return Equals((ObscuredBool)obj);
			if (obj is bool)
				return _value == (bool)obj;
			return false;
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value.ToString();
		}
	}
}
