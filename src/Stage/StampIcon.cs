/*
 * Drives one tappable stamp icon in NGUI. It loads and sizes the icon texture, switches a frame
 * between its selectable and selected sprites, and greys or whitens the icon and its button. Taps
 * arrive through NGUI's OnClick message and go to CallbackOnClick and CallbackNowClick with the
 * stored stampIndex and stampId, gated by _pushEnableFlag and the touch state. A horizontal drag
 * of more than 50 units raises StampIconDragNext or StampIconDragPrev, at most once per drag. The
 * frame can also blink by fading its alpha through a chain of Invoke calls that StartBlink starts
 * and StopBlink ends.
 */
using UnityEngine;

/// <summary>
/// ステージのスタンプアイコンクラス
/// </summary>
namespace Stage
{
	public class StampIcon : MonoBehaviour {
		
		private struct SortInfo
		{
			private Vector3 _spritePosition;
			private Vector3 _textPosition;
			
			public SortInfo( Vector3 spritePosition, Vector3 textPosition  )
			{
				_spritePosition = spritePosition;
				_textPosition = textPosition;
			}
			
			public Vector3 spritePosition
			{
				get { return _spritePosition; }
			}
			
			public Vector3 textPosition
			{
				get { return _textPosition; }
			}
		}

		public enum eCardText
		{
			NONE		= 0,
			LV,
			DEARNESS,
			NEED,
			HP,
			VOCAL,
			DANCE,
			VISUAL,
			TOTAL,
			EXP,
			LV_MAX		= 101,
			DEARNESS_MAX = 102,
		}
		
		public enum eCardState
		{
			OFF = 0,
			ON,
		}
		/// <summary>
		/// カードの枠サイズ種類
		/// </summary>
		public enum eStampFrameSize
		{
			NONE = 0,
			SIZE_XS,
			SIZE_S,
			SIZE_M,
			SIZE_L,
		}
		
		public enum eRibbonType
		{
			NONE = 0,
			UNIT_BOTTOM_S,
			CENTER_TOP_M,
			CENTER_TOP_XL,
			FAVORITE_BOTTOM_S,
		}
	
		public enum eStarRankIconType
		{
			NONE = 0,
			NORMAL,				//CommonNormal
			NORMAL_MAX,			//CommonNormal0031_03
			SSRARE_MAX,			//CommonSssrare0031_03
			SSRARE,				//CommonSssrare
		}

		public enum eDefaultType
		{
			NONE = 0,
			DEFAULT_S,
			DEFAULT_M,
		}
		//テキストイメージサイズ
		private const string _textCardPath		= "text_card_{0:000}";
		//カードフレーム
		private const string CARD_FRAME_XS_NORMAL = "frame_card_xs";
		private const string CARD_FRAME_XS_SELECTED = "frame_card_xs_02";
		private const string STAMP_FRAME_SELECTED = "ev_400_frame_12";
		private const string STAMP_FRAME_SETTING = "ev_400_frame_11";
		
		/// <summary>
		/// Delay in seconds between blink steps, and also the delay SetBlinkWait uses before
		/// restarting the fade.
		/// </summary>
		private const float COUNT_FRAME_TIME = 0.05f;
		/// <summary>
		/// Extra pause in seconds after each finished fade, before SetBlinkWait schedules the next
		/// one.
		/// </summary>
		private const float BLINK_WAIT_TIME = 0.05f;
		/// <summary>
		/// Number of steps per fade. _opacityList must hold at least this many entries, because
		/// SetBlink indexes it with _frameCount from 0 to FRAME_MAX - 1.
		/// </summary>
		private const int FRAME_MAX = 6;
	 	
	 	/// <summary>
	 	/// Per-step alpha values for SetBlink. With _reverseFlag set, the frame alpha goes 0.9,
	 	/// 0.8, 0.7, 0.6, 0.5, 0.5. Otherwise it goes 0.6, 0.7, 0.8, 0.9, 1.0, 1.0, so the two
	 	/// phases fade out and back in.
	 	/// </summary>
	 	private float[] _opacityList = new float[]
	 	{
	 		0.1f,
	 		0.2f,
	 		0.3f,
	 		0.4f,
	 		0.5f,
	 		0.5f,
	 	};
		
		/// <summary>
		/// Called on tap with (stampIndex, stampId) when pushing is enabled and the touch state is
		/// ON. CallbackNowClick is invoked right after it under the same conditions.
		/// </summary>
		public delegate void DelegataFunc( int index, int stampId );
		public DelegataFunc	CallbackOnClick;
		
