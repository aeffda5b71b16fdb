/*
 * Holds the filter settings for an album search popup with three tabs: idol name, status, and
 * profile. Toggle and button callbacks write the chosen filters into public fields that other code
 * reads. Init copies the current values into the _prev* fields so that CancelFilterType can
 * restore them. Init and each tab switch raise _toInit, and the next Update then redraws every
 * toggle from the fields and shows only the active tab's objects. While the name tab is active,
 * Update also reports every frame through CallbackButtonFlag whether the typed text is long
 * enough.
 */
namespace Stage
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	public class AlbumFilterPopupDialog : MonoBehaviour
	{
		/// <summary>
		/// Signature of the owner's callback. This class passes false on the name tab while the
		/// text is too short, and true on the status and profile tabs or once the name text is long
		/// enough.
		/// </summary>
		public delegate void CallbackButtonFunc(bool flag);
		public CallbackButtonFunc CallbackButtonFlag;

		/// <summary>
		/// Maximum length of the submitted name. OnSubmitInput cuts the converted text to this many
		/// characters.
		/// </summary>
		private const int LIMIT_INPUT_LENGTH = 10;
		/// <summary>
		/// Added to LIMIT_INPUT_LENGTH in Init, so the input field accepts up to 20 characters
		/// while typing, but only 10 survive OnSubmitInput.
		/// </summary>
		private const int INPUT_TRANSLATION_BUFFER_SIZE = 10;

	/// <summary>
	/// 検索オプション.
	/// </summary>
		public AlbumList.NameFilterType _nameFilterType = AlbumList.NameFilterType.Disable;
		public AlbumList.AttributeFilterType _attributeFilterType = AlbumList.AttributeFilterType.All;
		public AlbumList.SinaiFilterType _sinaiFilterType = AlbumList.SinaiFilterType.All;
		public AlbumList.SearchType _searchType;
		public UILabel _labelFilterString;
		public StageUIInput _searchInput;
		/// <summary>
		/// Set once Update has run OnChangeText while the input was unfocused, and cleared when the
		/// input is focused again. These checks run only in a frame where Update handles _toInit.
		/// </summary>
		private bool isChecked;

		public AlbumList.VoiceFilterType _voiceFilterType;
		/// <summary>
		/// The first set of attribute toggles. The *2 set below mirrors the same attribute value on
		/// the profile tab, and Update always sets both sets together.
		/// </summary>
		[SerializeField] UIToggle _attributeCuteToggle;
		[SerializeField] UIToggle _attributeCoolToggle;
		[SerializeField] UIToggle _attributePassionToggle;
		[SerializeField] UIToggle _attributeAllToggle;
		[SerializeField] UIToggle _sinaiMaxToggle;
		[SerializeField] UIToggle _sinaiNonMaxToggle;
		[SerializeField] UIToggle _sinaiAllToggle;
		[SerializeField] UIToggle _voiceToggle;

		[SerializeField] UIToggle _attributeCuteToggle2;
		[SerializeField] UIToggle _attributeCoolToggle2;
		[SerializeField] UIToggle _attributePassionToggle2;
		[SerializeField] UIToggle _attributeAllToggle2;

		[SerializeField] UILabel _labelSelectHeight;
		[SerializeField] UILabel _labelSelectAge;
		[SerializeField] UILabel _labelSelectBirth;
		[SerializeField] UILabel _labelSelectBlood;
		[SerializeField] UILabel _labelSelectSizeB;
		[SerializeField] UILabel _labelSelectSizeW;
		[SerializeField] UILabel _labelSelectSizeH;
		[SerializeField] GameObject _cautionLabelObject;
		[SerializeField] GameObject _cautionSpriteObject;

		/// <summary>
		/// Snapshot taken by Init. CancelFilterType copies it back to discard changes made since
		/// the popup opened.
		/// </summary>
		AlbumList.VoiceFilterType _prevVoiceFilterType;
		int _prevHeightIndex;
		int _prevAgeIndex;
		int _prevBirthIndex;
		int _prevBloodIndex;
		int _prevSizeBIndex;
		int _prevSizeWIndex;
		int _prevSizeHIndex;

		AlbumList.AttributeFilterType _prevAttributeFilterType = AlbumList.AttributeFilterType.All;
		AlbumList.SinaiFilterType _prevSinaiFilterType = AlbumList.SinaiFilterType.All;

		/// <summary>
		/// One pull-down entry: the label shown to the user and the inclusive range copied into the
		/// public min/max fields. Birth and blood filters use only _min as a single value. Entry 0
		/// of every list has range 0..0 and is treated as "no filter" by the enable logic.
		/// </summary>
		public class ProfileSelect
		{
			public string _name { get; private set; }
			public int _min { get; private set; }
			public int _max { get; private set; }

			public ProfileSelect(string name, int min, int max)
			{
				this._name = name;
				this._min = min;
				this._max = max;
			}
		}
		/// <summary>
		/// Height choices. For example, picking index 2 sets _minHeight to 150, _maxHeight to 155
		/// and _enableHeight to true. The last open-ended entry uses 999 as its upper bound.
		/// </summary>
		[SerializeField]
		List<ProfileSelect> _listHeight = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("149cm以下",0,149),
			new ProfileSelect("150cm～155cm",150,155),
			new ProfileSelect("156cm～160cm",156,160),
			new ProfileSelect("161cm～165cm",161,165),
			new ProfileSelect("166cm～170cm",166,170),
			new ProfileSelect("171cm～175cm",171,175),
			new ProfileSelect("176cm以上",176,999),
		};
		/// <summary>
		/// Age choices. The final entry carries -1..-1 and, like every non-zero index, turns
		/// _enableAge on.
		/// </summary>
		[SerializeField]
		List<ProfileSelect> _listAge = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("12才以下",0,12),
			new ProfileSelect("13才～15才",13,15),
			new ProfileSelect("16才～18才",16,18),
			new ProfileSelect("19才～20才",19,20),
			new ProfileSelect("21才～25才",21,25),
			new ProfileSelect("26才～30才",26,30),
			new ProfileSelect("31才以上",31,999),
			new ProfileSelect("不明",-1,-1),
		};
		/// <summary>
		/// Month choices. Index n (1 to 12) puts n into _selectBirth through _min.
		/// </summary>
		[SerializeField]
		List<ProfileSelect> _listBirth = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("1月",1,1),
			new ProfileSelect("2月",2,2),
			new ProfileSelect("3月",3,3),
			new ProfileSelect("4月",4,4),
			new ProfileSelect("5月",5,5),
			new ProfileSelect("6月",6,6),
			new ProfileSelect("7月",7,7),
			new ProfileSelect("8月",8,8),
			new ProfileSelect("9月",9,9),
			new ProfileSelect("10月",10,10),
			new ProfileSelect("11月",11,11),
			new ProfileSelect("12月",12,12),
		};
		/// <summary>
		/// Blood choices. The stored code comes from _min and is copied to _selectBlood unchanged.
		/// </summary>
		[SerializeField]
		List<ProfileSelect> _listBlood = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("A型",2001,2001),
			new ProfileSelect("B型",2002,2002),
			new ProfileSelect("AB型",2003,2003),
			new ProfileSelect("O型",2004,2004),
		};
		/// <summary>
		/// These three size lists share the same pattern: index 0 means none, the open-ended
		/// entries top out at 999, and the last entry is -1..-1.
		/// </summary>
		[SerializeField]
		List<ProfileSelect> _listSizeB = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("70cm以下",0,70),
			new ProfileSelect("71cm～75cm",71,75),
			new ProfileSelect("76cm～80cm",76,80),
			new ProfileSelect("81cm～85cm",81,85),
			new ProfileSelect("86cm～90cm",86,90),
			new ProfileSelect("91cm以上",91,999),
			new ProfileSelect("不明",-1,-1),
		};
		[SerializeField]
		List<ProfileSelect> _listSizeW = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("50cm以下",0,50),
			new ProfileSelect("51cm～53cm",51,53),
			new ProfileSelect("54cm～56cm",54,56),
			new ProfileSelect("57cm～59cm",57,59),
			new ProfileSelect("60cm～62cm",60,62),
			new ProfileSelect("63cm以上",63,999),
			new ProfileSelect("不明",-1,-1),
		};
		[SerializeField]
		List<ProfileSelect> _listSizeH = new List<ProfileSelect>()
		{
			new ProfileSelect("設定なし",0,0),
			new ProfileSelect("70cm以下",0,70),
			new ProfileSelect("71cm～75cm",71,75),
			new ProfileSelect("76cm～80cm",76,80),
			new ProfileSelect("81cm～85cm",81,85),
			new ProfileSelect("86cm～90cm",86,90),
			new ProfileSelect("91cm以上",91,999),
			new ProfileSelect("不明",-1,-1),
		};

		/// <summary>
		/// Current positions in the seven lists above. 0 means the filter is off. Each index must
		/// stay within its list, because CancelFilterType and the pull-down callbacks index the
		/// lists directly.
		/// </summary>
		int _heightIndex;
		int _ageIndex;
		int _birthIndex;
		int _bloodIndex;
		int _sizeBIndex;
		int _sizeWIndex;
		int _sizeHIndex;

		/// <summary>
		/// Public results read by the search code. An _enable* flag is true exactly when its index
		/// is non-zero after a pull-down pick or a CancelFilterType call.
		/// </summary>
		public bool _enableHeight;
		public int _minHeight;
		public int _maxHeight;

		public bool _enableAge;
		public int _minAge;
		public int _maxAge;
		public bool _enableBirth;
		public int _selectBirth;
		public bool _enableBlood;
		public int _selectBlood;

		public bool _enableSizeB;
		public int _minSizeB;
		public int _maxSizeB;
		public bool _enableSizeW;
		public int _minSizeW;
		public int _maxSizeW;
		public bool _enableSizeH;
		public int _minSizeH;
		public int _maxSizeH;

		/// <summary>
		/// Becomes true the first time the name tab is selected. After that, the status and profile
		/// filters are no longer reset on entering that tab.
		/// </summary>
		bool _firstFlag;
		/// <summary>
		/// Raised by Init. It lets the first attribute or sinai toggle event after Init stay silent
		/// when it only re-selects the saved value. Cleared by the first handled toggle.
		/// </summary>
		bool _isFirstToggle;

		/// <summary>
		/// One-shot flags that silence the sound on the first selection of the status tab, the
		/// profile tab and the SinaiAll toggle.
		/// </summary>
		bool _isFirstStatus = true;
		bool _isFirstStatusLove = true;
		bool _isFirstProfile = true;

		[SerializeField] GameObject IdolNameSearchObjects;
		[SerializeField] GameObject IdolStatusSearchObjects;
		[SerializeField] GameObject IdolProfileSearchObjects;

		/// <summary>
		/// With true, the toggles jump straight to their new state without animating. Update turns
		/// this on while it sets values from code, then turns it off again.
		/// </summary>
		public void SetTogglesInstantTween(bool isInstant){
			_attributeCuteToggle.instantTween = isInstant;
			_attributeCoolToggle.instantTween = isInstant;
			_attributePassionToggle.instantTween = isInstant;
			_attributeAllToggle.instantTween = isInstant;
			_sinaiMaxToggle.instantTween = isInstant;
			_sinaiNonMaxToggle.instantTween = isInstant;
			_sinaiAllToggle.instantTween = isInstant;
			_voiceToggle.instantTween = isInstant;
			_attributeCuteToggle2.instantTween = isInstant;
			_attributeCoolToggle2.instantTween = isInstant;
			_attributePassionToggle2.instantTween = isInstant;
			_attributeAllToggle2.instantTween = isInstant;
		}
			
		/// <summary>
		/// Call before showing the popup. It saves every current filter into the _prev* fields for
		/// CancelFilterType and makes toggles instant. It only turns _enable* flags on for non-zero
		/// indexes and does not clear them for index 0. Setting _toInit makes the next Update
		/// redraw everything.
		/// </summary>
		public void Init()
		{
			_isFirstToggle = true;
			SetTogglesInstantTween(true);
			_prevAttributeFilterType = _attributeFilterType;
			_prevSinaiFilterType = _sinaiFilterType;

			_prevVoiceFilterType = _voiceFilterType;

			_prevHeightIndex = _heightIndex;
			if (_heightIndex != 0)_enableHeight = true;
			_prevAgeIndex = _ageIndex;
			if (_ageIndex != 0)_enableAge = true;
			_prevBirthIndex = _birthIndex;
			if (_birthIndex != 0)_enableBirth = true;
			_prevBloodIndex = _bloodIndex;
			if (_bloodIndex != 0)_enableBlood = true;
			_prevSizeBIndex = _sizeBIndex;
			if (_sizeBIndex != 0)_enableSizeB = true;
			_prevSizeWIndex = _sizeWIndex;
			if (_sizeWIndex != 0)_enableSizeW = true;
			_prevSizeHIndex = _sizeHIndex;
			if (_sizeHIndex != 0)_enableSizeH = true;

			// Allows 10 + 10 = 20 characters while typing. OnSubmitInput later cuts the text to
			// 10.
			_searchInput.characterLimit = LIMIT_INPUT_LENGTH + INPUT_TRANSLATION_BUFFER_SIZE;

			_toInit = true;
		}

		/// <summary>
		/// Restores the values saved by Init. For each profile list it re-reads the saved entry and
		/// rewrites the label, the range and the enable flag. The toggles are not redrawn here;
		/// that happens only when _toInit is next raised.
		/// </summary>
		public void CancelFilterType()
		{
			this._attributeFilterType = this._prevAttributeFilterType;
			this._sinaiFilterType = this._prevSinaiFilterType;
			this._voiceFilterType = _prevVoiceFilterType;

			_heightIndex = _prevHeightIndex;
			ProfileSelect lHeight = _listHeight[_heightIndex];
			_labelSelectHeight.text = lHeight._name;
			_minHeight = lHeight._min;
			_maxHeight = lHeight._max;
			if (_heightIndex != 0) _enableHeight = true;
			else _enableHeight = false;

			_ageIndex = _prevAgeIndex;
			ProfileSelect lAge = _listAge[_ageIndex];
			_labelSelectAge.text = lAge._name;
			_minAge = lAge._min;
			_maxAge = lAge._max;
			if (_ageIndex != 0) _enableAge = true;
			else _enableAge = false;

			_birthIndex = _prevBirthIndex;
			ProfileSelect lBirth = _listBirth[_birthIndex];
			_labelSelectBirth.text = lBirth._name;
			_selectBirth = lBirth._min;
			if (_birthIndex != 0) _enableBirth = true;
			else _enableBirth = false;

			_bloodIndex = _prevBloodIndex;
			ProfileSelect lBlood = _listBlood[_bloodIndex];
			_labelSelectBlood.text = lBlood._name;
			_selectBlood = lBlood._min;
			if (_bloodIndex != 0) _enableBlood = true;
			else _enableBlood = false;

			_sizeBIndex = _prevSizeBIndex;
			ProfileSelect lSizeB = _listSizeB[_sizeBIndex];
			_labelSelectSizeB.text = lSizeB._name;
			_minSizeB = lSizeB._min;
			_maxSizeB = lSizeB._max;
			if (_sizeBIndex != 0) _enableSizeB = true;
			else _enableSizeB = false;

			_sizeWIndex = _prevSizeWIndex;
			ProfileSelect lSizeW = _listSizeW[_sizeWIndex];
			_labelSelectSizeW.text = lSizeW._name;
			_minSizeW = lSizeW._min;
			_maxSizeW = lSizeW._max;
			if (_sizeWIndex != 0) _enableSizeW = true;
			else _enableSizeW = false;

			_sizeHIndex = _prevSizeHIndex;
			ProfileSelect lSizeH = _listSizeH[_sizeHIndex];
			_labelSelectSizeH.text = lSizeH._name;
			_minSizeH = lSizeH._min;
			_maxSizeH = lSizeH._max;
			if (_sizeHIndex != 0) _enableSizeH = true;
			else _enableSizeH = false;
		}

		void ResetNameSearch()
		{
			_nameFilterType = AlbumList.NameFilterType.Disable;
		}

		/// <summary>
		/// Sets the attribute and sinai toggles to All and shows only the inactive voice check
		/// button, so the status tab appears unfiltered.
		/// </summary>
		void ResetStatusSearch()
		{
			_attributeFilterType = AlbumList.AttributeFilterType.All;
			_sinaiFilterType = AlbumList.SinaiFilterType.All;
			_voiceFilterType = AlbumList.VoiceFilterType.All;
			_attributeAllToggle.value = true;
			_sinaiAllToggle.value = true;
			_voiceFilterType = AlbumList.VoiceFilterType.All;
			_checkVoiceActive.gameObject.SetActive(false);
			_checkVoiceDeactive.gameObject.SetActive(true);
		}

		/// <summary>
		/// Clears every profile filter. It sets the indexes, ranges and enable flags to zero,
		/// resets the labels to entry 0 of each list, and sets the profile-tab attribute toggle to
		/// All.
		/// </summary>
		void ResetProfileSearch()
		{
			_attributeFilterType = AlbumList.AttributeFilterType.All;
			_attributeAllToggle2.value = true;
			_enableHeight = false;
			_minHeight = 0;
			_maxHeight = 0;
			_enableAge = false;
			_minAge = 0;
			_maxAge = 0;
			_enableBirth = false;
			_selectBirth = 0;
			_enableBlood = false;
			_selectBlood = 0;
			_enableSizeB = false;
			_minSizeB = 0;
			_maxSizeB = 0;
			_enableSizeW = false;
			_minSizeW = 0;
			_maxSizeW = 0;
			_enableSizeH = false;
			_minSizeH = 0;
			_maxSizeH = 0;
			_heightIndex = 0;
			_ageIndex = 0;
			_birthIndex = 0;
			_bloodIndex = 0;
			_sizeBIndex = 0;
			_sizeWIndex = 0;
			_sizeHIndex = 0;
			_labelSelectHeight.text = _listHeight[0]._name;
			_labelSelectAge.text = _listAge[0]._name;
			_labelSelectBirth.text = _listBirth[0]._name;
			_labelSelectBlood.text = _listBlood[0]._name;
			_labelSelectSizeB.text = _listSizeB[0]._name;
			_labelSelectSizeW.text = _listSizeW[0]._name;
			_labelSelectSizeH.text = _listSizeH[0]._name;
		}

		/// <summary>
		/// Shared handler for every toggle, chosen by the GameObject name, so renaming a toggle
		/// object in the scene silently disables its case. Events for toggles turning off are
		/// ignored, so only the newly selected member of each group does any work.
		/// </summary>
		public void OnToggleChanged(UIToggle toggle)
		{
			if (toggle.value == false) return;
			// SE鳴らすか
			bool SEFlag = true;

			switch (toggle.name) 
			{
				// Name tab. The first visit also wipes the status and profile filters and stays
				// silent. Later visits only reset the name filter before re-enabling it.
				case "ToggleIdolName":
					ResetNameSearch();
						// 通知を受け取っていなかったら(初回のみ)
					if (!_firstFlag)	// アイドル名とステータスとプロフィールの条件クリア
					{
						ResetStatusSearch();
						ResetProfileSearch();
						_firstFlag = true;
						SEFlag = false;
					}

					// Turning the name filter on while reporting false makes the owner wait until
					// Update sees enough text.
					_searchType = AlbumList.SearchType.IdolName;
					_nameFilterType = AlbumList.NameFilterType.Enable;
					if (CallbackButtonFlag != null){
						CallbackButtonFlag(false);
					}
					this._toInit = true;

					_isFirstToggle = false;
					break;
				// The status and profile tabs always report true. The first entry into each stays
				// silent, and setting _toInit makes the next Update show the matching tab objects.
				case "ToggleStatus":
					this._searchType = AlbumList.SearchType.Status;
					_nameFilterType = AlbumList.NameFilterType.Disable;
					if (CallbackButtonFlag != null){
						CallbackButtonFlag(true);
					}
					if (_isFirstStatus)
					{
						SEFlag = false;
						_isFirstStatus = false;
					}
					this._toInit = true;
					_isFirstToggle = false;
					break;
				case "ToggleProfile":
					this._searchType = AlbumList.SearchType.Profile;
					_nameFilterType = AlbumList.NameFilterType.Disable;
					if (CallbackButtonFlag != null){
						CallbackButtonFlag(true);
					}
					if (_isFirstProfile)
					{
						SEFlag = false;
						_isFirstProfile = false;
					}
					this._toInit = true;
					_isFirstToggle = false;
					break;
				// On the first toggle event after Init, a match with the saved attribute means the
				// toggle was only re-selected to show the stored state, so no sound plays. For
				// example, if the saved value is Cute and Update turns Cute on, the result is
				// silence.
				case "AttributeCute":
					this._attributeFilterType = AlbumList.AttributeFilterType.Cute;
					// 初回OFFのときはSEを鳴らさない
					if (_isFirstToggle)
					{
						this._isFirstToggle = false;
						if (this._prevAttributeFilterType == AlbumList.AttributeFilterType.Cute)
						{
							SEFlag = false;
						}
					}
					break;
				case "AttributeCool":
					this._attributeFilterType = AlbumList.AttributeFilterType.Cool;
					if (_isFirstToggle)
					{
						this._isFirstToggle = false;
						if (this._prevAttributeFilterType == AlbumList.AttributeFilterType.Cool)
						{
							SEFlag = false;
						}
					}
					break;
				case "AttributePassion":
					this._attributeFilterType = AlbumList.AttributeFilterType.Passion;
					if (_isFirstToggle)
					{
						this._isFirstToggle = false;
						if (this._prevAttributeFilterType == AlbumList.AttributeFilterType.Passion)
						{
							SEFlag = false;
						}
					}
					break;
				case "AttributeAll":
					this._attributeFilterType = AlbumList.AttributeFilterType.All;
					if (_isFirstToggle)
					{
						_isFirstToggle = false;
						if (_prevAttributeFilterType == AlbumList.AttributeFilterType.All)
						{
							SEFlag = false;
						}
					}
					break;
				// This case clears _isFirstToggle without comparing against the saved sinai value.
				case "SinaiMax":
					this._sinaiFilterType = AlbumList.SinaiFilterType.Max;
					_isFirstToggle = false;
					break;
				case "SinaiNonMax":
					this._sinaiFilterType = AlbumList.SinaiFilterType.NonMax;
					if (_isFirstToggle)
					{
						this._isFirstToggle = false;
						if (this._prevSinaiFilterType == AlbumList.SinaiFilterType.NonMax)
						{
							SEFlag = false;
						}
					}
					break;
				// The first SinaiAll event ever is silent regardless of _isFirstToggle. After that
				// it follows the same rule as the attribute cases.
				case "SinaiAll":
					this._sinaiFilterType = AlbumList.SinaiFilterType.All;
					if (_isFirstStatusLove)
					{
						SEFlag = false;
						_isFirstStatusLove = false;
					}
					if (_isFirstToggle)
					{
						this._isFirstToggle = false;
						if (this._prevSinaiFilterType == AlbumList.SinaiFilterType.All)
						{
							SEFlag = false;
						}
					}
					break;
			}

			// The sound needs both SEFlag and a cleared _isFirstToggle. An event that leaves
			// _isFirstToggle set, such as a skipped toggle name, stays silent too.
			if (SEFlag && !_isFirstToggle)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1,false);
			}
		}

		/// <summary>
		/// Handles the voice check buttons and the six profile pull-downs, chosen by the button's
		/// GameObject name.
		/// </summary>
		public void OnButtonPressed(GameObject button)
		{
			switch (button.name)
			{
				// The two voice buttons act as one checkbox. Pressing the active one switches the
				// filter back to All, and exactly one of the pair stays visible.
				case "CheckVoiceActive":
					this._voiceFilterType = AlbumList.VoiceFilterType.All;
					this._checkVoiceActive.gameObject.SetActive(false);
					this._checkVoiceDeactive.gameObject.SetActive(true);
					break;
				case "CheckVoiceDeactive":
					this._voiceFilterType = AlbumList.VoiceFilterType.Voice;
					this._checkVoiceDeactive.gameObject.SetActive(false);
					this._checkVoiceActive.gameObject.SetActive(true);
					break;
				// Each pull-down press loads the PopupListDialog prefab and creates a new instance
				// as a sibling of this popup, at unit scale and local origin. The callback
				// receives the chosen index, then updates the label, the range fields, the enable
				// flag and the stored index, in that order.
				case "ButtonPullDownHeight":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listHeight, (selectIndex) =>
					{
						ProfileSelect select = _listHeight[selectIndex];
						_labelSelectHeight.text = select._name;
						if (selectIndex != 0) _enableHeight = true;
						else _enableHeight = false;
						_minHeight = select._min;
						_maxHeight = select._max;
						_heightIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownAge":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listAge, (selectIndex) =>
					{
						ProfileSelect select = _listAge[selectIndex];
						_labelSelectAge.text = select._name;
						if (selectIndex != 0) _enableAge = true;
						else _enableAge = false;
						_minAge = select._min;
						_maxAge = select._max;
						_ageIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownBirth":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listBirth, (selectIndex) =>
					{
						ProfileSelect select = _listBirth[selectIndex];
						_labelSelectBirth.text = select._name;
						if (selectIndex != 0) _enableBirth = true;
						else _enableBirth = false;
						// The birth filter is a single month, so only _min is kept.
						_selectBirth = select._min;  
						_birthIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownBlood":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listBlood, (selectIndex) =>
					{
						ProfileSelect select = _listBlood[selectIndex];
						_labelSelectBlood.text = select._name;
						if (selectIndex != 0) _enableBlood = true;
						else _enableBlood = false;
						// The blood filter is a single code taken from _min.
						_selectBlood = select._min; 
						_bloodIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownSizeB":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listSizeB, (selectIndex) =>
					{
						ProfileSelect select = _listSizeB[selectIndex];
						_labelSelectSizeB.text = select._name;
						if (selectIndex != 0) _enableSizeB = true;
						else _enableSizeB = false;
						_minSizeB = select._min;
						_maxSizeB = select._max;
						_sizeBIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownSizeW":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listSizeW, (selectIndex) =>
					{
						ProfileSelect select = _listSizeW[selectIndex];
						_labelSelectSizeW.text = select._name;
						if (selectIndex != 0) _enableSizeW = true;
						else _enableSizeW = false;
						_minSizeW = select._min;
						_maxSizeW = select._max;
						_sizeWIndex = selectIndex;
					});
					break;
				}
				case "ButtonPullDownSizeH":
				{
					var prefab = Resources.Load("Prefabs/View/Album/PopupListDialog", typeof(GameObject)) as GameObject;
					var popup = Instantiate(prefab) as GameObject;
					popup.transform.parent = this.transform.parent;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<PopupListDialog>().Init(_listSizeH, (selectIndex) =>
					{
						ProfileSelect select = _listSizeH[selectIndex];
						_labelSelectSizeH.text = select._name;
						if (selectIndex != 0) _enableSizeH = true;
						else _enableSizeH = false;
						_minSizeH = select._min;
						_maxSizeH = select._max;
						_sizeHIndex = selectIndex;
					});
					break;
				}
			}
		}

		/// <summary>
		/// Runs every frame. The name-tab check always runs. The full redraw below runs only in a
		/// frame after _toInit was raised.
		/// </summary>
		void Update()
		{
			if(_searchType == AlbumList.SearchType.IdolName)
			{
				// Two or more characters enable the owner's button. For example, "a" reports false
				// and also hides the caution label and sprite.
				if (this._labelFilterString.text.Length > 1) {
					if (CallbackButtonFlag != null) {
						CallbackButtonFlag(true);
					}
				} else {
					_cautionLabelObject.SetActive(false);
					_cautionSpriteObject.SetActive(false);
					if (CallbackButtonFlag != null){
						CallbackButtonFlag(false);
					}
				}
			}
			// Without a pending _toInit, the redraw below and the input-focus checks are skipped.
			if (_toInit == false)
				return;

			// ToggleがOnになってから描画までの1フレーム間で起こる描画音の発生を抑制
			SetTogglesInstantTween(true);

			#region SearchTypeの種類によって表示物を切り替える
				// All three tab groups are shown first, and the tab switch further down hides the
				// two that do not match _searchType.
				IdolNameSearchObjects.SetActive(true);
				IdolStatusSearchObjects.SetActive(true);
				IdolProfileSearchObjects.SetActive(true);
			#endregion

			#region 値によって各Objectのチェック状態を更新する
				// Every toggle is cleared before the matching one is set, so each group ends with
				// exactly one toggle on, even if its value has not changed.
				this._attributeCuteToggle.value = false;
				this._attributeCuteToggle2.value = false;
				this._attributeCoolToggle.value = false;
				this._attributeCoolToggle2.value = false;
				this._attributePassionToggle.value = false;
				this._attributePassionToggle2.value = false;
				this._attributeAllToggle.value = false;
				this._attributeAllToggle2.value = false;
				this._sinaiAllToggle.value = false;
				this._sinaiMaxToggle.value = false;
				this._sinaiNonMaxToggle.value = false;

				switch (this._attributeFilterType)
				{
					case AlbumList.AttributeFilterType.Cute:
						this._attributeCuteToggle.value = true;
						this._attributeCuteToggle2.value = true;
						break;
					case AlbumList.AttributeFilterType.Cool:
						this._attributeCoolToggle.value = true;
						this._attributeCoolToggle2.value = true;
						break;
					case AlbumList.AttributeFilterType.Passion:
						this._attributePassionToggle.value = true;
						this._attributePassionToggle2.value = true;
						break;
					case AlbumList.AttributeFilterType.All:
						this._attributeAllToggle.value = true;
						this._attributeAllToggle2.value = true;
						break;
				}

				switch (this._sinaiFilterType)
				{
					case AlbumList.SinaiFilterType.All:
						this._sinaiAllToggle.value = true;
						break;
					case AlbumList.SinaiFilterType.Max:
						this._sinaiMaxToggle.value = true;
						break;
					case AlbumList.SinaiFilterType.NonMax:
						this._sinaiNonMaxToggle.value = true;
						break;
				}

				switch (this._voiceFilterType)
				{
					case AlbumList.VoiceFilterType.All:
						this._checkVoiceDeactive.gameObject.SetActive(true);
						this._checkVoiceActive.gameObject.SetActive(false);
						break;
					case AlbumList.VoiceFilterType.Voice:
						this._checkVoiceDeactive.gameObject.SetActive(false);
						this._checkVoiceActive.gameObject.SetActive(true);
						break;
				}
			#endregion

			#region タブによって表示切り替え
				// Hides the groups that do not belong to the current tab. A _searchType outside
				// these three cases leaves all three groups visible.
				switch (this._searchType)
				{
					case AlbumList.SearchType.IdolName:
						IdolStatusSearchObjects.SetActive(false);
						IdolProfileSearchObjects.SetActive(false);
						break;
					case AlbumList.SearchType.Status:
						IdolNameSearchObjects.SetActive(false);
						IdolProfileSearchObjects.SetActive(false);
						break;
					case AlbumList.SearchType.Profile:
						IdolNameSearchObjects.SetActive(false);
						IdolStatusSearchObjects.SetActive(false);
						break;
				}
			#endregion

			// トグルのTweenを行うようにする
			SetTogglesInstantTween(false);

			// Cleared after the redraw, so each raise of _toInit redraws exactly once.
			this._toInit = false;

			// When the input is unfocused and not yet handled, the text is cleaned once through
			// OnChangeText.
			if (!_searchInput.isSelected && !isChecked)
			{
				OnChangeText();
				isChecked = true;
			}

			if (_searchInput.isSelected && isChecked)
			{
				isChecked = false;
			}
		}

		bool _toInit = false;

		/// <summary>
		/// Runs the text through Cute.Utility.ConvertInputText and then removes every newline, so
		/// the stored value is always a single line.
		/// </summary>
		void CheckText()
		{
			_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);
			Regex rex = new Regex("\n");
			_searchInput.value = rex.Replace(_searchInput.value, string.Empty);
		}

		/// <summary>
		/// Skipped while the field is focused, so the text is not rewritten while the user is
		/// typing.
		/// </summary>
		public void OnChangeText()
		{
			if (_searchInput.isSelected)
				return;

			CheckText();
		}

		/// <summary>
		/// Converts the text first, so the 10-character limit applies to the converted text. For
		/// example, 12 converted characters keep only the first 10. CheckText then converts again
		/// and strips newlines, which can shorten the text further.
		/// </summary>
		public void OnSubmitInput()
		{

			_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value );
			if (_searchInput.value.Length > (LIMIT_INPUT_LENGTH))
			{
				_searchInput.value = _searchInput.value.Substring(0, (LIMIT_INPUT_LENGTH));
			}
			CheckText();
		}

		/// <summary>
		/// The two halves of the voice checkbox. The code always toggles their GameObjects together
		/// so that only one is visible.
		/// </summary>
		[SerializeField] UIButton _checkVoiceActive;
		[SerializeField] UIButton _checkVoiceDeactive;
	}
}
