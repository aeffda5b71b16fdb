/*
 * Draw-category tab bar with two layouts: a two-tab root (platinum and normal) and a three-tab
 * root (platinum, ticket and normal). SetTicketFlag picks the layout, gives each button its draw
 * type and builds a count balloon animation on the normal tab. It has to run before
 * SetNormalDrawCount, which writes into that animation, and before SetGachaType, which branches on
 * the stored layout flag. A button click reaches OnClick and is handed to the select screen's
 * SetGachaType; the highlight itself changes only through this class's SetGachaType.
 */
using UnityEngine;
using Stage;
using Stage.GachaSelectDefine;
using CodeStage.AntiCheat.ObscuredTypes;
using MELVEFEN.Main.Utility;

namespace Stage
{
    public class GachaCategorySelectPlate : MonoBehaviour
    {
        private const string COUNT_ANIM_FILE =
                "Anime/Common/pf_fl_cmn_fukidashi_00";

        private const int COUNT_ANIME_SORT_ORDER = 1100;
        //----------------------------------------------------------
        // SerializeField

        [SerializeField]
        private GachaSelect2 _gachaSelect;

        [SerializeField]
        private GameObject _rootTab2;

        [SerializeField]
        private GameObject _rootTab3;

        [SerializeField]
        private GachaCategoryButton _buttonPremium2;

        [SerializeField]
        private GachaCategoryButton _buttonNormal2;

        [SerializeField]
        private GachaCategoryButton _buttonPremium3;

        [SerializeField]
        private GachaCategoryButton _buttonTicket3;

        [SerializeField]
        private GachaCategoryButton _buttonNormal3;

        [SerializeField]
        private UILabel _platinumTextTab2;

        [SerializeField]
        private UILabel _normalTextTab2;

        [SerializeField]
        private UILabel _platinumTextTab3;

        [SerializeField]
        private UILabel _specialTextTab3;

        [SerializeField]
        private UILabel _normalTextTab3;

        [SerializeField]
        private UILabel _platinumTextTab2On;

        [SerializeField]
        private UILabel _normalTextTab2On;

        [SerializeField]
        private UILabel _platinumTextTab3On;

        [SerializeField]
        private UILabel _specialTextTab3On;

        [SerializeField]
        private UILabel _normalTextTab3On;

        [SerializeField]
        private UISprite _limitedTicketIcon;

        //----------------------------------------------------------
        // private

        private eGachaType _currentType = eGachaType.PlatinumGacha;

        /// <summary>
        /// Count balloon created in SetTicketFlag; it is null until then, so SetNormalDrawCount
        /// must not be called first.
        /// </summary>
        private MelvefenPlayer _countAnim;

        /// <summary>
        /// Layout chosen by the last SetTicketFlag call, true for three tabs; SetGachaType reads it
        /// to pick which button set to highlight.
        /// </summary>
        private bool _isSpecial;
        //----------------------------------------------------------
        // public

