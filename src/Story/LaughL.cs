using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class LaughL : EffectBase
		{			
			
			public LaughL()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class LaughL
		
	} //end namespace command
	
}  //end namespace Story
