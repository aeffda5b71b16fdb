/*
 * Shows a song information popup with the title, the jacket and the explanation text, and for solo
 * lives a second tab that lists the cards tied to that solo live. Init must run first: it builds
 * the tab switch button, wires each tab to PushSwitchButton, and records where both scroll views
 * start and their clip offsets. SetData then reads the selected live from TempData and
 * WorkDataManager. Callers use the height checks and SetEnable methods to decide scroll bar
 * visibility, and ResetScrollView to return both views and the tab to their start.
 */
using System;
using System.Text;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 楽曲の説明を表示するポップアップ
	/// </summary>
	public class LiveSelectMusicInfoPopup : MonoBehaviour
	{
		/// <summary> タブの状態 </summary>
		public enum eTabStatus
		{
			/// <summary>
			/// Normal and Solo double as the SwitchButton tab indices 0 and 1; None means no tab
			/// has been applied yet.
			/// </summary>
			None = -1,
			Normal,
			Solo,
		}

		private const StaticText.TextId STATIC_POPUP_TITLE	= StaticText.TextId.LiveSelect0028;
		private const StaticText.TextId STATIC_TAB_NORMAL	= StaticText.TextId.LiveSelect0065;
		private const StaticText.TextId STATIC_TAB_SOLO		= StaticText.TextId.LiveSelect0066;
		private const string STRING_NEW_LINE				= "\n";

		private Int32 _selectLiveId;
		/// <summary>
		/// The divider line is drawn at this fill while the scroll bar is shown, and drawn full
		/// when scrolling is off.
		/// </summary>
		private float SCROLL_LINE_FILL_RATIO				= 0.97f;			// 線
		private Vector3 _scrollViewInitPos					= Vector3.zero;
		private Vector3 _soloScrollViewInitPos				= Vector3.zero;
		private Vector2 _scrollViewOffset					= Vector2.zero;
		private Vector2 _soloScrollViewOffset				= Vector2.zero;
		private WorkLiveData.LiveData _selectLiveData		= null;
		private SpringPanel _springPanel					= null;
		private SpringPanel _soloSpringPanel				= null;
		private SwitchButton _switchButtonClass				= null;
		private eTabStatus _nowTabStatus;
		/// <summary>
		/// This builder is reused across SetData calls; its length is reset before each solo list
		/// is built.
		/// </summary>
		private StringBuilder _soloTextBuilder;

		[SerializeField] private UITexture _jacketTexture;

		// テキスト ====
		[SerializeField] private UILabel _popupTitle;
		[SerializeField] private UILabel _musicTitle;
		[SerializeField] private UILabel _musicExplain;
		[SerializeField] private UILabel _soloMusicExplain;
		[SerializeField] private UISprite _line;

		[SerializeField] private GameObject _normalObject;	// 通常Live用のオブジェクト
		[SerializeField] private GameObject _soloObject;	// ソロLive用のオブジェクト
		[SerializeField] private GameObject _soloIconObject;// アイコン系
		
		[SerializeField] private UIScrollView  _scrollView;
		[SerializeField] private UIDragScrollView _draggable;
		[SerializeField] private UIPanel _scrollViewPanel;
		[SerializeField] private GameObject _scrollBar;
		
		[SerializeField] private UIScrollView _soloScrollView;
		[SerializeField] private UIDragScrollView _soloDraggable;
		[SerializeField] private UIPanel _soloScrollViewPanel;
		[SerializeField] private GameObject _soloScrollBar;
		
		[SerializeField] private GameObject _switchButton;
		[SerializeField] private GameObject _switchButtonParent;

		/// <summary> 初期化 </summary>
		public void Init()
		{
			MasterDataManager masterDataManager	= SingletonMonoBehaviour<MasterDataManager>.instance;
			_popupTitle.text					= masterDataManager.GetStaticText(STATIC_POPUP_TITLE );
			
			// スイッチボタン初期化 ========================
			GameObject switchButtonObject = GameObject.Instantiate(_switchButton);
			switchButtonObject.transform.SetParent(_switchButtonParent.transform);
			switchButtonObject.transform.localScale = Vector3.one;
			switchButtonObject.transform.localPosition = Vector3.zero;
			
			_switchButtonClass = switchButtonObject.GetComponent<SwitchButton>();
			// Tab indices come from the enum, so reordering the enum changes which tab gets which
			// text and callback.
			_switchButtonClass.defaultActiveIndex = (Int32)eTabStatus.Normal;
			_switchButtonClass.SetText( (Int32)eTabStatus.Normal, masterDataManager.GetStaticText(STATIC_TAB_NORMAL) );
			_switchButtonClass.SetText( (Int32)eTabStatus.Solo, masterDataManager.GetStaticText(STATIC_TAB_SOLO) );
			_switchButtonClass.Init();
			
			// Each tab's delegate targets PushSwitchButton by name, with its tab value stored as
			// the first parameter.
			EventDelegate normalEventDelegate = new EventDelegate(this, "PushSwitchButton");
			normalEventDelegate.parameters[0].value = eTabStatus.Normal;
			_switchButtonClass.SetCallbackFunc((Int32)eTabStatus.Normal, normalEventDelegate );
			
			EventDelegate soloEventDelegate = new EventDelegate(this, "PushSwitchButton");
			soloEventDelegate.parameters[0].value = eTabStatus.Solo;
			_switchButtonClass.SetCallbackFunc((Int32)eTabStatus.Solo, soloEventDelegate );
			
			_selectLiveData = null;
			_soloTextBuilder = new StringBuilder();
			// Starting at None makes sure the first PushSwitchButton call applies the tab state,
			// even for Normal.
			_nowTabStatus = eTabStatus.None;

			// The start position and clip offset are captured here for ResetScrollView, so Init
			// must run while the scroll views are at their start.
			_scrollViewInitPos = _scrollView.transform.localPosition;
			_scrollViewOffset = _scrollViewPanel.clipOffset;
			_springPanel = _scrollView.gameObject.GetComponent<SpringPanel> ();
			// A SpringPanel is added when missing, so that ResetScrollView can always set its
			// target.
			if (_springPanel == null) {
				_springPanel = _scrollView.gameObject.AddComponent<SpringPanel>();
			}

			_soloScrollViewInitPos = _soloScrollView.transform.localPosition;
			_soloScrollViewOffset = _soloScrollViewPanel.clipOffset;
			_soloSpringPanel = _soloScrollView.gameObject.GetComponent<SpringPanel> ();
			if (_soloSpringPanel == null) {
				_soloSpringPanel = _soloScrollView.gameObject.AddComponent<SpringPanel>();
			}
		}

		/// <summary> データ設定 </summary>
		public void SetData()
		{
			// Data is rebuilt only when the live id in TempData differs from the last one shown.
			// Repeated calls for the same live keep the texts as they are.
			if (_selectLiveId == (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId)
			{
				return;
			}

			_selectLiveId	= (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId;
			_selectLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
			_musicTitle.text		= _selectLiveData.GetMusicName();
			_musicExplain.text		= _selectLiveData.GetMusicInfoExplain();

			int jacketId	= (int)_selectLiveData.GetJacketId();
			// The jacket id appears twice in the path; for example, id 12 loads
			// Jacket/12/jacket_12_m.
			_jacketTexture.mainTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Jacket/{0}/jacket_{0}_m", jacketId), true);

			// Only solo lives show the tab switch; other lives hide it and leave the solo text as
			// it was.
			if ((int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Solo)
			{
				_switchButtonParent.SetActive( true );
				_soloTextBuilder.Length = 0;
				MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
				// Each card name goes on its own line, and every name, the last one included, is
				// followed by a newline.
				foreach (MasterCardData.CardData data in masterCardData.GetListWithSoloLive((int)_selectLiveData.GetMusicId()))
				{
					_soloTextBuilder.Append(data.name);
					_soloTextBuilder.Append(STRING_NEW_LINE);
				}
				_soloMusicExplain.text = _soloTextBuilder.ToString();
			}
			else
			{
				_switchButtonParent.SetActive( false );
			}

		}

		/// <summary> テキストの高さがスクロールエリアの高さより大きいか </summary>
		public bool GetIsExplainHeightMax()
		{
			// Compares the label height with the panel height; callers use the result to choose
			// whether the scroll bar is shown.
			if (_musicExplain.height > _scrollViewPanel.height) 
			{
				return true;		// scroll bar を表示する
			}
			return false;		// scroll bar を非表示にする
		}

		/// <summary> Solo テキストの高さがスクロールエリアの高さより大きいか </summary>
		/// <returns><c>true</c>, if solo height max was gotten, <c>false</c> otherwise.</returns>
		public bool GetIsSoloHeightMax()
		{
			if (_soloMusicExplain.height > _soloScrollViewPanel.height) 
			{
				return true;		// scroll bar を表示する
			}
			return false;		// scroll bar を非表示にする
		}

		/// <summary> スクロール位置をリセットする </summary>
		public void ResetScrollView()
		{
			// The spring target is also set to the start position, so a running SpringPanel does
			// not pull the view back toward an older target.
			_springPanel.target = _scrollViewInitPos;
			_scrollView.transform.localPosition = _scrollViewInitPos;
			_scrollViewPanel.clipOffset = _scrollViewOffset;
			_soloSpringPanel.target = _soloScrollViewInitPos;
			_soloScrollView.transform.localPosition = _soloScrollViewInitPos;
			_soloScrollViewPanel.clipOffset = _soloScrollViewOffset;
			// The switch is put back on the Normal tab, and PushSwitchButton shows the normal
			// objects unless Normal is already applied.
			_switchButtonClass.activeIndex = (int)eTabStatus.Normal;
			PushSwitchButton( eTabStatus.Normal );
		}

		/// <summary> ソロライブか </summary>
		/// <returns><c>true</c>, if solo live was gotten, <c>false</c> otherwise.</returns>
		public bool GetIsSoloLive()
		{
			// Returns false until SetData has loaded a live.
			if (_selectLiveData != null) 
			{
				return (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Solo;
			}
			return false;
		}

		/// <summary> スクロールビュー操作可能状態の設定 </summary>
		public void SetEnableScrollView(Boolean enable)
		{
			// Disabling hides the drag area and the scroll bar, so the text cannot be scrolled.
			_draggable.gameObject.SetActive(enable);
			_scrollBar.gameObject.SetActive(enable);
			if (enable) 
			{
				_line.fillAmount = SCROLL_LINE_FILL_RATIO;
			} 
			else 
			{
				_line.fillAmount = 1;
			}
		}

		/// <summary> ソロビュー操作可能状態の設定 </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void SetEnableSoloScrollView(Boolean enable)
		{
			_soloDraggable.gameObject.SetActive(enable);
			_soloScrollBar.gameObject.SetActive(enable);
		}

		/// <summary>TabButton Pushed</summary>
		public void PushSwitchButton(eTabStatus tabStatus)
		{
			// Pressing the tab that is already applied does nothing.
			if (_nowTabStatus == tabStatus)
			{
				return;
			}

			_nowTabStatus = tabStatus;

			if (tabStatus == eTabStatus.Normal)
			{
				// The icon object and the solo object are always shown together, opposite to the
				// normal object.
				_soloIconObject.SetActive(false);
				_normalObject.SetActive(true);
				_soloObject.SetActive(false);
			}
			else
			{
				_soloIconObject.SetActive(true);
				_normalObject.SetActive(false);
				_soloObject.SetActive(true);
			}
		}
	}
}
