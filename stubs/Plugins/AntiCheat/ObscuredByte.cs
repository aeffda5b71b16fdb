// Stand-in for the anti-cheat library's ObscuredByte: holds a byte in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte : IEquatable<ObscuredByte>, IComparable<ObscuredByte>, IComparable<byte>, IComparable, IFormattable
    {
        private byte hiddenValue;

        private ObscuredByte(byte value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }

        public static implicit operator byte(ObscuredByte value) { return value.hiddenValue; }

        public bool Equals(ObscuredByte other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredByte && Equals((ObscuredByte)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredByte other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(byte other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredByte) return CompareTo((ObscuredByte)obj);
            if (obj is byte) return CompareTo((byte)obj);
            throw new ArgumentException("Argument must be ObscuredByte or byte");
        }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }

        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
