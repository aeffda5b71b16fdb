// Stand-in for the anti-cheat library's ObscuredLong: holds a long in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable<long>, IComparable, IFormattable
    {
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }

        public static implicit operator long(ObscuredLong value) { return value.hiddenValue; }

        public bool Equals(ObscuredLong other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredLong other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(long other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredLong) return CompareTo((ObscuredLong)obj);
            if (obj is long) return CompareTo((long)obj);
            throw new ArgumentException("Argument must be ObscuredLong or long");
        }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }

        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
