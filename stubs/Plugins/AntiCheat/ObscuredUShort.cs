// Stand-in for the anti-cheat library's ObscuredUShort: holds a ushort in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUShort : IEquatable<ObscuredUShort>, IComparable<ObscuredUShort>, IComparable<ushort>, IComparable, IFormattable
    {
        private ushort hiddenValue;

        private ObscuredUShort(ushort value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredUShort(ushort value) { return new ObscuredUShort(value); }

        public static implicit operator ushort(ObscuredUShort value) { return value.hiddenValue; }

        public bool Equals(ObscuredUShort other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredUShort && Equals((ObscuredUShort)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredUShort other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(ushort other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredUShort) return CompareTo((ObscuredUShort)obj);
            if (obj is ushort) return CompareTo((ushort)obj);
            throw new ArgumentException("Argument must be ObscuredUShort or ushort");
        }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }

        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
