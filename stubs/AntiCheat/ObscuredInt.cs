// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt (outside code not available here): it just holds the value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An int the game keeps "hidden" from memory editors. Here the value is held as it is.
	/// Only the implicit conversions, ++ and -- are defined: arithmetic and comparisons go through int,
	/// so that expressions like <c>x == 0</c> or <c>x + 1</c> stay unambiguous.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		private int _value;

		private ObscuredInt(int value)
		{
			_value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value._value;
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return new ObscuredInt(value._value + 1);
		}

		public bool Equals(ObscuredInt other)
		{
			return _value == other._value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ObscuredInt)
				return Equals((ObscuredInt)obj);
			if (obj is int)
				return _value == (int)obj;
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
