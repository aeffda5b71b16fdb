/*
 * Flashes the screen white through the mask layer: a fade toward white, then a fade back, then
 * completion. _alpha and _time are passed unchanged to both stages, so each stage gets the same
 * 1.0 and 0.1 values.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class Flash : Base
		{
            private float _alpha = 1.0f;
            private float _time = 0.1f;

			public Flash()
			{

			}
			
				
			public override void ExecCommand()
			{
				
                StoryMask fadeLayer = Manager.Instance.GetFadeLayer();
				fadeLayer.ColorFadeOut(Color.white, OnCompleteFadein, _alpha,  _time );
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);
			}

			/// <summary>
			/// Second stage, started only by the first fade's callback. Its own callback is what
			/// completes the command.
			/// </summary>
			public void OnCompleteFadein()
			{
                StoryMask fadeLayer = Manager.Instance.GetFadeLayer();
                fadeLayer.ColorFadeIn(Color.white, base.OnCompleteCommand, _alpha, _time);
            }
			
			public override bool OnTouchDelegate()
			{
				return true;
			}
		} //endclass Flash
	}
} //end namespace Story