		public delegate void CallbackNowClickFunc( int index, int stampId);
		public CallbackNowClickFunc CallbackNowClick;

		/// <summary>
		/// Raised from OnDrag when the horizontal drag passes 50 units to the left (next) or to the
		/// right (prev).
		/// </summary>
		public delegate void StampIconDragNextFunc();
		public StampIconDragNextFunc StampIconDragNext;

		public delegate void StampIconDragPrevFunc();
		public StampIconDragPrevFunc StampIconDragPrev;
		
		[SerializeField] private GameObject	_stampFrame			= null;
		[SerializeField] private GameObject _buttonObject		= null;
		[SerializeField] private GameObject _settingObject		= null;
		
		private Vector2 moveTotal;
		
		public int stampId
		{
			get { return _stampId; }
			set { _stampId = value; }
		}
		
		public int stampIndex
		{
			get { return _stampIndex; }
			set { _stampIndex = value; }
		}
		
		public bool touchSeFlag
		{
			get { return _touchSeFlag; }
			set { _touchSeFlag = value; }
		}
		
		
		/// <summary>
		/// When false, OnClick returns before any callback or sound. SetPushEnable sets it together
		/// with the collider.
		/// </summary>
		private bool _pushEnableFlag = true;
		private FlashOperateStage _flashEffect = null;
		private float _defaultPosX = 0;
		private float _defaultPosY = 0;
		private int _frameCount = 0;
		private bool _blinkFlag = false;
		private bool _selectableFlag = false;
		private bool _moveFlag = false;
		private bool _reverseFlag = true;
		
		/// <summary>
		/// Holds an eCardState value as an int. OFF suppresses the click callbacks but not the
		/// touch sound.
		/// </summary>
		private int _cardTouchState = (int)eCardState.ON;
		private int _stampId;
		private int _stampIndex;
		private bool	_touchSeFlag	= false;
		
		/// <summary>
		/// Drag distance accumulated since OnDragStart, compared against ±50 in OnDrag.
		/// </summary>
		public Vector2 _total = new Vector2();
		
