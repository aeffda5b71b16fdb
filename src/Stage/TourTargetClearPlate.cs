/*
 * Renders one tour clear-condition plate: the raw condition text, a formatted progress line, a
 * category icon and a clear or failed mark. SetData takes the measured value from tourData, the
 * target value, and the remaining note count, and for each condition type picks a state. None
 * means still open and hides the mark; Clear and Failed select the mark sprite. Two helpers write
 * the progress label and return Clear or None. SetAndCheckCompareString formats the current value
 * against the target, SetAndCheckString formats the current value alone, and SetData may override
 * the state they return.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// イベント(ツアー)ライブ達成条件表示
    /// </summary>
    public class TourTargetClearPlate : MonoBehaviour
    {
        /// <summary>
        /// Row indices in the EventTour category. The _STANDARD rows are formatted with two
        /// arguments, and the plain rows with only the current value.
        /// </summary>
        private const int MASTER_STRING_MINUS_STANDARD = 81;           // 条件未クリア[基準]
        private const int MASTER_STRING_MINUS           = 80;           // 条件未クリア
        private const int MASTER_STRING_PLUS_STANDARD  = 79;           // 条件クリア[基準]
        private const int MASTER_STRING_PLUS      = 82;           //条件クリア
        /// <summary>
        /// NGUI colour markup that wraps text in dark grey; [-] ends the colour.
        /// </summary>
        private const string STRING_BASIC_COLOR        = "[2D2D2D]{0}[-]";
        private const string SPRITE_NAME_SCORE         = "ev_500_text_plate_07";
        private const string SPRITE_NAME_NUM           = "ev_500_text_plate_08";
        private const string SPRITE_NAME_COMBO         = "ev_500_text_plate_09";
        private const string SPRITE_NAME_TOTAL         = "ev_500_text_plate_18";
        private const string SPRITE_FAILED             = "ev_500_text_failed";
        private const string SPRITE_CLEAR              = "icon_clear_01";
        /// <summary>
        /// Targets of 1000 or more tighten the detail label's character spacing to -1 so wide
        /// numbers fit.
        /// </summary>
        private const int SPACING_VALUE = 1000;
        private const int SPACING_X = -1;

        [SerializeField] private UILabel _detailTermText;               // 条件表示(そのまま表示するテキスト)
        [SerializeField] private UILabel _termText;                     // 条件プレート用(MasterString差し込みテキスト)
        [SerializeField] private UISprite _termSprite;                  // 条件アイコン
        [SerializeField] private UISprite _stateSprite;                 // クリア状態

        private enum eConditionState
        {
            None,       // クリア条件チェックなし
            Clear,      // 達成
            Failed,     // 未達成
        }

        /// <summary>
        /// Result of the last SetData call, decided by the condition switch and then mapped to the
        /// mark sprite.
        /// </summary>
        private eConditionState _state;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// データ設定
        /// </summary>
        public void SetData(
            TempData.LiveResultTempData.TourLiveAchievementData tourData,
            int conditionType,
            int conditionValue,
            string termString,
            int restNotes,
            int allNotes)
        {
            // Supplies the tour step and tour live count used by the Hp and FullCombo cases.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // 基本の条件表示色付け
            string displayText = string.Format(STRING_BASIC_COLOR, termString);
            _detailTermText.text = displayText;

            // The state is reset on every call and the mark is shown by default. The mark is
            // hidden at the end if the state is still None.
            _state = eConditionState.None;
            _stateSprite.gameObject.SetActive(true);

            // Condition types not handled below leave the state None and keep _termText and
            // _termSprite as a previous call set them.
            EventDefine.eTourConditionType type = (EventDefine.eTourConditionType)conditionType;
            string masterString = string.Empty;

            // タイプ別に判定
            switch (type)
            {
                // 達成待ち条件（達成できない可能性はある）
                case EventDefine.eTourConditionType.Score:          // スコア
                    {
                        int nowValue = (int)tourData.conditionValue;
                        // Score becomes Clear once the current value reaches the target, and
                        // otherwise stays None.
                        _state = SetAndCheckCompareString(conditionValue, nowValue);
                        _termSprite.spriteName = SPRITE_NAME_SCORE;
                    }
                    break;
                case EventDefine.eTourConditionType.MaxCombo:       // 最大コンボ
                    {
                        int nowValue = (int)tourData.conditionValue;
                        _state = SetAndCheckCompareString(conditionValue, nowValue);
                        _termSprite.spriteName = SPRITE_NAME_COMBO;
                        //　ノーツを全部叩いても条件に達しない場合は失敗
                        if((nowValue + restNotes) < conditionValue)
                        {
                            _state = eConditionState.Failed;
                        }
                    }
                    break;
                case EventDefine.eTourConditionType.BadJudge:      // Bad回数
                    {
                        int nowValue = (int)tourData.conditionValue;
                        // The helper is used here only for its text. Its returned state is always
                        // replaced, so Bad never shows a clear mark. Example: allowance 5 with 6
                        // Bads gives Failed, and 5 or fewer gives None.
                        _state = SetAndCheckString(type, conditionValue, nowValue);
                        _termSprite.spriteName = SPRITE_NAME_NUM;
                        // Bad は入っても良い個数。失敗していなければ表示しない
                        if(nowValue > conditionValue)
                        {
                            _state = eConditionState.Failed;
                        }
                        else
                        {
                            _state = eConditionState.None;      // 条件なし扱いで非表示
                        }
                    }
                    break;
                // 失敗判定の条件
                case EventDefine.eTourConditionType.GreatJudge:     // Great回数
                    {
                        int nowValue = (int)tourData.conditionValue;
                        // Great is Clear when the count reaches the target. Example: target 100,
                        // current 40, 50 notes left gives 90 < 100, which is Failed.
                        _state = SetAndCheckString(type, conditionValue, nowValue);
                        _termSprite.spriteName = SPRITE_NAME_NUM;
                        //　ノーツを全部Greatで叩いても条件に達しない場合は失敗
                        if ((nowValue + restNotes) < conditionValue)
                        {
                            _state = eConditionState.Failed;
                        }
                    }
                    break;
                case EventDefine.eTourConditionType.Hp:             // HP（失敗HP何以上）
                    {
                        int nowValue = (int)tourData.conditionValue;                                   // 失敗HP
                        _termSprite.spriteName = SPRITE_NAME_NUM;
                        int textId = 0;
                        // The failure value is compared with the tour step minus one. Example: at
                        // step 3 the bound is 2, so a value of 2 or more gives the clear text and
                        // a value of 1 gives Failed. When the condition is met the state stays
                        // None, so no mark is shown. The text receives the value and the tour live
                        // count.
                        if ((int)liveTempData._tourStep - 1 <= nowValue)   // HP必達
                        {
                            textId = MASTER_STRING_PLUS_STANDARD;
                        }
                        else    // 失敗
                        {
                            textId = MASTER_STRING_MINUS_STANDARD;
                            _state = eConditionState.Failed;
                        }
                        masterString = string.Format(STRING_BASIC_COLOR,
                                                     string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, textId), nowValue, liveTempData._tourLiveNum));
                        _termText.text = masterString;
                    }
                    break;
                case EventDefine.eTourConditionType.FullCombo:  // フルコンボ
                    {
                        int nowValue = (int)tourData.conditionValue;                                // 不可能なフルコンボ回数
                        _termSprite.spriteName = SPRITE_NAME_NUM;
                        // Example: 5 tour lives at step 3 gives 5 - (3 - 1) = 3 lives remaining.
                        int restNum = (int)liveTempData._tourLiveNum - ((int)liveTempData._tourStep - 1);  // 残り曲数
                        int textId = 0;
                        // Example: target 3 with 1 achieved and 3 remaining gives 4 >= 3, so the
                        // state stays None with the not-cleared text. With 0 achieved and 2
                        // remaining, the target cannot be reached, so the state is Failed.
                        if (conditionValue <= nowValue)    // 達成済み
                        {
                            textId = MASTER_STRING_PLUS_STANDARD;
                            _state = eConditionState.Clear;
                        }
                        else if (conditionValue <= nowValue + restNum)  // 失敗していなければ達成の可能性が残る
                        {
                            textId = MASTER_STRING_MINUS_STANDARD;
                        }
                        else // 失敗
                        {
                            textId = MASTER_STRING_MINUS_STANDARD;
                            _state = eConditionState.Failed;
                        }
                        masterString = string.Format(STRING_BASIC_COLOR,
                                                     string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, textId), nowValue, conditionValue));
                        _termText.text = masterString;
                    }
                    break;
                    
                // 以下はプレイ前に判定済みの場合使わない箇所もある  
                case EventDefine.eTourConditionType.NotesOver:      // 総ノーツ数以上
                    {
                        // For NotesOver, None is converted to Failed, so the result is only ever
                        // Clear or Failed.
                        _state = SetAndCheckCompareString(conditionValue, (int)tourData.conditionValue);
                        _termSprite.spriteName = SPRITE_NAME_TOTAL;
                        if (_state == eConditionState.None)     // 条件を満たしていない場合、判定前なら失敗する。
                        {
                            _state = eConditionState.Failed;
                        }

                        // メタル用
                        if (conditionValue >= SPACING_VALUE)
                        {
                            _detailTermText.spacingX = SPACING_X;
                        }
                    }
                    break;
                case EventDefine.eTourConditionType.NotesLimit:     // 総ノーツ数制限
                    // 条件が設定されている時のみ
                    {
                        // NotesLimit is Clear while the current value is within the limit, and
                        // Failed otherwise.
                        _state = SetAndCheckString(type, conditionValue, (int)tourData.conditionValue);
                        _termSprite.spriteName = SPRITE_NAME_TOTAL;
                        if (_state == eConditionState.None)     // 条件を満たしていない場合、判定前なら失敗する。
                        {
                            _state = eConditionState.Failed;
                        }

                        // メタル用
                        if (conditionValue >= SPACING_VALUE)
                        {
                            _detailTermText.spacingX = SPACING_X;
                        }
                    }
                    break;
                case EventDefine.eTourConditionType.MusicLevel:     // 楽曲レベル（総スコア比較）
                    {
                        int nowValue = (int)tourData.conditionValue;
                        _termSprite.spriteName = SPRITE_NAME_TOTAL;
                        // Same check as NotesOver, without the spacing adjustment.
                        _state = SetAndCheckCompareString(conditionValue, nowValue);
                        if (_state == eConditionState.None)     // 条件を満たしていない場合、判定前なら失敗する。
                        {
                            _state = eConditionState.Failed;
                        }
                    }
                    break;
            }

            // 達成状態に合わせてスプライト表示設定
            switch (_state)
            {
                case eConditionState.None:
                    _stateSprite.gameObject.SetActive(false);
                    break;
                case eConditionState.Clear:
                    _stateSprite.spriteName = SPRITE_CLEAR;
                    break;
                case eConditionState.Failed:
                    _stateSprite.spriteName = SPRITE_FAILED;
                    break;
            }
        }

        /// <summary>
        /// 指定値同士の比較文言を設定
        /// </summary>
        /// <returns>達成しているか</returns>
        private eConditionState SetAndCheckCompareString( int conditionValue, int nowValue )
        {
            eConditionState ret = eConditionState.None;
            MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            int type = 0;
            // Example: target 500000 with current 480000 gives the not-cleared text and None. A
            // current value of 500000 or more gives Clear, so equality counts as achieved.
            if (conditionValue > nowValue)   // =判定前or失敗
            {
                type = MASTER_STRING_MINUS_STANDARD;	// 条件未クリア
            }
            else // 判定後の可能性
            {
                type = MASTER_STRING_PLUS_STANDARD;    // 条件クリア
                ret = eConditionState.Clear;
            }

            string masterString = string.Format(STRING_BASIC_COLOR,
                                             string.Format(ms.GetText(MasterString.eCategory.EventTour, type), nowValue, conditionValue));

            _termText.text = masterString;

            return ret;
        }

        /// <summary>
        /// 達成条件の文字列を取得
        /// </summary>
        /// <returns>達成しているか</returns>
        private eConditionState SetAndCheckString( EventDefine.eTourConditionType conditionType, int conditionValue, int nowValue )
        {
            eConditionState ctrl = eConditionState.None;
            MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            int type = 0;
            bool isClear = false;
            // Bad and NotesLimit clear when the current value is at or below the target, and Great
            // clears at or above it. Any other type never clears and gets the not-cleared text.
            switch (conditionType)
            {
                // 数値が高かった時判定前
                case EventDefine.eTourConditionType.BadJudge:      // Bad回数
                case EventDefine.eTourConditionType.NotesLimit:     // 総ノーツ数制限
                    if (conditionValue >= nowValue)
                    {
                        isClear = true;
                    }
                    break;

                // 数値が低かった時判定前
                case EventDefine.eTourConditionType.GreatJudge:      // Great回数
                    if (conditionValue <= nowValue)
                    {
                        isClear = true;
                    }
                    break;
            }

            if (isClear)
            {
                type = MASTER_STRING_PLUS;
                ctrl = eConditionState.Clear;
            }
            else // 判定後失敗の可能性
            {
                type = MASTER_STRING_MINUS;
            }

            // Only the current value is passed to the format, so these rows do not show the
            // target.
            string masterString = string.Format(STRING_BASIC_COLOR,
                                            string.Format(ms.GetText(MasterString.eCategory.EventTour, type), nowValue));

            _termText.text = masterString;

            return ctrl;
        }

    }
}
