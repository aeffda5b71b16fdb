/*
 * Runs the tour settings panel: the level min and max, the tour title, the unit choice and the
 * result disclosure check. Init fills in the fixed labels and binds each unit button to
 * OnUnitButton with its own index. OpenSettingPopup refreshes the level, unit and check displays
 * from the values it is given. The button handlers only forward to the public callback fields,
 * which the owner assigns. The panel itself does not store the chosen values.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

	/// <summary>
	/// ツアートップの定数設定
	/// </summary>
	public class TourTopMusicLevelSetting : MonoBehaviour
	{
		/// <summary>ツアー定数設定テキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_TOUR_SETTING = 16;
		/// <summary>ツアー定数おすすめ設定テキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_TOUR_RECOMMEND = 17;
		/// <summary>楽曲難易度の最低値テキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_MUSIC_LEVEL_MIN = 18;
		/// <summary>ツアー楽曲難易度の最大値テキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_MUSIC_LEVEL_MAX = 19;
		/// <summary>ツアータイトルテキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_TOUR_TITLE = 20;
		/// <summary>ツアー説明テキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_TOUR_EXPLAIN = 21;
		/// <summary>ツアー定数設定「なし」表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_NOTHING = 23;
		/// <summary>単位選択ラベルテキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_UNIT_LABEL = 173;
		/// <summary>単位選択おすすめ設定ラベルテキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_UNIT_RECOMMEND = 152;
		/// <summary>評価開示タイトルラベルテキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_RESULT_TITLE = 157;
		/// <summary>評価開示文章ラベルテキスト表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_RESULT_TEXT = 158;
		/// <summary>pt表示用のマスタ文字列インデックス</summary>
		private const int MASTER_STRING_INDEX_POINT = 178;

		/// <summary>チェックボタンの表示</summary>
		private const string CHECK_BUTTON_ON_PATH = "button_check_on";
		/// <summary>チェックボタンの非表示</summary>
		private const string CHECK_BUTTON_OFF_PATH = "button_check_off";
		/// <summary>チェックボタンの表示（黒）</summary>
		private const string CHECK_BUTTON_ON_PATH_BLACK = "button_check_on_black";
		/// <summary>チェックボタンの非表示（黒）</summary>
		private const string CHECK_BUTTON_OFF_PATH_BLACK = "button_check_off_black";

		/// <summary>条件達成単位の必要表示文字数</summary>
		private const int USE_UNIT_LABEL_SUB = 7;

		/// <summary>
		/// One delegate type per button; only the unit delegate carries an index.
		/// </summary>
		public delegate void CallbackMinFunc();
		public delegate void CallbackMaxFunc();
		public delegate void CallbackUnitFunc(int index);
		public delegate void CallbackNameFunc();
		public delegate void CallbackResultFunc();

		/// <summary>
		/// Null until assigned; the handlers skip a callback that is null.
		/// </summary>
		public CallbackMinFunc CallbackMinSetting;
		public CallbackMaxFunc CallbackMaxSetting;
		public CallbackNameFunc CallbackName;
		public CallbackUnitFunc CallbackUnit;
		public CallbackResultFunc CallbackResult;

		/// <summary>ツアー楽曲設定テキスト</summary>
		[SerializeField]
		private UILabel _title;
		/// <summary>ツアーおすすめ設定テキスト</summary>
		[SerializeField]
		private UILabel _titleRecommend;
		/// <summary>総合難易度設定の最低テキスト</summary>
		[SerializeField]
		private UILabel _levelMinLabel;
		/// <summary>総合難易度設定の最高テキスト</summary>
		[SerializeField]
		private UILabel _levelMaxLabel;
		/// <summary>総合難易度の最低ボタンテキスト</summary>
		[SerializeField]
		private UILabel _minButtonLabel;
		/// <summary>総合難易度の最高ボタンテキスト</summary>
		[SerializeField]
		private UILabel _maxButtonLabel;
		/// <summary>総合難易度の最低ボタン</summary>
		[SerializeField]
		private StageButton2D _minButton;
		/// <summary>総合難易度の最高ボタン</summary>
		[SerializeField]
		private StageButton2D _maxButton;
		/// <summary>ツアータイトルテキスト</summary>
		[SerializeField]
		private UILabel _titleTourTitle;
		/// <summary>ツアー説明テキスト</summary>
		[SerializeField]
		private UILabel _explainLabel;
		/// <summary>ツアータイトル表示テキスト</summary>
		[SerializeField]
		private UILabel _tourTitleLabel;
		/// <summary>ツアータイトルの変更ボタン</summary>
		[SerializeField]
		private StageButton2D _titleChangeButton;
		/// <summary>ツアータイトルの変更テキスト</summary>
		[SerializeField]
		private UILabel _tourTitleChangeLabel;
		/// <summary>ツアー単位設定テキスト</summary>
		[SerializeField]
		private UILabel _titleUnitSettingLabel;
		/// <summary>ツアー単位テキスト</summary>
		[SerializeField]
		private UILabel[] _unitLabel;
		/// <summary>楽曲必要単位数テキスト</summary>
		[SerializeField]
		private UILabel[] _useUnitLabel;
		/// <summary>ツアー単位ボタン</summary>
		[SerializeField]
		private StageButton2D[] _unitButton;
		/// <summary>ツアー評価開示タイトル</summary>
		[SerializeField]
		private UILabel _resultTitleText;
		/// <summary>ツアー評価開示文章</summary>
		[SerializeField]
		private UILabel _resultText;
		/// <summary>ツアー評価開示チェックボタン</summary>
		[SerializeField]
		private StageButton2D _checkResultButton;


		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_title.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TOUR_SETTING);
			_titleRecommend.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TOUR_RECOMMEND);
			_levelMinLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_MUSIC_LEVEL_MIN);
			_levelMaxLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_MUSIC_LEVEL_MAX);
			_titleTourTitle.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TOUR_TITLE);
			_explainLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TOUR_EXPLAIN);
			_titleUnitSettingLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_UNIT_RECOMMEND);
			_resultTitleText.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_RESULT_TITLE);
			_resultText.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_RESULT_TEXT);

			// ボタンを表示する
			_minButton.gameObject.SetActive(true);
			_maxButton.gameObject.SetActive(true);
			_titleChangeButton.gameObject.SetActive(true);
			_tourTitleChangeLabel.gameObject.SetActive(true);

			// 単位ラベルの数字を設定
			for (int i = 0; i < _unitLabel.Length; i++)
			{
				// The master text is formatted with i + 1, so the first label gets 1.
				_unitLabel[i].text = string.Format(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_UNIT_LABEL),i+1);
			}

			for (int i = 0; i < _unitButton.Length; i++)
			{
				// The delegate finds OnUnitButton by name, so renaming that method breaks the
				// binding. Each button gets its own delegate, whose parameter holds that button's
				// index.
				EventDelegate eventDelegate = new EventDelegate(this, "OnUnitButton");
				eventDelegate.parameters[0].value = i;
				// Calling Init again adds a second delegate to each button.
				_unitButton[i].onClick.Add(eventDelegate);
			}
		}

		/// <summary>
		/// 開く
		/// </summary>
		public void OpenSettingPopup(int min, int max, List<string> unitStringList, bool flag)
		{
			// Refreshes the level labels, unit labels and check sprites from the given values.
			SettingLevel(min, max);
			SettingUnitLabel(unitStringList);
			SettingResultFlag(flag);
		}

		/// <summary>
		/// ツアータイトルをセット
		/// </summary>
		public void SetTourTitle(string title)
		{
			_tourTitleLabel.text = title;
		}

		/// <summary>
		/// 条件評価最低値、最高値設定
		/// </summary>
		/// <param name="min">設定する最低値</param>
		/// <param name="max">設定する最高値</param>
		public void SettingLevel(int min, int max)
		{
			string minString = min.ToString();
			string maxString = max.ToString();
			// 0の場合はなしとして取り扱う
			if (min == 0)
			{
				minString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING);
			}
			if (max == 0)
			{
				maxString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING);
			}
			_minButtonLabel.text = minString;
			_maxButtonLabel.text = maxString;
		}

		/// <summary>
		/// 条件達成単位をセットする
		/// </summary>
		/// <param name="unitStringList">ツアー条件単位リスト</param>
		public void SettingUnitLabel(List<string> unitStringList)
		{
			var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// List entries beyond the label count are ignored, and labels beyond the list keep
			// their earlier text.
			for (int i = 0; i < unitStringList.Count; i++)
			{
				if (_useUnitLabel.Length > i)
				{
					string unitString = unitStringList[i];
					// A string longer than 7 characters is cut to its first 7 and the point suffix
					// is added. A string of 7 characters or fewer is shown unchanged, with no
					// suffix.
					if (unitString.Length > USE_UNIT_LABEL_SUB)
					{
						unitString = unitString.Substring(0, USE_UNIT_LABEL_SUB);
						unitString += masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_POINT);	// ptを追加
					}
					_useUnitLabel[i].text = unitString;
				}
			}
		}

		/// <summary>
		/// 特定条件評価開示のフラグをセットする
		/// </summary>
		/// <param name="flag">特定条件評価開示フラグ</param>
		public void SettingResultFlag(bool flag)
		{
			// Sets only the sprite names; the pressed sprite uses the black variant of the same
			// state.
			if(flag)
			{
				_checkResultButton.normalSprite = CHECK_BUTTON_ON_PATH;
				_checkResultButton.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
			}
			else
			{
				_checkResultButton.normalSprite = CHECK_BUTTON_OFF_PATH;
				_checkResultButton.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
			}
		}

		/// <summary>
		/// 条件評価最低値ボタンを押した際の呼び出し
		/// </summary>
		public void OnMinSettingButton()
		{
			if (CallbackMinSetting != null)
			{
				CallbackMinSetting();
			}
		}

		/// <summary>
		/// 条件評価最高値ボタンを押した際の呼び出し
		/// </summary>
		public void OnMaxSettingButton()
		{
			if (CallbackMaxSetting != null)
			{
				CallbackMaxSetting();
			}
		}

		/// <summary>
		/// タイトル変更ボタンを押した際の呼び出し
		/// </summary>
		public void OnNameButton()
		{
			if (CallbackName != null)
			{
				CallbackName();
			}
		}

		/// <summary>
		/// 単位変更ボタンを押した際の呼び出し
		/// </summary>
		public void OnUnitButton(int index)
		{
			// Ignores negative indexes, so the callback only ever receives indexes of 0 or more.
			if (index < 0) return;

			if (CallbackUnit != null)
			{
				CallbackUnit(index);
			}
		}

		/// <summary>
		/// 評価開示ボタンを押した際の呼び出し
		/// </summary>
		public void OnResultButton()
		{
			if (CallbackResult != null)
			{
				CallbackResult();
			}
		}
	}
}
