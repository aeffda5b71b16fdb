/*
 * Sets focus on the listed character slots and clears it on all others, then completes at once.
 * The five slot objects are found by name in OnLoad, which must run before ExecCommand.
 */
using UnityEngine;
using Stage;
using System.Collections.Generic;

namespace Story
{
	namespace Command
	{
		public class Focus : Base
		{
			List<GameObject> _charaObjects;
			
			public Focus()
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

				// Slot names separated by colons, e.g. "CharaL:CharaR".
				string[] args = _args[0].Split(':');
				
				int charaObjectsCount = _charaObjects.Count;
				
				// Unlike the effect commands, every slot gets a call. With "CharaL" alone, CharaL
				// gets true and the other four get false, so focus from earlier commands does not
				// carry over.
				for(int i = 0; i < charaObjectsCount; i++)
				{
					string name = _charaObjects[i].name;
					
					int maxArgs =  args.Length;
					bool isFocus = false;

					for(int j = 0; j < maxArgs; ++j)
					{
						if( name == args[j] )
						{
							isFocus = true;
						}
						
					}

					ToFocus(_charaObjects[i], isFocus);
					
				}

				base.ExecCommand();

			}
			
			
			void ToFocus(GameObject target, bool isFocus)
			{
				StoryCharacter chara = target.GetComponent<StoryCharacter>();
				chara.SetFocus(isFocus);
			}
			
			
		} //endclass Focus
		
	} //end namespace Command
	
}  //end namespace Story
