/*
 * Log popup listing executed story log entries in a recycled scroll list. OpenPopup enables the
 * mask, moves the popup off screen and builds or rebuilds the list. PlateSetData fills and counts
 * each row, and Update waits until that count stays the same for a frame before scrolling and
 * playing the open animation. After opening, Update nudges the scroll view whenever the scroll bar
 * moves more than 0.1 in one frame. The scene's isPopupAnimation flag blocks opening or closing
 * while a tween runs; OnFinishPopupAnimation clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Story;

namespace Stage
{
	public class StoryLogPopup : MonoBehaviour
	{
		#region CONST

		private const int MASK_SORT_ORDER = 1390;

		/// <summary>
		/// Used both for the initial scroll and for scroll-bar nudges; its sign sets the direction.
		/// </summary>
		private const float FORCE_SCROLL_DELTA = 0.2f;
		
		private const float CHECK_SCROLL_BAR_DISTANCE = 0.1f;
		#endregion
		
		#region SERIALIZE_FIELD

		[SerializeField] private TweenScale _openAnimation;
		
		[SerializeField] private WrapScrollManager _scrollManager;
		[SerializeField] private UIScrollBar _scrollBar;

		#endregion

		#region FIELD

		private float _prevScrollValue;
		private bool _initScrollView;

		/// <summary>
		/// Maps each cloned row object to its container; InitPlate adds each clone once, and a
		/// second Add of the same key would throw.
		/// </summary>
		private Dictionary<GameObject, StoryLogContainer> _plateDictionary;

		private bool _creatingScrollView;
		/// <summary>
		/// Rows filled since the build started, compared with last frame's count below;
		/// CreateScrollView sets the previous count to -1 so at least one more frame passes.
		/// </summary>
		private int _plateSetEndItemCount;
		private int _prevPlateSetEndItemCount;

		private bool _playedLogVoice;

		#endregion

		public bool playedLogVoice
		{
			set { _playedLogVoice = value; }
		}

		// Use this for initialization
		void Start ()
		{
			_plateDictionary = new Dictionary<GameObject, StoryLogContainer>();	
		}

		void Update() 
		{
			if ( _creatingScrollView )
			{
				// Entries exist but no row has been filled yet, so keep waiting.
				if ( 0 == _plateSetEndItemCount && 0 < Manager.Instance.execCommandLogList.Count )
					return;
				
				// The count is unchanged for a frame, so filling is treated as done, e.g. counts
				// 5, 8, 8 open on the third frame.
				if ( _plateSetEndItemCount == _prevPlateSetEndItemCount )
				{
					UIScrollView scrollView = _scrollManager.GetScrollView();
					
					// スクロールビューを生成する間は次の段階でTweenを再生する機能を失っているのでここからは強制的にスクロールさせる
					scrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;

					float force = 0.0f;
					// The force is applied only when there are more entries than fit without
					// scrolling.
					if ( _scrollManager._noScrollNumber < _plateSetEndItemCount )
					{
						force = -FORCE_SCROLL_DELTA;
					}
					_scrollManager.GetScrollView().Scroll( force );

					// 強制再生してやるぜ
					_creatingScrollView = false;

					// Leaves the off-screen position set in CreateScrollView and grows from zero
					// scale with the open tween.
					gameObject.transform.localScale = Vector3.zero;
					gameObject.transform.localPosition = Vector3.zero;
					_openAnimation.PlayForward();
				}
				else
				{
					_prevPlateSetEndItemCount = _plateSetEndItemCount;
				}
			}
			else
			{
				UIScrollView scrollView = _scrollManager.GetScrollView();
				
				if ( scrollView.enabled )
				{
					float scrollBarValue = _scrollBar.value;
					// A jump, e.g. 0.9 to 0.7, gives distance 0.2 > 0.1, so the view is scrolled
					// by +0.2.
					float distance = _prevScrollValue - scrollBarValue;
					
					if ( Mathf.Abs ( distance ) > CHECK_SCROLL_BAR_DISTANCE )
					{
						float sign = Mathf.Sign( distance );
						scrollView.Scroll( sign * FORCE_SCROLL_DELTA );
					}
					
					_prevScrollValue = scrollBarValue;
				}
			}
		}

		protected virtual void InitPlate( GameObject clone )
		{
			StoryLogContainer plate = clone.GetComponent<StoryLogContainer>();
			_plateDictionary.Add( clone, plate );

			plate.SetScrollView( _scrollManager.GetScrollView() );
		}

		protected virtual void PlateSetData( GameObject plateObj, int dataIndex )
		{
			List<int> logList = Manager.Instance.execCommandLogList;

			// dataIndex indexes the executed list, whose values are keys into the full log
			// dictionary.
			LogInfo logInfo = Manager.Instance.GetAllLogDictionary()[ logList[dataIndex] ];

			StoryLogContainer plate = plateObj.GetComponent<StoryLogContainer>();

			List<Texture2D> iconTextureList = Manager.Instance.CreateIconTextureList( logInfo.CharaID );

			plate.SetupLogData( logInfo, iconTextureList );
			plate.logPopupClass = this;
			
			// Update watches this counter to decide when the list has finished filling.
			++_plateSetEndItemCount;
		}

		protected void CreateScrollView( int count )
		{
			gameObject.transform.localScale = Vector3.one;

			// 画面外に飛ばしておく
			Vector3 initPosition = gameObject.transform.localPosition;
			// Raised 2000 units so the list is built out of sight.
			initPosition.y += 2000;
			gameObject.transform.localPosition = initPosition;

			_scrollManager.GetScrollView().contentPivot = UIWidget.Pivot.Top;
			
			_prevPlateSetEndItemCount = -1;
			_plateSetEndItemCount = 0;
			
			// The first call creates the list with the row callbacks; later calls rebuild it and
			// run AfterCreateList from the rebuild callback.
			if ( !_initScrollView )
			{
				_scrollManager.CreateList( count, InitPlate, PlateSetData );
				_initScrollView = true;
				
				AfterCreateList( count );
			}
			else
			{
				_scrollManager.RecreateScrollView( count, true,
				                                  delegate()
				                                  {
					AfterCreateList( count );
				                                  }, true );
			}
		}

		private void AfterCreateList( int count )
		{
			UIScrollView scrollView = _scrollManager.GetScrollView();
			
			float force = 0.0f;
			// Lists longer than the view are pinned to the bottom. Setting _prevScrollValue to 1
			// keeps Update from treating the jump to the end as a drag.
			if ( _scrollManager._noScrollNumber < count )
			{
				scrollView.contentPivot = UIWidget.Pivot.Bottom;
				
				force = -FORCE_SCROLL_DELTA;

				// 下に空きがあれば他のスクロールビューに合わせてDragEffectを調整する
				scrollView.dragEffect = UIScrollView.DragEffect.Momentum;

				_prevScrollValue = 1.0f;
			}

			scrollView.ResetPosition();

			_scrollManager.GetScrollView().Scroll( force );
		}

		public void OpenPopup()
		{
			StoryScene scene = Manager.Instance.storyScene;

			if ( scene.isPopupAnimation )
				return;
			
			_plateSetEndItemCount = 0;
			_creatingScrollView = true;
			// Cleared on each open; a row sets it when it plays a voice.
			_playedLogVoice = false;

			scene.SetEnableMask( true, MASK_SORT_ORDER );
			scene.isPopupAnimation = true;
			
			int logCount = Manager.Instance.execCommandLogList.Count;
			
			CreateScrollView( logCount );
			
			_openAnimation.SetOnFinished( OnFinishPopupAnimation );
		}

		public void ClosePopup()
		{
			StoryScene scene = Manager.Instance.storyScene;

			if ( scene.isPopupAnimation )
				return;

			// Stops story audio only if a row played a voice while the popup was open.
			if ( _playedLogVoice )
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopStory();
			}
			_playedLogVoice = false;

			// Unlike opening, no sort order is passed when the mask is turned off.
			scene.SetEnableMask( false );
			scene.isPopupAnimation = true;

			_openAnimation.PlayReverse();
			_openAnimation.SetOnFinished( OnFinishPopupAnimation );
		}

		public void OnFinishPopupAnimation()
		{
			Manager.Instance.storyScene.isPopupAnimation = false;
		}

		public bool IsEnable()
		{
			float xScale = this.transform.localScale.x;

			// Exact comparison, so it is true only at the fully open scale.
			return xScale == 1.0f;
		}
	}
}
