// Stand-in for Code Stage Anti-Cheat Toolkit's obscured numbers (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt, ObscuredFloat): the value is kept XOR-masked with a per-value random key.
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class ObscureKeys
	{
		/// <summary>A fresh non-zero key.</summary>
		internal static int NewKey()
		{
			int key;
			do { key = Random.Shared.Next(int.MinValue, int.MaxValue); } while (key == 0);
			return key;
		}
	}

	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
	{
		// The default value (both zero) stands for 0.
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredInt(int value)
		{
			currentCryptoKey = ObscureKeys.NewKey();
			hiddenValue = value ^ currentCryptoKey;
		}

		public int GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }

		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() - 1); }
		/// <summary>
		/// Only +, ++ and -- exist here, while Anti-Cheat Toolkit's ObscuredInt also defines -, *,
		/// / and %; in this stub those go through the implicit int conversion and give an int, not
		/// an ObscuredInt.
		/// </summary>
		public static ObscuredInt operator +(ObscuredInt a, ObscuredInt b) { return new ObscuredInt(a.GetDecrypted() + b.GetDecrypted()); }

		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
	{
		// The float's bits, masked; the default value (both zero) stands for 0f.
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredFloat(float value)
		{
			currentCryptoKey = ObscureKeys.NewKey();
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
		}

		public float GetDecrypted() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

		public static ObscuredFloat operator +(ObscuredFloat a, ObscuredFloat b) { return new ObscuredFloat(a.GetDecrypted() + b.GetDecrypted()); }
		public static ObscuredFloat operator -(ObscuredFloat a, ObscuredFloat b) { return new ObscuredFloat(a.GetDecrypted() - b.GetDecrypted()); }

		public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredFloat other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}
}
