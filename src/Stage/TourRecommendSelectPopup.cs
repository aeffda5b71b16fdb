/*
 * Fills and drives a popup for choosing the recommended view of a tour. It offers three radio
 * options and two check buttons that narrow the results by music and by unit. Init sets every
 * label from the EventTour master strings and selects radio index 0. ResetBeforeOpening copies the
 * caller's radio index and both flags into the controls just before the popup is shown. Each press
 * updates the local state and reports it through the matching public callback when one is set.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ツアーのおすすめ選択ポップアップ
	/// </summary>
	public class TourRecommendSelectPopup : MonoBehaviour
	{
		//おすすめ選択ポップアップ
		private const int INDEX_STR_TITLE = 144;
		private const int INDEX_STR_CHANGE_TITLE = 145;
		/// <summary>
		/// These indexes match the order of _radioLabel: 141 for slot 0, 142 for slot 1 and 143 for
		/// slot 2.
		/// </summary>
		private const int INDEX_STR_ALL = 141;
		private const int INDEX_STR_MUSIC = 142;
		private const int INDEX_STR_UNIT = 143;

		private const int INDEX_STR_MUSIC_TITLE = 148;
		private const int INDEX_STR_TREND = 149;
		private const int INDEX_STR_UNIT_TITLE = 150;
		private const int INDEX_STR_UNIT_SETTING = 151;

		//チェックボタン
		private const string CHECK_BUTTON_ON_PATH = "button_check_on";
		/// <summary>
		/// Each flag switches between an on pair and an off pair of sprites, one for the normal
		/// state and a black one for the pressed state.
		/// </summary>
		private const string CHECK_BUTTON_OFF_PATH = "button_check_off";

		//チェックボタン（押下時）
		private const string CHECK_BUTTON_ON_PATH_BLACK = "button_check_on_black";
		private const string CHECK_BUTTON_OFF_PATH_BLACK = "button_check_off_black";

		public delegate void CallbackOnButtonFunc(int index);
		public delegate void CallbackMusicButtonFunc(bool flag);
		public delegate void CallbackUnitButtonFunc(bool flag);

		/// <summary>
		/// Set by the owner. Each callback is skipped while it is null.
		/// </summary>
		public CallbackOnButtonFunc CallbackOnButton = null;
		public CallbackMusicButtonFunc CallbackMusicButton = null;
		public CallbackUnitButtonFunc CallbackUnitButton = null;

		/// <summary>
		/// 「おすすめ選択」タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel _popupTitleText = null;

		/// <summary>
		/// 「おすすめ表示を変更」ラベル
		/// </summary>
		[SerializeField]
		private UILabel _radioButtonTitleText = null;

		/// <summary>
		/// 「楽曲から探す」ラベル
		/// </summary>
		[SerializeField]
		private UILabel _musicTitleText = null;

		/// <summary>
		/// 「現在の最新動向」ラベル
		/// </summary>
		[SerializeField]
		private UILabel _trendText = null;

		/// <summary>
		/// 「アイドルから探す」ラベル
		/// </summary>
		[SerializeField]
		private UILabel _unitTitleText = null;

		/// <summary>
		/// 「アイドルを設定」ラベル
		/// </summary>
		[SerializeField]
		private UILabel _unitSettingText = null;

		/// <summary>
		/// ラジオボタンの項目の共通テキスト
		/// </summary>
		[SerializeField]
		private UILabel[] _radioLabel = null;

		/// <summary>
		/// ラジオボタン
		/// </summary>
		[SerializeField]
		private RadioButton _radioButton = null;

		/// <summary>
		/// 表示されてる楽曲をcheck付きものに限定する
		/// </summary>
		[SerializeField]
		private StageButton2D _checkMusicButton = null;

		/// <summary>
		/// 楽曲の候補を限定する
		/// </summary>
		[SerializeField]
		private StageButton2D _checkUnitButton = null;

		/// <summary>
		/// 選択されているボタン
		/// </summary>
		private int _selectIndex = 0;

		/// <summary>
		/// 楽曲の絞込み
		/// </summary>
		private bool _musicFlag = false;

		/// <summary>
		/// ユニットの絞込み
		/// </summary>
		private bool _unitFlag = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			//マスターデータ取得
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterString masterText = masterDataManager.masterString;

			_popupTitleText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_TITLE);
			_radioButtonTitleText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_CHANGE_TITLE);
			_musicTitleText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_MUSIC_TITLE);
			_trendText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_TREND);			
			_unitTitleText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_UNIT_TITLE);
			_unitSettingText.text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_UNIT_SETTING);

			// _radioLabel must hold at least three labels.
			_radioLabel[0].text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_ALL);
			_radioLabel[1].text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_MUSIC);
			_radioLabel[2].text = masterText.GetText(MasterString.eCategory.EventTour, INDEX_STR_UNIT);

			_selectIndex = 0;
			// The press handler is registered, and then called directly with 0, so
			// CallbackOnButton fires once during Init if it was set beforehand.
			_radioButton.Init(_selectIndex);
			_radioButton.SetCallback(OnPushRadioButton);
			OnPushRadioButton(_selectIndex);
		}

		/// <summary>
		/// ポップアップの表示直前に呼ばれる
		/// </summary>
		public void ResetBeforeOpening(int index, bool musicFlag, bool unitFlag)
		{
			// _selectIndex is updated only when the index differs from the radio button's. When
			// they match, the current value stays.
			if (_radioButton.selectIndex != index)
			{
				_radioButton.selectIndex = index;
				_selectIndex = index;
			}
			//楽曲絞込み
			{
				// The flags are stored without calling CallbackMusicButton or CallbackUnitButton,
				// so opening never reports a change.
				_musicFlag = musicFlag;
				if (_musicFlag)
				{
					_checkMusicButton.normalSprite = CHECK_BUTTON_ON_PATH;
					_checkMusicButton.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
				}
				else
				{
					_checkMusicButton.normalSprite = CHECK_BUTTON_OFF_PATH;
					_checkMusicButton.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
				}
			}
			//ユニット絞込み
			{
				_unitFlag = unitFlag;
				if (_unitFlag)
				{
					_checkUnitButton.normalSprite = CHECK_BUTTON_ON_PATH;
					_checkUnitButton.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
				}
				else
				{
					_checkUnitButton.normalSprite = CHECK_BUTTON_OFF_PATH;
					_checkUnitButton.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
				}
			}
		}

		/// <summary>
		/// ラジオボタン押下イベント
		/// </summary>
		/// <param name="index"></param>
		private void OnPushRadioButton(int index)
		{
			_selectIndex = index;

			if (CallbackOnButton != null)
			{
				CallbackOnButton(index);
			}
		}

		/// <summary>
		/// 楽曲の絞込みボタン押下イベント
		/// </summary>
		public void OnPushMusicCheckButton()
		{
			// Each press flips the flag, swaps both sprites to match the new state, then reports
			// the new flag.
			if (_musicFlag)
			{
				_musicFlag = false;
				_checkMusicButton.normalSprite = CHECK_BUTTON_OFF_PATH;
				_checkMusicButton.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
			}
			else
			{
				_musicFlag = true;
				_checkMusicButton.normalSprite = CHECK_BUTTON_ON_PATH;
				_checkMusicButton.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
			}

			if (CallbackMusicButton != null)
			{
				CallbackMusicButton(_musicFlag);
			}
		}
		/// <summary>
		/// ユニットの絞込みボタン押下イベント
		/// </summary>
		public void OnPushUnitCheckButton()
		{
			// The unit check follows the same steps as the music check, using its own flag, button
			// and callback.
			if (_unitFlag)
			{
				_unitFlag = false;
				_checkUnitButton.normalSprite = CHECK_BUTTON_OFF_PATH;
				_checkUnitButton.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
			}
			else
			{
				_unitFlag = true;
				_checkUnitButton.normalSprite = CHECK_BUTTON_ON_PATH;
				_checkUnitButton.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
			}

			if (CallbackUnitButton != null)
			{
				CallbackUnitButton(_unitFlag);
			}
		}
	}
}
