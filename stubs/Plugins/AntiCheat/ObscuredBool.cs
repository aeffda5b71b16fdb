// Stand-in for the anti-cheat library's ObscuredBool: holds a bool in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable<bool>, IComparable
    {
        private bool hiddenValue;

        private ObscuredBool(bool value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }

        public static implicit operator bool(ObscuredBool value) { return value.hiddenValue; }

        public bool Equals(ObscuredBool other) { return hiddenValue == other.hiddenValue; }

        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredBool other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public int CompareTo(bool other) { return hiddenValue.CompareTo(other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredBool) return CompareTo((ObscuredBool)obj);
            if (obj is bool) return CompareTo((bool)obj);
            throw new ArgumentException("Argument must be ObscuredBool or bool");
        }

        public override string ToString() { return hiddenValue.ToString(); }
    }
}
