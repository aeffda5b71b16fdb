/*
 * A story effect command that only defers to EffectBase, playing its effect on the listed
 * character slots.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
        public class Concent : EffectBase
        {
            public Concent()
            {
            }

            public override void ExecCommand()
            {
                base.ExecCommand();
            }
        }

    } //end namespace Command
}  //end namespace Story
