/*
 * A story effect command that only defers to EffectBase, playing its effect on the listed
 * character slots.
 */
using UnityEngine;

namespace Story
{
    namespace Command
    {
        public class ChordL : EffectBase
        {

            public ChordL()
            {
            }

            public override void ExecCommand()
            {

                base.ExecCommand();
            }
        }
    }
}
