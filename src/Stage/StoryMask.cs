/*
 * Full-screen mask sprite of the story screen: it raises its parent panel's sorting order while
 * shown, handles the tap that ends the story, and fades a colour in or out with one shared alpha
 * tween. Each fade reports completion through a callback. The callback runs at once when time is
 * zero; otherwise the tween's finish handler runs it after a 0.01 timer.
 */
using UnityEngine;
using System;
using Story;

namespace Stage
{
	public class StoryMask : MonoBehaviour
	{
		#region SERIALIZE_FIELD

		[SerializeField] private UISprite _maskSprite;
		[SerializeField] private TweenAlpha _fadein;

		#endregion

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}

		public void EnableMask( int sortingOrder = 1200 )
		{
			_maskSprite.enabled = true;

			UIPanel panel = gameObject.GetComponentInParent<UIPanel>();
			// Only raises the order: if the panel is already at 1390, a request for 1200 leaves it
			// unchanged.
			if ( sortingOrder > panel.sortingOrder )
			{
				panel.sortingOrder = sortingOrder;
				_maskSprite.depth = sortingOrder;
			}
		}

		public void DisableMask()
		{
			// 終わりメッセージが表示中ならば、マスクは消さない
			if ( Manager.Instance.IsEndStory )
				return;

			if ( !StoryChoiceController.Instance.isWaitSelect ) // 選択肢入力もマスクを消さない
			{
				_maskSprite.enabled = false;
			}

			UIPanel panel = gameObject.GetComponentInParent<UIPanel>();
			// Resets to 1200 even when the sprite stays visible for a pending choice.
			panel.sortingOrder = 1200;
			_maskSprite.depth = 1200;
		}

		public void EnableEndMessage() {
			// Looks the object up by name on each call, scales it to full size and enables its
			// alpha tween.
			GameObject eTouch = GameObject.Find( "EndTouchPlate" );
			eTouch.transform.localScale = Vector3.one;
			eTouch.GetComponent<TweenAlpha>().enabled = true; // for sole
		}

		public void OnClick()
		{
			bool isEnd = Manager.Instance.IsEndStory;

			// 終わりメッセージが表示中ならば、ストーリーの終わりを認識する
			if ( isEnd &&
			    !Manager.Instance.storyScene.IsOpenLogPopup() &&
			    !Manager.Instance.storyScene.IsOpenSkipPopup() )
			{
				Manager.Instance.IsEndStory = false;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Decide_1, false );
				Manager.Instance.ReturnPrevScene();
			}
		}

		public void ColorFadeOut( Color color, Action callback, float alpha = 1.0f, float time = 0.5f )
		{
			_maskSprite.color = color;

			if ( time == 0.0f )
			{
				_maskSprite.alpha = alpha;
				
				if ( null != callback )
				{
					callback();
				}
			}
			else
			{
				_fadein.from = 0.0f;
				_fadein.to = alpha;
				_fadein.duration = time;
				_fadein.SetOnFinished( delegate() {
					// Swaps in an empty handler so later uses of the shared tween do not run this
					// callback again.
					_fadein.SetOnFinished( delegate() {} ); // for sole
					_maskSprite.alpha = alpha;

					if ( null != callback )
					{
						NGUISurpport.Timer( this, 0.01f, callback );
					}
				} );
				_fadein.ResetToBeginning();
				_fadein.PlayForward();
			}
		}

		public void ColorFadeIn( Color color, Action callback, float alpha = 1.0f, float time = 0.5f )
		{
			_maskSprite.color = color;
			
			if ( time == 0.0f )
			{
				_maskSprite.alpha = alpha;
				
				if ( null != callback )
				{
					callback();
				}
			}
			else
			{
				// Fades from the given alpha down to 0, the reverse of ColorFadeOut.
				_fadein.from = alpha;
				_fadein.to = 0.0f;
				_fadein.duration = time;
				_fadein.SetOnFinished( delegate() {
					_fadein.SetOnFinished( delegate() {} ); // for sole
					_maskSprite.alpha = 0.0f;
					
					if ( null != callback )
					{
						NGUISurpport.Timer( this, 0.01f, callback );
					}
				} );
				_fadein.ResetToBeginning();
				_fadein.PlayForward();
			}
		}
	}
}
