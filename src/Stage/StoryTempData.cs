/*
 * Keeps story-player state that must survive view changes in the Stage scene: the story and data
 * file being played, the current command index, skip and voice-download flags, the views to return
 * to, and selections made for events, costumes and paid stories. The fields are private. Only the
 * story ID, data path and command index are exposed here, each as a plain pass-through property.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// 各View間で情報を引き継ぎたい時に格納しておくStageのシーン越しに有効なTempData
    /// </summary>
    public partial class TempData : SingletonMonoBehaviour<TempData>
    {
        /// <summary>
        /// ストーリー用TempData
        /// </summary>
        public partial class StoryTempData
        {
            ObscuredInt _storyID;                           // 再生中のストーリーID
            ObscuredString _storyDataPath;                  // 再生中のストーリーJsonデータファイル名
            ObscuredInt _currentCommandIndex;               // 再生中のコマンドリストでの現在の番号
            ObscuredBool _isSkip = false;                    // ストーリー中のスキップフラグ
            ObscuredInt _storyDetailId;                     // 環境周り
            ObscuredInt _selectTensIndex = 0;
            StageSceneDefine.eViewId _returnViewId;               // 再生終了後に帰ってくる画面ID
            ObscuredInt _presentCount;                      // 期待支払い個数
            ObscuredString _selectObjectName;               // シーン上で選択しているオブジェクトの名前
            ObscuredInt _selectCharaType;                   // 選択している衣装切り替えの衣装タイプ
            ObscuredInt _selectCharaId;                     // 選択している衣装切り替えのキャラID
            StageSceneDefine.eViewId _prevViewId;                 // 演出待機時に戻るべきビューのID
            ObscuredInt _selectEventId = 0;                 // 選択しているイベントID
            /// <summary>
            /// This field has no initializer, so it stays null unless Reset or a caller assigns it.
            /// </summary>
            List<Story.Data.CommandStruct> _previewCommandList;    // 再生中のStoryの全Commandリスト
            IdolStoryType _idolStoryType;                   // 選択したストーリータイプ
            ObscuredInt _selectOnetimeStoryId = 0;          // 選択した課金ストーリーID
            ObscuredInt _compulsoryOnetimeStoryId = 0;      // 強制再生する課金ストーリーID
            ObscuredInt _onetimeId = 0;                     // 課金ストーリー右上に表示するID
            ObscuredBool _voiceDownload = true;             // ボイスのダウンロード状況
            MainStoryConsts.ViewState _mainStoryViewState; // メインストーリーのビュー状態
            EventDefine.eEventType _eventType;              // 配信中のイベントタイプ
            ObscuredBool _isStoryChangingView = false;      // ストーリーシーンから他のシーンへの画面遷移を行ったかどうかを保持

            public StoryTempData()
            {
                // Field initializers such as _isSkip = false and _voiceDownload = true run before
                // this body, so any value Reset assigns replaces them.
                Reset();
            }


            /// <summary>
            /// The setters store whatever they receive without a check; for example,
            /// currentCommandIndex accepts -1.
            /// </summary>
            public ObscuredInt storyID { get { return _storyID; } set { _storyID = value; } }
            public ObscuredString storyDataPath { get { return _storyDataPath; } set { _storyDataPath = value; } }
            public ObscuredInt currentCommandIndex { get { return _currentCommandIndex; } set { _currentCommandIndex = value; } }
        }
    }
}
