// Stand-in for the anti-cheat library's ObscuredBool: holds a bool in the clear and converts both ways with it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        private bool hiddenValue;

        private ObscuredBool(bool value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }

        public static implicit operator bool(ObscuredBool value) { return value.hiddenValue; }

        public override bool Equals(object obj) { return obj is ObscuredBool && hiddenValue.Equals(((ObscuredBool)obj).hiddenValue); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }
    }
}
