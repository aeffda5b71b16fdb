// Stand-in for the anti-cheat library's ObscuredFloat: holds a float in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
    {
        private float hiddenValue;

        private ObscuredFloat(float value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }

        public static implicit operator float(ObscuredFloat value) { return value.hiddenValue; }

        public bool Equals(ObscuredFloat other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredFloat other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(float other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredFloat) return CompareTo((ObscuredFloat)obj);
            if (obj is float) return CompareTo((float)obj);
            throw new ArgumentException("Argument must be ObscuredFloat or float");
        }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }

        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
