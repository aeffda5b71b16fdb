/*
 * A Jump variant that plays the inherited nod-and-jump motion on each named character while fading
 * it out. Completion comes from Jump's closing nod, not from the fade.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class OutFloat : Jump
		{
			
			
			public OutFloat()
			{

			}
			
				
			public override void ExecCommand()
			{
				
				string[] names = _args[0].Split(':');
				// The default is the jump's one-way time, 0.17 s. An optional second argument
				// replaces it for the fade only; the motion keeps Jump's timings.
				float time = _jumpOneWayTime;

				if( _args.Length == 2 )
				{
					time = float.Parse( _args[1] );
				}
				
				for(int i = 0, iMax = names.Length; i < iMax; ++i )
				{
					StoryCharacter chara = Manager.Instance.GetCharacterWithName(names[i]);
					ToNod(chara.gameObject);
					
					TweenAlpha fadeOut = chara.gameObject.AddComponent<TweenAlpha>();
					fadeOut.from = 1f;    //始めの透過度
					fadeOut.to = 0f;  //最終透過度
					// The fade lasts twice the one-way time, covering one trip up and back: 0.34 s
					// by default.
					fadeOut.duration = time*2;	//かかる時間予定
					// The tween only destroys itself when done. It does not complete the command,
					// which is left to Jump's final reverse nod.
					fadeOut.SetOnFinished(delegate()
					{
						Object.Destroy(fadeOut);
					});
					
				}
				
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);
			}
			
			
		} //endclass OutFloat
		
	} //end namespace Command
	
}  //end namespace Story
