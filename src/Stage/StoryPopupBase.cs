/*
 * Base for story-screen popups. OpenPopup sizes the background to the outline label, stops auto
 * play, shows the mask and plays the scale tween; ClosePopup plays the tween back. The scene's
 * isPopupAnimation flag is set for each tween and cleared by the finish handlers, so opening or
 * closing during a tween is ignored. Subclasses set _sizeOffset before calling the base
 * AdjustPopupHeight.
 */
using UnityEngine;
using Story;

namespace Stage
{
	/// <summary>
	/// ストーリー画面ポップアップ管理
	/// </summary>
	public class StoryPopupBase : MonoBehaviour
	{
		#region CONST

		protected const int BASE_SPRITE_DEFAULT_HEIGHT = 368;
		protected const int OUTLINE_FONT_SIZE = 20;

		private const int MASK_SORT_ORDER = 1390;

		#endregion

		#region SERIALIZE_FIELD

		[SerializeField]
		protected TweenScale _openAnimation;
	
		[SerializeField]
		protected UISprite _baseSprite;

		[SerializeField]
		protected UILabel _outlineLabel;

		[SerializeField]
		protected GameObject _topContainer;
		
		[SerializeField]
		protected GameObject _bottomContainer;

		#endregion

		#region FIELD

		protected int _sizeOffset;

		#endregion

		/// <summary>
		/// ポップアップの縦サイズを調整する
		/// </summary>
		protected virtual void AdjustPopupHeight()
		{
			// NGUIから取得する値では行間は取得できないので、高さを計算
			int outlineHeight = _outlineLabel.height;
			// Extra height beyond one line plus the subclass offset, e.g. label 80, offset 0: diff
			// 60, sprite 428, top +30, bottom -30.
			int heightDiff = outlineHeight - OUTLINE_FONT_SIZE + _sizeOffset;
			int baseSpriteHeight = BASE_SPRITE_DEFAULT_HEIGHT + heightDiff;
			_baseSprite.height = baseSpriteHeight;

			// 高さの拡張分を調整
			Vector2 topDiff = Vector2.zero;
			Vector2 bottomDiff = Vector2.zero;
			float offsetY = heightDiff * 0.5f;
			topDiff.y = offsetY;
			bottomDiff.y = -offsetY;
			
			_topContainer.transform.localPosition = topDiff;
			_bottomContainer.transform.localPosition = bottomDiff;

			// 1行なら中央寄せ
			if ( 0 == heightDiff )
			{
				_outlineLabel.alignment = NGUIText.Alignment.Center;
			}
		}
		
		/// <summary>
		/// ポップアップメニューを開く
		/// </summary>
		public void OpenPopup()
		{
			StoryScene scene = Manager.Instance.storyScene;
			
			if ( scene.isPopupAnimation )
				return;

			AdjustPopupHeight();

			scene.StopAutoPlay();

			scene.SetEnableMask( true, MASK_SORT_ORDER );
			scene.isPopupAnimation = true;
			
			_openAnimation.PlayForward();
			_openAnimation.SetOnFinished( OnFinishOpenPopup );
		}
		
		/// <summary>
		/// ポップアップメニューを閉じる
		/// </summary>
		public void ClosePopup()
		{
			StoryScene scene = Manager.Instance.storyScene;

			if ( scene.isPopupAnimation )
				return;
			
			// The mask is turned off when closing starts and again in OnFinishClosePopup.
			scene.SetEnableMask( false, MASK_SORT_ORDER );
			scene.isPopupAnimation = true;
			
			_openAnimation.PlayReverse();
			_openAnimation.SetOnFinished( OnFinishClosePopup );
		}

		protected virtual void OnFinishOpenPopup()
		{
			Manager.Instance.storyScene.isPopupAnimation = false;
		}
		
		protected virtual void OnFinishClosePopup()
		{
			StoryScene scene = Manager.Instance.storyScene;

			scene.SetEnableMask( false );
			scene.isPopupAnimation = false;
		}

		public bool IsEnable()
		{
			float xScale = this.transform.localScale.x;

			// Exact comparison, so it is true only at the fully open scale.
			return xScale == 1.0f;
		}
	}
}
