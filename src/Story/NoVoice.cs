using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class NoVoice : Base
		{
			
			public NoVoice()
			{
			}


			public override void ExecCommand()
			{
				// Sets the manager's mute flag. Nothing in this command clears it.
				Manager.Instance.noVoice = true;

				base.ExecCommand();
			}
			
			
		} //endclass NoVoice
		
	} //end namespace Command
	
}  //end namespace Story
