/*
 * Drives the gallery's filter popup, which narrows the idol list by name, by attribute and voice,
 * or by profile ranges such as height, age, birth month, blood type and measurements. The chosen
 * filter lives in TempData.instance.galleryTempData as a search type, attribute and voice enums
 * and one list index per profile category, while this component mirrors each profile index as an
 * enable flag, a min/max or single value and a label text. Init snapshots the stored state and
 * CancelFilterType writes that snapshot back. Toggle and button handlers edit the stored state
 * directly and set _toInit, and the next Update redraws the toggles, voice buttons and visible
 * search group from galleryTempData. Profile values are picked in a child GalleryPopupListDialog,
 * whose callback writes the picked index back here.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ギャラリーフィルターポップアップダイアログ.
	/// </summary>
	public class GalleryFilterPopupDialog : MonoBehaviour
	{
		/// <summary>
		/// The limit input length.
		/// </summary>
		private const int LIMIT_INPUT_LENGTH = 10;

		/// <summary>
		/// The input translation buffer size.
		/// </summary>
		private const int INPUT_TRANSLATION_BUFFER_SIZE = 10;

		/// <summary>
		/// Callback button func.
		/// </summary>
		/// <returns>The button func.</returns>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public delegate void CallbackButtonFunc( bool flag );

		/// <summary>
		/// The callback button flag.
		/// </summary>
		public CallbackButtonFunc CallbackButtonFlag;

		/// <summary>
		/// The _label filter string.
		/// </summary>
		public UILabel _labelFilterString;

		/// <summary>
		/// The _search input.
		/// </summary>
		public StageUIInput _searchInput;

		/// <summary>
		/// The isChecked.
		/// </summary>
		private bool isChecked = false;

		/// <summary>
		/// The name filter type.
		/// </summary>
		public Gallery.NameFilterType _nameFilterType = Gallery.NameFilterType.Disable;

		/// <summary>
		/// The prev attribute filer.
		/// </summary>
		private Gallery.AttributeFilterType _prevAttributeFilterType = Gallery.AttributeFilterType.All;

		/// <summary>
		/// The _attribute cute toggle.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeCuteToggle;

		/// <summary>
		/// The _attribute cool toggle.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeCoolToggle;

		/// <summary>
		/// The _attribute passion toggle.
		/// </summary>
		[SerializeField]
		private UIToggle _attributePassionToggle;

		/// <summary>
		/// The _attribute all toggle.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeAllToggle;

		/// <summary>
		/// The _voice toggle.
		/// </summary>
		[SerializeField]
		private UIToggle _voiceToggle;

		/// <summary>
		/// The _attribute cute toggle2.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeCuteToggle2;

		/// <summary>
		/// The _attribute cool toggle2.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeCoolToggle2;

		/// <summary>
		/// The _attribute passion toggle2.
		/// </summary>
		[SerializeField]
		private UIToggle _attributePassionToggle2;

		/// <summary>
		/// The _attribute all toggle2.
		/// </summary>
		[SerializeField]
		private UIToggle _attributeAllToggle2;

		/// <summary>
		/// プロフィール選択パラメータ.
		/// </summary>
		public class ProfileSelect
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			/// <param name="name">表示名.</param>
			/// <param name="min">条件最小値.</param>
			/// <param name="max">条件最大値.</param>
			public ProfileSelect( string name, int min, int max )
			{
				// Min and max are stored exactly as given, with no ordering check; for
				// single-valued categories such as months they are equal, and the callers read
				// only _min.
				this._name = name;
				this._min = min;
				this._max = max;
			}

			/// <summary>
			/// 名前.
			/// </summary>
			/// <value>The name.</value>
			public string _name{ get; private set; }

			/// <summary>
			/// 最小値.
			/// </summary>
			/// <value>The minimum.</value>
			public int _min{ get; private set; }

			/// <summary>
			/// 最大値.
			/// </summary>
			/// <value>The max.</value>
			public int _max{ get; private set; }
		}

		/// <summary>
		/// リストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listHeight = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "149cm以下", 0, 149 ),
			new ProfileSelect( "150cm～155cm", 150, 155 ),
			new ProfileSelect( "156cm～160cm", 156, 160 ),
			new ProfileSelect( "161cm～165cm", 161, 165 ),
			new ProfileSelect( "166cm～170cm", 166, 170 ),
			new ProfileSelect( "171cm～175cm", 171, 175 ),
			new ProfileSelect( "176cm以上", 176, 999 ),
		};
		/// <summary>
		/// 年齢リストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listAge = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "12才以下", 0, 12 ),
			new ProfileSelect( "13才～15才", 13, 15 ),
			new ProfileSelect( "16才～18才", 16, 18 ),
			new ProfileSelect( "19才～20才", 19, 20 ),
			new ProfileSelect( "21才～25才", 21, 25 ),
			new ProfileSelect( "26才～30才", 26, 30 ),
			new ProfileSelect( "31才以上", 31, 999 ),
			new ProfileSelect( "不明", -1, -1 ),
		};
		/// <summary>
		/// 誕生日リストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listBirth = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "1月", 1, 1 ),
			new ProfileSelect( "2月", 2, 2 ),
			new ProfileSelect( "3月", 3, 3 ),
			new ProfileSelect( "4月", 4, 4 ),
			new ProfileSelect( "5月", 5, 5 ),
			new ProfileSelect( "6月", 6, 6 ),
			new ProfileSelect( "7月", 7, 7 ),
			new ProfileSelect( "8月", 8, 8 ),
			new ProfileSelect( "9月", 9, 9 ),
			new ProfileSelect( "10月", 10, 10 ),
			new ProfileSelect( "11月", 11, 11 ),
			new ProfileSelect( "12月", 12, 12 ),
		};
		/// <summary>
		/// 血液型リストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listBlood = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "A型", 2001, 2001 ),
			new ProfileSelect( "B型", 2002, 2002 ),
			new ProfileSelect( "AB型", 2003, 2003 ),
			new ProfileSelect( "O型", 2004, 2004 ),
		};
		/// <summary>
		/// バストリストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listSizeB = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "70cm以下", 0, 70 ),
			new ProfileSelect( "71cm～75cm", 71, 75 ),
			new ProfileSelect( "76cm～80cm", 76, 80 ),
			new ProfileSelect( "81cm～85cm", 81, 85 ),
			new ProfileSelect( "86cm～90cm", 86, 90 ),
			new ProfileSelect( "91cm以上", 91, 999 ),
			new ProfileSelect( "不明", -1, -1 ),
		};
		/// <summary>
		/// ウエストリストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listSizeW = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "50cm以下", 0, 50 ),
			new ProfileSelect( "51cm～53cm", 51, 53 ),
			new ProfileSelect( "54cm～56cm", 54, 56 ),
			new ProfileSelect( "57cm～59cm", 57, 59 ),
			new ProfileSelect( "60cm～62cm", 60, 62 ),
			new ProfileSelect( "63cm以上", 63, 999 ),
			new ProfileSelect( "不明", -1, -1 ),
		};
		/// <summary>
		/// ヒップリストまとめ。条件に設定したのはこれ↓をいじってください。
		/// </summary>
		[SerializeField]
		private List<ProfileSelect> _listSizeH = new List<ProfileSelect>
		{
			new ProfileSelect( "設定なし", 0, 0 ),
			new ProfileSelect( "70cm以下", 0, 70 ),
			new ProfileSelect( "71cm～75cm", 71, 75 ),
			new ProfileSelect( "76cm～80cm", 76, 80 ),
			new ProfileSelect( "81cm～85cm", 81, 85 ),
			new ProfileSelect( "86cm～90cm", 86, 90 ),
			new ProfileSelect( "91cm以上", 91, 999 ),
			new ProfileSelect( "不明", -1, -1 ),
		};

		/// <summary>
		/// 前のVoiceのフィルタータイプ
		/// </summary>
		private Gallery.VoiceFilterType _prevVoiceFilterType;

		/// <summary>
		/// 前の身長タイプ index
		/// </summary>
		private int _prevHeightIndex;
		/// <summary>
		/// 前の年齢タイプ index
		/// </summary>
		private int _prevAgeIndex;
		/// <summary>
		/// 前の誕生日タイプ index
		/// </summary>
		private int _prevBirthIndex;
		/// <summary>
		/// 前の血液型タイプ index
		/// </summary>
		private int _prevBloodIndex;
		/// <summary>
		/// 前のバストタイプ index
		/// </summary>
		private int _prevSizeBIndex;
		/// <summary>
		/// 前のウエストタイプ index
		/// </summary>
		private int _prevSizeWIndex;
		/// <summary>
		/// 前のヒップタイプ index
		/// </summary>
		private int _prevSizeHIndex;

		/// <summary>
		/// フィルター条件用ラベル：身長.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectHeight;
		/// <summary>
		/// フィルター条件用ラベル：年齢.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectAge;
		/// <summary>
		/// フィルター条件用ラベル：誕生日.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectBirth;
		/// <summary>
		/// フィルター条件用ラベル：血液型.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectBlood;
		/// <summary>
		/// フィルター条件用ラベル：バスト.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectSizeB;
		/// <summary>
		/// フィルター条件用ラベル：ウエスト.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectSizeW;
		/// <summary>
		/// フィルター条件用ラベル：ヒップ.
		/// </summary>
		[SerializeField]
		private UILabel _labelSelectSizeH;

		/// <summary>
		///  条件変え完了を伝えるラベル
		/// </summary>
		[SerializeField]
		private GameObject _cautionLabelObject;
		/// <summary>
		///  条件変え完了を伝えるバック
		/// </summary>
		[SerializeField]
		private GameObject _cautionSpriteObject;

		/// <summary>
		/// 開いている子供のポップアップ.
		/// </summary>
		private Popup _popupOpenChild;

		#region POP_UP_INFORMATION
		// ＝＝＝＝＝＝＝＝＝＝＝＝＝以下ギャラリー アイドル絞り込みポップアップで使用＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝

		/// <summary>
		/// 身長条件が有効か.
		/// </summary>
		public bool _enableHeight;

		/// <summary>
		/// 条件身長最小値.
		/// </summary>
		public int _minHeight;

		/// <summary>
		/// 条件身長最大値.
		/// </summary>
		public int _maxHeight;

		//年齢合せる。
		/// <summary>
		/// 年齢条件が有効か.
		/// </summary>
		public bool _enableAge;
		/// <summary>
		/// Age range copied from the selected _listAge entry, e.g. index 2 gives 13 and 15; both
		/// are 0 when the age condition is off and -1 for the "不明" entry.
		/// </summary>
		public int _minAge;
		/// <summary>
		/// Upper bound of the age range, paired with _minAge; the open-ended "31才以上" entry sets it
		/// to 999.
		/// </summary>
		public int _maxAge;

		/// <summary>
		/// 誕生日条件が有効か.
		/// </summary>
		public bool _enableBirth;
		/// <summary>
		/// Selected birth month taken from the entry's _min, 1 to 12, or 0 when index 0 ("設定なし") is
		/// chosen.
		/// </summary>
		public int _selectBirth;

		/// <summary>
		/// 血液型条件が有効か.
		/// </summary>
		public bool _enableBlood;
		/// <summary>
		/// Selected blood entry's _min value as listed in _listBlood, e.g. 2001 for "A型", or 0 when
		/// the condition is off.
		/// </summary>
		public int _selectBlood;

		/// <summary>
		/// バスト条件が有効か.
		/// </summary>
		public bool _enableSizeB;
		/// <summary>
		/// Bust range from _listSizeB; index 6 ("91cm以上") gives 91 to 999 and the "不明" entry gives
		/// -1 to -1.
		/// </summary>
		public int _minSizeB;
		public int _maxSizeB;

		/// <summary>
		/// ウエスト条件が有効か.
		/// </summary>
		public bool _enableSizeW;
		/// <summary>
		/// Waist range from _listSizeW, filled the same way as the bust range.
		/// </summary>
		public int _minSizeW;
		public int _maxSizeW;

		/// <summary>
		/// ヒップ条件が有効か.
		/// </summary>
		public bool _enableSizeH;
		/// <summary>
		/// Hip range from _listSizeH, filled the same way as the bust range.
		/// </summary>
		public int _minSizeH;
		public int _maxSizeH;
		#endregion
		// ＝＝＝＝＝＝＝＝＝＝＝＝＝以上ギャラリー アイドル絞り込みポップアップで使用＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝

		/// <summary>
		/// The first flag.
		/// </summary>
		private bool _firstFlag;
		/// <summary>
		/// True only from the point in Update where the toggle values are rewritten until the next
		/// Update or OnToggleChanged clears it; while it is set, the attribute handler plays no
		/// sound.
		/// </summary>
		private bool _isUpdateFlag;

		/// <summary>
		/// Starts true so the first qualifying toggle selection is silent; that call clears it, and
		/// later selections play the enter sound.
		/// </summary>
		private bool _isFirstSeFlag = true;

		/// <summary>
		/// Root object of the name-search controls; Update hides it unless searchType is IdolName.
		/// </summary>
		[SerializeField]
		private GameObject IdolNameSearchObjects;
		/// <summary>
		/// Root object of the attribute and voice controls; Update hides it unless searchType is
		/// Status.
		/// </summary>
		[SerializeField]
		private GameObject IdolStatusSearchObjects;
		/// <summary>
		/// Root object of the profile controls, including the second set of attribute toggles;
		/// Update hides it unless searchType is Profile.
		/// </summary>
		[SerializeField]
		private GameObject IdolProfileSearchObjects;

		/// <summary>
		/// Request for Update to redraw the toggles and search groups from galleryTempData on its
		/// next frame; Update clears it after one redraw.
		/// </summary>
		private bool _toInit = false;

		/// <summary>
		/// The two voice buttons act as one checkbox: exactly one of them is active at a time, and
		/// Active shown means the voice-only filter is on.
		/// </summary>
		[SerializeField]
		private UIButton _checkVoiceActive;
		[SerializeField]
		private UIButton _checkVoiceDeactive;


		/// <summary>
		/// Sets instantTween on all nine toggles so that value changes either snap or animate; Init
		/// and Update enable it around their programmatic updates and Update turns it off again
		/// once the redraw is done.
		/// </summary>
		public void SetTogglesInstantTween( bool isInstant )
		{
			this._attributeCuteToggle.instantTween = isInstant;
			this._attributeCoolToggle.instantTween = isInstant;
			this._attributePassionToggle.instantTween = isInstant;
			this._attributeAllToggle.instantTween = isInstant;
			this._voiceToggle.instantTween = isInstant;
			this._attributeCuteToggle2.instantTween = isInstant;
			this._attributeCoolToggle2.instantTween = isInstant;
			this._attributePassionToggle2.instantTween = isInstant;
			this._attributeAllToggle2.instantTween = isInstant;
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// The object is read once here and edited in place; any later change to
			// galleryTempData is not seen by this snapshot.
			var galleryTempData = TempData.instance.galleryTempData;
			
			// Toggle values assigned before the next Update redraw appear without animation.
			SetTogglesInstantTween(true);
			// These previous values are what CancelFilterType restores, so Init must run before
			// any handler changes galleryTempData.
			this._prevAttributeFilterType = galleryTempData.attributeFilterType;
			this._prevVoiceFilterType = galleryTempData.voiceFilterType;
			
			this._prevHeightIndex = galleryTempData.heightIndex;
			// A nonzero index means a real condition was chosen. Init only raises enable flags and
			// never lowers one that is already set.
			if( galleryTempData.heightIndex != 0 )
				this._enableHeight = true;
			
			this._prevAgeIndex = galleryTempData.ageIndex;
			if( galleryTempData.ageIndex != 0 )
				this._enableAge = true;
			
			this._prevBirthIndex = galleryTempData.birthIndex;
			if( galleryTempData.birthIndex != 0 )
				this._enableBirth = true;
			
			this._prevBloodIndex = galleryTempData.bloodIndex;
			if( galleryTempData.bloodIndex != 0 )
				this._enableBlood = true;
			
			this._prevSizeBIndex = galleryTempData.sizeBIndex;
			if( galleryTempData.sizeBIndex != 0 )
				this._enableSizeB = true;
			
			this._prevSizeWIndex = galleryTempData.sizeWIndex;
			if( galleryTempData.sizeWIndex != 0 )
				this._enableSizeW = true;
			
			this._prevSizeHIndex = galleryTempData.sizeHIndex;
			if( galleryTempData.sizeHIndex != 0 )
				this._enableSizeH = true;

			// Typing is capped at 20 characters, while OnSubmitInput later cuts the value down to
			// LIMIT_INPUT_LENGTH.
			this._searchInput.characterLimit = 20;

			// Forces the first Update to redraw the toggles and search groups from the stored
			// state.
			this._toInit = true;
			// The profile min/max values and labels are rebuilt from the stored indices only when
			// at least one profile condition is active; otherwise they stay at their current
			// values.
			if (this._enableHeight || this._enableAge || this._enableBirth || this._enableBlood || this._enableSizeB ||
			    this._enableSizeW || this._enableSizeH)
				this.CancelFilterType ();
			
		}

		/// <summary>
		/// フィルタータイプをキャンセルする.
		/// </summary>
		public void CancelFilterType()
		{
			// Each category below follows one pattern: write the saved index back, look up that
			// list entry, then derive the label, the values and the enable flag from it. Every
			// saved index must be a valid position in its list, or the indexer throws.
			var galleryTempData = TempData.instance.galleryTempData;
			galleryTempData.attributeFilterType = this._prevAttributeFilterType;
			galleryTempData.voiceFilterType = this._prevVoiceFilterType;
			
			// 身長
			galleryTempData.heightIndex = this._prevHeightIndex;
			// For example, a saved heightIndex of 2 gives the label "150cm～155cm", min 150, max
			// 155 and enabled true; index 0 gives "設定なし", 0, 0 and false.
			var prevSelect = this._listHeight[galleryTempData.heightIndex];
			this._labelSelectHeight.text = prevSelect._name;
			this._minHeight = prevSelect._min;
			this._maxHeight = prevSelect._max;
			this._enableHeight = (galleryTempData.heightIndex == 0) ? false : true;
			
			// 年齢
			galleryTempData.ageIndex = this._prevAgeIndex;
			prevSelect = this._listAge[galleryTempData.ageIndex];
			this._labelSelectAge.text = prevSelect._name;
			this._minAge = prevSelect._min;
			this._maxAge = prevSelect._max;
			this._enableAge = (galleryTempData.ageIndex == 0) ? false : true;
			
			// 誕生日
			galleryTempData.birthIndex = this._prevBirthIndex;
			// Birth and blood are single-valued, so only _min is read into the select field; for
			// birthIndex 4 this is month 4.
			prevSelect = this._listBirth[galleryTempData.birthIndex];
			this._labelSelectBirth.text = prevSelect._name;
			this._selectBirth = prevSelect._min;
			this._enableBirth = (galleryTempData.birthIndex == 0) ? false : true;
			
			// 血液型
			galleryTempData.bloodIndex = this._prevBloodIndex;
			prevSelect = this._listBlood[galleryTempData.bloodIndex];
			this._labelSelectBlood.text = prevSelect._name;
			this._selectBlood = prevSelect._min;
			this._enableBlood = (galleryTempData.bloodIndex == 0) ? false : true;
			
			// バスト
			galleryTempData.sizeBIndex = this._prevSizeBIndex;
			prevSelect = this._listSizeB[galleryTempData.sizeBIndex];
			this._labelSelectSizeB.text = prevSelect._name;
			this._minSizeB = prevSelect._min;
			this._maxSizeB = prevSelect._max;
			this._enableSizeB = (galleryTempData.sizeBIndex == 0) ? false : true;
			
			// ウエスト
			galleryTempData.sizeWIndex = this._prevSizeWIndex;
			prevSelect = this._listSizeW[galleryTempData.sizeWIndex];
			this._labelSelectSizeW.text = prevSelect._name;
			this._minSizeW = prevSelect._min;
			this._maxSizeW = prevSelect._max;
			this._enableSizeW = (galleryTempData.sizeWIndex == 0) ? false : true;
			
			// ヒップ
			galleryTempData.sizeHIndex = this._prevSizeHIndex;
			prevSelect = this._listSizeH[galleryTempData.sizeHIndex];
			this._labelSelectSizeH.text = prevSelect._name;
			this._minSizeH = prevSelect._min;
			this._maxSizeH = prevSelect._max;
			this._enableSizeH = (galleryTempData.sizeHIndex == 0) ? false : true;
		}

		/// <summary>
		/// ネームサーチの条件をリセットして再度有効にします
		/// </summary>
		private void ResetNameSearch()
		{
			// 特に条件値をもたないのだが
			this._nameFilterType = Gallery.NameFilterType.Disable;
		}

		#region 属性＋CV トグル
		/// <summary>
		/// トグルの条件をリセットして再度有効にします.
		/// </summary>
		private void ResetStatusSearch()
		{
			var galleryTempData = TempData.instance.galleryTempData;
			galleryTempData.attributeFilterType = Gallery.AttributeFilterType.All;
			galleryTempData.voiceFilterType = Gallery.VoiceFilterType.All;
			
			this._attributeAllToggle.value = true;
			
			this._checkVoiceActive.gameObject.SetActive( false );
			this._checkVoiceDeactive.gameObject.SetActive( true );
			
		}
		#endregion

		#region プロフィール トグル
		/// <summary>
		/// トグルの条件をリセットして再度有効にします.
		/// </summary>
		private void ResetProfileSearch()
		{
			var galleryTempData = TempData.instance.galleryTempData;
			galleryTempData.attributeFilterType = Gallery.AttributeFilterType.All;
			
			this._attributeAllToggle2.value = true;
			
			// 身長条件リセット
			this._enableHeight = false;
			this._minHeight = 0;
			this._maxHeight = 0;
			
			// 年齢条件リセット
			this._enableAge = false;
			this._minAge = 0;
			this._maxAge = 0;
			
			// 誕生日条件リセット
			this._enableBirth = false;
			this._selectBirth = 0;
			
			// 血液型条件リセット
			this._enableBlood = false;
			this._selectBlood = 0;
			
			// バスト条件リセット
			this._enableSizeB = false;
			this._minSizeB = 0;
			this._maxSizeB = 0;
			
			// ウエスト条件リセット
			this._enableSizeW = false;
			this._minSizeW = 0;
			this._maxSizeW = 0;
			
			// ヒップ条件リセット
			this._enableSizeH = false;
			this._minSizeH = 0;
			this._maxSizeH = 0;
			
			// 各項目ラベルリセット
			this._labelSelectHeight.text = this._listHeight[0]._name;
			this._labelSelectAge.text = this._listAge[0]._name;
			this._labelSelectBirth.text = this._listBirth[0]._name;
			this._labelSelectBlood.text = this._listBlood[0]._name;
			this._labelSelectSizeB.text = this._listSizeB[0]._name;
			this._labelSelectSizeW.text = this._listSizeW[0]._name;
			this._labelSelectSizeH.text = this._listSizeH[0]._name;
			
		}
		#endregion

		/// <summary>
		/// トグル切り替え時に呼ばれる.
		/// </summary>
		/// <param name="toggle">Toggle.</param>
		public void OnToggleChanged( UIToggle toggle )
		{
			// 選択されなかった項目は除外する
			if( toggle.value == false )
				return;
			
			// Cleared only on the very first selection of the name tab, which then neither plays a
			// sound nor consumes _isFirstSeFlag.
			var whichIsThePlaySeGenerated = true;
			
			var galleryTempData = TempData.instance.galleryTempData;
			// Dispatch is by the toggle GameObject's name, so these strings must match the scene
			// objects; any other name returns with no state change and no sound.
			switch( toggle.name )
			{
			// 名前
			case "ToggleIdolName":
				// 一度リセットしてから有効にする
				this.ResetNameSearch();
				
				// _firstFlag is never cleared in this class, so this branch runs at most once per
				// component instance.
				if( !this._firstFlag )
				{
					this._firstFlag = true;
					whichIsThePlaySeGenerated = false;
				}
				// 数値など条件を持つ場合はここで初期化する
				galleryTempData.searchType = Gallery.SearchType.IdolName;

				// The check button starts disabled on the name tab; Update enables it once the
				// filter label holds more than one character.
				this._nameFilterType = Gallery.NameFilterType.Enable;
                // チェックボタン無効化
                if (this.CallbackButtonFlag != null)
                {
                    this.CallbackButtonFlag(false);
                }

				// Makes the next Update show only the name-search group and redraw the toggles.
				this._toInit = true;
				break;
				
				// 属性＋CV
			case "ToggleStatus":
				
				// 数値など条件を持つ場合はここで初期化する
				galleryTempData.searchType = Gallery.SearchType.Status;
				
				// Leaving the name tab turns the name filter off, and the check button is enabled
				// at once because attribute and voice need no typed input.
				this._nameFilterType = Gallery.NameFilterType.Disable;
				
				// チェックボタン有効化
                if( this.CallbackButtonFlag != null )
                {
                    this.CallbackButtonFlag( true );
                }

				this._toInit = true;
				break;
				
				// プロフィール
			case "ToggleProfile":
				
				// 数値など条件を持つ場合はここで初期化する
				galleryTempData.searchType = Gallery.SearchType.Profile;
				
				// Same as the Status tab; profile conditions keep their previous values and
				// labels.
				this._nameFilterType = Gallery.NameFilterType.Disable;
				
				// チェックボタン有効化
				if( this.CallbackButtonFlag != null )
				{
					this.CallbackButtonFlag( true );
				}
				
				this._toInit = true;
				break;

			default:
				return;
			}


			// A tab change always counts as user input, so a redraw still in progress cannot
			// silence it.
			this._isUpdateFlag = false;
			if (whichIsThePlaySeGenerated)
			{
				// Sound plays only after the first qualifying selection; the first one lands in
				// the else branch and just clears _isFirstSeFlag.
				if (this._isFirstSeFlag == false && this._isUpdateFlag == false)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				}
				else
				{
					this._isFirstSeFlag = false;
				}
			}
		}
		
		/// <summary>
		/// 属性チェンジ時に呼ばれる.
		/// </summary>
		/// <param name="toggle">Toggle.</param>
		public void OnToggleAttributeChanged( UIToggle toggle )
		{
			// 選択されなかった項目は除外する
			if( toggle.value == false )
				return;

			var whichIsThePlaySeGenerated = true;

			var galleryTempData = TempData.instance.galleryTempData;
			// Both the first and the second set of attribute toggles carry these names, so either
			// set writes the same attributeFilterType and Update then mirrors it onto the other
			// set.
			switch( toggle.name )
			{
			// CUTE
			case "AttributeCute":
				galleryTempData.attributeFilterType = Gallery.AttributeFilterType.Cute;
				break;
				
				// COOL
			case "AttributeCool":
				galleryTempData.attributeFilterType = Gallery.AttributeFilterType.Cool;
				break;
				
				// PASSION
			case "AttributePassion":
				galleryTempData.attributeFilterType = Gallery.AttributeFilterType.Passion;
				break;
				
				// ALL
			case "AttributeAll":
				galleryTempData.attributeFilterType = Gallery.AttributeFilterType.All;
				break;

			default:
				return;
			}

			// Always true in this method. Unlike OnToggleChanged, _isUpdateFlag is not cleared
			// here, so selections made while Update is redrawing the toggles stay silent.
			if (whichIsThePlaySeGenerated)
			{
				if (this._isFirstSeFlag == false && this._isUpdateFlag == false)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				}
				else
				{
					this._isFirstSeFlag = false;
				}
			}
		}
		
		/// <summary>
		/// ボタン押下時に呼ばれる.
		/// </summary>
		/// <param name="button">Button.</param>
		public void OnButtonPressed( GameObject button )
		{
			var galleryTempData = TempData.instance.galleryTempData;
			// Dispatch by the pressed GameObject's name, as in the toggle handlers; names that are
			// not listed do nothing.
			switch( button.name )
			{
			// Pressing the visible Active button turns the voice filter off and swaps which of the
			// two buttons is shown.
			case "CheckVoiceActive":
				galleryTempData.voiceFilterType = Gallery.VoiceFilterType.All;
				this._checkVoiceActive.gameObject.SetActive( false );
				this._checkVoiceDeactive.gameObject.SetActive( true );
				break;
			// Pressing the visible Deactive button turns on the voice-only filter and shows the
			// Active button instead.
			case "CheckVoiceDeactive":
				galleryTempData.voiceFilterType = Gallery.VoiceFilterType.Voice;
				this._checkVoiceDeactive.gameObject.SetActive( false );
				this._checkVoiceActive.gameObject.SetActive( true );
				break;

			// 身長プルダウン
			case "ButtonPullDownHeight":
				// The list dialog prefab is loaded from Resources and placed under this dialog's
				// parent with unit scale at the local origin, so it sits beside this popup and not
				// inside it.
				GameObject subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				// The callback gets the chosen position in _listHeight. Index 0 turns the
				// condition off; any other index turns it on and copies the entry's range, e.g.
				// index 7 gives 176 to 999.
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listHeight, (selectIndex) =>
				{
					var select = this._listHeight[selectIndex];
					this._labelSelectHeight.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableHeight = true;
					}
					else
					{
						this._enableHeight = false;
					}
					this._minHeight = select._min;
					this._maxHeight = select._max;
					
					// The index is written to galleryTempData, the object captured when the button
					// was pressed, and CancelFilterType and Init read it from there later.
					galleryTempData.heightIndex = selectIndex;
					
					// Clearing the reference on selection makes IsOpenChildPopup and
					// CanCloseChildPopup return false afterward.
					this._popupOpenChild = null;
				} );
				// The reference is stored so that the outer dialog can query or close the list
				// through the three methods below.
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// 年齢プルダウン
			case "ButtonPullDownAge":
				// Same flow as the height list, using _listAge and the age fields.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listAge, ( selectIndex ) =>
				{
					var select = this._listAge[selectIndex];
					this._labelSelectAge.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableAge = true;
					}
					else
					{
						this._enableAge = false;
					}
					this._minAge = select._min;
					this._maxAge = select._max;
					galleryTempData.ageIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// 誕生日プルダウン
			case "ButtonPullDownBirth":
				// Same flow, but birth keeps only the entry's _min as the selected month.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listBirth, ( selectIndex ) =>
				{
					var select = this._listBirth[selectIndex];
					this._labelSelectBirth.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableBirth = true;
					}
					else
					{
						this._enableBirth = false;
					}
					this._selectBirth = select._min;
					galleryTempData.birthIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// 血液型プルダウン
			case "ButtonPullDownBlood":
				// Same flow; blood keeps only the entry's _min value.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listBlood, ( selectIndex ) =>
				{
					var select = this._listBlood[selectIndex];
					this._labelSelectBlood.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableBlood = true;
					}
					else
					{
						this._enableBlood = false;
					}
					this._selectBlood = select._min;
					galleryTempData.bloodIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// バストプルダウン
			case "ButtonPullDownSizeB":
				// Same flow as height, using _listSizeB for the bust range.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listSizeB, ( selectIndex ) =>
				{
					var select = this._listSizeB[selectIndex];
					this._labelSelectSizeB.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableSizeB = true;
					}
					else
					{
						this._enableSizeB = false;
					}
					this._minSizeB = select._min;
					this._maxSizeB = select._max;
					galleryTempData.sizeBIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// ウエストプルダウン
			case "ButtonPullDownSizeW":
				// Same flow as height, using _listSizeW for the waist range.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listSizeW, ( selectIndex ) =>
				{
					var select = this._listSizeW[selectIndex];
					this._labelSelectSizeW.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableSizeW = true;
					}
					else
					{
						this._enableSizeW = false;
					}
					this._minSizeW = select._min;
					this._maxSizeW = select._max;
					galleryTempData.sizeWIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
				
				// ヒッププルダウン
			case "ButtonPullDownSizeH":
				// Same flow as height, using _listSizeH for the hip range.
				subModal = (GameObject)Instantiate( Resources.Load("Prefabs/View/Gallery/GalleryPopupListDialog", typeof(GameObject) ));
				subModal.transform.parent = this.transform.parent;
				subModal.transform.localScale = Vector3.one;
				subModal.transform.localPosition = Vector3.zero;
				subModal.GetComponent<GalleryPopupListDialog>().Init( this._listSizeH, ( selectIndex ) =>
				{
					var select = this._listSizeH[selectIndex];
					this._labelSelectSizeH.text = select._name;
					if( selectIndex != 0 )
					{
						this._enableSizeH = true;
					}
					else
					{
						this._enableSizeH = false;
					}
					this._minSizeH = select._min;
					this._maxSizeH = select._max;
					galleryTempData.sizeHIndex = selectIndex;
					this._popupOpenChild = null;
				} );
				this._popupOpenChild = subModal.GetComponent<Popup>();
				break;
			}
		}

		/// <summary>
		/// 子供のポップアップを開いているか.
		/// </summary>
		/// <returns><c>true</c> if this instance is open child popup; otherwise, <c>false</c>.</returns>
		public bool IsOpenChildPopup()
		{
			// False when no child list was opened or its selection callback has already cleared
			// the reference; otherwise the Popup's own active state decides.
			return this._popupOpenChild != null && this._popupOpenChild.IsActive();
		}

		/// <summary>
		/// 子供のポップアップを閉じれるか.
		/// </summary>
		/// <returns><c>true</c> if this instance can close child popup; otherwise, <c>false</c>.</returns>
		public bool CanCloseChildPopup()
		{
			// False when no child list is tracked; otherwise the Popup's IsCanClose decides.
			return this._popupOpenChild != null && this._popupOpenChild.IsCanClose();
		}

		/// <summary>
		/// 子供のポップアップを閉じる。
		/// </summary>
		public void CloseChildPopup()
		{
			// Closes and forgets the tracked child list; calling it when none is tracked does
			// nothing.
			if( this._popupOpenChild != null )
			{
				this._popupOpenChild.Close();
				this._popupOpenChild = null;
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// Cleared at the start of every frame, so the flag raised later in this method covers
			// only the redraw below and the callbacks it causes.
			this._isUpdateFlag = false;
			
			var galleryTempData = TempData.instance.galleryTempData;
			if (galleryTempData.searchType == Gallery.SearchType.IdolName)
			{
				// Runs every frame on the name tab and reads the label's text, not the input
				// value: "a" (length 1) disables the check button and hides the caution objects,
				// while "ab" enables the button.
				if (_labelFilterString.text.Length > 1)
				{
			        if( this.CallbackButtonFlag != null )
			        {
			            this.CallbackButtonFlag( true );
			        }
				}
				else
				{
					this._cautionLabelObject.SetActive(false);
					this._cautionSpriteObject.SetActive(false);
			        if( this.CallbackButtonFlag != null )
			        {
			            this.CallbackButtonFlag( false );
			        }
				}
			}

			// Everything below runs only on frames where a redraw was requested, including the
			// search-input check at the end.
			if( this._toInit == false )
				return;

			SetTogglesInstantTween(true);
			// All three groups are activated before the toggle values are written, and the two
			// that do not match searchType are turned off only after.
			this.IdolNameSearchObjects.SetActive(true);
			this.IdolStatusSearchObjects.SetActive(true);
			this.IdolProfileSearchObjects.SetActive(true);

			this._isUpdateFlag = true;

			// All eight attribute toggles are cleared first, then the pair matching
			// attributeFilterType is set, so both toggle sets show the same single choice.
			this._attributeCuteToggle.value = false;
			this._attributeCuteToggle2.value = false;
			this._attributeCoolToggle.value = false;
			this._attributeCoolToggle2.value = false;
			this._attributePassionToggle.value = false;
			this._attributePassionToggle2.value = false;
			this._attributeAllToggle.value = false;
			this._attributeAllToggle2.value = false;

			switch( galleryTempData.attributeFilterType )
			{
			case Gallery.AttributeFilterType.Cute:
				this._attributeCuteToggle.value = true;
				this._attributeCuteToggle2.value = true;
				break;

			case Gallery.AttributeFilterType.Cool:
				this._attributeCoolToggle.value = true;
				this._attributeCoolToggle2.value = true;
				break;

			case Gallery.AttributeFilterType.Passion:
				this._attributePassionToggle.value = true;
				this._attributePassionToggle2.value = true;
				break;

			case Gallery.AttributeFilterType.All:
				this._attributeAllToggle.value = true;
				this._attributeAllToggle2.value = true;
				break;

			}

			// The voice buttons are brought in line with voiceFilterType, using the same pairing
			// as OnButtonPressed.
			switch( galleryTempData.voiceFilterType )
			{
			case Gallery.VoiceFilterType.All:
				this._checkVoiceDeactive.gameObject.SetActive( true );
				this._checkVoiceActive.gameObject.SetActive( false );
				break;

			case Gallery.VoiceFilterType.Voice:
				this._checkVoiceDeactive.gameObject.SetActive( false );
				this._checkVoiceActive.gameObject.SetActive( true );
				break;

			}

			switch( galleryTempData.searchType )
			{
			case Gallery.SearchType.IdolName:
				this.IdolStatusSearchObjects.SetActive(false);
				this.IdolProfileSearchObjects.SetActive(false);
				break;
				
			case Gallery.SearchType.Status:
				this.IdolNameSearchObjects.SetActive(false);
				this.IdolProfileSearchObjects.SetActive(false);
				break;
				
			case Gallery.SearchType.Profile:
				this.IdolNameSearchObjects.SetActive(false);
				this.IdolStatusSearchObjects.SetActive(false);
				break;
			}

			// Later user changes animate again.
			SetTogglesInstantTween(false);
			this._toInit = false;

			// ここからインプット入力文字のチェック
			if (this._searchInput.isSelected == false && isChecked == false)
			{
				OnChangeText();
				isChecked = true;
			}
			if (this._searchInput.isSelected && isChecked)
			{
				isChecked = false;
			}
		}

		private void CheckText()
		{
			// The value goes through the shared input converter first, and then every "\n" is
			// removed, so a multi-line paste becomes one line.
			_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);

			Regex regexReturn = new Regex("\n");
			_searchInput.value = regexReturn.Replace(_searchInput.value, string.Empty);
		}

		public void OnChangeText()
		{
			// Skipped while the user is still typing, so the value is not rewritten under the
			// cursor.
			if(this._searchInput.isSelected)
                return;

			CheckText();
		}

		public void OnSubmitInput()
		{
			// Converts, cuts to LIMIT_INPUT_LENGTH characters, then runs CheckText, which converts
			// again and removes newlines. For example, a 12-character entry keeps its first 10
			// characters, and any newline among them is then dropped, so the result can be shorter
			// than 10.
			_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);
			if (_searchInput.value.Length > LIMIT_INPUT_LENGTH)
                _searchInput.value = _searchInput.value.Substring(0, LIMIT_INPUT_LENGTH);
			CheckText();
		}
	}
}
