using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class FlowerR : EffectBase
		{			
			
			public FlowerR()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class FlowerR
		
	} //end namespace command
	
}  //end namespace Story
