// Stand-in for the anti-cheat library's ObscuredVector2: holds a Vector2 in the clear; the game only makes it from a Vector2.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector2
    {
        private Vector2 hiddenValue;

        private ObscuredVector2(Vector2 value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
    }
}
