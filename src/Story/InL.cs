using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Slide in from the left; see SlideBase.
		/// </summary>
		public class InL : SlideBase
		{			
			
			public InL()
			{
			}


			public override void OnLoad()
			{

				base.OnLoad();

                // Set after base.OnLoad so these values take effect over anything set there.
                _type = SlideType.In;
                _direction = SlideDirection.Left;
            }

        } //class InL
		
	} //end namespace command
	
}  //end namespace Story
