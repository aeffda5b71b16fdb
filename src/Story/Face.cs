/*
 * Changes the face of a named character, with an optional image offset, and completes immediately.
 * Args gives the argument positions: character, face, type, then x and y offsets.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class Face : Base
		{
            public enum Args
            {
                CharaID = 0,
                FaceID,
                TypeID,
                OffsetX,
                OffsetY
            }

            public Face()
			{

			}


			public override void ExecCommand()
			{
				StoryCharacter chara = Manager.Instance.GetCharacterWithName(_args[0]);
                Vector2 offset = Vector2.zero;
                // The offset is read only when the argument count goes past the OffsetX position;
                // with fewer arguments it stays (0,0).
                if (_args.Length > (int)Args.OffsetX)
                {
                    offset.x = float.Parse(_args[(int)Args.OffsetX]);
                    offset.y = float.Parse(_args[(int)Args.OffsetY]);
                }
				// An unknown character name is skipped quietly, and the command still completes
				// below.
				if( chara != null )
				{
                    chara.SetFace(int.Parse(_args[(int)Args.FaceID]), offset.x, offset.y);
				}

				base.ExecCommand();

			}
			
			
		} //endclass Face
		
	} //end namespace Command
	
}  //end namespace Story
