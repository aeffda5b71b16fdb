using System;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The team edit screen's group switch: the main mark moves over the unit button that was
    // pressed, on the row of the group (nine main units or two favourite rooms) being edited.
    [Collection("Engine")]
    public class MemberTests
    {
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void EditSwitchPutsTheMainMarkOverTheButtonOfItsGroup()
        {
            Engine.Reset();
            GameObject mark = new GameObject("MainSprite");
            mark.transform.localPosition = new Vector3(5f, 7f, 0f);
            MemberEditSwitch editSwitch = new GameObject("EditSwitch").AddComponent<MemberEditSwitch>();
            SetField(editSwitch, "_mainSprite", mark);

            editSwitch.SetSwitchType(MemberEditSwitch.eEditSwitchType.SWITCH_TYPE_MAIN);
            editSwitch.SetMainSpritePosition(8);
            Assert.Equal(367f, mark.transform.localPosition.x);
            Assert.Equal(7f, mark.transform.localPosition.y);

            // The favourite group has two rooms, on its own positions.
            editSwitch.type = MemberEditSwitch.eEditSwitchType.SWITCH_TYPE_FAVORITE;
            editSwitch.SetMainSpritePosition(1);
            Assert.Equal(369f, mark.transform.localPosition.x);
            Assert.Throws<IndexOutOfRangeException>(() => editSwitch.SetMainSpritePosition(2));
        }
    }
}
