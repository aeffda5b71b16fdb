using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class DropL : EffectBase
		{			
			
			public DropL()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class DropL
		
	} //end namespace command
	
}  //end namespace Story
