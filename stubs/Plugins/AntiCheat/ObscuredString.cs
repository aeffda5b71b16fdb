// Stand-in for the anti-cheat library's ObscuredString: holds a string in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        private readonly string hiddenValue;

        private ObscuredString(string value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.hiddenValue; }

        // Two values are equal when their texts are (both null counts as equal).
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }

        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

        public override bool Equals(object obj) { return obj is ObscuredString && hiddenValue == ((ObscuredString)obj).hiddenValue; }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue; }
    }
}
