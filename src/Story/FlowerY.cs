using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class FlowerY : EffectBase
		{			
			
			public FlowerY()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class FlowerY
		
	} //end namespace command
	
}  //end namespace Story
