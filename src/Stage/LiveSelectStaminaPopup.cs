/*
 * Runs a popup for choosing a stamina multiplier. Init sets the fixed texts, places the attention
 * icon, hooks the radio button to OnPushRadioButton and records the base button positions, so it
 * must run before SetData. SetData takes the multiplier list for the current event id and shows
 * one radio option per entry. It then lays out the buttons and the radio group by option count and
 * previews the stamina for the selected index. Each radio push recomputes that preview from
 * current stamina and the live's base cost scaled by the chosen multiple. SetRate copies the
 * chosen multiple into the shared live temp data.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 高難易度用スタミナ選択ポップアップ
	/// </summary>
	public class LiveSelectStaminaPopup : MonoBehaviour
	{
		/// <summary>コンテンツの数（RadioButtonの選択肢の数）</summary>
		private const int	RADIO_BUTTON_MAX_NUM = 6;
		/// <summary>「説明」</summary>
		private const int	INDEX_STR_ATTENTION_1 = 77;
		/// <summary>「説明」</summary>
		private const int	INDEX_STR_ATTENTION_2 = 78;
		/// <summary>「ポップアップレベル文言」</summary>
		private const int	INDEX_STR_RATIO_INT = 60;
		/// <summary>「ポップアップ箇条書き文言」</summary>
		private const int	INDEX_STR_RATIO = 79;
		/// <summary>「説明文2」</summary>
		private const int	INDEX_STR_AFTER_STAMINA = 80;
		/// <summary>「ステージ名」</summary>
		private const int	INDEX_STR_TITLE = 87;
		/// <summary>「アイコン位置オフセット」</summary>
		private const float	ICON_OFFSET_X = -20;
		/// <summary>「ボタン位置オフセット」</summary>
		private const float	ADJUST_OFFSET = 75;

		/// <summary>
		/// IsInteger compares the remainder of a multiple modulo 100 against this value.
		/// </summary>
		private const int	EPS = 1;

		[SerializeField] private UILabel	_titleText;			//!< ステージ名
		[SerializeField] private UILabel	_staminaBefore;		//!< 体力文言（使用前）
		[SerializeField] private UILabel	_staminaAfter;		//!< 体力文言（使用後）

		[SerializeField] private RadioButton	_radioButton;	//!< ラジオボタン

		[SerializeField] private GameObject	_attentionIcon;		//!< 説明アイコン
		[SerializeField] private UILabel	_attentionText1;	//!< 説明文1
		[SerializeField] private UILabel	_attentionText2;	//!< 説明文2

		[SerializeField] private GameObject	_button1;	//!< 倍率選択で体力使用ボタン
		[SerializeField] private GameObject	_button2;	//!< 体力使用しないボタン
		[SerializeField] private GameObject	_button3;	//!< キャンセルボタン

		private int		_selectIndex;						//!< 使用するラジオボタンのインデックス

		private WorkLiveDetailData.LiveDetailData	_liveDetailData;	//!< ライブデータ
		private List<WorkAtaponMultiStaminaData.MultiStaminaData>	_multiStaminaList;	//!< 多重ライブ選択肢

		/// <summary>
		/// SetData uses this higher Y position when there are four or more options, and
		/// RADIO_BUTTON_POS below when there are fewer than four.
		/// </summary>
		private readonly Vector3	RADIO_BUTTON_UP_POS = new Vector3(0, 120, 0);	//!< SP・PR用RadioButton座標
		private readonly Vector3	RADIO_BUTTON_POS = new Vector3(0, 87, 0);		//!< SP・PR用RadioButton座標

		/// <summary>
		/// Captured in Init. AdjustButtonForTwoOptions offsets from these bases rather than from
		/// the current positions, so calling it again does not add up the shifts.
		/// </summary>
		private Vector3	_button1Pos;				//!< はい位置
		private Vector3	_button3Pos;				//!< いいえ位置

		//============================================================
		// 公開メソッド
		//============================================================
		/// <summary>
		/// Init
		/// </summary>
		public void Init()
		{
			_attentionText1.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
				MasterString.eCategory.EventAtapon, INDEX_STR_ATTENTION_1);
			_attentionText2.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
				MasterString.eCategory.EventAtapon, INDEX_STR_ATTENTION_2);
			_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
				MasterString.eCategory.EventAtapon, INDEX_STR_TITLE);

			// Moves the icon left by half the width of the first attention label plus the fixed
			// offset. For example, a 200-wide label moves it 100 + 20 = 120 units left.
			Vector3	iconLocalPos = _attentionIcon.transform.localPosition;
			iconLocalPos.x -= _attentionText1.width / 2;
			iconLocalPos.x += ICON_OFFSET_X;
			_attentionIcon.transform.localPosition = iconLocalPos;


			// The selection starts at the first option, and SetData previews that option.
			_selectIndex = 0;

			_radioButton.Init(_selectIndex);
			_radioButton.SetCallback(OnPushRadioButton);

			_button1Pos = _button1.transform.localPosition;
			_button3Pos = _button3.transform.localPosition;

		}

		/// <summary>
		/// データセット
		/// </summary>
		public void SetData(WorkLiveDetailData.LiveDetailData selectLiveDetailData)
		{
			// The list is keyed by the event id from the user's event data. Each multiple is a
			// percentage, so 150 means 1.5 times.
			_multiStaminaList = SingletonMonoBehaviour<WorkDataManager>.instance.multiStaminaData.GetAvailableMultiStaminaList((int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.eventId);

			// All six slots are hidden first, so options left over from an earlier call with more
			// entries do not stay visible.
			for ( int i = 0; i < RADIO_BUTTON_MAX_NUM; i++ )
			{
				_radioButton.SetActiveByIndex(i, false);
			}

			for ( int i = 0; i < _multiStaminaList.Count; i++ )
			{
				_radioButton.SetActiveByIndex(i, true);
				// For example, multiple 200 gives 2.0 and uses the integer format with 2. Multiple
				// 150 gives 1.5 and uses the other format with the float.
				float	stamina = _multiStaminaList[i].multiple * 0.01f;
				if ( IsInteger(_multiStaminaList[i].multiple) )
				{
					_radioButton.SetTextByIndex(i, string.Format(
						SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
							MasterString.eCategory.EventAtapon, INDEX_STR_RATIO_INT), Mathf.RoundToInt(stamina)));
				}
				else
				{
					_radioButton.SetTextByIndex(i, string.Format(
						SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
							MasterString.eCategory.EventAtapon, INDEX_STR_RATIO), stamina));
				}
			}

			//選択肢が2つなら位置調整
			if ( 2 == _multiStaminaList.Count )
			{
				// Only the two-option case moves the buttons. Other counts leave them wherever
				// they were last placed.
				AdjustButtonForTwoOptions();
			}

			// Fewer than four options use the lower radio position, and four to six use the higher
			// one.
			if ( _multiStaminaList.Count < 4 )
			{
				_radioButton.gameObject.transform.localPosition = RADIO_BUTTON_POS;
			}
			else
			{
				_radioButton.gameObject.transform.localPosition = RADIO_BUTTON_UP_POS;
			}

			_liveDetailData = selectLiveDetailData;


			WorkUserData.UserData	userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			int						currentStamina = userData.GetStamina();
			// This is the live's base cost without the multiplier. The OnPushRadioButton call at
			// the end replaces these texts with the scaled values.
			int						consumeStamina = _liveDetailData.GetStamina();
			int						prevStamina = currentStamina - consumeStamina;
			// Remaining stamina is clamped to zero when the cost is more than the current stamina.
			if ( prevStamina < 0 )
			{
				prevStamina = 0;
			}

			_staminaBefore.text = currentStamina.ToString();
			_staminaAfter.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
				MasterString.eCategory.EventAtapon, INDEX_STR_AFTER_STAMINA), prevStamina, consumeStamina);

			// _liveDetailData must already be set here, because OnPushRadioButton reads it to
			// compute the cost.
			OnPushRadioButton(_selectIndex);
		}

		//============================================================
		// 公開メソッド
		//============================================================
		/// <summary>
		/// RadioButton押下コールバック
		/// </summary>
		private void OnPushRadioButton(int index)
		{
			_selectIndex = index;

			WorkUserData.UserData	userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			int						currentStamina = userData.GetStamina();
			// The cost is the base cost times multiple/100, rounded down. For example, base 15
			// with multiple 150 gives floor(22.5) = 22.
			int						consumeStamina = Mathf.FloorToInt( _liveDetailData.GetStamina() * (_multiStaminaList[_selectIndex].multiple * 0.01f) );
			int						prevStamina = currentStamina - consumeStamina;
			if ( prevStamina < 0 )
			{
				prevStamina = 0;
			}

			_staminaBefore.text = currentStamina.ToString();
			_staminaAfter.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
				MasterString.eCategory.EventAtapon, INDEX_STR_AFTER_STAMINA), prevStamina, consumeStamina);
		}

		/// <summary>
		/// 選択倍率をtempDataにセットする
		/// </summary>
		public void SetRate()
		{
			// Stores the raw percentage value, such as 150, not the scaled ratio.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._selectStaminaRatio = _multiStaminaList[_selectIndex].multiple;
		}

		//============================================================
		// 非公開メソッド
		//============================================================

		/// <summary>
		/// ボタン位置を選択肢が2択用に位置調整
		/// </summary>
		public void AdjustButtonForTwoOptions()
		{
			// Moves the first button 75 right and the third button 75 left from their recorded
			// bases, which pulls them toward each other.
			Vector3 pos = _button1Pos;
			pos.x += ADJUST_OFFSET;
			_button1.transform.localPosition = pos;

			pos = _button3Pos;
			pos.x -= ADJUST_OFFSET;
			_button3.transform.localPosition = pos;
		}

		/// <summary>
		/// 整数かどうか
		/// </summary>
		private bool IsInteger(int value)
		{
			// For non-negative values this is true only for whole multiples of 100. For example,
			// 300 gives true and 250 gives false.
			return value % 100 < EPS;
		}
	}
}
