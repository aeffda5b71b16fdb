/*
 * Fades the story's mask layer toward a colour and completes the command when that fade reports
 * back. The colour arrives as "r:g:b", and two more numbers are passed straight to the mask.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class ColorFadein : Base
		{
			
			public ColorFadein()
			{

			}
			
				
			public override void ExecCommand()
			{
				// For example, "1:0.5:0" gives r=1, g=0.5, b=0. The alpha keeps the 0 that new
				// Color() starts with.
				string[] color = _args[0].Split(':');
				
				Color endColor;
				endColor = new Color();
				endColor.r = float.Parse(color[0]);
				endColor.g = float.Parse(color[1]);
				endColor.b = float.Parse(color[2]);

				StoryMask fadeLayer = Manager.Instance.GetFadeLayer();
				// base.OnCompleteCommand is handed over as the callback, so completion waits on
				// the mask layer rather than on this method.
				fadeLayer.ColorFadeOut(endColor, base.OnCompleteCommand, float.Parse(_args[1]), float.Parse(_args[2]) );
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);
			}

			
			public override bool OnTouchDelegate()
			{
				return true;
			}
		} //endclass ColorFadein
	}
} //end namespace Story
