// Stand-in for the anti-cheat library's ObscuredInt: holds a int in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
    {
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt((int)(input.hiddenValue + 1)); }

        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt((int)(input.hiddenValue - 1)); }

        public bool Equals(ObscuredInt other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredInt other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(int other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredInt) return CompareTo((ObscuredInt)obj);
            if (obj is int) return CompareTo((int)obj);
            throw new ArgumentException("Argument must be ObscuredInt or int");
        }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }

        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
