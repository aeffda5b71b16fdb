/*
 * Defines holder classes nested in the TempData singleton that keep working values between calls:
 * story selection, member download indices, the evolution tutorial, evolution, limit-break and
 * training card choices, and potential data. Each holder is plain property-backed state. Its only
 * logic is Reset or ResetCard routines that write fixed defaults back into the fields. Most
 * constructors call Reset, so a new instance starts in the same state as a reset one. Numbers,
 * flags and strings mostly use Anti-Cheat Toolkit obscured types, which keep them encrypted in
 * memory and convert implicitly to and from int, bool and string. Values set through the
 * properties stay until a reset overwrites them.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
    // 一時保存データ管理クラスです.
    //-----------------------------------------------
    public partial class TempData : SingletonMonoBehaviour<TempData>
    {
        //----------------------------------------------
        /// スタートリプレイストーリー一時保存データ.
        //----------------------------------------------
        public partial class StoryTempData
        {
            public ObscuredInt storyDetailId { get { return this._storyDetailId; } set { this._storyDetailId = value; } }  //!< ストーリー詳細ID

            public StageSceneDefine.eViewId returnViewId { get { return this._returnViewId; } set { this._returnViewId = value; } } //!<　戻り先の画面ID
            public ObscuredInt presentCount { get { return this._presentCount; } set { this._presentCount = value; } } //!< プレゼント入手数
            public ObscuredString selectObjectName { get { return this._selectObjectName; } set { this._selectObjectName = value; } } //!< 選択されたストーリー一覧上のシナリオの名前
            public ObscuredInt selectCharaType { get { return this._selectCharaType; } set { this._selectCharaType = value; } } //!< 選択されたキャラクターの種類
            public ObscuredInt selectCharaId { get { return this._selectCharaId; } set { this._selectCharaId = value; } } //!< 選択されたキャラクターID
            public StageSceneDefine.eViewId prevViewId { get { return this._prevViewId; } set { this._prevViewId = value; } }    //!< 前回ビューID

            /// <summary>
            /// The setter stores the caller's list reference itself, so later changes made to that
            /// list by the caller are visible here too.
            /// </summary>
            public List<Story.Data.CommandStruct> previewCommandList { get { return _previewCommandList; } set { _previewCommandList = value; } }  //!< コマンド

            public ObscuredBool isSkip { get { return this._isSkip; } set { this._isSkip = value; } }   //!< スキップフラグ

            public IdolStoryType idolStoryType { get { return _idolStoryType; } set { _idolStoryType = value; } }    //!<　アイドルストーリータイプ

            // ■メインストーリー用
            public MainStoryConsts.ViewState mainStoryViewState { get { return _mainStoryViewState; } set { _mainStoryViewState = value; } }
            public ObscuredInt selectTensIndex { get { return this._selectTensIndex; } set { this._selectTensIndex = value; } } //!< 選択中のpart
            public ObscuredInt selectEventId { get { return this._selectEventId; } set { this._selectEventId = value; } }      //!< 選択中のキャンペーンID
            public ObscuredInt selectOnetimeStoryId { get { return this._selectOnetimeStoryId; } set { this._selectOnetimeStoryId = value; } }  //!< 選択中のワンタイムストーリーID
            public ObscuredInt compulsoryOnetimeStoryId { get { return this._compulsoryOnetimeStoryId; } set { this._compulsoryOnetimeStoryId = value; } }  //!< 優先するワンタイムストーリーID
            public ObscuredInt onetimeId { get { return this._onetimeId; } set { this._onetimeId = value; } }  //!< ワンタイムストーリー制限ID
            public ObscuredBool voiceDownload { get { return this._voiceDownload; } set { this._voiceDownload = value; } }   //!< ストーリー読み込み時のダウンロードチェック有効無効フラグ
            public EventDefine.eEventType eventType { get { return this._eventType; } set { this._eventType = value; } }  //!< 前回選択していたキャンペーンタイプ
            public ObscuredBool isStoryChangingView { get { return _isStoryChangingView; } set { _isStoryChangingView = value; } }  //!< ストーリービュー移動中かどうか

            /// <summary>
            /// リセット.
            /// </summary>
            public void Reset()
            {
                // Reset restores the backing fields below, including _storyID, _storyDataPath and
                // _currentCommandIndex. It does not touch _storyDetailId, _idolStoryType or
                // _isStoryChangingView, so those keep their last assigned values across a reset.
                _storyID = 0;
                _storyDataPath = string.Empty;
                _currentCommandIndex = 0;
                // After a reset, returnViewId reads Story_Select rather than None. prevViewId, in
                // contrast, goes back to None.
                _returnViewId = StageSceneDefine.eViewId.Story_Select;
                _presentCount = 0;
                _selectObjectName = string.Empty;
                _selectCharaType = 0;
                _selectCharaId = 0;
                _prevViewId = StageSceneDefine.eViewId.None;
                // The command list is dropped rather than cleared. previewCommandList therefore
                // reads null after a reset, and readers must test for null before iterating.
                _previewCommandList = null;
                _isSkip = false;
                // The main story view state starts at Tens, which matches selectTensIndex being
                // reset to 0.
                _mainStoryViewState = MainStoryConsts.ViewState.Tens;
                _selectTensIndex = 0;
                _selectEventId = 0;
                _selectOnetimeStoryId = 0;
                _compulsoryOnetimeStoryId = 0;
                _onetimeId = 0;
                // The download check defaults to enabled; it is the only flag in this Reset that
                // is set to true.
                _voiceDownload = true;
                _eventType = EventDefine.eEventType.None;
            }
        }

        //----------------------------------------------
        /// メンバーストーリI一時保存データ.
        //----------------------------------------------
        public class MemberTempData
        {
            /// <summary>
            /// The constructor delegates to Reset, so the index list is never null on a new
            /// instance.
            /// </summary>
            public MemberTempData()
            {
                Reset();
            }

            public void Reset()
            {
                // Reset allocates a new list instead of clearing the old one. A list obtained
                // earlier from GetDownloadList keeps its entries and no longer reflects later
                // AddIndex or RemoveIndex calls.
                _indexList = new List<int>();
                _dataFlag = false;
            }

            /// <summary>
            /// Returns the live internal list, not a copy, so adding or removing through the
            /// returned reference changes this object's state directly.
            /// </summary>
            public List<int> GetDownloadList()
            {
                return _indexList;
            }

            /// <summary>
            /// Duplicates are not filtered. Adding 3 twice stores two entries, and a single
            /// RemoveIndex(3) still leaves one behind.
            /// </summary>
            public void AddIndex(int index)
            {
                _indexList.Add(index);
            }

            /// <summary>
            /// List.Remove deletes only the first matching entry and does nothing when the index is
            /// absent.
            /// </summary>
            public void RemoveIndex(int index)
            {
                _indexList.Remove(index);
            }

            /// <summary>
            /// A linear scan through Contains; the bool result is converted implicitly to
            /// ObscuredBool on return.
            /// </summary>
            public ObscuredBool CheckIndexList(int index)
            {
                if (_indexList.Contains(index))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The backing field is a plain bool, so this flag is held unencrypted and is only
            /// wrapped as ObscuredBool when read.
            /// </summary>
            public ObscuredBool dataFlag { get { return (ObscuredBool)_dataFlag; } set { _dataFlag = value; } }   //!< キャッシュがDLされたかフラグ

            // ■Private.
            private List<int> _indexList;  //!< 選択していメンバーデータ
            private bool _dataFlag; //!< キャッシュがDLされたかフラグ
        }

        //----------------------------------------------
        /// 進化アイドル個性習得.
        //----------------------------------------------
        public class EvolutionTutorialTempData
        {
            /// <summary>
            /// Calls Reset, whose values match the field initializers, so a fresh instance and a
            /// reset one hold the same state.
            /// </summary>
            public EvolutionTutorialTempData()
            {
                Reset();
            }

            public void Reset()
            {
                _attributeType = GameDefine.eAttributeType.Cool;
                // cardData becomes null on reset, so readers must handle null until a card is
                // assigned.
                _cardData = null;

                _tutorialFlag = false;
                _tutorialEndFlag = false;
            }

            public GameDefine.eAttributeType attributeType { get { return _attributeType; } set { _attributeType = value; } }
            public MasterCardData.CardData cardData { get { return _cardData; } set { _cardData = value; } }

            public ObscuredBool tutorialFlag { get { return _tutorialFlag; } set { _tutorialFlag = value; } }  //!< チュートリアル中か
            public ObscuredBool tutorialEndFlag { get { return _tutorialEndFlag; } set { _tutorialEndFlag = value; } }  //!< チュートリアルが終了したか

            // ■Private.
            private GameDefine.eAttributeType _attributeType = GameDefine.eAttributeType.Cool;
            private MasterCardData.CardData _cardData;

            private ObscuredBool _tutorialFlag = false;
            private ObscuredBool _tutorialEndFlag = false;
        }

        //----------------------------------------------
        /// 進化一時保存データ.
        //----------------------------------------------
        public class EvolutionTempData
        {
            /// <summary>
            /// status stores these values as plain ints: List is 0 and Result is 1. Reset setting
            /// status to 0 therefore returns it to List.
            /// </summary>
            public enum eEvolutionStatus
            {
                List = 0,
                Result
            }
            
            public EvolutionTempData()
            {
                Reset();
            }

            public void Reset ()
            {
                _serialId = 0;
                _cardId = 0;
                _beforeCardId = 0;
                _charaId = 0;
                _status = 0;
                // The bound 4 matches the length of _itemList. The array itself is reused and only
                // its slots are zeroed.
                for (int i = 0; i < 4; i++)
                {
                    _itemList[i] = 0;
                }
                _itemCount = 0;
                // Animations are enabled by default, while galleryAnime is reset to false.
                _doAnimeFlag = true;
                _storyData = null;
                _beforeHp = 0;
                _beforeVocal = 0;
                _beforeDance = 0;
                _beforeVisual = 0;
                _beforeRarity = 0;
                _galleryAnime = false;
            }

            public ObscuredInt serialId { get { return _serialId; } set { _serialId = value; } }                //!< 進化対象のシリアルID
            public ObscuredInt status { get { return _status; } set { _status = value; } }                      //!< どの進化状態か.
            public ObscuredInt cardId { get { return _cardId; } set { _cardId = value; } }              //!< 進化対象のカードID
            /// <summary>
            /// Backed by _beforeCardId, so baseCardId and that field name refer to the same stored
            /// value.
            /// </summary>
            public ObscuredInt baseCardId { get { return _beforeCardId; } set { _beforeCardId = value; } }           //!< 進化対象のカードIDベースid
            public ObscuredInt charaId { get { return _charaId; } set { _charaId = value; } }           //!< 進化対象のキャラID
            public ObscuredInt itemCount { get { return _itemCount; } set { _itemCount = value; } }   //!< 進化に使用するアイテムリストの母数
            public ObscuredBool doAnimeFlag { get { return _doAnimeFlag; } set { _doAnimeFlag = value; } }     //!< 「開始」以降の演出を行うかどうか.
            public WorkStoryData.StoryDetailData storyData { get { return _storyData; } set { _storyData = value; } }   //!< 進化前『カード詳細：育成』ストーリー情報
            
            // 適用前.
            public ObscuredInt beforeHp { get { return _beforeHp; } set { _beforeHp = value; } }               //!<   体力.
            public ObscuredInt beforeVocal { get { return _beforeVocal; } set { _beforeVocal = value; } }           //!<   Vo.
            public ObscuredInt beforeDance { get { return _beforeDance; } set { _beforeDance = value; } }           //!<   Da.
            public ObscuredInt beforeVisual { get { return _beforeVisual; } set { _beforeVisual = value; } }    //!< Vi.
            public ObscuredInt beforeRarity { get { return _beforeRarity; } set { _beforeRarity = value; } } //レアリティ
            /// <summary>
            /// Reads and writes one of the four item slots. An index outside 0 to 3 throws
            /// IndexOutOfRangeException, and on a write that happens before itemCount is changed.
            /// </summary>
            public ObscuredInt this[int index]
            {
                get
                {
                    return _itemList[index];
                }
                set
                {
                    _itemList[index] = value;
                    // Each write sets itemCount to the written index plus one, so it tracks the
                    // last slot written rather than how many are filled. Writing slot 2 gives 3,
                    // and writing slot 0 afterwards gives 1. itemCount equals the filled count
                    // only when slots are written in ascending order.
                    itemCount = (ObscuredInt)(index + 1);
                }
            }
            public ObscuredBool galleryAnime { get { return _galleryAnime; } set { _galleryAnime = value; } }

            // ■Private.
            private ObscuredInt _serialId = 0;                 //!< 選択されたシリアルID.
            private ObscuredInt _cardId = 0;                 //!< 選択されたカードID.
            private ObscuredInt _beforeCardId = 0;              //!< 選択されたカードIDベース.
            private ObscuredInt _charaId = 0;              //!< 選択されたキャラID.
            private ObscuredInt _status = 0;                             //!< 進化ステータス
            /// <summary>
            /// Fixed at four slots; both the Reset loop and the indexer depend on this length.
            /// </summary>
            private ObscuredInt[] _itemList = new ObscuredInt[4];     //!< 選択アイテムリスト.
            private ObscuredInt _itemCount = 0;                          //!< 進化に使用するアイテムリストの母数
            private ObscuredBool _doAnimeFlag = true;                    //!< 演出を行うかどうか.
            private WorkStoryData.StoryDetailData _storyData;                           //!< 進化前『カード詳細：育成』ストーリー情報

            private ObscuredInt _beforeHp = 0;                   //!< Hp    適用前.
            private ObscuredInt _beforeVocal = 0;               //!< Vo    適用前.
            private ObscuredInt _beforeDance= 0;               //!< Da    適用前.
            private ObscuredInt _beforeVisual = 0;
            private ObscuredInt _beforeRarity = 0;                   //!< レアリティ    適用前.
            private ObscuredBool _galleryAnime = false;
        }

        //----------------------------------------------
        /// 上限開放一時保存データ.
        //----------------------------------------------
        public class LimitTempData
        {
            /// <summary>
            /// status stores these as ints: List 0, Result 1, Base_Select 2.
            /// </summary>
            public enum eLimitStatus
            {
                List = 0,
                Result,
                Base_Select,
            }

            public LimitTempData()
            {
                Reset();
            }

            /// <summary>
            /// A full reset that clears the selected card, all twenty partner slots, the
            /// before-values, and also charaId and status.
            /// </summary>
            public void Reset()
            {
                _serialId = 0;
                _cardId = 0;
                _charaId = 0;
                // Twenty iterations match the length of _partnerCardId.
                for (int i = 0; i < 20; i++)
                {
                    _partnerCardId[i] = 0;
                }
                _status = 0;
                _beforeStep = 0;
                _selectedNum = 0;
                _beforeMoneyUp = 0;
                _beforeDropUp = 0;
            }

            /// <summary>
            /// Unlike Reset, this keeps charaId and status, so the selected idol and the status
            /// value survive. Only the chosen card, its partner slots and the before-values are
            /// cleared.
            /// </summary>
            public void ResetCard()
            {
                _serialId = 0;
                _cardId = 0;
                for (int i = 0; i < 20; i++)
                {
                    _partnerCardId[i] = 0;
                }
                _beforeStep = 0;
                _selectedNum = 0;
                _beforeMoneyUp = 0;
                _beforeDropUp = 0;
            }

            public ObscuredInt serialId { get { return _serialId; } set { _serialId = value; } }                //!< 上限開放対象のシリアルID
            public ObscuredInt status { get { return _status; } set { _status = value; } }                      //!< どの進化状態か.
            public ObscuredInt cardId { get { return _cardId; } set { _cardId = value; } }              //!< 上限開放対象のカードID
            public ObscuredInt charaId { get { return _charaId; } set { _charaId = value; } }           //!< 上限開放対象のアイドルID
            /// <summary>
            /// Direct access to the twenty partner card slots. Unlike the evolution indexer it
            /// keeps no count, and an index outside 0 to 19 throws IndexOutOfRangeException.
            /// </summary>
            public ObscuredInt this[int index]
            {
                get
                {
                    return _partnerCardId[index];
                }
                set
                {
                    _partnerCardId[index] = value;
                }
            }

            /// <summary>
            /// beforeStep and selectedNum are separate values; writing partner slots through the
            /// indexer updates neither.
            /// </summary>
            public ObscuredInt beforeStep { get { return _beforeStep; } set { _beforeStep = value; } }
            public ObscuredInt selectedNum { get { return _selectedNum; } set { _selectedNum = value; } }
            public ObscuredInt beforeMoneyUp { get { return _beforeMoneyUp; } set { _beforeMoneyUp = value; } }
            public ObscuredInt beforeDropUp { get { return _beforeDropUp; } set { _beforeDropUp = value; } }

            // ■Private.
            private ObscuredInt _serialId = 0;                 //!< カードのシリアルID
            private ObscuredInt _cardId = 0;                 //!< カードのカードID
            private ObscuredInt _charaId = 0;              //!< カードのアイドルのキャラID
            private ObscuredInt[] _partnerCardId = new ObscuredInt[20];     //!< 選択アイドルのカードメモリアルリスト
            private ObscuredInt _status = 0;                             //!< 限界突破ステータス
            private ObscuredInt _beforeStep = 0;              //!< 選択カードの現在ステップ数
            private ObscuredInt _selectedNum = 0;              //!< 選択されたカードの累積ステップ数
            private ObscuredInt _beforeMoneyUp = 0;              //!< 所持カードのお金アップ率
            private ObscuredInt _beforeDropUp = 0;              //!< 所持カードのアイテムドロップ率
        }

        
        /// <summary>
        /// Idol アイドルレッスン.
        /// </summary>
        public class TrainingTempData
        {
            /// <summary>
            /// None is -1 so that Idol can be 0. Max equals 2, the number of modes before it.
            /// </summary>
            public enum eTrainingMode
            {
                None = -1,
                Idol = 0,
                Trainer,
                Max
            }
            public enum eTrainingStatus
            {
                List = 0,
                Result,
            }

            /// <summary>
            /// A public field that neither Reset nor ResetCard writes, so it keeps its value across
            /// resets. On a new instance it holds the enum default 0, which is Idol rather than
            /// None.
            /// </summary>
            public eTrainingMode trainingMode;     //!< トレーニングモード
            public TrainingTempData()
            {
                Reset();
            }

            /// <summary>
            /// Reset and ResetCard write exactly the same fields, so either call clears everything
            /// listed here, including charaId and status.
            /// </summary>
            public void Reset()
            {
                _serialId = 0;
                _cardId = 0;
                _charaId = 0;
                _getExp = 0;
                for (int i = 0; i < 20; i++)
                {
                    _partnerCardId[i] = 0;
                }
                _status = 0;

                _successFlag = false;
                _beforeSkillFlag = false;
                // The skill level from before applying starts at 1, while the result skillLevel
                // starts at 0.
                _beforeSkillLevel = 1;

                _selectNum = 0;
                _hp = 0;
                _exp = 0;
                _vocal = 0;
                _dance = 0;
                _visual = 0;
                // Neither reset method writes _level, so it keeps its last value; only a new
                // instance starts it at 0.
                _skillLevel = 0;
            }

            /// <summary>
            /// Same body as Reset, field for field, so the two calls are interchangeable here.
            /// </summary>
            public void ResetCard()
            {
                _serialId = 0;
                _cardId = 0;
                _charaId = 0;
                _getExp = 0;
                for (int i = 0; i < 20; i++)
                {
                    _partnerCardId[i] = 0;
                }
                _status = 0;

                _successFlag = false;
                _beforeSkillFlag = false;
                _beforeSkillLevel = 1;

                _selectNum = 0;
                _hp = 0;
                _exp = 0;
                _vocal = 0;
                _dance = 0;
                _visual = 0;
                _skillLevel = 0;
            }

            public ObscuredInt serialId { get { return _serialId; } set { _serialId = value; } }                //!< 成長対象のシリアルID
            public ObscuredInt getExp { get { return _getExp; } set { _getExp = value; } }                //!< 獲得経験値
            public ObscuredInt status { get { return _status; } set { _status = value; } }                      //!< どの成長状態か.
            public ObscuredInt cardId { get { return _cardId; } set { _cardId = value; } }              //!< 成長対象のカードID
            public ObscuredInt charaId { get { return _charaId; } set { _charaId = value; } }           //!< 成長対象のアイドルID
            /// <summary>
            /// Same twenty-slot partner access as the limit-break indexer, without count tracking.
            /// Indexes outside 0 to 19 throw IndexOutOfRangeException.
            /// </summary>
            public ObscuredInt this[int index]
            {
                get
                {
                    return _partnerCardId[index];
                }
                set
                {
                    _partnerCardId[index] = value;
                }
            }
            public ObscuredInt selectNum { get { return _selectNum; } set { _selectNum = value; } }
            public ObscuredInt beforeSkillLevel { get { return _beforeSkillLevel; } set { _beforeSkillLevel = value; } }
            public ObscuredBool beforeSkillFlag { get { return _beforeSkillFlag; } set { _beforeSkillFlag = value; } }
            public ObscuredBool successFlag { get { return _successFlag; } set { _successFlag = value; } }
            public ObscuredInt hp { get { return _hp; } set { _hp = value; } }
            /// <summary>
            /// level is read and written here but is not cleared by Reset or ResetCard.
            /// </summary>
            public ObscuredInt level { get { return _level; } set { _level = value; } }
            public ObscuredInt exp { get { return _exp; } set { _exp = value; } }
            public ObscuredInt vocal { get { return _vocal; } set { _vocal = value; } }
            public ObscuredInt dance { get { return _dance; } set { _dance = value; } }
            public ObscuredInt visual { get { return _visual; } set { _visual = value; } }
            public ObscuredInt skillLevel { get { return _skillLevel; } set { _skillLevel = value; } }

            // ■Private.
            private ObscuredInt _serialId = 0;                 //!< カードのシリアルID
            private ObscuredInt _cardId = 0;                 //!< カードのカードID
            private ObscuredInt _charaId = 0;              //!< カードのアイドルのキャラID
            private ObscuredInt _getExp = 0;              //!< カードの獲得経験値
            private ObscuredInt[] _partnerCardId = new ObscuredInt[20];     //!< 選択アイドルのカードメモリアルリスト
            private ObscuredInt _status = 0;                             //!< 成長ステータス

            private ObscuredInt _selectNum = 0;                          //!< 選択成長先
            private ObscuredBool _successFlag = false;                   //!< スキルLVアップしたか
            // 適用前.
            private ObscuredBool _beforeSkillFlag = false;               //!< スキルLVアップ適用前フラグ.
            private ObscuredInt _beforeSkillLevel = 1;                   //!< スキルLVアップ適用前.
            //! 結果
            private ObscuredInt _hp = 0;                   //!< Hp.
            private ObscuredInt _level = 0;                   //!< LV.
            private ObscuredInt _exp = 0;                   //!< Exp.
            private ObscuredInt _vocal = 0;               //!< Vo.
            private ObscuredInt _dance = 0;               //!< Da.
            private ObscuredInt _visual = 0;               //!< Vi.
            private ObscuredInt _skillLevel = 0;                   //!< スキルLv.
        }

        /// <summary>
        /// 潜在解放ガチャ一時保存データ.
        /// </summary>
        public partial class PotentialTempData
        {
            #region Member variables.
            /// <summary>
            /// These references start null, and _searchType starts at the zero value of its enum
            /// type, until they are assigned.
            /// </summary>
            private List<MemberPotentialManager.MemberPotentialData> _filteredPotentialDataList = null; // Filtered member potential data list.
            private MemberPotentialManager.MemberPotentialData _beforeMemberPotentialData = null;       // For memorial animation very top. (Status before release!)
            private MemberPotentialManager.MemberPotentialData _afterMemberPotentialData = null;        // For memorial animation very top. (Status after release!)
            private MemberPotential.eSearchType _searchType;
            #endregion
        }
    }
}
