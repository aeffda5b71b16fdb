// Stand-in for the anti-cheat library's ObscuredString: holds a string in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable<string>, IComparable
    {
        private readonly string hiddenValue;

        private ObscuredString(string value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value) { return value == null ? null : value.hiddenValue; }

        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && string.Equals(hiddenValue, other.hiddenValue); }

        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public int CompareTo(ObscuredString other) { return string.CompareOrdinal(hiddenValue, (string)other); }

        public int CompareTo(string other) { return string.CompareOrdinal(hiddenValue, other); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredString) return CompareTo((ObscuredString)obj);
            if (obj is string) return CompareTo((string)obj);
            throw new ArgumentException("Argument must be ObscuredString or string");
        }

        public override string ToString() { return hiddenValue; }
    }
}
