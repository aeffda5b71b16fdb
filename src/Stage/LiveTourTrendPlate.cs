/*
 * Displays one trend plate in a list, made of a jacket texture and a title label, with an index
 * the owner can read and set. Init resets the index to zero and the scale to one. SetJacketTexture
 * takes an already loaded texture. SetData only blanks the title and toggles the object.
 */
using UnityEngine;

namespace Stage
{
    public class LiveTourTrendPlate : MonoBehaviour
    {
        #region define
        /// <summary> ランキングの最大数 </summary>
        private const int RANK_IMAGE_NUM = 10;
        /// <summary> ランキングアイコンパス </summary>
        private const string RANK_ICON_NAME = "icon_rank_{0:00}";
        /// <summary> ユーザーアイコンパス </summary>
        private const string USER_ICON_NAME = "icon_user_rank_{0:00}_02";
        /// <summary> カードアイコンのパス </summary>
        private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        /// <summary> 報酬表示用文章 </summary>
        private const StaticText.TextId STATIC_TEXT_RANK_ADD = StaticText.TextId.LiveSelect0016;
        /// <summary> 利用規約文章ID </summary>
        private const StaticText.TextId STATIC_TEXT_RANK_EXPLAIN = StaticText.TextId.LiveSelect0075;
        #endregion

        #region SerializeField
        private int _index;

        [SerializeField]
        private UITexture _jacketIcon;      //ジャケット
        [SerializeField]
        private UILabel _titleText;         //タイトル
        /// <summary>
        /// Plain access to _index, which Init sets back to 0.
        /// </summary>
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }
        #endregion

        #region function
        /// <summary> 初期化関数 </summary>
        private void Awake()
        {
            
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        public void Init()
        {
            _index = 0;
            // The scale is forced to one so the plate shows at normal size whatever scale it was
            // given before Init.
            this.gameObject.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// ジャケット画像の更新
        /// </summary>
        /// <param name="texture">更新するテクスチャ</param>
        public void SetJacketTexture(Texture2D texture)
        {
            _jacketIcon.mainTexture = texture;
        }

        public void SetData(MasterLiveData.LiveData liveData)
        {
            // The title is cleared, and turning the object off and back on makes Unity run
            // OnDisable and then OnEnable on its components.
            _titleText.text = string.Empty;
            //タブ画像などは特にないので、とりあえず非表示で
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        #endregion
    }
}
