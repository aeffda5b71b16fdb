using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Slide in from the right; see SlideBase.
		/// </summary>
		public class InR : SlideBase
		{			
			
			public InR()
			{
			}


			public override void OnLoad()
			{
                base.OnLoad();

                // Set after base.OnLoad so these values take effect over anything set there.
                _type = SlideType.In;
                _direction = SlideDirection.Right;
            }

        } //class InR
		
	} //end namespace command
	
}  //end namespace Story
