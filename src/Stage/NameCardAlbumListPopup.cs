/*
 * Lets the player pick an idol card from their album as a grid of icons, eight per scroll row.
 * Init must run first, and OpenAlbumList builds the card list on its first call. AlbumInit
 * collects every released card sorted by album id. ResetFilterData narrows that list to owned
 * cards that match the current filter fields and resizes the wrap scroll, which fills rows through
 * InitPlate and SetPlateData. The filter popup writes those fields through DecideSearchPopup,
 * which then runs ResetFilterData again; tapping an icon only changes the tentative selection,
 * kept apart from the confirmed card id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
	// アルバムからアイドルを選択するリスト
	public class NameCardAlbumListPopup : MonoBehaviour
	{
		#region Define
		public enum ShowIconType
		{
			All = 0,
			Possess = 1,
		}

		public enum SearchType
		{
			IdolName = 0,
			Status = 1,
			Profile = 2,
		}

		public enum NameFilterType
		{
			Enable = 0,
			Disable = 1
		}

		/// <summary>
		/// DecideSearchPopup casts the dialog's value to this enum by number, so the member order
		/// must match the dialog's own enum.
		/// </summary>
		public enum AttributeFilterType
		{
			Cute = 0,  // MasterCardAttributeを使うと余分な要素が多すぎてシリアライズするのが面倒なのでCuteから
			Cool,
			Passion,
			All,
		}

		public enum SinaiFilterType
		{
			Max = 0,
			NonMax,
			All,
		}

		public enum VoiceFilterType
		{
			All = 0,
			Voice,
		}
		#endregion
		/// <summary>
		/// Number of card icons on one scroll row; InitPlate creates this many children and
		/// SetPlateData maps row index to list offset with it.
		/// </summary>
		private const int TABLE_ICON_NUM = 8;
		/// <summary>
		/// Cards with this album id are dropped in AlbumInit and never listed.
		/// </summary>
		private const int UNRELEASED_ALBUM_ID = 0;

		// アセット名
		private const string CARD_ASSET_NAME = "card_{0:00000}_s.unity3d";

		#region SerializeField
		// ワープスクロールマネージャ
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private GameObject _prefabCardIcon;

		[SerializeField]
		private GameObject _instanceAlbumFilterPopupDialog;

		[SerializeField]
		private AlbumPopupIdolDetail _idolDetail;

		[SerializeField]
		private UILabel _titleLabel;

		[SerializeField]
		private UILabel _explainLabel;

		// アルバム検索ボタン
		[SerializeField]
		private UIButton _buttonIdolSearch;
		#endregion SerializeField

		private MasterDataManager _masterDataManager;
		private WorkAlbumData _workAlbumData;
		private MasterCardData _masterCardData;
		/// <summary>
		/// Card the user last tapped (tentative), as opposed to _selectCardId, the confirmed card;
		/// SetIcon shows the choice frame for this one and the selected mark for the other.
		/// </summary>
		private int _selectTempCardId;
		private int _selectCardId;
		private Popup _filterPopup;
		/// <summary>
		/// Card data of the last tapped or reset card, exposed through cardData.
		/// </summary>
		private MasterCardData.CardData _CardData;
		private VoiceFilterType _voiceFilterType;
		private bool _enableHeight;
		/// <summary>
		/// A minimum of -1 on any range filter switches that filter to its own mode in
		/// ResetFilterData instead of a min/max check.
		/// </summary>
		private int _minHeight;
		private int _maxHeight;
		private bool _enableAge;
		private int _minAge;
		private int _maxAge;
		private bool _enableBirth;
		private int _selectBirth;
		private bool _enableBlood;
		private int _selectBlood;
		private bool _enableSizeB;
		private int _minSizeB;
		private int _maxSizeB;
		private bool _enableSizeW;
		private int _minSizeW;
		private int _maxSizeW;
		private bool _enableSizeH;
		private int _minSizeH;
		private int _maxSizeH;
		
		public MasterCardData.CardData cardData
		{
			get
			{
				return _CardData;
			}
		}
		
		public GameObject albumFilterPopupDialog
		{
			get { return _instanceAlbumFilterPopupDialog; }
		}

		public int selectCardId
		{
			get { return _selectCardId; }
			set { _selectCardId = value; }
		}

		public IconDownloadManager iconDownLoadManager
		{
			get { return _iconDownLoadManager; }
		}

		public bool backLeyFlag
		{
			get { return _backKeyFlag; }
		}

		#region SerializeField
		// 画像ダウンロードマネージャ
		[SerializeField]
		private IconDownloadManager _iconDownLoadManager;
		#endregion SerializeField

		/// <summary>
		/// Whether the popup plays its closing animation.
		/// </summary>
		public bool _enableOutAnimation = true;

		/// <summary>
		/// Icons filled by SetPlateData; used by click, SetIcon and SetNowSelectIcon to update
		/// frames. ResetFilterData empties it before the rows are rebuilt.
		/// </summary>
		private List<NameCardCardIcon> _cardIconList = new List<NameCardCardIcon>();

		private NameFilterType _nameFilterType = NameFilterType.Disable;
		private string _filterString = string.Empty;
		private AttributeFilterType _attributeFilterType = AttributeFilterType.All;
		private SinaiFilterType _sinaiFilterType = SinaiFilterType.All;
		/// <summary>
		/// Result of ResetFilterData that the scroll rows display; _albumCardDatas is the
		/// unfiltered source it is copied from.
		/// </summary>
		private List<MasterCardData.CardData> _filteredCardDatas = new List<MasterCardData.CardData>();
		private List<MasterCardData.CardData> _albumCardDatas = new List<MasterCardData.CardData>();
		/// <summary>
		/// Set once AlbumInit has run, so later openings only refresh the selection marks.
		/// </summary>
		private bool _isAlbumDataLoaded;
		private bool _openingDetailPopup;
		private bool _backKeyFlag = true;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// Must run before OpenAlbumList, since AlbumInit and ResetFilterData read master data
			// through this field.
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_idolDetail.CreateDetailFrame(_iconDownLoadManager);
			_titleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0138);
			_explainLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0142);
		}

		/// <summary>
		/// アルバムリストを開く.
		/// </summary>
		public void OpenAlbumList()
		{
			// The first opening builds the list; later openings keep the list and filters and only
			// redraw selection marks.
			if (false == this._isAlbumDataLoaded)
			{
				this.AlbumInit();
			}
			else
			{
				SetNowSelectIcon();
			}
			_buttonIdolSearch.isEnabled = true;
		}

		private void AlbumInit()
		{
			this._workAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
			this._masterCardData = _masterDataManager.masterCardData;

			// Every card in master data, released or not, owned or not; ownership is checked later
			// in ResetFilterData.
			_albumCardDatas = new List<MasterCardData.CardData>(this._masterCardData.dictionary.Values);

			// Ascending album id, so the grid follows album order; subtracting ids gives the
			// comparer's sign.
			_albumCardDatas.Sort(delegate(MasterCardData.CardData x, MasterCardData.CardData y)
			{
				return x.albumId - y.albumId;
			});
			
			// Walks backwards so RemoveAt does not shift entries that are still to be checked.
			for (var i = this._albumCardDatas.Count - 1; i >= 0; --i)
			{
				if (this._albumCardDatas[i].albumId == UNRELEASED_ALBUM_ID)
				{
					this._albumCardDatas.RemoveAt(i);
				}
			}

			// Starts with zero rows; ResetFilterData right after sets the real row count, and it
			// needs _workAlbumData and _albumCardDatas already set.
			this._wrapScrollManager.CreateList(0, InitPlate, SetPlateData);

			ResetFilterData();

			this._isAlbumDataLoaded = true;
		}

		/// <summary>
		/// タップ中のカードデータをカードIDで再取得
		/// </summary>
		/// <param name="cardId"></param>
		public void ResetSelectIconData(int cardId)
		{
			// Both the confirmed and the tentative selection move to this card; _CardData only
			// changes when master data has the id.
			_selectCardId = cardId;
			_selectTempCardId = cardId;
			MasterCardData.CardData cardData = _masterDataManager.masterCardData.Get(cardId);
			if(cardData != null)
			{
				_CardData = cardData;
			}
		}
		
		private void ResetFilterData()
		{
			var masterCharas = this._masterDataManager.masterCharaData.dictionary;

			// Each filter below removes cards from this copy in turn, so a card must pass all
			// enabled filters to stay.
			this._filteredCardDatas = new List<MasterCardData.CardData>(this._albumCardDatas);

			for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
			{
				// Only cards present in the player's album data are listed.
				if (!this._workAlbumData.dictionary.ContainsKey(this._filteredCardDatas[i].id))
				{
					this._filteredCardDatas.RemoveAt(i);
				}
			}

			// Hiragana input and both the reading and the name are turned to half-width katakana,
			// so a substring match works across the two scripts.
			if (this._nameFilterType == NameFilterType.Enable && this._filterString != string.Empty)
			{
				string hiragana = Kana.HiraganaToHankatakana(this._filterString);

				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					string nameKana = Kana.HiraganaToHankatakana((string)masterCharas[this._filteredCardDatas[i].charaId].nameKana);
					string name = Kana.HiraganaToHankatakana((string)masterCharas[this._filteredCardDatas[i].charaId].name);

					if (nameKana.IndexOf(hiragana) == -1 && name.IndexOf(hiragana) == -1)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}
			
			// Attribute values 1, 2 and 3 are matched for Cute, Cool and Passion; All keeps every
			// card.
			if (_attributeFilterType == AttributeFilterType.Cute)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (this._filteredCardDatas[i].attribute != 1)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}
			else if (_attributeFilterType == AttributeFilterType.Cool)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (this._filteredCardDatas[i].attribute != 2)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}
			else if (_attributeFilterType == AttributeFilterType.Passion)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (this._filteredCardDatas[i].attribute != 3)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}

			// Max keeps only cards whose album entry has isLoveMax set; NonMax drops those.
			if (_sinaiFilterType == SinaiFilterType.Max)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (_workAlbumData.dictionary.ContainsKey(this._filteredCardDatas[i].id))
					{
						if (!_workAlbumData.dictionary[(int)this._filteredCardDatas[i].id].isLoveMax)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}
			else if (_sinaiFilterType == SinaiFilterType.NonMax)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (_workAlbumData.dictionary.ContainsKey(this._filteredCardDatas[i].id) && _workAlbumData.dictionary[(int)this._filteredCardDatas[i].id].isLoveMax)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}

			// Voice keeps only cards whose character's voice string is not empty.
			if (_voiceFilterType == VoiceFilterType.Voice)
			{
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					if (masterCharas[this._filteredCardDatas[i].charaId].voice == string.Empty)
					{
						this._filteredCardDatas.RemoveAt(i);
					}
				}
			}

			if (_enableHeight)
			{//高さを検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					// With -1 as minimum, only characters whose height is at least 1000 stay;
					// otherwise the range check is inclusive at both ends, e.g. min 150 and max
					// 160 keep 150 and 160.
					if (this._minHeight == -1)
					{//指定なしの場合
						if (chara.height < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (chara.height < this._minHeight || chara.height > this._maxHeight)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableAge)
			{//年齢を検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					// Same rule as height: -1 keeps only ages of 1000 or more, else an inclusive
					// min/max range.
					if (this._minAge == -1)
					{//指定なしの場合
						if (chara.age < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (chara.age < this._minAge || chara.age > this._maxAge)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableBirth)
			{//誕生月を検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					// -1 keeps only birth month values of 1000 or more; any other value must equal
					// the month exactly.
					if (this._selectBirth == -1)
					{//指定なしの場合
						if (chara.birthMonth < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (this._selectBirth != chara.birthMonth)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableBlood)
			{//血液型を検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					// Any value other than -1 must equal the character's blood type exactly.
					if (this._selectBlood == -1)
					{//指定なしの場合
						this._filteredCardDatas.RemoveAt(i);
					}
					else
					{
						if (this._selectBlood != chara.bloodType)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableSizeB)
			{//バストを検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					// Bust, waist and hip filters each use bodySize1, bodySize2 and bodySize3 with
					// the same -1 and inclusive range rules as height.
					if (this._minSizeB == -1)
					{//指定なしの場合
						if (chara.bodySize1 < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (chara.bodySize1 < this._minSizeB || chara.bodySize1 > this._maxSizeB)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableSizeW)
			{//ウエストを検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					if (this._minSizeW == -1)
					{//指定なしの場合
						if (chara.bodySize2 < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (chara.bodySize2 < this._minSizeW || chara.bodySize2 > this._maxSizeW)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			
			if (_enableSizeH)
			{//ヒップを検索する場合
				for (var i = this._filteredCardDatas.Count - 1; i >= 0; --i)
				{
					MasterCharaData.CharaData chara = masterCharas[this._filteredCardDatas[i].charaId];
					if (this._minSizeH == -1)
					{//指定なしの場合
						if (chara.bodySize3 < 1000)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
					else
					{
						if (chara.bodySize3 < this._minSizeH || chara.bodySize3 > this._maxSizeH)
						{
							this._filteredCardDatas.RemoveAt(i);
						}
					}
				}
			}
			// Row count, rounded up: 19 cards give ceil(19 / 8) = 3 rows, the last one partly
			// filled.
			int mod = Mathf.CeilToInt(this._filteredCardDatas.Count / (float)TABLE_ICON_NUM);

			if (this._cardIconList.Count > 0)
			{
				this._cardIconList.Clear();
			}

			// Rebuilding the scroll view calls SetPlateData for the visible rows, which refills
			// _cardIconList.
			this._wrapScrollManager.RecreateScrollView(mod);
		}

		private void OnClickCardIcon(MasterCardData.CardData cardData)
		{
			// Tapping only changes the tentative selection and its frame; _selectCardId stays as
			// it was.
			_CardData = cardData;

			_selectTempCardId = _CardData.id;
			// Only icons already in _cardIconList get their frame updated.
			foreach (var cardIcon in _cardIconList)
			{
				var cardDataTmp = cardIcon.cardData;
				if (_selectTempCardId == cardDataTmp.id)
				{
					cardIcon.ChoiceFrameVisible(true);
				}
				else
				{
					cardIcon.ChoiceFrameVisible(false);
				}
			}
		}

		public void CloseDetailPopup(Popup popup)
		{
			// Any voice still playing is stopped before the detail popup closes.
			if(SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			popup.Close();
		}

		/// <summary>
		/// Called by the wrap scroll for each new row object; adds TABLE_ICON_NUM icon children and
		/// links their drag handlers to the scroll view so dragging an icon scrolls the list.
		/// </summary>
		void InitPlate(GameObject plate)
		{
			for (var i = 0; i < TABLE_ICON_NUM; ++i)
			{
				GameObject card = NGUITools.AddChild(plate, this._prefabCardIcon);
				UIDragScrollView dragScrollView = card.GetComponent<UIDragScrollView>();
				dragScrollView.scrollView = this._scrollView;
			}
		}

		/// <summary>
		/// Fills the row at this index from _filteredCardDatas. For 19 cards and index 2 the offset
		/// is 16 and (2 + 1) * 8 = 24 exceeds 19, so useNum = 3: children 0 to 2 show cards 16 to
		/// 18 and 3 to 7 are hidden.
		/// </summary>
		private void SetPlateData(GameObject obj, int index)
		{
			var useNum = TABLE_ICON_NUM;

			var offset = index * TABLE_ICON_NUM;

			// 端数
			if (this._filteredCardDatas.Count < (index + 1) * TABLE_ICON_NUM)
			{
				useNum = this._filteredCardDatas.Count - index * TABLE_ICON_NUM;
			}

			for (int childCount = 0; childCount < obj.transform.childCount; ++childCount)
			{
				var child = obj.transform.GetChild(childCount).gameObject;

				if (childCount >= useNum)
				{
					child.SetActive(false);
				}
				else
				{
					child.SetActive(true);

					var isPossession = false;

					var realIndex = index * TABLE_ICON_NUM + childCount;

					MasterCardData.CardData cardData = _filteredCardDatas[offset + childCount];
					// All listed cards passed the ownership filter, so this is true for each shown
					// card.
					if (this._workAlbumData.dictionary.ContainsKey(cardData.id))
					{
						isPossession = true;
					}

					NameCardCardIcon cardIcon = child.GetComponent<NameCardCardIcon>();
					// SetIcon is handed over as a callback so the icon can apply the current
					// selection marks.
					cardIcon.SetShowIcon(_filteredCardDatas[offset + childCount], isPossession, OnClickCardIcon, _iconDownLoadManager , SetIcon);
					cardIcon.realIndex = realIndex;
					_cardIconList.Add(cardIcon);
				}
			}
		}

		void SetIcon(NameCardCardIcon icon)
		{
			// Selected mark follows the confirmed id, choice frame follows the tentative id; both
			// can be on the same icon.
			if (icon.cardData.id == _selectCardId)
			{
				icon.SetIconVisible(true);
			}
			if (icon.cardData.id == _selectTempCardId)
			{
				icon.ChoiceFrameVisible(true);
			}
		}

		void SetNowSelectIcon()
		{
			// Clears every mark, then shows both the mark and the frame on the confirmed card
			// only.
			for (var i = 0; i < _cardIconList.Count; ++i)
			{
				NameCardCardIcon cardIcon = _cardIconList[i];

				cardIcon.SetIconVisible(false);
				cardIcon.ChoiceFrameVisible(false);

				if(cardIcon.cardData.id == _selectCardId)
				{
					cardIcon.SetIconVisible(true);
					cardIcon.ChoiceFrameVisible(true);
				}
			}
		}

		/// <summary>
		/// Only a button named OpenFilterButton is handled; any other name does nothing.
		/// </summary>
		public void OnButtonPressed(Object button)
		{
			switch (button.name)
			{
			case "OpenFilterButton":
				if(_openingDetailPopup)
				{
					return;
				}
				// FIRST is bound to CloseSearchPopup and SECOND to DecideSearchPopup, by method
				// name with the dialog object as the single argument.
				this._filterPopup = _instanceAlbumFilterPopupDialog.GetComponent<Popup>();

				this._filterPopup.height = 593f;
				this._filterPopup.buttonType = Popup.eButtonType.SEARCH_CANCEL;
				EventDelegate deleA = new EventDelegate(this, "CloseSearchPopup");
				deleA.parameters[0].value = this._instanceAlbumFilterPopupDialog;
				this._filterPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, deleA);

				EventDelegate deleB = new EventDelegate(this, "DecideSearchPopup");
				deleB.parameters[0].value = this._instanceAlbumFilterPopupDialog;
				this._filterPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, deleB);

				
				AlbumFilterPopupDialog filterPopup = this._instanceAlbumFilterPopupDialog.GetComponent<AlbumFilterPopupDialog>();
				// Set before Init so the dialog can enable or disable the search button through
				// CallbackButtonOnOff.
				filterPopup.CallbackButtonFlag = CallbackButtonOnOff;
				filterPopup.Init();

				this._instanceAlbumFilterPopupDialog.GetComponent<Popup>().SetCallbackFuncAfterOpningPopup(
					delegate()
					{
						filterPopup.SetTogglesInstantTween(false);
					});

				this._filterPopup.SetCallbackFuncAfterClosingPopup(
					delegate ()
					{
						//option側で実行する検索を、ソート画面でも実行させない為
						_backKeyFlag = true;
					});

				this._filterPopup.Open();
				break;
			}
		}

		/// <summary>
		/// 次ページボタンの表示非表示
		/// </summary>
		/// <param name="flag"></param>
		public void CallbackButtonOnOff(bool flag)
		{
			// Relies on _filterPopup having been set when the filter popup was opened.
			this._filterPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
		}

		public void CloseSearchPopup(GameObject dialogObj)
		{
			//再取得して保持してたstringを消す
			dialogObj.GetComponent<AlbumFilterPopupDialog>().CancelFilterType();
			Popup popup = dialogObj.GetComponent<Popup>();
			popup.Close();
		}

		public void DecideSearchPopup(GameObject dialogObj)
		{
			// Cleared here and set back to true by the after-closing callback registered when the
			// popup was opened.
			this._backKeyFlag = false;

			AlbumFilterPopupDialog albumFilterPopupDialog = dialogObj.GetComponent<AlbumFilterPopupDialog>();

			//全て初期化してから
			this._nameFilterType = NameFilterType.Disable;
			this._filterString = string.Empty;
			this._attributeFilterType = AttributeFilterType.All;
			this._sinaiFilterType = SinaiFilterType.All;
			this._voiceFilterType = VoiceFilterType.All;
			this._enableHeight = false;
			this._enableAge = false;
			this._enableBirth = false;
			this._enableBlood = false;
			this._enableSizeB = false;
			this._enableSizeW = false;
			this._enableSizeH = false;
			
			//必要そうなものに入れる
			if ((int)albumFilterPopupDialog._searchType == (int)SearchType.IdolName)
			{
				// Makes the dialog take the text being typed before the label text is read.
				albumFilterPopupDialog.OnSubmitInput();
				this._nameFilterType = (NameFilterType)albumFilterPopupDialog._nameFilterType;
				this._filterString = albumFilterPopupDialog._labelFilterString.text;
			}
			else if (albumFilterPopupDialog._searchType == AlbumList.SearchType.Status)
			{
				this._attributeFilterType = (AttributeFilterType)albumFilterPopupDialog._attributeFilterType;
				this._sinaiFilterType = (SinaiFilterType)albumFilterPopupDialog._sinaiFilterType;
				this._voiceFilterType = (VoiceFilterType)albumFilterPopupDialog._voiceFilterType;
			}
			else if (albumFilterPopupDialog._searchType == AlbumList.SearchType.Profile)
			{
				// Profile search also copies the attribute choice along with the body ranges.
				this._attributeFilterType = (AttributeFilterType)albumFilterPopupDialog._attributeFilterType;
				this._enableHeight = albumFilterPopupDialog._enableHeight;
				this._minHeight = albumFilterPopupDialog._minHeight;
				this._maxHeight = albumFilterPopupDialog._maxHeight;
				this._enableAge = albumFilterPopupDialog._enableAge;
				this._minAge = albumFilterPopupDialog._minAge;
				this._maxAge = albumFilterPopupDialog._maxAge;
				this._enableBirth = albumFilterPopupDialog._enableBirth;
				this._selectBirth = albumFilterPopupDialog._selectBirth;
				this._enableBlood = albumFilterPopupDialog._enableBlood;
				this._selectBlood = albumFilterPopupDialog._selectBlood;
				this._enableSizeB = albumFilterPopupDialog._enableSizeB;
				this._minSizeB = albumFilterPopupDialog._minSizeB;
				this._maxSizeB = albumFilterPopupDialog._maxSizeB;
				this._enableSizeW = albumFilterPopupDialog._enableSizeW;
				this._minSizeW = albumFilterPopupDialog._minSizeW;
				this._maxSizeW = albumFilterPopupDialog._maxSizeW;
				this._enableSizeH = albumFilterPopupDialog._enableSizeH;
				this._minSizeH = albumFilterPopupDialog._minSizeH;
				this._maxSizeH = albumFilterPopupDialog._maxSizeH;
			}

			Popup popup = dialogObj.GetComponent<Popup>();
			popup.Close();
			
			// Runs after the popup is closed and all filter fields are copied, so the grid
			// reflects the new filters.
			ResetFilterData();
		}
	}
}
