/*
 * Shared logic for effect commands: it plays the effect named by this command on every listed
 * character slot, at an optional offset, and then completes through Base. Subclasses that only add
 * a constructor behave exactly like this class.
 */
using UnityEngine;
using Stage;
using System.Collections.Generic;

namespace Story
{
	namespace Command
	{
		public class EffectBase : Base
		{
			/// <summary>
			/// The five fixed slot objects, found by name in OnLoad. OnLoad must run before
			/// ExecCommand.
			/// </summary>
			List<GameObject> _charaObjects;
			
			public EffectBase()
			{
			}


			public override void OnLoad()
			{

				_charaObjects = new List<GameObject>();
				
				_charaObjects.Add(GameObject.Find("CharaC"));
				_charaObjects.Add(GameObject.Find("CharaL"));
				_charaObjects.Add(GameObject.Find("CharaLC"));
				_charaObjects.Add(GameObject.Find("CharaR"));
				_charaObjects.Add(GameObject.Find("CharaRC"));
				
				base.OnLoad();

			}


			public override void ExecCommand()
			{

				// The first argument lists slot names separated by colons, e.g. "CharaL:CharaR".
				// Names that match no slot are ignored.
				string[] args = _args[0].Split(':');
				
				int charaObjectsCount = _charaObjects.Count;
				Vector3 effectPos = Vector3.zero;

				// An x offset is read from a second argument. A y offset is read only when there
				// are exactly three arguments; otherwise y stays 0.
				if (_args.Length >= 2)
                {
					effectPos.x = float.Parse(_args[1]);

                    if (_args.Length == 3)
                    {
						effectPos.y = float.Parse(_args[2]);
					}					
				}
				

				for(int i = 0; i < charaObjectsCount; i++)
				{
					string name = _charaObjects[i].name;
					
					for(int j = 0, jMax = args.Length; j < jMax; ++j)
					{
						if( name == args[j] )
						{
							StoryCharacter chara = _charaObjects[i].GetComponent<StoryCharacter>();
							
							// The effect name passed in is this command's own _name, so the
							// subclass's identity decides which effect plays.
							chara.PlayEffect(ref _name, null, effectPos);
						}
					}
					
				}


				// Completion does not wait for the effects to finish.
				base.ExecCommand();

			}
			


			
		} //endclass EffectBase
		
	} //end namespace Command
	
}  //end namespace Story
