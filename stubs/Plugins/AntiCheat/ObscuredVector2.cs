// Stand-in for the anti-cheat library's ObscuredVector2: holds a Vector2 in the clear and converts both ways with it.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        private Vector2 hiddenValue;

        private ObscuredVector2(Vector2 value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }

        public static implicit operator Vector2(ObscuredVector2 value) { return value.hiddenValue; }

        public bool Equals(ObscuredVector2 other) { return hiddenValue.Equals(other.hiddenValue); }

        public override bool Equals(object obj) { return obj is ObscuredVector2 && Equals((ObscuredVector2)obj); }

        public override int GetHashCode() { return hiddenValue.GetHashCode(); }

        public override string ToString() { return hiddenValue.ToString(); }
    }
}
