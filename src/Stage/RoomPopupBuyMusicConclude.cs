/*
 * Purchase-complete popup for a song. Init sets the title and chooses the subtext template by
 * popup type. Reset maps the live id to its music through master live data, loads the jacket
 * texture and formats the music name into the chosen template. Init must run first, because Reset
 * and its helpers read _masterDataManager and _subText.
 */
using UnityEngine;

namespace Stage
{
    /* -------------------------------------------------------- */
    /// <summary>
    /// RoomPopupBuyMusicConclude.cs
    /// 楽曲購入完了
    /// </summary>
    /* -------------------------------------------------------- */
    public class RoomPopupBuyMusicConclude : MonoBehaviour
    {
        //-----------------------------------------------------
        public enum ePopupType
        {
            /// <summary>
            /// Chooses the subtext template in Init: LIVE gets one text, and CLOSE, like any other
            /// value, gets the other.
            /// </summary>
            CLOSE,
            LIVE,
        }

        /// <summary>
        /// The same jacket id fills both placeholders, zero-padded to four digits. For example, 12
        /// gives "Jacket/0012/jacket_0012_m".
        /// </summary>
        private const string JACKET_FILE_PATH = "Jacket/{0:0000}/jacket_{0:0000}_m";

        //-----------------------------------------------------
        [SerializeField]
        private UITexture _textureJacket; //!< 画像
        [SerializeField]
        private UILabel _labelSubText; //!< 補足テキスト
        [SerializeField]
        private UILabel _labelTitle; //!< タイトル

        private MasterDataManager _masterDataManager;
        /// <summary>
        /// The template chosen in Init, kept until Reset formats the music name into it.
        /// </summary>
        private string _subText;

        //-----------------------------------------------------
        public RoomPopupBuyMusicConclude()
        {
        }
        //-----------------------------------------------------
        /// <summary>
        /// 初期化します
        /// </summary>
        public void Init(ePopupType type)
        {
            _masterDataManager = MasterDataManager.instance;
            _labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0044);
            if(type == ePopupType.LIVE)
            {
                _subText = _masterDataManager.GetStaticText(StaticText.TextId.Room0083);
            }
            else
            {
                _subText = _masterDataManager.GetStaticText(StaticText.TextId.Room0084);
            }
        }
        //-----------------------------------------------------
        /// <summary>
        /// 指定のライブで初期化を行います
        /// </summary>
        /// <param name="liveId"></param>
        public void Reset(int liveId)
        {
            // The dictionary indexers throw KeyNotFoundException when the live id or its music id
            // is missing.
            int musicId = (int)_masterDataManager.masterLiveData.dictionary[liveId].musicDataId;
            string name = (string)_masterDataManager.masterMusicData.dictionary[musicId].GetMusicName();

            //リソース取得
            SetThumbnail(liveId);

            //補足テキストを設定
            SetSubText(name);
        }

        //-----------------------------------------------------

        private void SetThumbnail(int liveId)
        {
            int jacketId = (int)_masterDataManager.masterLiveData.dictionary[liveId].jacketId;
            // The texture loads synchronously from the formatted path. The "as" cast gives null if
            // the loaded object is not a Texture2D.
            _textureJacket.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
                string.Format(JACKET_FILE_PATH, jacketId), true, false
                ) as Texture2D;
        }

        private void SetSubText(string name)
        {
            _labelSubText.text = string.Format(
                _subText,
                name
            );
        }
    }
}
