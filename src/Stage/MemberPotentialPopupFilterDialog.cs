/*
 * Drives a member filter dialog with three search modes (name, status, profile) and keeps every
 * choice in the shared TempData.potentialTemp object, so the choices outlive the dialog. Init
 * copies potentialTemp into the _prev fields and sets _toInit. The next Update then calls
 * SetToglesParam, which makes the toggles, check buttons and visible panels match potentialTemp.
 * CancelFilterType later writes the saved copy back. Toggle and button handlers write
 * potentialTemp as the user picks, and each profile pulldown opens a list popup whose callback
 * stores the chosen row index and its range. Search text goes through
 * Cute.Utility.ConvertInputText with newlines removed, and it is cut short on submit.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Handlers choose their case by GameObject name, so renaming a toggle or button in the scene
    /// makes its case stop matching, and it silently does nothing.
    /// </summary>
    public class MemberPotentialPopupFilterDialog : MonoBehaviour
	{	
		/// <summary>
		/// Called with false when name mode is chosen, or in name mode when the filter label holds
		/// at most one character. Called with true when status or profile mode is chosen, or when
		/// the label holds two or more characters.
		/// </summary>
		public delegate void CallbackButtonFunc( bool flag );
		/// <summary>
		/// Selects which profile list GetRangeValue reads. It has no member for the birth list,
		/// which the callers read directly.
		/// </summary>
		public enum eRangeParam
		{
			Height,
			Age,
			Blood,
			B,
			W,
			H
		}
		/// <summary>
		/// Selects whether GetRangeValue returns a row's _min or its _max.
		/// </summary>
		public enum eRangeType
		{
			Min,
			Max
		}
		
		
		/// <summary>
		/// Resources path of the list popup prefab, which is loaded and instantiated anew on every
		/// pulldown press.
		/// </summary>
		private const string PATH_PREFAB_DIALOG_POPUP = "Prefabs/View/Gallery/GalleryPopupListDialog";
		private const int LIMIT_INPUT_LENGTH = 10;
		/// <summary>
		/// Number of characters OnSubmitInput keeps; typing itself is capped at 20 by Init.
		/// </summary>
		private const int INPUT_TRANSLATION_BUFFER_SIZE = 10;
		/// <summary>
		/// May be null; every call site checks it before invoking.
		/// </summary>
		public CallbackButtonFunc CallbackButtonFlag = null;
		/// <summary>
		/// Read only by Update, where in name mode its text length decides which value goes to
		/// CallbackButtonFlag.
		/// </summary>
		public UILabel _labelFilterString = null;
		public StageUIInput _searchInput = null;
		/// <summary>
		/// Set after Update checks the text of an unfocused input and cleared once the input gains
		/// focus, so the check does not repeat while the field stays unfocused.
		/// </summary>
		private bool isChecked = false;
		/// <summary>
		/// There are two toggle sets for the attributes. SetToglesParam always gives each pair the
		/// same value, ResetStatusSearch sets only the first All toggle and ResetProfileSearch only
		/// the one ending in 2.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeCuteToggle = null;
		[SerializeField]
		private UIToggle _attributeCoolToggle = null;
		[SerializeField]
		private UIToggle _attributePassionToggle = null;
		[SerializeField]
		private UIToggle _attributeAllToggle = null;
		[SerializeField]
		private UIToggle _attributeCuteToggle2 = null;
		[SerializeField]
		private UIToggle _attributeCoolToggle2 = null;
		[SerializeField]
		private UIToggle _attributePassionToggle2 = null;
		[SerializeField]
		private UIToggle _attributeAllToggle2 = null;
		/// <summary>
		/// Each label shows the _name of the row chosen in the matching profile list.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectHeight = null;
		[SerializeField]
		private UILabel _labelSelectAge = null;
		[SerializeField]
		private UILabel _labelSelectBirth = null;
		[SerializeField]
		private UILabel _labelSelectBlood = null;
		[SerializeField]
		private UILabel _labelSelectSizeB = null;
		[SerializeField]
		private UILabel _labelSelectSizeW = null;
		[SerializeField]
		private UILabel _labelSelectSizeH = null;
		/// <summary>
		/// Hidden by Update whenever name mode is active and the filter label holds fewer than two
		/// characters; this class never activates them again.
		/// </summary>
		[SerializeField]
		private GameObject _cautionLabelObject = null;
		[SerializeField]
		private GameObject _cautionSpriteObject = null;
		
		/// <summary>
		/// Becomes Enable only when the name toggle is chosen, and goes back to Disable for the
		/// other modes or through ResetNameSearch.
		/// </summary>
		public MemberPotential.eNameFilterType _nameFilterType = MemberPotential.eNameFilterType.Disable;
		
		/// <summary>
		/// Saved by Init and written back by CancelFilterType. The starting value FilterType_Max is
		/// the same value the "AttributeAll" toggle stores.
		/// </summary>
		private int _prevAttributeFilterType = (int)MemberPotential.eFilter_Type.FilterType_Max;
		private int _prevVoiceFilterType;
		private int _prevPotentialFilterType;
		private int _prevHeightIndex;
		private int _prevAgeIndex;
		private int _prevBirthIndex;
		private int _prevBloodIndex;
		private int _prevSizeBIndex;
		private int _prevSizeWIndex;
		private int _prevSizeHIndex;
		/// <summary>
		/// Range values of the current profile choice, copied from the chosen list rows. Row 0 or
		/// ResetProfileSearch gives 0 and 0, and a "不明" row gives -1 and -1. _selectBirth and
		/// _selectBlood take only a row's _min, since every row of those lists has equal ends.
		/// </summary>
		public int _minHeight;
		public int _maxHeight;
		public int _minAge;
		public int _maxAge;
		public int _selectBirth;
		public int _selectBlood;
		public int _minSizeB;
		public int _maxSizeB;
		public int _minSizeW;
		public int _maxSizeW;
		public int _minSizeH;
		public int _maxSizeH;
		
		/// <summary>
		/// A row's position in each list is the index stored in potentialTemp (heightIndex and the
		/// others), so reordering rows changes what saved indices mean. Row 0 is the "設定なし" default
		/// that the reset code shows. Because the lists are serialized, values set in the inspector
		/// can replace these initializers. Example: index 2 gives 150 and 155, and the last row's
		/// max is 999.
		/// </summary>
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listHeight = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし",   0,   0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "149cm以下",  0, 149 ),
			new GalleryFilterPopupDialog.ProfileSelect( "150cm～155cm", 150, 155 ),
			new GalleryFilterPopupDialog.ProfileSelect( "156cm～160cm", 156, 160 ),
			new GalleryFilterPopupDialog.ProfileSelect( "161cm～165cm", 161, 165 ),
			new GalleryFilterPopupDialog.ProfileSelect( "166cm～170cm", 166, 170 ),
			new GalleryFilterPopupDialog.ProfileSelect( "171cm～175cm", 171, 175 ),
			new GalleryFilterPopupDialog.ProfileSelect( "176cm以上", 176, 999 )
		};
		
		/// <summary>
		/// The age list has one more row than the height list: index 8, "不明", holds -1 at both
		/// ends, so valid ageIndex values run from 0 to 8.
		/// </summary>
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listAge = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし",   0, 0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "12才以下",  0, 12 ),
			new GalleryFilterPopupDialog.ProfileSelect( "13才～15才", 13, 15 ),
			new GalleryFilterPopupDialog.ProfileSelect( "16才～18才", 16, 18 ),
			new GalleryFilterPopupDialog.ProfileSelect( "19才～20才", 19, 20 ),
			new GalleryFilterPopupDialog.ProfileSelect( "21才～25才", 21, 25 ),
			new GalleryFilterPopupDialog.ProfileSelect( "26才～30才", 26, 30 ),
			new GalleryFilterPopupDialog.ProfileSelect( "31才以上", 31, 999 ),
			new GalleryFilterPopupDialog.ProfileSelect( "不明", -1, -1 )
		};
		
		/// <summary>
		/// Twelve month rows follow row 0, and each has equal min and max. birthIndex therefore
		/// equals the stored month; for example, index 5 gives 5.
		/// </summary>
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listBirth = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし", 0, 0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "1月", 1, 1 ),
			new GalleryFilterPopupDialog.ProfileSelect( "2月", 2, 2 ),
			new GalleryFilterPopupDialog.ProfileSelect( "3月", 3, 3 ),
			new GalleryFilterPopupDialog.ProfileSelect( "4月", 4, 4 ),
			new GalleryFilterPopupDialog.ProfileSelect( "5月", 5, 5 ),
			new GalleryFilterPopupDialog.ProfileSelect( "6月", 6, 6 ),
			new GalleryFilterPopupDialog.ProfileSelect( "7月", 7, 7 ),
			new GalleryFilterPopupDialog.ProfileSelect( "8月", 8, 8 ),
			new GalleryFilterPopupDialog.ProfileSelect( "9月", 9, 9 ),
			new GalleryFilterPopupDialog.ProfileSelect( "10月", 10, 10 ),
			new GalleryFilterPopupDialog.ProfileSelect( "11月", 11, 11 ),
			new GalleryFilterPopupDialog.ProfileSelect( "12月", 12, 12 ),
		};
		
		/// <summary>
		/// Rows 1 to 4 carry the values copied into _selectBlood, and row 0 gives 0. Valid
		/// bloodIndex values are 0 to 4.
		/// </summary>
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listBlood = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし", 0, 0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "A型", 2001, 2001 ),
			new GalleryFilterPopupDialog.ProfileSelect( "B型", 2002, 2002 ),
			new GalleryFilterPopupDialog.ProfileSelect( "AB型", 2003, 2003 ),
			new GalleryFilterPopupDialog.ProfileSelect( "O型", 2004, 2004 ),
		};
		
		/// <summary>
		/// The three size lists share one shape: row 0, six ranges whose last max is 999, and a
		/// -1/-1 row at index 7, so valid indices are 0 to 7.
		/// </summary>
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listSizeB = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし",   0,   0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "70cm以下",  0,  70 ),
			new GalleryFilterPopupDialog.ProfileSelect( "71cm～75cm", 71,  75 ),
			new GalleryFilterPopupDialog.ProfileSelect( "76cm～80cm", 76,  80 ),
			new GalleryFilterPopupDialog.ProfileSelect( "81cm～85cm", 81,  85 ),
			new GalleryFilterPopupDialog.ProfileSelect( "86cm～90cm", 86,  90 ),
			new GalleryFilterPopupDialog.ProfileSelect( "91cm以上", 91, 999 ),
			new GalleryFilterPopupDialog.ProfileSelect( "不明", -1, -1 )
		};
		
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listSizeW = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし",   0,   0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "50cm以下",  0,  50 ),
			new GalleryFilterPopupDialog.ProfileSelect( "51cm～53cm", 51,  53 ),
			new GalleryFilterPopupDialog.ProfileSelect( "54cm～56cm", 54,  56 ),
			new GalleryFilterPopupDialog.ProfileSelect( "57cm～59cm", 57,  59 ),
			new GalleryFilterPopupDialog.ProfileSelect( "60cm～62cm", 60,  62 ),
			new GalleryFilterPopupDialog.ProfileSelect( "63cm以上", 63, 999 ),
			new GalleryFilterPopupDialog.ProfileSelect( "不明", -1, -1 )
		};
		
		[SerializeField]
		private List<GalleryFilterPopupDialog.ProfileSelect> _listSizeH = new List<GalleryFilterPopupDialog.ProfileSelect>
		{
			new GalleryFilterPopupDialog.ProfileSelect( "設定なし",   0,   0 ),
			new GalleryFilterPopupDialog.ProfileSelect( "70cm以下",  0,  70 ),
			new GalleryFilterPopupDialog.ProfileSelect( "71cm～75cm", 71,  75 ),
			new GalleryFilterPopupDialog.ProfileSelect( "76cm～80cm", 76,  80 ),
			new GalleryFilterPopupDialog.ProfileSelect( "81cm～85cm", 81,  85 ),
			new GalleryFilterPopupDialog.ProfileSelect( "86cm～90cm", 86,  90 ),
			new GalleryFilterPopupDialog.ProfileSelect( "91cm以上", 91, 999 ),
			new GalleryFilterPopupDialog.ProfileSelect( "不明", -1, -1 )
		};
		
		/// <summary>
		/// Set on the first activation of the name toggle so that one event stays silent. It is
		/// never cleared here, so later name selections play the sound as usual.
		/// </summary>
		bool _firstFlag = false;
		/// <summary>
		/// True from the point where Update starts a resync until the next Update or the next mode
		/// toggle event. While it is true, the attribute handler plays no sound.
		/// </summary>
		bool _isUpdateFlag;
		/// <summary>
		/// Popup opened by the last pulldown press. It is cleared when its selection callback runs
		/// or when CloseChildPopup closes it.
		/// </summary>
		Popup _popupOpenChild;
		
		/// <summary>
		/// Panels for the three modes. SetToglesParam leaves active only the one that matches
		/// potentialTemp.searchType.
		/// </summary>
		[SerializeField]
		private GameObject IdolNameSearchObjects;
		[SerializeField]
		private GameObject IdolStatusSearchObjects;
		[SerializeField]
		private GameObject IdolProfileSearchObjects;
		/// <summary>
		/// A resync request: Init and the mode toggles set it, and the next Update clears it after
		/// calling SetToglesParam.
		/// </summary>
		bool _toInit = false;
		/// <summary>
		/// Cleared by the first toggle event that reaches the sound check, which plays nothing.
		/// Sounds can play only after that.
		/// </summary>
		bool _isFirstSeFlag = true;
		/// <summary>
		/// Each filter has a pair of buttons, and one is visible at a time. The visible one
		/// switches the filter to the other state; for example, after CheckVoiceActive stores
		/// Enable, only CheckVoiceDeactive shows.
		/// </summary>
		[SerializeField]
		private UIButton _checkVoiceActive = null;
		[SerializeField]
		private UIButton _checkVoiceDeactive = null;
		[SerializeField]
		private UIButton _checkPotentialActive = null;
		[SerializeField]
		private UIButton _checkPotentialDeactive = null;
		/// <summary>
		/// Saves potentialTemp, caps the input, asks the next Update for a resync, and reloads the
		/// profile labels when any profile index is non-zero. It must run before CancelFilterType,
		/// which restores from this saved copy.
		/// </summary>
		public void Init()
		{
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			// 前回の検索項目と濃い履歴を保存 
			_prevAttributeFilterType = potentialTemp.attributeFilterType;
			_prevVoiceFilterType = potentialTemp.voiceFilterType;
			_prevPotentialFilterType = potentialTemp.potentialFilterType;

			_prevHeightIndex = potentialTemp.heightIndex;
			_prevAgeIndex = potentialTemp.ageIndex;
			_prevBirthIndex = potentialTemp.birthIndex;
			_prevBloodIndex = potentialTemp.bloodIndex;
			_prevSizeBIndex = potentialTemp.sizeBIndex;
			_prevSizeWIndex = potentialTemp.sizeWIndex;
			_prevSizeHIndex = potentialTemp.sizeHIndex;

            //　入力のキャパを20に設定
            _searchInput.characterLimit = 20;

			// Makes the next Update call SetToglesParam. This also covers the case where only the
			// attribute, voice or potential filters were set and the branch below is skipped.
			_toInit = true;

			// 前回何かしらの検索をしていれば、保存していた内容で、再表示を行う
			if(
				potentialTemp.heightIndex != 0	||
				potentialTemp.ageIndex != 0	||
				potentialTemp.birthIndex != 0	||
				potentialTemp.bloodIndex != 0	||
				potentialTemp.sizeBIndex != 0	||
				potentialTemp.sizeWIndex != 0	||
				potentialTemp.sizeHIndex != 0
			)
			{
				CancelFilterType();
			}
		}

        //　ダイアログを閉じた時に前回の検索タイプとプルダウンに戻す
        public void CancelFilterType()
        {
            // Writes the saved copy from Init back into potentialTemp, rebuilds each label and
            // range field from the restored index, then syncs the toggles. Each saved index is
            // used directly as a list index, so it must lie within its list (0–7 height, 0–8 age,
            // 0–12 birth, 0–4 blood, 0–7 each size) or the lookup throws.
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			// 属性
			potentialTemp.attributeFilterType = _prevAttributeFilterType;
			potentialTemp.voiceFilterType = _prevVoiceFilterType;
			potentialTemp.potentialFilterType = _prevPotentialFilterType;

            // プロフィール
            potentialTemp.heightIndex = _prevHeightIndex;
			// Example: a saved heightIndex of 3 shows "156cm～160cm" and sets the height range to
			// 156 and 160.
			GalleryFilterPopupDialog.ProfileSelect data = _listHeight[ potentialTemp.heightIndex ];
			_labelSelectHeight.text = data._name;
			_minHeight = data._min;
			_maxHeight = data._max;
			
			potentialTemp.ageIndex = _prevAgeIndex;
			data = _listAge[ potentialTemp.ageIndex ];
			_labelSelectAge.text = data._name;
			_minAge = data._min;
			_maxAge = data._max;
			
			potentialTemp.birthIndex = _prevBirthIndex;
			data = _listBirth[ potentialTemp.birthIndex ];
			_labelSelectBirth.text = data._name;
			// Birth and blood keep only _min, since their rows store the same value at both ends.
			_selectBirth = data._min;
			
			potentialTemp.bloodIndex = _prevBloodIndex;
			data = _listBlood[ potentialTemp.bloodIndex ];
			_labelSelectBlood.text = data._name;
			_selectBlood = data._min;
			
			potentialTemp.sizeBIndex = _prevSizeBIndex;
			data = _listSizeB[ potentialTemp.sizeBIndex ];
			_labelSelectSizeB.text = data._name;
			_minSizeB = data._min;
			_maxSizeB = data._max;
			
			potentialTemp.sizeWIndex = _prevSizeWIndex;
			data = _listSizeW[ potentialTemp.sizeWIndex ];
			_labelSelectSizeW.text = data._name;
			_minSizeW = data._min;
			_maxSizeW = data._max;
			
			potentialTemp.sizeHIndex = _prevSizeHIndex;
			data = _listSizeH[ potentialTemp.sizeHIndex ];
			_labelSelectSizeH.text = data._name;
			_minSizeH = data._min;
			_maxSizeH = data._max;

            //　トグルにパラメータをセット
            SetToglesParam();
        }

        /// <summary>
        /// Restores nothing, unlike CancelFilterType. It syncs the toggles, then rebuilds the
        /// labels and range fields from whatever indices potentialTemp holds now, with the same
        /// bounds on each index.
        /// </summary>
        public void SetFilterParam()
        {
            SetToglesParam();

            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;
			GalleryFilterPopupDialog.ProfileSelect data = _listHeight[ potentialTemp.heightIndex ];
			_labelSelectHeight.text = data._name;
			_minHeight = data._min;
			_maxHeight = data._max;
			
			data = _listAge[ potentialTemp.ageIndex ];
			_labelSelectAge.text = data._name;
			_minAge = data._min;
			_maxAge = data._max;
			
			data = _listBirth[ potentialTemp.birthIndex ];
			_labelSelectBirth.text = data._name;
			_selectBirth = data._min;
			
			data = _listBlood[ potentialTemp.bloodIndex ];
			_labelSelectBlood.text = data._name;
			_selectBlood = data._min;
			
			data = _listSizeB[ potentialTemp.sizeBIndex ];
			_labelSelectSizeB.text = data._name;
			_minSizeB = data._min;
			_maxSizeB = data._max;
			
			data = _listSizeW[ potentialTemp.sizeWIndex ];
			_labelSelectSizeW.text = data._name;
			_minSizeW = data._min;
			_maxSizeW = data._max;
			
			data = _listSizeH[ potentialTemp.sizeHIndex ];
			_labelSelectSizeH.text = data._name;
			_minSizeH = data._min;
			_maxSizeH = data._max;
        }

		
		/// <summary>
		/// Only clears the name filter flag; potentialTemp is not touched.
		/// </summary>
		private void ResetNameSearch()
		{
			_nameFilterType = MemberPotential.eNameFilterType.Disable;
		}
		
		/// <summary>
		/// Puts the status filters in potentialTemp back to all attributes, voice filter disabled
		/// and potential filter disabled. It sets the first All toggle and the check buttons
		/// directly instead of calling SetToglesParam.
		/// </summary>
		private void ResetStatusSearch()
		{
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.FilterType_Max;
			potentialTemp.voiceFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable;
			potentialTemp.potentialFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable;
			
			_attributeAllToggle.value = true;

			_checkVoiceActive.gameObject.SetActive(false);
			_checkVoiceDeactive.gameObject.SetActive(true);
			_checkPotentialActive.gameObject.SetActive(false);
			_checkPotentialDeactive.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Zeroes every profile range field, shows each list's row 0 name, and sets the attribute
		/// filter to all through the second All toggle. The profile indices in potentialTemp are
		/// not changed here.
		/// </summary>
		private void ResetProfileSearch()
		{
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.FilterType_Max;
			_attributeAllToggle2.value = true;
			
			_minHeight = 0;
			_maxHeight = 0;
			_minAge = 0;
			_maxAge = 0;
			_selectBirth = 0;
			_selectBlood = 0;
			_minSizeB = 0;
			_maxSizeB = 0;
			_minSizeW = 0;
			_maxSizeW = 0;
			_minSizeH = 0;
			_maxSizeH = 0;
			
			_labelSelectHeight.text = _listHeight[0]._name;
			_labelSelectAge.text = _listAge[0]._name;
			_labelSelectBirth.text = _listBirth[0]._name;
			_labelSelectBlood.text = _listBlood[0]._name;
			_labelSelectSizeB.text = _listSizeB[0]._name;
			_labelSelectSizeW.text = _listSizeW[0]._name;
			_labelSelectSizeH.text = _listSizeH[0]._name;
		}
		
		/// <summary>
		/// Handles the three mode toggles. Only a toggle turning on is acted on, and a name that is
		/// not one of the three returns before any flag or sound changes.
		/// </summary>
		public void OnToggleChanged( UIToggle toggle )
		{
			if (toggle.value == false)
			{
				return;
			}

			bool isSeFlag = true;
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			switch( toggle.name )
			{
			case "ToggleIdolName":
				ResetNameSearch();
				// The first name selection plays no sound and also skips the _isFirstSeFlag check
				// below.
				if (_firstFlag == false)
				{ // 初回SEを再生しない
					_firstFlag = true;
					isSeFlag = false;
				}
				potentialTemp.searchType = MemberPotential.eSearchType.IdolName;
				_nameFilterType = MemberPotential.eNameFilterType.Enable;
				// Name mode starts with the callback at false; Update changes it to true once the
				// label holds two or more characters.
				if( CallbackButtonFlag != null )
				{
					CallbackButtonFlag( false );
				}
				_toInit = true;
				break;
			
			case "ToggleStatus":
				potentialTemp.searchType = MemberPotential.eSearchType.Status;
				_nameFilterType = MemberPotential.eNameFilterType.Disable;
				if( CallbackButtonFlag != null )
				{
					CallbackButtonFlag( true );
				}
				// Status mode resets the default color of all four check buttons to Define.white.
				_checkVoiceDeactive.defaultColor = Define.white;
				_checkVoiceActive.defaultColor = Define.white;
				_checkPotentialDeactive.defaultColor = Define.white;
				_checkPotentialActive.defaultColor = Define.white;
				_toInit = true;
				break;
			
			case "ToggleProfile":
				potentialTemp.searchType = MemberPotential.eSearchType.Profile;
				_nameFilterType = MemberPotential.eNameFilterType.Disable;
				if( CallbackButtonFlag != null )
				{
					CallbackButtonFlag( true );
				}
				_toInit = true;
				break;
			
			default:
				return;
			}

			// Cleared here, so the sound test below depends only on _isFirstSeFlag: the first
			// eligible event is silent and clears it, and later ones play Common_Enter.
			_isUpdateFlag = false;

			if( isSeFlag == true )
			{
				if( _isFirstSeFlag == false && _isUpdateFlag == false )
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
				}
				else
				{
					_isFirstSeFlag = false;
				}
			}
		}
		
		/// <summary>
		/// Stores the chosen attribute in potentialTemp, with "AttributeAll" storing
		/// FilterType_Max. The sound plays only when _isFirstSeFlag is already false and no Update
		/// resync is running; otherwise the handler only clears _isFirstSeFlag. Toggle changes made
		/// during the resync therefore stay silent.
		/// </summary>
		public void OnToggleAttributeChanged( UIToggle toggle )
		{
			if (toggle.value == false)
			{
				return;
			}

			bool isSeFlag = true;
            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			switch( toggle.name )
			{
			case "AttributeCute":
				potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.Filter_Cute;
				break;
			
			case "AttributeCool":
				potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.Filter_Cool;
				break;
			
			case "AttributePassion":
				potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.Filter_Passion;
				break;
			
			case "AttributeAll":
				potentialTemp.attributeFilterType = (int)MemberPotential.eFilter_Type.FilterType_Max;
				break;
			
			default:
				return;
			}

			if( isSeFlag == true )
			{
				if( _isFirstSeFlag == false && _isUpdateFlag == false )
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
				}
				else
				{
					_isFirstSeFlag = false;
				}
			}
		}

		/// <summary>
		/// Picks a case by the pressed button's name. The four check buttons store Enable or
		/// Disable and swap which button of their pair is visible, and each pulldown button opens a
		/// list popup. Any other name does nothing.
		/// </summary>
		public void OnButtonPressed( GameObject button )
		{
            TempData.PotentialTempData potentialTempData = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

			switch( button.name )
			{
			case "CheckVoiceActive":
				potentialTempData.voiceFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Enable;
				_checkVoiceActive.gameObject.SetActive(false);
				_checkVoiceDeactive.gameObject.SetActive(true);
				break;

			case "CheckVoiceDeactive":
				potentialTempData.voiceFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable;
				_checkVoiceDeactive.gameObject.SetActive(false);
				_checkVoiceActive.gameObject.SetActive(true);
				break;

			case "CheckPotentialActive":
				potentialTempData.potentialFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Enable;
				_checkPotentialActive.gameObject.SetActive(false);
				_checkPotentialDeactive.gameObject.SetActive(true);
				break;

			case "CheckPotentialDeactive":
				potentialTempData.potentialFilterType = (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable;
				_checkPotentialDeactive.gameObject.SetActive(false);
				_checkPotentialActive.gameObject.SetActive(true);
				break;

			case "ButtonPullDownHeight":
				{
					// Parents the new popup to this dialog's parent so it sits beside the dialog.
					// Scale and position are set after reparenting because assigning
					// transform.parent keeps the world transform.
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					// The callback receives the chosen row index; for example, index 2 shows
					// "150cm～155cm", sets the range to 150 and 155, and stores heightIndex 2. It
					// also clears _popupOpenChild, so IsOpenChildPopup returns false after a
					// selection.
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listHeight, delegate( int selectIndex )
					{
						_labelSelectHeight.text = _listHeight[ selectIndex ]._name;
						
						_minHeight = GetRangeValue( selectIndex, eRangeParam.Height, eRangeType.Min );
						_maxHeight = GetRangeValue( selectIndex, eRangeParam.Height, eRangeType.Max );
						
						potentialTempData.heightIndex = selectIndex;
						_popupOpenChild = null;
					} );
					// Kept so the owner can query or close the popup through IsOpenChildPopup,
					// CanCloseChildPopup and CloseChildPopup.
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownAge":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listAge, delegate( int selectIndex )
					{
						_labelSelectAge.text = _listAge[ selectIndex ]._name;
						
						// Example: index 8, "不明", gives -1 for both _minAge and _maxAge.
						_minAge = GetRangeValue( selectIndex, eRangeParam.Age, eRangeType.Min );
						_maxAge = GetRangeValue( selectIndex, eRangeParam.Age, eRangeType.Max );
						
						potentialTempData.ageIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownBirth":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listBirth, delegate( int selectIndex )
					{
						GalleryFilterPopupDialog.ProfileSelect data = _listBirth[ selectIndex ];
						_labelSelectBirth.text = data._name;
						
						// Birth rows hold the month at both ends, so _min alone is the month.
						_selectBirth = data._min;
						
						potentialTempData.birthIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownBlood":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listBlood, delegate( int selectIndex )
					{
						GalleryFilterPopupDialog.ProfileSelect data = _listBlood[ selectIndex ];
						_labelSelectBlood.text = data._name;
						
						_selectBlood = data._min;
						
						potentialTempData.bloodIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownSizeB":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					// Reads _min and _max straight from the row, which are the same values
					// GetRangeValue returns for eRangeParam.B.
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listSizeB, delegate( int selectIndex )
					{
						GalleryFilterPopupDialog.ProfileSelect data = _listSizeB[ selectIndex ];
						_labelSelectSizeB.text = data._name;
						
						_minSizeB = data._min;
						_maxSizeB = data._max;
						
						potentialTempData.sizeBIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownSizeW":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listSizeW, delegate( int selectIndex )
					{
						GalleryFilterPopupDialog.ProfileSelect data = _listSizeW[ selectIndex ];
						_labelSelectSizeW.text = data._name;
						
						_minSizeW = data._min;
						_maxSizeW = data._max;
						
						potentialTempData.sizeWIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;

			case "ButtonPullDownSizeH":
				{
					GameObject popupObject = Instantiate( Resources.Load( PATH_PREFAB_DIALOG_POPUP, typeof(GameObject) ) ) as GameObject;
					popupObject.transform.parent = transform.parent;
					popupObject.transform.localScale = Vector3.one;		// ローカルスケールを1に
					popupObject.transform.localPosition = Vector3.zero;	// ローカルポジションを0に
					popupObject.GetComponent< GalleryPopupListDialog >().Init( _listSizeH, delegate( int selectIndex )
					{
						GalleryFilterPopupDialog.ProfileSelect data = _listSizeH[ selectIndex ];
						_labelSelectSizeH.text = data._name;
						
						_minSizeH = data._min;
						_maxSizeH = data._max;
						
						potentialTempData.sizeHIndex = selectIndex;
						_popupOpenChild = null;
					} );
					_popupOpenChild = popupObject.GetComponent<Popup>();
				}
				break;
			}
		}

		/// <summary>
		/// False when no popup is tracked; otherwise the popup's IsActive decides.
		/// </summary>
		public bool IsOpenChildPopup()
		{
			return (_popupOpenChild != null) && _popupOpenChild.IsActive();
		}

		/// <summary>
		/// False when no popup is tracked; otherwise the popup's IsCanClose decides.
		/// </summary>
		public bool CanCloseChildPopup()
		{
			return (_popupOpenChild != null) && _popupOpenChild.IsCanClose();
		}

		/// <summary>
		/// Does nothing when no popup is tracked. Clearing the reference makes both queries above
		/// return false afterwards.
		/// </summary>
		public void CloseChildPopup()
		{
			if( _popupOpenChild != null )
			{
				_popupOpenChild.Close();
				_popupOpenChild = null;
			}
		}

		/// <summary>
		/// Looks up the row at selectIndex in the list chosen by param and returns its _min or
		/// _max. selectIndex must lie within that list or the lookup throws, and a param outside
		/// the listed cases returns 0. Examples: Age, index 1, Max gives 12; Height, index 7, Max
		/// gives 999.
		/// </summary>
		public int GetRangeValue( int selectIndex, eRangeParam param, eRangeType type )
		{
			GalleryFilterPopupDialog.ProfileSelect data;
			switch( param )
			{
			case eRangeParam.Age:
				data = _listAge[ selectIndex ];
				break;

			case eRangeParam.Height:
				data = _listHeight[ selectIndex ];
				break;

			case eRangeParam.B:
				data = _listSizeB[ selectIndex ];
				break;

			case eRangeParam.W:
				data = _listSizeW[ selectIndex ];
				break;

			case eRangeParam.H:
				data = _listSizeH[ selectIndex ];
				break;

			case eRangeParam.Blood:
				data = _listBlood[ selectIndex ];
				break;

			default:
				return 0;
			}

			if( type == eRangeType.Min )
			{
				return data._min;
			}
			else
			{
				return data._max;
			}
		}


		/// <summary>
		/// Runs every frame. In name mode it tells CallbackButtonFlag whether the filter label has
		/// at least two characters, and hides the caution objects when it does not. Everything
		/// after that runs only on frames where _toInit was set.
		/// </summary>
		void Update()
		{
			_isUpdateFlag = false;

            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;
            if (potentialTemp.searchType == MemberPotential.eSearchType.IdolName)
			{
				// Example: a label of "ab" gives true, while "a" or an empty label gives false.
				if (_labelFilterString.text.Length > 1)
				{
					if( CallbackButtonFlag != null )
					{
						CallbackButtonFlag( true );
					}				
				}
				else	// キャラなし
				{
					_cautionLabelObject.SetActive(false);
					_cautionSpriteObject.SetActive(false);
					if( CallbackButtonFlag != null )
					{
						CallbackButtonFlag( false );
					}
				}
			}

			
			
			if (_toInit == false)
			{
				return;
			}

			// Marks the resync so the attribute handler stays silent while SetToglesParam changes
			// toggle values.
			_isUpdateFlag = true;
            SetToglesParam();
			_toInit = false;

			// When the input is not focused, its text is checked once and isChecked blocks
			// repeats; giving the input focus allows the next check. Both tests run only on resync
			// frames, so a check happens only when Init or a mode change comes while the field is
			// unfocused.
			if (_searchInput.isSelected == false && isChecked == false)
			{
				OnChangeText();		// 未入力
				isChecked = true;
			}
			if (_searchInput.isSelected == true && isChecked == true)
			{
				isChecked = false;	// 入力可能
			}
		}
		
		/// <summary>
		/// Makes every control match potentialTemp. All three mode panels are turned on first, then
		/// the two that do not match searchType are hidden; a searchType outside the three cases
		/// leaves all three visible.
		/// </summary>
		private void SetToglesParam()
		{
            IdolNameSearchObjects.SetActive(true);
            IdolStatusSearchObjects.SetActive(true);
            IdolProfileSearchObjects.SetActive(true);

            TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;

            // All eight attribute toggles are cleared before the matching pair is set, so an
            // attributeFilterType outside the four cases leaves every attribute toggle off.
            _attributeCuteToggle.value = false;
            _attributeCuteToggle2.value = false;
            _attributeCoolToggle.value = false;
            _attributeCoolToggle2.value = false;
            _attributePassionToggle.value = false;
            _attributePassionToggle2.value = false;
            _attributeAllToggle.value = false;
            _attributeAllToggle2.value = false;
            switch (potentialTemp.attributeFilterType)
            {
                case (int)MemberPotential.eFilter_Type.Filter_Cute:
                    _attributeCuteToggle.value = true;
                    _attributeCuteToggle2.value = true;
                    break;

                case (int)MemberPotential.eFilter_Type.Filter_Cool:
                    _attributeCoolToggle.value = true;
                    _attributeCoolToggle2.value = true;
                    break;

                case (int)MemberPotential.eFilter_Type.Filter_Passion:
                    _attributePassionToggle.value = true;
                    _attributePassionToggle2.value = true;
                    break;

                case (int)MemberPotential.eFilter_Type.FilterType_Max:
                    _attributeAllToggle.value = true;
                    _attributeAllToggle2.value = true;
                    break;
            }

            // Shows the button that switches to the opposite state, matching OnButtonPressed:
            // Enable shows the Deactive button. Any other value leaves both buttons as they were.
            switch (potentialTemp.voiceFilterType)
            {
                case (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Enable:
                    _checkVoiceDeactive.gameObject.SetActive(true);
                    _checkVoiceActive.gameObject.SetActive(false);
                    break;

                case (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable:
                    _checkVoiceDeactive.gameObject.SetActive(false);
                    _checkVoiceActive.gameObject.SetActive(true);
                    break;
            }

            // Same rule for the potential filter's pair of buttons.
            switch (potentialTemp.potentialFilterType)
            {
                case (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Disable:
                   _checkPotentialDeactive.gameObject.SetActive(false);
                   _checkPotentialActive.gameObject.SetActive(true);
                    break;

                case (int)MemberPotential.eFilterType_ActiveCharacter.FilterType_Enable:
                     _checkPotentialDeactive.gameObject.SetActive(true);
                    _checkPotentialActive.gameObject.SetActive(false);
                    break;
            }

            switch (potentialTemp.searchType)
            {
                case MemberPotential.eSearchType.IdolName:
                    IdolStatusSearchObjects.SetActive(false);
                    IdolProfileSearchObjects.SetActive(false);
                    break;

                case MemberPotential.eSearchType.Status:
                    IdolNameSearchObjects.SetActive(false);
                    IdolProfileSearchObjects.SetActive(false);
                    break;

                case MemberPotential.eSearchType.Profile:
                    IdolNameSearchObjects.SetActive(false);
                    IdolStatusSearchObjects.SetActive(false);
                    break;
            }
		}
		
		/// <summary>
		/// Passes the input through Cute.Utility.ConvertInputText, removes every "\n", and writes
		/// the result back into _searchInput.value.
		/// </summary>
		void CheckText()
		{
            _searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);
			
			Regex regex = new Regex(@"\n");
			_searchInput.value = regex.Replace( _searchInput.value, string.Empty );
		}

		/// <summary>
		/// Does nothing while the field has focus, so the text is rewritten only after editing
		/// ends.
		/// </summary>
		public void OnChangeText()
		{
			if (_searchInput.isSelected == true)
			{
				return; //入力中は処理しない
			}
			CheckText();
		}

		/// <summary>
		/// Converts the text, keeps at most INPUT_TRANSLATION_BUFFER_SIZE characters, then runs
		/// CheckText, which converts again and strips newlines. Example: a converted value of 14
		/// characters keeps its first 10, and stripping a newline can shorten it further.
		/// </summary>
		public void OnSubmitInput()
		{
            _searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);

			if (_searchInput.value.Length > INPUT_TRANSLATION_BUFFER_SIZE)
			{
				_searchInput.value = _searchInput.value.Substring(0,INPUT_TRANSLATION_BUFFER_SIZE);
			}

			CheckText();
		}		
	}
}