		/// <summary>
		/// Assigns a ready texture and lets StageUtil.SetStampIconSize size the widget, whereas
		/// SetCardData loads the texture by path.
		/// </summary>
		public void SetTexture( Texture2D texture )
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			
			spriteTexture.mainTexture = texture;
			StageUtil.SetStampIconSize( spriteTexture );
		}
		
		
		public void SetTextureDepth( int depth )
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			
			spriteTexture.depth = depth;
		}
		
		
		/// <summary>
		/// spritePath is a format string whose {0} receives the card id. MakePixelPerfect first
		/// gives the widget the texture's own size. The BoxCollider then takes the size computed by
		/// ResourcesManager.calcTextureSize, and the widget is set to that same size truncated to
		/// ints, so the tap area and the drawn area match. The colour is reset to white, which
		/// clears any grey from SetCardIconGray.
		/// </summary>
		public virtual void SetCardData( WorkCardData.CardData cardData, string spritePath )
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			
			string path = string.Format( spritePath, cardData.GetCardId() );

			spriteTexture.mainTexture = ResourcesManager.instance.LoadObject<Texture2D>( path );
			spriteTexture.MakePixelPerfect();
			spriteTexture.color = Color.white;
			
			BoxCollider box = GetComponent<BoxCollider>();
			
			box.size = ResourcesManager.calcTextureSize(spriteTexture.localSize);
			
			spriteTexture.SetDimensions((int)box.size.x, (int)box.size.y);

		}


		/// <summary>
		/// Same loading and sizing as SetCardData, except the format id comes from the master card
		/// data's id.
		/// </summary>
		public virtual void SetMasterCardData( MasterCardData.CardData cardData, string spritePath )
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			
			string path = string.Format( spritePath, cardData.id );

			spriteTexture.mainTexture = ResourcesManager.instance.LoadObject<Texture2D>( path );
			spriteTexture.MakePixelPerfect();
			spriteTexture.color = Color.white;
			
			BoxCollider box = GetComponent<BoxCollider>();
			
			box.size = ResourcesManager.calcTextureSize(spriteTexture.localSize);
			
			spriteTexture.SetDimensions((int)box.size.x, (int)box.size.y);

		}


		/// <summary>
		/// Shows or hides the stamp frame and the setting object together.
		/// </summary>
		public void SetActiveAll( bool activeFlag)
		{
			_stampFrame.SetActive(activeFlag);
			_settingObject.SetActive(activeFlag);
		}


		public void SetActiveObject( bool activeFlag )
		{
			this.gameObject.SetActive( activeFlag );
		}


		
		/// <summary>
		/// カードフレームの設定
		/// </summary>
		public void SetCardFrame( int cardFrameSize )
		{
			_stampFrame.SetActive(false);
			
		}


		public void SetSettingFrame( bool flag )
		{
			_settingObject.SetActive(flag);
		}
		
		/// <summary>
		/// 選択可能かどうか
		/// </summary>
		public void SetSelectableFrame( bool flag )
		{
			// The selectable state is remembered so that SetSelectedFrame(false) can keep the
			// frame visible.
			_stampFrame.SetActive(flag);
			_selectableFlag = flag;
			
			if(flag)
			{
				UISprite frameSprite = _stampFrame.GetComponent<UISprite>();
				frameSprite.spriteName = STAMP_FRAME_SETTING;
			}
		}
		
		/// <summary>
		/// 選択されたとき
		/// </summary>
		public void SetSelectedFrame( bool flag )
		{
			// Turning selection on always shows the frame with the selected sprite. Turning it off
			// hides the frame only when the icon is not selectable. Otherwise the frame stays
			// visible, and its sprite name is left as it is here.
			if(flag)
			{
				_stampFrame.SetActive(true);
				UISprite frameSprite = _stampFrame.GetComponent<UISprite>();
				frameSprite.spriteName = STAMP_FRAME_SELECTED;
			}
			else
			{
				if(!_selectableFlag)
					_stampFrame.SetActive(false);
			}
		}
		

		
		/// <summary>
		/// Disabling the BoxCollider stops NGUI from delivering touches, and the flag also blocks
		/// OnClick if a click still arrives.
		/// </summary>
		public void SetPushEnable( bool enabled )
		{
			_pushEnableFlag = enabled;
			this.gameObject.GetComponent<BoxCollider>().enabled = enabled;
		}
		
		
		public void SetPushEnableZeroPermit( bool enabled )
		{
			_pushEnableFlag = enabled;
			this.gameObject.GetComponent<BoxCollider>().enabled = enabled;
		}
		
		
		/// <summary>
		/// Scales x and y uniformly by ResourcesManager.TextureScaleRatio; z stays 1.
		/// </summary>
		private void SetScaleRatio( UITexture texture )
		{
			float scale = ResourcesManager.TextureScaleRatio;
			Vector3 scaleVector = Vector3.one;
			scaleVector.x = scale;
			scaleVector.y = scale;
			
			texture.transform.localScale = scaleVector;
		}
		
		
