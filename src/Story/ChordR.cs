using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Plays this command's effect on the listed slots; see EffectBase.
		/// </summary>
		public class ChordR : EffectBase
		{			
			
			public ChordR()
			{
			}

			public override void ExecCommand()
			{

				base.ExecCommand();
			}
			

		} //class ChordR
		
	} //end namespace command
	
}  //end namespace Story
