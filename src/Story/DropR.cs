using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class DropR : EffectBase
		{			
			
			public DropR()
			{
			}


			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class DropR
		
	} //end namespace command
	
}  //end namespace Story
