using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Slide out to the right; see SlideBase.
		/// </summary>
		public class OutR : SlideBase
		{			
			
			public OutR()
			{
			}

			public override void OnLoad()
			{
                base.OnLoad();

                // Set after base.OnLoad so these values take effect over anything set there.
                _type = SlideType.Out;
                _direction = SlideDirection.Right;
            }

        } //class OutR
		
	} //end namespace command
	
}  //end namespace Story
