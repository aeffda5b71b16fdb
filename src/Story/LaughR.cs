using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class LaughR : EffectBase
		{			
			
			public LaughR()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class LaughR
		
	} //end namespace command
	
}  //end namespace Story
