// Stand-in for the anti-cheat library's ObscuredByte: holds a byte in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte : IFormattable
    {
        private byte hiddenValue;

        private ObscuredByte(byte value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }

        public static implicit operator byte(ObscuredByte value) { return value.hiddenValue; }

        public override bool Equals(object obj) { return obj is ObscuredByte && hiddenValue.Equals(((ObscuredByte)obj).hiddenValue); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }

        // string.Format passes its format through here when it boxes the value.
        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