        public void SetTabText()
        {
            // The plain and the highlighted (On) labels of each tab get the same text, so a tab
            // reads the same whether or not it is selected. Both layouts are filled regardless of
            // which one is active.
            MasterDataManager manager =
                    SingletonMonoBehaviour<MasterDataManager>.instance;
            //------------- Tab 2
            _platinumTextTab2.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0001);
            //-------------
            _normalTextTab2.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0003);
            //------------- Tab 3
            _platinumTextTab3.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0001);
            //-------------
            _specialTextTab3.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0002);
            //-------------
            _normalTextTab3.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0003);
            //------------- Tab 2 On
            _platinumTextTab2On.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0001);
            //-------------
            _normalTextTab2On.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0003);
            //------------- Tab 3 On
            _platinumTextTab3On.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0001);
            //-------------
            _specialTextTab3On.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0002);
            //-------------
            _normalTextTab3On.text = manager.GetStaticText(
                    StaticText.TextId.Gacha0003);
        }

        public void SetTicketFlag(bool isSpecial)
        {
            if (isSpecial)
            {
                // Three-tab layout, the only one with a button typed TicketGacha.
                _rootTab2.gameObject.SetActive(false);
                _rootTab3.gameObject.SetActive(true);

                _buttonPremium3.SetGachaType(
                        eGachaType.PlatinumGacha);
                _buttonTicket3.SetGachaType(
                        eGachaType.TicketGacha);
                _buttonNormal3.SetGachaType(
                        eGachaType.LocalGacha);

                // The balloon prefab is loaded and instantiated on each call, and the player
                // component added to it becomes _countAnim.
                GameObject prefab = Instantiate(
                        SingletonMonoBehaviour<ResourcesManager>.
                                instance.LoadObject(COUNT_ANIM_FILE))
                                        as GameObject;
                _countAnim = prefab.AddComponent<MelvefenPlayer>();
                _countAnim.sortOffset = COUNT_ANIME_SORT_ORDER;

                _countAnim.transform.SetParent(
                        _buttonNormal3.gameObject.transform);
                _countAnim.transform.localScale = Vector3.one;
                // Offset from the normal tab's origin; the three-tab layout uses x 240, while the
                // two-tab layout uses 320.
                _countAnim.transform.localPosition = Vector3.zero +
                        new Vector3(240.0f, 36.0f, 0.0f);
                StageUtil.SetFlashFukidashiBalloonType(
                        GameDefine.eFlashTypeFukidashiBalloon.Num,
                        _countAnim.root);

                // The limited ticket icon is shown first and hidden again when the shop data
                // reports a lottery ticket, so it stays visible only when IsLotteryScoutTicket
                // returns false.
                _limitedTicketIcon.gameObject.SetActive(true);
                if (SingletonMonoBehaviour<WorkDataManager>.
                        instance.jewelShopData.IsLotteryScoutTicket())
                {
                    _limitedTicketIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                // Two-tab layout: no ticket button is typed, and the limited ticket icon is left
                // as it was.
                _rootTab2.gameObject.SetActive(true);
                _rootTab3.gameObject.SetActive(false);

                _buttonPremium2.SetGachaType(
                        eGachaType.PlatinumGacha);
                _buttonNormal2.SetGachaType(
                        eGachaType.LocalGacha);

                GameObject prefab = Instantiate(
                        SingletonMonoBehaviour<ResourcesManager>.
                                instance.LoadObject(COUNT_ANIM_FILE))
                                        as GameObject;
                _countAnim = prefab.AddComponent<MelvefenPlayer>();
                _countAnim.sortOffset = COUNT_ANIME_SORT_ORDER;

                _countAnim.transform.SetParent(
                        _buttonNormal2.gameObject.transform);
                _countAnim.transform.localScale = Vector3.one;
                _countAnim.transform.localPosition = Vector3.zero +
                        new Vector3(320.0f, 36.0f, 0.0f);
                StageUtil.SetFlashFukidashiBalloonType(
                        GameDefine.eFlashTypeFukidashiBalloon.Num,
                        _countAnim.root);
            }

            // Stored last, so the next SetGachaType highlights buttons of the layout just built.
            _isSpecial = isSpecial;
        }

        public void SetNormalDrawCount(int count)
        {
            // Zero or negative counts hide the balloon instead of showing a number.
            if(count > 0)
            {
                // The text node is found by its path inside the balloon hierarchy, so that path
                // has to match the loaded prefab.
                MELVEFEN.Main.FlText txt = FlUtility.FindUI<MELVEFEN.Main.FlText>(
                        _countAnim.root,
                        _countAnim.root.gameObject,
                        "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00");
                // The display is capped: 150 shows as 99+, while 99 shows as 99.
                if(count > 99)
                {
                    txt.SetText("99+");
                }
                else
                {
                    txt.SetText(count.ToString());
                }
                _countAnim.gameObject.SetActive(true);
            }
            else
            {
                _countAnim.gameObject.SetActive(false);
            }
        }

        public void SetGachaType(eGachaType type, bool isForce = false)
        {
            // Selecting the type that is already current does nothing and plays no sound; isForce
            // redraws the highlight even for the same type.
            if (!isForce && type == _currentType)
                return;

            // One button of the active layout gets the highlight. A type the layout lacks, such as
            // TicketGacha in the two-tab layout, changes no highlight but still becomes
            // _currentType.
            if (_isSpecial)
            {
                if (type == eGachaType.PlatinumGacha)
                {
                    _buttonPremium3.SetState(true);
                    _buttonTicket3.SetState(false);
                    _buttonNormal3.SetState(false);
                }
                else if (type == eGachaType.TicketGacha)
                {
                    _buttonPremium3.SetState(false);
                    _buttonTicket3.SetState(true);
                    _buttonNormal3.SetState(false);
                }
                else if (type == eGachaType.LocalGacha)
                {
                    _buttonPremium3.SetState(false);
                    _buttonTicket3.SetState(false);
                    _buttonNormal3.SetState(true);
                }
            }
            else
            {
                if (type == eGachaType.PlatinumGacha)
                {
                    _buttonPremium2.SetState(true);
                    _buttonNormal2.SetState(false);
                }
                else if (type == eGachaType.LocalGacha)
                {
                    _buttonPremium2.SetState(false);
                    _buttonNormal2.SetState(true);
                }
            }
                    
            _currentType = type;
            
            // Forced updates are silent; only a real change of selection plays the enter sound.
            if (!isForce)
            {
                SingletonMonoBehaviour<AudioManager>.instance.
                        PlaySeFromId(SoundDefine.eSeId.Common_Enter);
            }
        }
        //----------------------------------------------------------
        // event

        public void OnClick(eGachaType type)
        {
            // The plate does not move its own highlight here; it only hands the type to the select
            // screen.
            _gachaSelect.SetGachaType(type);
        }
    }
}
