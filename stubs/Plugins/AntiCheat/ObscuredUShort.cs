// Stand-in for the anti-cheat library's ObscuredUShort: holds an ushort in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUShort : IFormattable
    {
        private ushort hiddenValue;

        private ObscuredUShort(ushort value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredUShort(ushort value) { return new ObscuredUShort(value); }

        public static implicit operator ushort(ObscuredUShort value) { return value.hiddenValue; }

        public override bool Equals(object obj) { return obj is ObscuredUShort && hiddenValue.Equals(((ObscuredUShort)obj).hiddenValue); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }

        // string.Format passes its format through here when it boxes the value.
        public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
    }
}
