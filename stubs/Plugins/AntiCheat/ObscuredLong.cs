// Stand-in for the anti-cheat library's ObscuredLong: holds a long in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IFormattable
    {
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }

        public static implicit operator long(ObscuredLong value) { return value.hiddenValue; }

        public override bool Equals(object obj) { return obj is ObscuredLong && hiddenValue.Equals(((ObscuredLong)obj).hiddenValue); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }

        // string.Format passes its format through here when it boxes the value.
        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
