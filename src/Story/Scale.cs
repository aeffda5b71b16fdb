/*
 * Tweens the x and y scale of each colon-separated character to the value in the second argument
 * over _scaleTime seconds, keeping z unchanged.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Scale : Base
		{
			private float _scaleTime = 0.6f;
			

			public Scale()
			{
			}
			
            public override void ExecCommand()
            {
                string[] charas = _args[0].Split(':');
                // Parsed once and shared by all names; "1.5" scales every listed character to 1.5
                // on x and y.
                float toScale = float.Parse(_args[1]);

                for (int i = 0, length = charas.Length; i < length; i++)
                {
                    Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(charas[i]);
                    ToScale(chara.gameObject, toScale);
                }

                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
            }

            public void ToScale(GameObject target, float toScale)
            {
                TweenScale scale = target.AddComponent<TweenScale>();
                // Starts from the current scale, so repeated commands continue from wherever the
                // last one ended.
                Vector3 defaultScale = target.transform.localScale;
                scale.from = defaultScale;
                scale.to = new Vector3(toScale, toScale, defaultScale.z);
                scale.duration = _scaleTime;

                // Every tween removes itself and calls OnCompleteCommand when done, which gives
                // one call per listed name.
                scale.SetOnFinished(delegate()
                {
                    GameObject.Destroy(scale);
                    OnCompleteCommand();
                });
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
