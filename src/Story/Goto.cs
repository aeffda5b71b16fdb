using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Goto : Base
		{
            public enum eArgs
            {
                TagId,

                Count
            }

			public Goto()
			{

			}
			
			
			public override void ExecCommand()
			{
				
				Manager manager = Manager.Instance;
				// Jumps to the tag in the integer argument and runs the next command at once,
				// without the base completion.
				manager.GotoTag(int.Parse(_args[(int)eArgs.TagId]));
				manager.ExecNextCommand();
			}
			
				
		} //end class Goto
	
	} //end namespace Command

} //emd namespace Story
