// Stand-in for the anti-cheat library's ObscuredInt: holds an int in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IFormattable
    {
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.hiddenValue + 1); }

        public int CompareTo(ObscuredInt other) { return hiddenValue.CompareTo(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredInt && hiddenValue.Equals(((ObscuredInt)obj).hiddenValue); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }

        public string ToString(string format) { return hiddenValue.ToString(format); }

        // string.Format passes its format through here when it boxes the value.
        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
