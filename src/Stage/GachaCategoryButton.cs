/*
 * Category tab button on the draw-select screen. The owning plate gives it a draw type through
 * SetGachaType and turns its highlight sprite on or off through SetState. A click is passed back
 * to the plate's OnClick with that type. Before that, a platinum tab checks the shared temp data
 * for a premium draw, and a local tab checks it for a free draw. When the draw is missing, the
 * button shows a one-button popup and the click goes no further.
 */
using UnityEngine;
using Stage;
using Stage.GachaSelectDefine;

namespace Stage
{
    public class GachaCategoryButton : MonoBehaviour
    {
        //----------------------------------------------------------
        // SerializeField

        [SerializeField]
        private GachaCategorySelectPlate _categorySelectPlate;

        [SerializeField]
        private UISprite _onImage;

        //----------------------------------------------------------
        // private

        private eGachaType _type;

        //----------------------------------------------------------
        // public

        public void SetGachaType(eGachaType type)
        {
            _type = type;
        }

        public void SetState(bool isActive)
        {
            _onImage.gameObject.SetActive(isActive);
        }

        //----------------------------------------------------------
        // UnityEvent

        private void OnClick()
        {
            // Only the platinum and local types are gated here; any other type, such as the ticket
            // type, goes straight to the plate.
            if (_type == eGachaType.PlatinumGacha)
            {
                TempData.GachaSelectTempData dat =
                        SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                //-------------
                if (!dat.isGachaPremiumExist)
                {
                    SingletonMonoBehaviour<SceneManager>.
                            instance.OpenSimplePopup(
                                SingletonMonoBehaviour<MasterDataManager>.
                                        instance.GetStaticText(
                                                StaticText.TextId.Gacha0068),
                                SingletonMonoBehaviour<MasterDataManager>.
                                        instance.GetStaticText(
                                                StaticText.TextId.Gacha0069), Popup.eButtonType.OK);
                    // Returning here means the plate never sees the click, so the current
                    // selection and its highlight stay as they were.
                    return;
                }
            }
            else if (_type == eGachaType.LocalGacha)
            {
                TempData.GachaSelectTempData dat =
                        SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                //-------------
                if (!dat.isGachaFreeExist)
                {
                    SingletonMonoBehaviour<SceneManager>.
                            instance.OpenSimplePopup(
                                SingletonMonoBehaviour<MasterDataManager>.
                                        instance.GetStaticText(
                                                StaticText.TextId.Gacha0070),
                                SingletonMonoBehaviour<MasterDataManager>.
                                        instance.GetStaticText(
                                                StaticText.TextId.Gacha0071), Popup.eButtonType.OK);
                    return;
                }
            }

            // _type is whatever the plate's SetTicketFlag last assigned; until that runs it holds
            // the enum's default value.
            _categorySelectPlate.OnClick(_type);
        }
    }
}
