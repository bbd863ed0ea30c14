// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat (outside code not available here): it just holds the value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A float kept "hidden" in the original; here the value is held as it is. Arithmetic and
	/// comparisons go through the implicit conversion to float.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		private float _value;

		private ObscuredFloat(float value)
		{
			_value = value;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public bool Equals(ObscuredFloat other)
		{
			return _value.Equals(other._value);
		}

		public override bool Equals(object obj)
		{
			if (obj is ObscuredFloat)
				return Equals((ObscuredFloat)obj);
			if (obj is float)
				return _value.Equals((float)obj);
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