//NGUI
		
		private void OnClick()
		{
			// The push gate is checked first. Both callbacks then run only in touch state ON. The
			// decide sound plays whenever touchSeFlag is set, even if the touch state is OFF.
			if ( _pushEnableFlag == false )
				return;
			
			if (CallbackOnClick != null && _cardTouchState == (int)eCardState.ON) 
			{
				CallbackOnClick( stampIndex, stampId );
			}
			
			if (CallbackNowClick != null && _cardTouchState == (int)eCardState.ON)
			{
				CallbackNowClick( stampIndex, stampId );
			}
			
			if(touchSeFlag)
			{
				AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);	
			}
		}
		
		public void SetTouchStateOn()
		{
			_cardTouchState = (int)eCardState.ON;
		}
		
		public void SetTouchStateOff()
		{
			_cardTouchState = (int)eCardState.OFF;
		}
		
		
		/// <summary>
		/// Greys only this icon's texture; SetStampGray also greys the button texture.
		/// </summary>
		public virtual void SetCardIconGray()
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			spriteTexture.color = Color.gray;
		}
		
		
		/// <summary>
		/// 紙吹雪エフェクトを削除.
		/// </summary>
		public void DeleteFlashEffect()
		{
			// Destroy here removes the FlashOperateStage component, not the GameObject it sits on.
			if ( _flashEffect != null )
			{
				Destroy( _flashEffect );
			}
		}
		
		/// <summary>
		/// 紙吹雪エフェクトを取得
		/// </summary>
		public FlashOperateStage GetFlashEffect()
		{
			return _flashEffect;
		}
		
		public void SetStampGray()
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			spriteTexture.color = Color.gray;
			
			UITexture buttonTexture = _buttonObject.GetComponent<UITexture>();
			buttonTexture.color = Color.gray;
		}
		
		public void SetStampWhite()
		{
			UITexture spriteTexture = GetComponent<UITexture>();
			spriteTexture.color = Color.white;
			
			UITexture buttonTexture = _buttonObject.GetComponent<UITexture>();
			buttonTexture.color = Color.white;
		}
		
		/// <summary>
		/// スタンプのブリンク開始
		/// </summary>
		public void StartBlink( )
		{
			// Guarded so that repeated calls do not start a second Invoke chain while the frame is
			// blinking.
			if(!_blinkFlag)
			{
				Invoke( "SetBlink", COUNT_FRAME_TIME );		
				_blinkFlag = true;
			}
		}
		
		/// <summary>
		/// スタンプのブリンク点滅
		/// </summary>
		public void SetBlink(  )
		{
			// Each call sets one alpha step and schedules itself again by method name, so renaming
			// SetBlink or SetBlinkWait breaks the chain. After FRAME_MAX steps the counter resets,
			// the direction flips and control passes to SetBlinkWait. Example: with _reverseFlag
			// true and _frameCount 2, alpha becomes 1 - 0.3 = 0.7.
			if(_blinkFlag)
			{
				if(_frameCount < FRAME_MAX)
				{
					UIWidget widget = _stampFrame.gameObject.GetComponent<UIWidget>();
					Color color = widget.color;
					float opacity = 0;
					
					if(_reverseFlag)
					{
						opacity =  1f - _opacityList[_frameCount];
					}
					else
					{
						opacity = _opacityList[_frameCount] + 0.5f;
					}
					
					color.a = opacity;
					widget.color = color;
					
					_frameCount++;
					
					Invoke( "SetBlink", COUNT_FRAME_TIME );	
					
				}
				else
				{
					_frameCount = 0;
					if(_reverseFlag)
					{
						_reverseFlag = false;
					}
					else
					{
						_reverseFlag = true;
					}
					
					Invoke( "SetBlinkWait", BLINK_WAIT_TIME );
				}	
		
			}
			else
			{
				StopBlink();	
			}

		
		}
		
		/// <summary>
		/// ブリンクのウエイトタイム機能
		/// </summary>
		public void SetBlinkWait(  )
		{
			// Resumes the cycle one step-delay later, or ends it if StopBlink has cleared the flag
			// in the meantime.
			if(_blinkFlag)
			{
				Invoke( "SetBlink", COUNT_FRAME_TIME );		
			}
			else
		
			{
				StopBlink();	
			}
		}
		
		
		/// <summary>
		/// スタンプのブリンク停止
		/// </summary>
		public void StopBlink( )
		{
			// Restores full alpha and clears the flag. An Invoke that is already pending still
			// runs once, sees the cleared flag and calls StopBlink again. _frameCount and
			// _reverseFlag are not reset, so the next StartBlink continues from the point where
			// the cycle stopped.
			UIWidget widget = _stampFrame.gameObject.GetComponent<UIWidget>();
			Color color = widget.color;
			float opacity = 1f;
			color.a = opacity;
			widget.color = color;
			_blinkFlag = false;
		}
		
		/// <summary>
		/// NGUI drag message; resets the running total for a new gesture.
		/// </summary>
		void OnDragStart()
		{
			_total = Vector2.zero;
		}

		/// <summary>
		/// Negative x (dragging left) raises StampIconDragNext, and positive x raises
		/// StampIconDragPrev. _moveFlag allows only one of them per gesture. Example: deltas -20,
		/// -20, -15 give totals -20, -40, -55, so Next fires on the third call and later deltas in
		/// the same drag do nothing.
		/// </summary>
		void OnDrag( Vector2 delta )
		{
			_total += delta;
			
			if(!_moveFlag)
			{
				if(_total.x < -50)
				{
					if( StampIconDragNext != null )
					{
						StampIconDragNext();
					}
					_moveFlag = true;
				}
				else if(_total.x > 50)
				{
					if( StampIconDragPrev != null )
					{
						StampIconDragPrev();
					}
					_moveFlag = true;
				}
			}
			
			
		}

		/// <summary>
		/// Re-arms the drag triggers for the next gesture.
		/// </summary>
		void OnDragEnd()
		{
			_moveFlag = false;
			
		}
	}

}
