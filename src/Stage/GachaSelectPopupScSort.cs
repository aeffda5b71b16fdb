/*
 * Runs the gacha sort popup, which has one radio group for attribute (four labeled buttons) and
 * one for parameter type (five). Init fills every label from master static text, restores the last
 * committed choices from TempData, and snapshots the current selection. Later calls use that
 * snapshot: SetInitSelectIndex commits the current selection to the snapshot and TempData, and
 * ResetSelectIndex rolls the radio groups back to it. Init must run first because it sets
 * _tempData.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// ガチャのソート
    /// </summary>
    public class GachaSelectPopupScSort : MonoBehaviour
    {
        // 表示文字
        private const StaticText.TextId STATIC_TEXT_SORT_ATTRIBUTE_TITLE = StaticText.TextId.LiveSelect0069;   // 属性
        private const StaticText.TextId STATIC_TEXT_SORT_CUTE = StaticText.TextId.Common0012;                   // キュート
        private const StaticText.TextId STATIC_TEXT_SORT_COOL = StaticText.TextId.Common0013;                   // クール
        private const StaticText.TextId STATIC_TEXT_SORT_PASSION = StaticText.TextId.Common0014;                // パッション
        private const StaticText.TextId STATIC_TEXT_SORT_NOT_SETTING = StaticText.TextId.LiveSelect0017;        // 指定なし
        private const StaticText.TextId STATIC_TEXT_SORT_PARAMETER = StaticText.TextId.Common0032;              // パラメータ
        private const StaticText.TextId STATIC_TEXT_SORT_LIFE = StaticText.TextId.Common0015;                   // ライフ
        private const StaticText.TextId STATIC_TEXT_SORT_APPEAL = StaticText.TextId.Common0030;                 // アピール
        private const StaticText.TextId STATIC_TEXT_SORT_VOCAL = StaticText.TextId.Common0016;                  // Vo
        private const StaticText.TextId STATIC_TEXT_SORT_DANCE = StaticText.TextId.Common0018;                  // Da
        private const StaticText.TextId STATIC_TEXT_SORT_VISUAL = StaticText.TextId.Common0017;                 // Vi
        private const StaticText.TextId STATIC_TEXT_SORT_SWAP_TITLE = StaticText.TextId.Common0041;              // 入替
        private const StaticText.TextId STATIC_TEXT_SORT_STAR_RANK = StaticText.TextId.Common0090;              // ☆ランク

        /// <summary>
        /// The attribute index meaning "not specified", as the summary on GetAttributeType states;
        /// the fourth attribute label is the "not specified" text.
        /// </summary>
        private const int ATTRIBUTE_TYPE_ALL = 3;

        [SerializeField]
        UILabel _popupTitleText;

        [SerializeField]
        UILabel _attributeTitleText;
        [SerializeField]
        UILabel _attributeButton1Text;
        [SerializeField]
        UILabel _attributeButton2Text;
        [SerializeField]
        UILabel _attributeButton3Text;
        [SerializeField]
        UILabel _attributeButton4Text;

        [SerializeField]
        UILabel _typeTitleText;
        [SerializeField]
        UILabel _typeButton1Text;
        [SerializeField]
        UILabel _typeButton2Text;
        [SerializeField]
        UILabel _typeButton3Text;
        [SerializeField]
        UILabel _typeButton4Text;
        [SerializeField]
        UILabel _typeButton5Text;

        [SerializeField]
        RadioButton _attributeRadioButton;
        [SerializeField]
        RadioButton _typeRadioButton;

        /// <summary>
        /// Assigned only in Init; SetInitSelectIndex writes the committed sort choice into it.
        /// </summary>
        TempData _tempData;    // 一時保存データ

        /// <summary>
        /// The selection last restored or committed; ResetSelectIndex returns the radio groups to
        /// these values.
        /// </summary>
        int _nowAttributeSelectIndex;
        int _nowTypeSelectIndex;

        #region Initialize

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
            _tempData = SingletonMonoBehaviour<TempData>.instance;

            _popupTitleText.text = master.GetStaticText(STATIC_TEXT_SORT_SWAP_TITLE);

            _attributeTitleText.text = master.GetStaticText(STATIC_TEXT_SORT_ATTRIBUTE_TITLE);
            _attributeButton1Text.text = master.GetStaticText(STATIC_TEXT_SORT_CUTE);
            _attributeButton2Text.text = master.GetStaticText(STATIC_TEXT_SORT_COOL);
            _attributeButton3Text.text = master.GetStaticText(STATIC_TEXT_SORT_PASSION);
            _attributeButton4Text.text = master.GetStaticText(STATIC_TEXT_SORT_NOT_SETTING);

            _typeTitleText.text = master.GetStaticText(STATIC_TEXT_SORT_PARAMETER);
            _typeButton1Text.text = master.GetStaticText(STATIC_TEXT_SORT_APPEAL);
            _typeButton2Text.text = master.GetStaticText(STATIC_TEXT_SORT_VOCAL);
            _typeButton3Text.text = master.GetStaticText(STATIC_TEXT_SORT_DANCE);
            _typeButton4Text.text = master.GetStaticText(STATIC_TEXT_SORT_VISUAL);
            _typeButton5Text.text = master.GetStaticText(STATIC_TEXT_SORT_LIFE);

            // 保存している前回選択パラメータのINDEXを指定する

            // 属性
            if (_tempData.gachaSelectTemp._lastAttributeSortType == -1)
            {
                // A stored -1 means no attribute choice has been committed, so "not specified" (3)
                // is used. Any other stored value is passed on unchecked.
                _attributeRadioButton.Init(ATTRIBUTE_TYPE_ALL);
            }
            else
            {
                _attributeRadioButton.Init(_tempData.gachaSelectTemp._lastAttributeSortType);
            }

            // 種類
            if (_tempData.gachaSelectTemp._lastParameterSortType == -1)
            {
                // With nothing stored, the type group starts at index 0; the first type label is
                // appeal.
                _typeRadioButton.Init(0);
            }
            else
            {
                _typeRadioButton.Init(_tempData.gachaSelectTemp._lastParameterSortType);
            }

            // ボタン操作用一時取得
            _nowAttributeSelectIndex = _attributeRadioButton.selectIndex;
            // The snapshot is taken after the restore, so cancelling straight away returns to the
            // restored choice.
            _nowTypeSelectIndex = _typeRadioButton.selectIndex;
        }
        #endregion

        #region ゲッターとセットX

        /// <summary>
        /// 属性の取得
        /// (3 = 指定なし)
        /// </summary>
        public int GetAttributeType()
        {
            // Reads the live radio state, so it includes changes that have not been committed yet.
            return _attributeRadioButton.selectIndex;
        }

        /// <summary>
        /// 種類の取得
        /// </summary>
        public int GetParameterType()
        {
            // Also live, like GetAttributeType.
            return _typeRadioButton.selectIndex;
        }
        #endregion

        /// <summary>
        /// 選択インデックスを初期化する
        /// </summary>
        public void SetInitSelectIndex()
        {
            // Committing updates both the snapshot and TempData. For example, choosing attribute 2
            // and type 1 stores 2 and 1, and the next Init passes those to the radio groups.
            _nowAttributeSelectIndex = _attributeRadioButton.selectIndex;
            _nowTypeSelectIndex = _typeRadioButton.selectIndex;

            _tempData.gachaSelectTemp._lastAttributeSortType = _attributeRadioButton.selectIndex;
            _tempData.gachaSelectTemp._lastParameterSortType = _typeRadioButton.selectIndex;
        }

        /// <summary>
        /// ソートメニュー開いて元に戻した
        /// </summary>
        public void ResetSelectIndex()
        {
            // Only the radio groups change; TempData already holds the committed values.
            _attributeRadioButton.selectIndex = _nowAttributeSelectIndex;
            _typeRadioButton.selectIndex = _nowTypeSelectIndex;
        }

        /// <summary>
        /// ソートを初期に戻す
        /// </summary>
        public void DefaultSelectIndex()
        {
            // Neither the snapshot nor TempData is updated, so a later ResetSelectIndex undoes
            // this unless SetInitSelectIndex runs first.
            _attributeRadioButton.selectIndex = ATTRIBUTE_TYPE_ALL;
            _typeRadioButton.selectIndex = 0;
        }
    }
}
