/*
 * A Print variant that also shows the second text label and can shift it for one command. OnLoad
 * must run first, because it caches the label and its resting position before ExecCommand uses
 * them.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Double : Print
		{
			UILabel _doubleLabel;
			Vector3 _defaultDoubleLabelPos;
			
			public Double()
			{

			}

			public override void OnLoad()
			{
				
				_doubleLabel = GameObject.Find("DoubleLabel").GetComponent<UILabel>();
				_defaultDoubleLabelPos = _doubleLabel.transform.localPosition;
				
				// Set before base.OnLoad so that Print's loading already sees this as a double
				// command.
				_isDouble = true;
				base.OnLoad();

			}

			public override void ExecCommand()
			{

				Manager.Instance.SetDoubleLabelVisible(true);
				
				// With exactly four arguments, args 2 and 3 offset the label from its cached rest
				// position. For example, rest (0,100) with "20" and "-5" gives (20,95). Any other
				// count restores the rest position, so offsets never accumulate between commands.
				if( _args.Length == 4 )
				{
					Vector3 pos = _defaultDoubleLabelPos;
					pos.x += float.Parse(_args[2]);
					pos.y += float.Parse(_args[3]);
					
					_doubleLabel.transform.localPosition = pos;
				}
				else
				{
					_doubleLabel.transform.localPosition = _defaultDoubleLabelPos;
				}

				base.ExecCommand();

			}
			
			
		} //end class Double

	} //end namespace Command

} //end namespace Story
