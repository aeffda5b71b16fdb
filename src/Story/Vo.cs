/*
 * Starts a story voice line and finishes the command at once, with isPlaying tracking playback
 * until OnPlayEnd is called.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class Vo : Base
		{
			private bool _isPlaying;

			public Vo()
			{
			}

			public bool isPlaying
			{
				get { return _isPlaying; }
			}


			public override void ExecCommand()
			{
				if(Manager.Instance.noVoice)
				{
					base.ExecCommand();
					return;
				}

				string cueSheetName =  string.Format("story_{0}", TempData.instance.storyTemp.storyID);

				// If the story's cue sheet is not available, nothing plays.
				if(!AudioManager.instance.IsAvailableCueSheet(cueSheetName))
				{
					base.ExecCommand();

					return;
				}

				// Drops the voice_ prefix, so "voice_12" plays cue 12, after stopping any story
				// audio already playing.
				int cueID = int.Parse(_args[0].Replace("voice_",string.Empty));
				AudioManager.instance.StopStory();
				string queName = Manager.Instance.VoiceQueName;
				AudioManager.instance.PlayStory(queName, cueID, OnPlayEnd);
				_isPlaying = true;

				Manager.Instance.isVoicePage = true;

                base.ExecCommand();
			}

			public void OnPlayEnd()
			{
				_isPlaying = false;
			}

		}
	}
}
