/*
 * Plays a sound effect, either by a numeric id looked up in SoundDefine or by an explicit cue
 * sheet and cue name, then finishes at once without waiting for playback.
 */
using UnityEngine;
using Stage;

namespace Story
{
    namespace Command
    {
        public class Se : Base
        {
            public Se()
            {
            }

            public override void ExecCommand()
            {
                string cueName, acbName; ;
                // One argument is an id into SoundDefine's table; any other count uses the first
                // two arguments as names.
                if(_args.Length == 1)
                {
                    SoundDefine.SoundData data = SoundDefine.GetSeData((SoundDefine.eSeId)int.Parse(_args[0]));
                    acbName = data._acbName;
                    cueName = string.Format("{0}", data._cueId);
                    AudioManager.instance.PlaySe(acbName, int.Parse(cueName), false);
                }
                else
                {
                    acbName = _args[0];
                    cueName = _args[1];

                    AudioManager.instance.PlaySeFromName(acbName, cueName, false);
                }
                base.ExecCommand();
            }
        }
    }
}
