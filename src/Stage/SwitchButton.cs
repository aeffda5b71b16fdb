/*
 * Runs an NGUI tab strip. The serialized _buttons array holds the tabs, and _activeIndex marks the
 * selected one. SetButtonImage picks each tab's sprite from _buttonSize and the tab's position
 * (first, last or middle), then formats it with "on" or "off". It also disables the selected tab,
 * enables the others, and restyles and shifts their labels. Label heights come from
 * _onTextInitPosY, which InitSetPosition records once, so every path that changes images calls it
 * first. SetCallbackFunc wires a tab's click to both a caller delegate and OnClickButton.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// NGUI用2Dスイッチボタン
	/// </summary>
	public class SwitchButton : MonoBehaviour {
		private enum eSwitchButtonSize
		{
			NONE = 0,
			S,
			S_LONG,
			L,
			Parameter_Info,
			StoryIdolSelect,
			PartySelect,
			ProfileSelect,
			TourSelect,
		}

		private const string S_LEFT = "tab_02_01_{0}";
		private const string S_CENTER = "tab_02_02_{0}";
		private const string S_RIGHT = "tab_02_03_{0}";

		private const string S_LONG_LEFT = "tab_04_01_{0}";
		private const string S_LONG_CENTER = "tab_04_02_{0}";
		private const string S_LONG_RIGHT = "tab_04_03_{0}";

		private const string L_LEFT = "tab_10_01_{0}";
		private const string L_CENTER = "tab_10_02_{0}";
		private const string L_RIGHT = "tab_10_03_{0}";
				
		private const string PARAMETER_TAB =	 "tab_17_{0}";
		
				
		private const string STORY_IDOL_SELECT_LEFT	 =	 "tab_07_01_{0}";
		private const string STORY_IDOL_SELECT_CENTER =	 "tab_07_02_{0}";
		private const string STORY_IDOL_SELECT_RIGHT =	 "tab_07_03_{0}";

		private const string PARTY_SELECT_TAB_LEFT	=	"tab_06_01_{0}";
		private const string PARTY_SELECT_TAB_RIGHT =	"tab_06_03_{0}";

		private const string PROFILE_SELECT_TAB_LEFT	=	"tab_05_01_{0}";
		private const string PROFILE_SELECT_TAB_RIGHT	=	"tab_05_03_{0}";
		
		private const string TOUR_SELECT_LEFT	 =	"ev_500_tab_01_01_{0}";
		private const string TOUR_SELECT_CENTER  =	"ev_500_tab_01_02_{0}";
		private const string TOUR_SELECT_RIGHT	 =	"ev_500_tab_01_03_{0}";
		
		/// <summary>
		/// Filled into the {0} of the sprite name patterns above; for example, S_LEFT with ON gives
		/// "tab_02_01_on".
		/// </summary>
		protected const string ON	= "on";
		protected const string OFF	= "off";
		/// <summary>
		/// Labels on unselected tabs sit this many units above the selected height.
		/// </summary>
		private const float OFF_TEXT_OFFSET = 1f;

		/// <summary>
		/// Tabs in display order: index 0 is drawn as the left end and the last index as the right
		/// end.
		/// </summary>
		[SerializeField] protected GameObject[] _buttons = null;
		
		// ボタンデフォルト画像サイズ
		[SerializeField] private eSwitchButtonSize _buttonSize;
		
		/// <summary>
		/// Tab selected by Init, and the index InitSetPosition checks against the array length.
		/// </summary>
		[SerializeField] protected int	_defaultActiveIndex	= 0;
		
		[SerializeField] private TextDefine.eFontSize _textSize = TextDefine.eFontSize.Size_18;


		/// <summary>
		/// Setting an unchanged value only makes sure the label height is recorded. Otherwise the
		/// current tab is switched off, the new default is switched on, and the selection moves to
		/// it.
		/// </summary>
		public virtual int defaultActiveIndex
		{
			get  { return _defaultActiveIndex; }
			set
			{
				if (_defaultActiveIndex == value)
				{
					InitSetPosition();
					return;
				}
				
				_defaultActiveIndex	= value;
				
				InitSetPosition();
				//	非選択のボタンは非アクティブに
				SetButtonImage(false, _activeIndex);
				SetButtonImage(true, _defaultActiveIndex);
				
				_activeIndex	= _defaultActiveIndex;
			}
		}

		protected int	_activeIndex		= 0;
		
		/// <summary>
		/// The setter does not compare values, so assigning the current index switches that tab off
		/// and straight back on.
		/// </summary>
		public virtual int activeIndex
		{
			get { return _activeIndex; }
			set
			{
				InitSetPosition();

				//	非選択のボタンは非アクティブに
				SetButtonImage(false, _activeIndex);
				_activeIndex		= value;
				SetButtonImage(true, _activeIndex);
			}
			
		}
		
		/// <summary>
		/// Set once InitSetPosition has run, whether or not a label height was found.
		/// </summary>
		private bool _isInitPos = false;
		/// <summary>
		/// Local y of the selected tab's first label, used as the base height for every tab label.
		/// It stays 0 if InitSetPosition found no valid default index.
		/// </summary>
		private float _onTextInitPosY;

		/// <summary>
		/// When false, SetEnable and SetEnableByIndex do nothing. Tab switches then still change
		/// sprites and labels but leave colliders and button components as they are.
		/// </summary>
		private bool _setEnableFlag = true;

		public bool setEnableFlag
		{
			set { _setEnableFlag = value; }
		}

		// Use this for initialization
		void Start () {

		}

		/// <summary>
		/// Switches the default tab on and every other tab off, and resets the selection to the
		/// default.
		/// </summary>
		public void Init()
		{
			_activeIndex = _defaultActiveIndex;
			InitSetPosition();

			SetButtonImage(true, _defaultActiveIndex);
			for( int i = 0; i < _buttons.Length; i++ )
			{
				if(i == _defaultActiveIndex)
					continue;
				
				SetButtonImage(false, i);
			}
			
		}


		public void InitSetPosition()
		{
			if ( _isInitPos == true )
			{
				return;
			}

			_isInitPos = true;

			// The loop only checks that _defaultActiveIndex lies inside the array. The label is
			// read from the tab at _activeIndex, which equals the default when this is reached
			// through Init.
			for (int index = 0; index < _buttons.Length; index++)
			{
				if (index == _defaultActiveIndex)
				{
					// Takes the first label, including inactive children; a tab without any
					// UILabel throws here.
					UILabel[] labels = _buttons[_activeIndex].GetComponentsInChildren<UILabel>(true);
					_onTextInitPosY = labels[0].transform.localPosition.y;
					break;
				}
			}
		}
		
		
		/// <summary>
		/// 配列削除、余分な配列を後ろに追加して削除
		/// </summary>
		public void DeleteButtonArray(int length)
		{
			// length must not exceed the current count, or the copy throws. Tabs past it are
			// dropped from the array, but their GameObjects are not touched.
			GameObject[] tmpButtons = new GameObject[length];
			
			for( int i = 0; i < length; i++)
			{
				tmpButtons[i] = _buttons[i];
			}
			
			_buttons = tmpButtons;
		}
		
		
		/// <summary>
		/// アクティブボタンのポジションを返す
		/// </summary>
		public Vector3 GetActiveButtonPos()
		{
			// Returns zero when the selection lies past the end, for example after
			// DeleteButtonArray shortened the array.
			if(_activeIndex < _buttons.Length)
			{
				return _buttons[_activeIndex].transform.localPosition;
			}
			
			return Vector3.zero;
		}
		

		// 最初のボタンを押す
		public void DisplayDefaultButton()
		{
			if (_buttons.Length == 0)
			{
				return;
			}
			OnClickButton(_buttons[0]);
		}


		// ボタンが押されたとき
		public virtual void OnClickButton( GameObject button )
		{
			// Tabs are matched by GameObject name, so names must be unique within _buttons. A
			// click on the already selected tab changes nothing.
			if ( _buttons.Length == 0 )
			{
				return;
			}

			InitSetPosition();

			for (int i = 0; i < _buttons.Length; i++)
			{
				if ( button.name == _buttons[i].name )
				{
					//	タブボタン状態を変更
					if ( i == _activeIndex )
						return;
						
					SetButtonImage(true, i);
					
					//	非選択のボタンは非アクティブに
					SetButtonImage(false, _activeIndex);

					_activeIndex = i;
					break;
				}
			}

		}


		/// <summary>
		/// Replaces the tab's click list with the caller's delegate followed by an OnClickButton
		/// delegate bound to this tab. NGUI runs the list in order, so the caller's delegate still
		/// sees the old activeIndex.
		/// </summary>
		public virtual void SetCallbackFunc( int index, EventDelegate callbackDelegate )
		{
			StageButton2D uiButton = _buttons[index].GetComponent<StageButton2D>();
				
			uiButton.onClick.Clear();
			uiButton.onClick.Add(callbackDelegate);

			// The method is bound by name. Its single GameObject parameter is filled with this tab
			// so OnClickButton knows which tab was pressed.
			EventDelegate UIOnClick = new EventDelegate (this, "OnClickButton");
			UIOnClick.parameters[0].obj = _buttons[index];
			uiButton.onClick.Add(UIOnClick);
		}


		public void SetText( int index, string text )
		{
			UILabel[] labels = _buttons[index].GetComponentsInChildren<UILabel>(true);

			labels[0].text = text;
		}

		public UILabel GetLabel(int index)
		{
			UILabel[] labels = _buttons[index].GetComponentsInChildren<UILabel>(true);
			return labels[0];
		}

		public void SetIsEnableButton(int index, bool enable)
		{
			StageButton2D uiButton = _buttons[index].GetComponent<StageButton2D>();

			uiButton.isEnabled = enable;
		}


		/// <summary>
		/// Enabling turns on the collider before the button component; disabling turns off the
		/// component before the collider.
		/// </summary>
		public void SetEnable( bool enable )
		{
			if(!_setEnableFlag)
			{
				return;
			}

			for( int index = 0; index < _buttons.Length; index++ )
			{
				
				if( enable == true )
				{
					_buttons[index].GetComponent<BoxCollider>().enabled = enable;
					_buttons[index].GetComponent<StageButton2D>().enabled = enable;
				}
				else
				{
					_buttons[index].GetComponent<StageButton2D>().enabled = enable;
					_buttons[index].GetComponent<BoxCollider>().enabled = enable;
				}
			}
		}
		
		public void SetEnableByIndex( int index, bool enable )
		{
			if(!_setEnableFlag)
			{
				return;
			}

			if( enable == true )
			{
				_buttons[index].GetComponent<BoxCollider>().enabled = enable;
				_buttons[index].GetComponent<StageButton2D>().enabled = enable;
			}
			else
			{
				_buttons[index].GetComponent<StageButton2D>().enabled = enable;
				_buttons[index].GetComponent<BoxCollider>().enabled = enable;
			}
		}

		/// <summary>
		/// Example with _buttonSize S and three tabs: index 0 uses "tab_02_01_{0}", index 1 uses
		/// "tab_02_02_{0}" and index 2 uses "tab_02_03_{0}". A lone tab is index 0 and gets the
		/// left image.
		/// </summary>
		private void SetButtonImage(bool onFlag,int buttonIndex)
		{
			//	デフォルト
			string baseImage;
			
			switch (_buttonSize)
			{
			case eSwitchButtonSize.S:
				
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = S_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = S_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = S_CENTER;
				}
					
				break;
				
				
			case eSwitchButtonSize.S_LONG:
				
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = S_LONG_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = S_LONG_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = S_LONG_CENTER;
				}
					
				break;
				
			case eSwitchButtonSize.L:
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = L_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = L_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = L_CENTER;
				}
					
				break;
				
			// Every position shares one image.
			case eSwitchButtonSize.Parameter_Info:
				baseImage = PARAMETER_TAB;
				break;
				
			case eSwitchButtonSize.StoryIdolSelect:
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = STORY_IDOL_SELECT_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = STORY_IDOL_SELECT_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = STORY_IDOL_SELECT_CENTER;
				}
					
				break;	
				
			// Only two images: index 0 gets the left image and any later index gets the right one.
			case eSwitchButtonSize.PartySelect:
				
				// 最初のボタン
				if (buttonIndex == 0)
				{
					baseImage = PARTY_SELECT_TAB_LEFT;
				}
				else
				{
					baseImage = PARTY_SELECT_TAB_RIGHT;
				}
				break;
				
			case eSwitchButtonSize.ProfileSelect:
				
				// 最初のボタン
				if (buttonIndex == 0)
				{
					baseImage = PROFILE_SELECT_TAB_LEFT;
				}
				else
				{
					baseImage = PROFILE_SELECT_TAB_RIGHT;
				}
				break;
				
			case eSwitchButtonSize.TourSelect:
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = TOUR_SELECT_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = TOUR_SELECT_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = TOUR_SELECT_CENTER;
				}
					
				break;
				
			// NONE and any other value fall back to the S images.
			default :
				// 最初のボタン
				if(buttonIndex == 0)
				{
					baseImage = S_LEFT;
				}
				// 最後のボタン
				else if (buttonIndex == _buttons.Length-1)
				{
					baseImage = S_RIGHT;
				}
				// ２つ以上のタブ切り用
				else
				{
					baseImage = S_CENTER;
				}
				break;
			}
			


			// 親コンポーネントのゲットを避ける処理
			StageButton2D stageButtonObjet = _buttons[buttonIndex].GetComponent<StageButton2D>();
			
			// The selected tab is disabled so it cannot be pressed again. Its labels get the
			// white-on-pink tab style at the recorded height.
			if (onFlag)
			{
				stageButtonObjet.normalSprite = string.Format(baseImage, ON);
				SetEnableByIndex(buttonIndex, false);
				
				//	ラベルのイメージを変更する
				UILabel[] labels = _buttons[buttonIndex].GetComponentsInChildren<UILabel>(true);
				
				for (int index = 0; index < labels.Length; index++)
				{
					NGUISurpport.SetTextFormat(labels[index], _textSize, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
					
					Vector3 vector = labels[index].transform.localPosition;
					
					vector.y = _onTextInitPosY;
				
					labels[index].transform.localPosition = vector;
				}
			}
			else
			{
				stageButtonObjet.normalSprite = string.Format(baseImage, OFF);
				// Unselected tabs are enabled for pressing. Their labels get the black-on-white
				// style, raised by OFF_TEXT_OFFSET.
				SetEnableByIndex(buttonIndex, true);
				
				//	ラベルのイメージを変更する
				UILabel[] labels = _buttons[buttonIndex].GetComponentsInChildren<UILabel>(true);
				
				for (int index = 0; index < labels.Length; index++)
				{
					NGUISurpport.SetTextFormat(labels[index], _textSize, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);

					Vector3 vector = labels[index].transform.localPosition;
					
					vector.y = _onTextInitPosY + OFF_TEXT_OFFSET;
				
					labels[index].transform.localPosition = vector;
					
				}
			}
		}
	}
}
