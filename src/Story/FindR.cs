using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class FindR : EffectBase
		{			
			
			public FindR()
			{
			}
			

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class FindR
		
	} //end namespace command
	
}  //end namespace Story
