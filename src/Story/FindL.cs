using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class FindL : EffectBase
		{			
			
			public FindL()
			{
			}
			

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class FindL
		
	} //end namespace command
	
}  //end namespace Story
