/*
 * Sets the 3D enable flag of unit card slots 0 to 4 in the live temp data from five arguments,
 * after the base command has run.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class ThreeDLiveInfo : Base
		{
			

			public ThreeDLiveInfo()
			{
			}
			
            public override void OnLoad()
            {
                base.OnLoad();
            }

            public override void ExecCommand()
            {
                base.ExecCommand();

                Stage.TempData.LiveTempData temp = Stage.TempData.instance.liveTemp;
                for (int i = 0; i < 5; i++)
                {
                    // Any text other than "0" enables the slot.
                    bool enable = (_args[i] != "0") ? true : false;
                    temp.SetUnitCardDataEnable3D(i, enable);
                }
            }
			
		}
	}
}
