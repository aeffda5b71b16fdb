/*
 * Drives a row of up to five action buttons for a room item, plus four text labels, sliding the
 * row with one position tween and fading buttons and labels with alpha tweens. SetButtonDataList
 * fills the first slots from a list of button types. It takes sprites from tables indexed by the
 * enum and records each type's slot so SetEnable can grey it out later. Handlers registered
 * earlier through SetCallbackFuncForButton replace the click events of matching buttons. Open
 * keeps the buttons unclickable until its tween finishes, then OnFinishOpen restores their stored
 * enable states; Close hides the object only when its reverse tween ends, and Update keeps the
 * bottom label's countdown current.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class RoomItemButton : MonoBehaviour
	{
		////////////////////////////////////////
		// 定数等
		////////////////////////////////////////
		public enum eButtonType
		{
			/// <summary>
			/// Each value indexes a row of IMAGE_NAME and TEXT_IMAGE_POS, so a new value must go
			/// before MAX, with matching entries added to both tables in the same order.
			/// </summary>
			INFO = 0,
			LEVEL_UP,
			STORE,
			MOVE,
			REVERSE,
			LEVEL_UP_CANCEL,
			SET,
			CANCEL,
			STORE_BUY,
			SET_BUY,
			LEVEL_UP_SHORTEN,
			SOUND_BOOTH,
			LEVEL_MAX, 	//レベルMAXの備品
			STORE_CANCEL,
			SET_CANCEL,
			STORE_CANCEL_2,
			SET_REPEAT,
			MYSET_DECIDE,

			MAX
		}

		/// <summary>
		/// Selects which of the four labels SetTextForLabel and SetActiveForLabel act on.
		/// </summary>
		public enum eLabelPosition
		{
			TOP = 0,
			BOTTOM,
			EXTRA1,
			EXTRA2
		}

		/// <summary>
		/// Used as the row index into LABEL_COLOR and as the index into LABEL_OUTLINE_SIZE and
		/// LABEL_OUTLINE_TYPE, so each of those tables needs one entry per value before MAX.
		/// </summary>
		public enum eTextType
		{
			ROOM_ITEM_NAME = 0,	//置く備品の名前
			ROOM_ITEM_EFFECT,	//置いてある備品の効果
			
			MAX
		}
		/// <summary>
		/// Column index into LABEL_COLOR.
		/// </summary>
		private enum eLabelSettingType
		{
			TEXT_COLOR = 0,		//文字色
			OUTLINE_COLOR,		//縁取り

			MAX
		}

        /// ボタンの子であるアイコンのオブジェクト名
        private const string BUTTON_CHILD_ICON_OBJNAME = "Icon";
        /// ボタンの子であるテキストのオブジェクト名
        private const string BUTTON_CHILD_TEXT_OBJNAME = "Text";

        private const int HARF_DISP_WIDTH = 480;
		/// <summary>
		/// Together with OFFSET_BETWEEN_BUTTONS, this width sets the centering offset computed in
		/// SetButtonDataList.
		/// </summary>
		private const int BUTTON_WIDTH = 86;
		private const int OFFSET_BETWEEN_BUTTONS = 16;

		private const int MAX_BUTTON_NUMBER = 5;		//ボタンの数
		private const int MAX_EXCLAMATION_FOR_EXTRA = 2;	//上に出る「！」の数  

		/// <summary>
		/// Close uses this when the row must vanish almost at once; 0.017 seconds is about one
		/// frame at 60 frames per second.
		/// </summary>
		private const float TWEEN_DURATION_ONE_FRAME = 0.017f;	///tweenの長さ（ほんの1フレーム分）
		private const float TWEEN_DURATION_NORMAL = 0.3f;		///tweenの長さ（これくらいじゃないと違和感がでる…）

		/// <summary>
		/// Local y of a button's text sprite: one-line text sits at -25, and two-line text uses -16
		/// instead; TEXT_IMAGE_POS chooses the value per type.
		/// </summary>
		private const int TEXT_IMAGE_POS_ONELINE = -25;
		private const int TEXT_IMAGE_POS_TWOLINE = -16;

		////////////////////////////////////////
		// データ
		////////////////////////////////////////
		[SerializeField]
		private GameObject _baseRoomItemButton = null;

		/// <summary>
		/// Slot objects, icon sprites and text sprites share one index; SetButtonDataList
		/// deactivates the slots beyond the active count.
		/// </summary>
		[SerializeField]
		private GameObject[] _buttons = new GameObject[MAX_BUTTON_NUMBER];
		[SerializeField]
		private UISprite[] _icons = new UISprite[MAX_BUTTON_NUMBER];
		[SerializeField]
		private UISprite[] _texts = new UISprite[MAX_BUTTON_NUMBER];

		[SerializeField]
		private int _roomItemButtonIndex = 0;

		/// <summary>
		/// _roomItem stays non-null only while Update still has to write the bottom label;
		/// _effectName is the base text that Update extends with the remaining time.
		/// </summary>
		private RoomItemBase _roomItem = null;
		private int _deliveryTime = 0;
		private string _effectName = null; 

		/// <summary>
		/// Label components that Start looks up from the serialized label objects below.
		/// </summary>
		private UILabel _uiLabelBottom = null;
		private UILabel _uiLabelTop = null;
		private UILabel _uiLabelExtra1 = null; //上の右
		private UILabel _uiLabelExtra2 = null; //上の左
		[SerializeField]
		private GameObject _labelTop = null;
		[SerializeField]
		private GameObject _labelBottom = null;
		[SerializeField]
		private GameObject _labelExtra1 = null;
		[SerializeField]
		private GameObject _labelExtra2 = null;

		/// <summary>
		/// Open sets _activeFlag to true and Close sets it to false; _finishOpneFlag becomes true
		/// only when the open tween finishes, and Close resets it.
		/// </summary>
		private bool _activeFlag = false;
		private bool _finishOpneFlag = false;

		/// <summary>
		/// Maps each button type in the current list to its slot index; every SetButtonDataList
		/// clears it, so SetEnable ignores types that are not shown.
		/// </summary>
		private Dictionary<eButtonType, int> _buttonType = new Dictionary<eButtonType, int>();
		/// <summary>
		/// Awake creates these once; Open and Close each swap one of them into the position tween's
		/// onFinished list.
		/// </summary>
		private EventDelegate onFinishClose = null;
		private EventDelegate onFinishOpen = null;

		//tween
		private TweenPosition _buttonsPosition = null;
		private TweenAlpha[] _buttonsAlpha = new TweenAlpha[MAX_BUTTON_NUMBER];
		private TweenAlpha	_labelTopAlpha = null;
		private TweenAlpha	_labelBottomAlpha = null;
		private TweenAlpha	_labelExtraAlpha = null;
		private TweenAlpha	_labelExtraAlpha2 = null;

		/// <summary>
		/// _activeButtonNumber is the length of the last list passed to SetButtonDataList;
		/// _enableButton keeps each slot's intended enable state so OnFinishOpen can reapply it
		/// after the open animation.
		/// </summary>
		private int 	_activeButtonNumber = 0;
		private bool[]	_enableButton = new bool[MAX_BUTTON_NUMBER];

		// 遷移先の指定を、小出し小出しバージョンから
		// 置いた家具セットで遷移先の指定ができるようにバージョンへ変更するため、
		// 家具の種類とセットで保持してた遷移先の扱いを、別の方法でデータを管理する。
		// 論理定数(= 家具の種類)ごとにイベントを管理(もく出し方式)
		private Dictionary<int, EventDelegate> _eventDelegateDatas = new Dictionary<int, EventDelegate>( );

		////////////////////////////////////////
		// テーブル
		////////////////////////////////////////
		private string[,] IMAGE_NAME =
		{
			{"icon_button_013", "text_button_012"},	//INFO
			{"icon_button_014", "text_button_005"},	//LEVEL_UP
			{"icon_button_050", "text_button_022"},	//STORE
			{"icon_button_042", "text_button_017"},	//MOVE
			{"icon_button_053", "text_button_025"},	//REVERSE
			{"icon_button_051", "text_button_023"},	//LEVEL_UP_CANCEL
			{"icon_button_017", "text_button_006"},	//SET
			{"icon_button_018", "text_button_007"},	//CANCEL
			{"icon_button_056", "text_button_022"},	//STORE_BUY
			{"icon_button_055", "text_button_006"},	//SET_BUY
			{"icon_button_052", "text_button_024"},	//LEVEL_UP_SHORTEN
			{"icon_button_065", "text_button_036"},	//SOUND_BOOTH
			{"icon_button_068", "text_button_005"},	//LEVEL_MAX
			{"icon_button_073", "text_button_022"},	//STORE_CANCEL
			{"icon_button_072", "text_button_006"},	//SET_CANCEL
			{"icon_button_074", "text_button_022"},	//STORE_CANCEL_2

			//*****備品管理タブのfloor_button_106と違うが仕様です！***** 
			{"icon_button_017", "text_button_006"},	//SET_REPEAT 
			
			{"icon_button_105", "text_button_051"},	//MYSET_DECIDE
		};

		/// <summary>
		/// Indexed by eButtonType, like IMAGE_NAME; every entry uses the one-line offset except
		/// LEVEL_UP_CANCEL.
		/// </summary>
		private int[] TEXT_IMAGE_POS =
		{
			TEXT_IMAGE_POS_ONELINE,	//INFO
			TEXT_IMAGE_POS_ONELINE,	//LEVEL_UP
			TEXT_IMAGE_POS_ONELINE,	//STORE
			TEXT_IMAGE_POS_ONELINE,	//MOVE
			TEXT_IMAGE_POS_ONELINE,	//REVERSE
			TEXT_IMAGE_POS_TWOLINE,	//LEVEL_UP_CANCEL
			TEXT_IMAGE_POS_ONELINE,	//SET
			TEXT_IMAGE_POS_ONELINE,	//CANCEL
			TEXT_IMAGE_POS_ONELINE,	//STORE_BUY
			TEXT_IMAGE_POS_ONELINE,	//SET_BUY
			TEXT_IMAGE_POS_ONELINE,	//LEVEL_UP_SHORTEN
			TEXT_IMAGE_POS_ONELINE,	//SOUND_BOOTH
			TEXT_IMAGE_POS_ONELINE,	//LEVEL_MAX
			TEXT_IMAGE_POS_ONELINE,	//STORE_CANCEL
			TEXT_IMAGE_POS_ONELINE,	//SET_CANCEL
			TEXT_IMAGE_POS_ONELINE,	//STORE_CANCEL_2
			TEXT_IMAGE_POS_ONELINE,	//SET_REPEAT
			TEXT_IMAGE_POS_ONELINE,	//MYSET_DECIDE
		};


		//テキストの色(eTextTypeに対応する)
		//{文字色,縁取色}
		private Color[,] LABEL_COLOR =
		{
			{Define.white, Define.black},
			{Define.pink,Define.white}
		};

		/// <summary>
		/// Outline distance per eTextType: 1 unit for item names, 2 units for item effects.
		/// </summary>
		private Vector2[] LABEL_OUTLINE_SIZE =
		{
			new Vector2(1.0f,1.0f),		//Outline
			new Vector2(2.0f,2.0f)		//Outline8
		};
        
        /// <summary>
        /// Outline style per eTextType, paired by index with LABEL_OUTLINE_SIZE.
        /// </summary>
        private UILabel.Effect[] LABEL_OUTLINE_TYPE =
		{
			UILabel.Effect.Outline,		//Outline
			UILabel.Effect.Outline8		//Outline8
		};

        /// <summary>
        /// 備品ボタンのインデックス		
        /// </summary>
        /// 情報、設置、キャンセルボタンのインデックスみたいな
        public int roomItemButtonIndex
		{
			get
			{
				return _roomItemButtonIndex;
			}
		}

		/// <summary>
		/// 有効化か
		/// </summary>
		public bool activeFlag
		{
			get
			{
				return _activeFlag;
			}
		}

		/// <summary>
		/// 終了フラグが立ったか(openの場合のみ有効な変数)
		/// </summary>
		public bool finishOpneFlag
		{
			get
			{
				return _finishOpneFlag;
			}
		}

		/// <summary>
		/// EventDelegate finds the method by its name string, so renaming OnFinishClose or
		/// OnFinishOpen breaks these callbacks without any compile error.
		/// </summary>
		private void Awake()
		{
			if(onFinishClose == null)
			{
				onFinishClose = new EventDelegate( this, "OnFinishClose" );
			}
			if(onFinishOpen == null)
			{
				onFinishOpen = new EventDelegate( this, "OnFinishOpen" );
			}
		}

		/// <summary>
		/// Caches the tweens and label components that Open, Close, SetTextForLabel and Update rely
		/// on, so those must not run on this object before Start has. Every slot starts out
		/// enabled.
		/// </summary>
		private void Start()
		{
			_buttonsPosition = _baseRoomItemButton.GetComponent<TweenPosition>();
			for(int i = 0; i < _buttons.Length; i++)
			{
				_buttonsAlpha[i] = _buttons[i].GetComponent<TweenAlpha>();
				_enableButton[i] = true;
			}
			_labelTopAlpha = _labelTop.GetComponent<TweenAlpha>();
			_labelBottomAlpha = _labelBottom.GetComponent<TweenAlpha>();
			_labelExtraAlpha = _labelExtra1.GetComponent<TweenAlpha>();
			_labelExtraAlpha2 = _labelExtra2.GetComponent<TweenAlpha>();

			_uiLabelTop = _labelTop.GetComponent<UILabel>();
			_uiLabelBottom = _labelBottom.GetComponent<UILabel>();
			_uiLabelExtra1 = _labelExtra1.GetComponent<UILabel>();
			_uiLabelExtra2 = _labelExtra2.GetComponent<UILabel>();
		}

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
		private void Update()
		{
			// Nothing is left to refresh once the bottom label has been written as static text.
			if(_roomItem == null)
			{
				return;
			}

			switch(_roomItem.funcType)
			{
			///デリバリー時の処理
			case RoomDefine.eItemFuncType.DeliveryBox:
				// The remaining time is re-read every frame, so the countdown keeps moving while
				// the row is shown.
				_deliveryTime = ((RoomItemFloorDeliveryBox)_roomItem).deliveryBoxParcelTime;		//DeliveryParcelTime取得してある
				DeliveryTime();
				break;
			///チケット掲示板時の処理
			case RoomDefine.eItemFuncType.TicketBoard:
				_deliveryTime = ((RoomItemFloorTicketBoard)_roomItem).ticketParcelTime;		//DeliveryParcelTime取得してある
				DeliveryTime();
				break;
			// Other item types have no countdown, so the effect name is written once and _roomItem
			// is cleared; later frames then return early.
			default:
				_uiLabelBottom.text = _effectName;
				_roomItem = null;
				break;
			}
		}

		/// <summary>
		/// While the time is positive, appends it in parentheses after the effect name, formatted
		/// by RoomUtil.PerseTime; at zero or below only the effect name remains.
		/// </summary>
		private void DeliveryTime()
		{
			if(_deliveryTime > 0)
			{
				_uiLabelBottom.text = _effectName + "(あと" + RoomUtil.PerseTime(_deliveryTime) + ")";
			}
			else
			{
				_uiLabelBottom.text = _effectName;
			}
		}

		////////////////////////////////////////
		// public
		////////////////////////////////////////

		/// <summary>
		/// オープン
		/// </summary>
		public void Open()
		{
			// The object has to be active before the tweens play, because components on an
			// inactive object do not update.
			_activeFlag = true;
			this.gameObject.SetActive(_activeFlag);

			_buttonsPosition.duration = TWEEN_DURATION_NORMAL;
			// Clearing first leaves only the open callback, so a Close still animating will no
			// longer hide the object when this tween ends.
			_buttonsPosition.onFinished.Clear();
			_buttonsPosition.onFinished.Add(onFinishOpen);
			_buttonsPosition.enabled = true;
			_buttonsPosition.PlayForward();

			for(int i = 0; i < _activeButtonNumber; i++)
			{
				// Hover and default colours are reset to white, and the buttons stay unclickable
				// during the animation until OnFinishOpen restores each slot's stored state.
				_buttons[i].GetComponent<StageButton2D>().hover = Define.white;
				_buttons[i].GetComponent<StageButton2D>().defaultColor = Define.white;

				_buttonsAlpha[i].enabled = true;
				_buttonsAlpha[i].PlayForward();
				
				_buttons[i].GetComponent<StageButton2D>().isEnabled = false;
			}

			_labelTopAlpha.enabled = true;
			_labelTopAlpha.PlayForward();
			_labelBottomAlpha.enabled = true;
			_labelBottomAlpha.PlayForward();
			_labelExtraAlpha.enabled = true;
			_labelExtraAlpha.PlayForward();
			_labelExtraAlpha2.enabled = true;
			_labelExtraAlpha2.PlayForward();
		}

		/// <summary>
		/// クローズ
		/// </summary>
		public void Close( bool isOneFrame = false )
		{
			// Only the position tween is shortened; the alpha tweens keep whatever duration they
			// already have.
			if(isOneFrame)
			{
				_buttonsPosition.duration = TWEEN_DURATION_ONE_FRAME;
			}
			else
			{
				_buttonsPosition.duration = TWEEN_DURATION_NORMAL;
			}

			// The flag is cleared before the tween plays, so OnFinishClose deactivates the object
			// when the reverse play ends.
			_activeFlag = false;
			_finishOpneFlag = false;
			_buttonsPosition.onFinished.Clear();
			_buttonsPosition.onFinished.Add(onFinishClose);
			_buttonsPosition.enabled = true;
			_buttonsPosition.PlayReverse();

			for(int i = 0; i < _activeButtonNumber; i++)
			{
				_buttonsAlpha[i].enabled = true;
				_buttonsAlpha[i].PlayReverse();
				// Buttons become unclickable at once, so they cannot be pressed while fading out;
				// nothing enables them again until the next Open.
				_buttons[i].GetComponent<StageButton2D>().isEnabled = false;
			}

			_labelTopAlpha.enabled = true;
			_labelTopAlpha.PlayReverse();
			_labelBottomAlpha.enabled = true;
			_labelBottomAlpha.PlayReverse();
			_labelExtraAlpha.enabled = true;
			_labelExtraAlpha.PlayReverse();
			_labelExtraAlpha2.enabled = true;
			_labelExtraAlpha2.PlayReverse();
		}

		/// <summary>
		/// クローズ終了
		/// </summary>
		private void OnFinishClose()
		{
			// The position tween calls this when Close's reverse play ends, which hides the whole
			// row.
			this.gameObject.SetActive(_activeFlag);
		}

		/// <summary>
		/// オープン終了
		/// </summary>
		private void OnFinishOpen()
		{
			// Marks the open as finished for callers that read finishOpneFlag, and reapplies
			// enable states that SetEnable may have changed during the animation.
			_finishOpneFlag = true;
			for(int i = 0; i < _activeButtonNumber; i++)
			{
				_buttons[i].GetComponent<StageButton2D>().isEnabled = _enableButton[i];
			}
		}

		/// <summary>
		/// テキストを指定
		/// </summary>
		public void SetTextForLabel(eLabelPosition pos, string text, eTextType textType = eTextType.ROOM_ITEM_NAME,string level = "",int itemIndex = -1)
		{
			// TOP appends the level in the form "(Lv.n)" when level is non-empty; for example,
			// text "A" and level "3" give "A(Lv.3)".
			switch(pos)
			{
			case eLabelPosition.TOP:
				if(level != string.Empty)
				{
					string levelText = string.Format("(Lv.{0})",level);
					_uiLabelTop.text = text + levelText;
				}
				else
				{
					_uiLabelTop.text = text;
				}
				break;
			case eLabelPosition.BOTTOM:
				// With an item index, the bottom text is not written here: Update writes it on the
				// next frame from _effectName and adds a countdown for delivery boxes and ticket
				// boards. Without an index, the text is written at once and any pending refresh is
				// cancelled.
				if(itemIndex > -1)
				{
					_roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(itemIndex);
					_effectName = text;
				}
				else
				{
					_roomItem = null;
					_uiLabelBottom.text = text;
				}

				// Colours and outline come from the row for textType; for example,
				// ROOM_ITEM_EFFECT gives pink text with a white two-unit Outline8 border.
				Color textColor = LABEL_COLOR[(int)textType,(int)eLabelSettingType.TEXT_COLOR];
				Color outlineColor = LABEL_COLOR[(int)textType,(int)eLabelSettingType.OUTLINE_COLOR];

				_uiLabelBottom.color = textColor;
				_uiLabelBottom.effectColor = outlineColor;
				_uiLabelBottom.effectDistance = LABEL_OUTLINE_SIZE[(int)textType];
				_uiLabelBottom.effectStyle = LABEL_OUTLINE_TYPE[(int)textType];
				break;
			case eLabelPosition.EXTRA1:
				_uiLabelExtra1.text = text;
				break;
			case eLabelPosition.EXTRA2:
				_uiLabelExtra2.text = text;
				break;
			}

			// Setting text always makes that label visible, whatever its position.
			SetActiveForLabel(pos,true);
		}


		/// <summary>
		/// ラベルのオン・オフ
		/// </summary>
		public void SetActiveForLabel(eLabelPosition pos, bool flag)
		{
			switch(pos)
			{
			case eLabelPosition.TOP:
				_labelTop.SetActive(flag);
				break;
			case eLabelPosition.BOTTOM:
				_labelBottom.SetActive(flag);
				break;
			case eLabelPosition.EXTRA1:
				_labelExtra1.SetActive(flag);
				break;
			case eLabelPosition.EXTRA2:
				_labelExtra2.SetActive(flag);
				break;
			}
		}

		////////////////////////////////////////
		// 表示するボタンを指定
		////////////////////////////////////////
		public void SetButtonDataList(eButtonType[] buttonTypeList)
		{
			//ボタンの数、指定と文字列、表示をここで初期化する

			_activeButtonNumber = buttonTypeList.Length;

			// Cleared so that slot lookups from the previous list do not carry over; SetButtonData
			// refills it.
			_buttonType.Clear();

			for(int i = 0; i < _activeButtonNumber;i++)
			{
				_buttons[i].SetActive(true);
				SetButtonData(i,buttonTypeList[i]);

				//同じ機能を持つボタンはイベントハンドラを上書きする
				if( _eventDelegateDatas.ContainsKey( (int)buttonTypeList[i] ) )
				{
					// Only types registered with SetCallbackFuncForButton have their click list
					// replaced; other buttons keep whatever onClick they already had.
					StageButton2D eventButton = _buttons[i].GetComponent<StageButton2D>();

					eventButton.onClick.Clear();
					eventButton.onClick.Add( _eventDelegateDatas[(int)buttonTypeList[i]] );

					// 押し込み状態だったら戻す必要があるので、リセット
					eventButton.ResetChildImagePos();
				}
			}

			//表示していないボタンを除く
			for(int i = _activeButtonNumber; i< _buttons.Length;i++)
			{
				// Slots past the list length are hidden.
				_buttons[i].SetActive(false);
			}

			//ボタンを中央ぞろえにする
			int xPos = -(BUTTON_WIDTH/2*_activeButtonNumber + OFFSET_BETWEEN_BUTTONS/2*(_activeButtonNumber - 1));

			// The first slot's sprite is anchored so its left edge sits xPos from the centre of
			// the room UI object, where xPos is minus half the row width. For three buttons, xPos
			// = -(43*3 + 8*2) = -145, which is half of 3*86 + 2*16 = 290.
			UISprite baseSprite = _buttons[0].GetComponent<UISprite>();
			GameObject roomObject = SingletonMonoBehaviour<RoomUIManager>.instance.roomUIGameObject;

			baseSprite.leftAnchor.target = roomObject.transform;
			baseSprite.leftAnchor.relative = 0.5f;
			baseSprite.leftAnchor.absolute = xPos;
			baseSprite.rightAnchor.target = roomObject.transform;
			baseSprite.rightAnchor.relative = 0.5f;
			baseSprite.rightAnchor.absolute = xPos + BUTTON_WIDTH;
			// Applies the new anchor values right away rather than waiting for the next anchor
			// update.
			baseSprite.ResetAnchors();
			baseSprite.UpdateAnchors();
		}

		/// <summary>
		/// ボタンがおされたら遷移する関数を保持
		/// </summary>
		public void SetCallbackFuncForButton(eButtonType buttonType,EventDelegate eventDelegate)
		{
			// Keyed by button type, and takes effect at the next SetButtonDataList; registering
			// the same type twice throws, because Dictionary.Add rejects duplicate keys.
			_eventDelegateDatas.Add((int)buttonType,eventDelegate); 
		}

		//ボタンの有効可
		public void SetEnable(eButtonType type, bool enableFlag)
		{
			// Types that are not in the current list are ignored without any error.
			if(!_buttonType.ContainsKey(type))
			{
				return;
			}

			// The stored flag matters while the row is opening, because OnFinishOpen reapplies it
			// once the tween ends.
			_enableButton[_buttonType[type]] = enableFlag;
			_buttons[_buttonType[type]].GetComponent<StageButton2D>().isEnabled = enableFlag;
			
			if(enableFlag)
			{
				//色がもとに戻る
				_buttons[_buttonType[type]].GetComponent<UISprite>().color = Define.white;

				// Passing true also recolours inactive children, so hidden icons and texts get the
				// same tint.
				UISprite[] children = _buttons[_buttonType[type]].GetComponentsInChildren<UISprite>(true);
				for(int i = 0; i < children.Length; i++)
				{
					children[i].color = Define.white;
				}
			}
			else
			{
				//色がグレーになる
				_buttons[_buttonType[type]].GetComponent<UISprite>().color = Define.gray;

				UISprite[] children = _buttons[_buttonType[type]].GetComponentsInChildren<UISprite>(true);
				for(int i = 0; i < children.Length; i++)
				{
					children[i].color = Define.gray;
				}
			}
		}

		////////////////////////////////////////
		// 内部処理
		////////////////////////////////////////

		//ボタンに文字・画像を対応させる
		private void SetButtonData(int buttonIndex,eButtonType buttonType)
		{
			// Icon sprite name is in column 0 and text sprite name in column 1 of the type's row.
			string icon = IMAGE_NAME[(int)buttonType,0];
			string text = IMAGE_NAME[(int)buttonType,1];
			int pos = TEXT_IMAGE_POS[(int)buttonType];

			_icons[buttonIndex].spriteName = icon;
			ResourcesManager.ResizeUISprite(_icons[buttonIndex]);

			_texts[buttonIndex].spriteName = text;
			ResourcesManager.ResizeUISprite(_texts[buttonIndex]);

			//２行だったら若干テキストの場所を変えます
			Vector2 currentPos = _texts[buttonIndex].transform.localPosition;
			// Only y is replaced; x keeps the position set in the scene.
			currentPos.y = pos;
			_texts[buttonIndex].transform.localPosition = currentPos;

			//SEを出す
			switch(buttonType)
			{
				// SET and SET_REPEAT share one sound, CANCEL uses the common cancel sound, and
				// every other type uses the common enter sound.
				case eButtonType.SET:
				case eButtonType.SET_REPEAT:
					_buttons[buttonIndex].GetComponent<StageButton2D>()._seId = SoundDefine.eSeId.Room_Set;
					break;
				case eButtonType.CANCEL:
					_buttons[buttonIndex].GetComponent<StageButton2D>()._seId = SoundDefine.eSeId.Common_Cancel;
					break;
				default:
					_buttons[buttonIndex].GetComponent<StageButton2D>()._seId = SoundDefine.eSeId.Common_Enter;
					break;
			}

			//誰がどのボタンか覚えておく
			if(!_buttonType.ContainsKey(buttonType))
			{
				// If a type appears twice in one list, the later slot wins the lookup. The
				// SetEnable call below needs this entry, because SetEnable returns early for
				// unknown types.
				_buttonType.Add(buttonType,buttonIndex);
			}
			else
			{
				_buttonType[buttonType] = buttonIndex;
			}

			//常に有効にする
			SetEnable(buttonType,true);
		}
	}
}
