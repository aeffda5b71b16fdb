/*
 * Drives a live result popup that shows a title animation and one card's four parameters with
 * their bonuses. Init loads and parents the animation and caches the explanation format. SetData
 * fills the labels from a card, and StartAnimation reveals and plays the animation, so Init must
 * run before either of them.
 */
using UnityEngine;

namespace Stage
{
    public class LiveResultHeartMaxPopup : MonoBehaviour
    {
        /// <summary>
        /// Shows the base value followed by "(+bonus)" inside NGUI color tags; for example, 5000
        /// and 300 give 5000(+300) with the bonus in a second color.
        /// </summary>
        private const string PARAMETER_TEXT = "[FFFFFF]{0}([-][3DA1FF]+{1}[-][FFFFFF])[-]";

        private const string TITLE_ANIME_NAME = "Anime/LiveResult/pf_fl_lir_popTitleShinaidoMax_00";
        private const string ANIME_NAME = "Loop";
        private const int ANIME_SORT_ORDER = 12000;

        private const StaticText.TextId STATIC_TEXT_EXPLAIN = StaticText.TextId.LiveResult0051;
        private string _explainStr;

        private MelvefenPlayer _titleAnime;

        [SerializeField]
        private GameObject _titleObject;

        [SerializeField]
        private UILabel _explainTextLabel;

        [SerializeField]
        private UILabel _hpTextLabel;

        [SerializeField]
        private UILabel _vocalTextLabel;

        [SerializeField]
        private UILabel _danceTextLabel;

        [SerializeField]
        private UILabel _visualTextLabel;

        /// <summary>
        /// sortOffset sets the title animation's draw order. The prefab is given a MelvefenPlayer if
        /// it lacks one, and that added player loops.
        /// </summary>
        public void Init(int sortOffset = ANIME_SORT_ORDER)
        {
            GameObject anime = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(TITLE_ANIME_NAME)) as GameObject;
            _titleAnime = anime.GetComponent<MelvefenPlayer>();
            if(_titleAnime == null)
            {
                _titleAnime = anime.AddComponent<MelvefenPlayer>();
                _titleAnime.isOneShot = false;
            }
            _titleAnime.Init("MOT_root");
            _titleAnime.sortOffset = sortOffset;

            // The animation stays hidden until StartAnimation is called.
            _titleAnime.gameObject.SetActive(false);
            GameObjectUtility.SetTransformParent(anime, _titleObject.transform);
            _titleAnime.SetScale(new Vector3(0.8f, 0.8f, 0.8f));

            // Cached here because SetData formats the card name into it as argument 0.
            _explainStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EXPLAIN);
        }

        public void SetData(WorkCardData.CardData cardData)
        {
            _explainTextLabel.text = string.Format(_explainStr, cardData.GetName());
            // GetParam indices 0 to 3 pair with the HP, Vocal, Dance and Visual bonuses, in that
            // order.
            _hpTextLabel.text = string.Format(PARAMETER_TEXT, cardData.GetParam(0), cardData.GetBonusHp());
            _vocalTextLabel.text = string.Format(PARAMETER_TEXT, cardData.GetParam(1), cardData.GetBonusVocal());
            _danceTextLabel.text = string.Format(PARAMETER_TEXT, cardData.GetParam(2), cardData.GetBonusDance());
            _visualTextLabel.text = string.Format(PARAMETER_TEXT, cardData.GetParam(3), cardData.GetBonusVisual());
        }

        public void StartAnimation()
        {
            _titleAnime.gameObject.SetActive(true);
            // Stops any current playback before playing the Loop motion.
            _titleAnime.Stop();
            _titleAnime.Play(ANIME_NAME);
        }
    }
}
