/*
 * Shows two song jackets side by side, left and right, each with a jacket texture, a genre icon
 * and a song title. SetLeftJacketData and SetRightJacketData do the same steps on their own side's
 * fields: set the texture, look up the song in the master music data, pick the icon by live type
 * and size the title by whether it holds a line break. Each ends by hiding and reshowing its
 * side's jacket object.
 */
using UnityEngine;

namespace Stage
{
    public class LiveSelectGroupJacket : MonoBehaviour
    {
        //----------------------------------------------------------
        // define
        //----------------------------------------------------------
        //! リズムシャトルジャンル表示用スプライト
        private const string MUSIC_ICON_PATH = "icon_type_{0:00}";

        /// <summary>
        /// The four left fields and the four right fields are set in the Inspector and mirror each
        /// other, one side each; they start null, so every one must be assigned before any Set
        /// method runs.
        /// </summary>
        [SerializeField]
        private GameObject _leftJacketObject = null;              //! ジャケット表示オブジェクト(左)
        [SerializeField]
        private UITexture _leftJacketTexture = null;              //! ジャケットテクスチャ(左)
        [SerializeField]
        private UISprite _leftIconSprite = null;             //! ジャケットアイコンスプライト(左)
        [SerializeField]
        private UILabel _leftMusicTitleText = null;               //! 曲名テキスト(左)

        [SerializeField]
        private GameObject _rightJacketObject = null;             //! ジャケット表示オブジェクト(右)
        [SerializeField]
        private UITexture _rightJacketTexture = null;             //! ジャケットテクスチャ(右)
        [SerializeField]
        private UISprite _rightIconSprite = null;            //! ジャケットアイコンスプライト(右)
        [SerializeField]
        private UILabel _rightMusicTitleText = null;              //! 曲名テキスト(右)

        /// <summary>
        /// Only the right jacket object is exposed, so callers can reach that side's root object
        /// from outside.
        /// </summary>
        public GameObject rightJacketObject
        {
            get { return _rightJacketObject; }
        }

        /// <summary>
        /// Turns only the two jacket textures on or off; icons, titles and the jacket objects keep
        /// their state.
        /// </summary>
        public void SetJacketEnable(bool enable)
        {
            _leftJacketTexture.enabled = enable;
            _rightJacketTexture.enabled = enable;
        }

        /// <summary>
        /// Fills the left side from a live record and an already loaded texture; the texture is
        /// applied even when the song lookup fails.
        /// </summary>
        public void SetLeftJacketData(MasterLiveData.LiveData liveData, Texture2D texture)
        {
            // ジャケット表示
            _leftJacketTexture.mainTexture = texture;

            // 楽曲情報取得
            MasterMusicData.MusicData music = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.Get(liveData.musicDataId);

            // ジャンルアイコン表示
            _leftIconSprite.spriteName      = string.Format(MUSIC_ICON_PATH, liveData.type);

            // 楽曲名の設定
            if (music != null)
            {
                // A title with a line break takes two rows, so it gets the smaller Size_18 font; a
                // one-row title gets Size_24. If the song lookup returned null, neither font size
                // nor text changes, and the left label keeps whatever it showed before.
                if (music.IsExistLineFeed())
                {
                    _leftMusicTitleText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
                }
                else
                {
                    _leftMusicTitleText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
                }

                _leftMusicTitleText.text  = music.GetMusicNameAdaptLineFeed();
            }

            // コイン演出用に一回非表示
            _leftJacketObject.SetActive(false);
            // Turning the object off and on again runs OnDisable and then OnEnable on its
            // components, so anything they start when enabled restarts for the coin effect each
            // time new data is set.
            _leftJacketObject.SetActive(true);
        }

        /// <summary>
        /// Same steps as SetLeftJacketData, on the right-side fields; the icon name is zero-padded
        /// to two digits, so a type of 3 selects icon_type_03.
        /// </summary>
        public void SetRightJacketData(MasterLiveData.LiveData liveData, Texture2D texture)
        {
            // ジャケット表示
            _rightJacketTexture.mainTexture = texture;

            // 楽曲情報取得
            MasterMusicData.MusicData music = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.Get(liveData.musicDataId);

            // ジャンルアイコン表示
            _rightIconSprite.spriteName      = string.Format(MUSIC_ICON_PATH, liveData.type);

            // 楽曲名の設定
            if (music != null)
            {
                // Line-break titles get Size_18 and one-row titles Size_24; a null song leaves the
                // right label's size and text as they were.
                if (music.IsExistLineFeed())
                {
                    _rightMusicTitleText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
                }
                else
                {
                    _rightMusicTitleText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
                }

                _rightMusicTitleText.text = music.GetMusicNameAdaptLineFeed();
            }

            // コイン演出用に一回非表示
            _rightJacketObject.SetActive(false);
            // Reactivation runs OnDisable and OnEnable again on the right jacket's components,
            // restarting what they start when enabled.
            _rightJacketObject.SetActive(true);
        }
    }
}
