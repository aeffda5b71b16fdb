using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Slide out to the left; see SlideBase.
		/// </summary>
		public class OutL : SlideBase
		{			
			
			public OutL()
			{
			}

			public override void OnLoad()
			{
                base.OnLoad();

                // Set after base.OnLoad so these values take effect over anything set there.
                _type = SlideType.Out;
                _direction = SlideDirection.Left;
            }

        } //class OutL
		
	} //end namespace command
	
}  //end namespace Story
