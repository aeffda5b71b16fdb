/*
 * Runs the item menu screen. Start queues its asset bundles and title texts. After loading,
 * FinishLoad builds a guide character and loads the item atlas before handing control back to the
 * base class. Buttons are routed by object name to the item sub-views or the exchange, and both
 * back paths return to the menu top. Each time Start runs, the exchange button object is shown or
 * hidden according to ExchangeDefine.EXCHANGE_ITEM_ENABLE.
 */
using System;

namespace Stage
{
    public class ItemTop : ViewBaseWithPopupManage
    {
        private const StaticText.TextId NAVICHARA_COMMENT = StaticText.TextId.Item0006;
        /// <summary>
        /// Voice type and index passed with the comment text to NaviChara.SetText.
        /// </summary>
        private const int _naviCharaVoiceType = 1;
        private const int _naviCharaVoiceIndex = 28;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _baseNaviChara;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _exchangeItemObj;
        private NaviChara _naviChara;

        void Start()
        {
            Init();
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_item.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Item0001));
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Item0002));
            NaviChara.AddLoadResourcesToSceneManager();
            // All bundles, including the ones NaviChara registers, are queued before StartLoad is
            // called.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();


            // キャッシュの更新
            SingletonMonoBehaviour<TempData>.instance.exchangeTempData.CheckEnableExchangeItem();

            // 交換所を非表示にする
            if (ExchangeDefine.EXCHANGE_ITEM_ENABLE)
            {
                _exchangeItemObj.SetActive(true);
            }
            else
            {
                _exchangeItemObj.SetActive(false);
            }
        }

        public override void FinishLoad()
        {
            // The guide character is built before the atlas request. base.FinishLoad runs only
            // inside the atlas callback, so the base load step waits until the item atlas is
            // loaded.
            CreateNaviChara();

            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Item/Item", delegate()
            {
                // 複数リソースをロードしているときに、enabled trueが複数回呼ばれると、最初のロードが終わる前に２回ロードしてしまうので、
                // 1度InACtiveにしてから、Activeにしてenabled trueをしてリソースを再読み込みさせる
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
                base.FinishLoad();
            });
        }

        public override void FinishLoadFadeIn()
        {
            // Releases the item atlas that FinishLoad loaded, once the fade-in has finished.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Item/Item");
            base.FinishLoadFadeIn();
        }

        /// <summary>
        /// Plays the guide voice only after the in-animation ends, using the character created in
        /// FinishLoad.
        /// </summary>
        public override void OnEndInAnimation()
        {
            _naviChara.PlaySound(NaviChara.eNaviChara.CHIHIRO);
        }

        private void CreateNaviChara()
        {
            // Clones the template and attaches it under the inherited left in/out animation root.
            // Scale is then reset to one, because SetParent keeps the world scale by default.
            UnityEngine.GameObject naviCharaObj = UnityEngine.GameObject.Instantiate(_baseNaviChara);
            naviCharaObj.SetActive(true);
            naviCharaObj.transform.SetParent(_inOutLeftAnimation.transform);
            naviCharaObj.transform.localScale = UnityEngine.Vector3.one;
            _naviChara = naviCharaObj.GetComponent<NaviChara>();
            _naviChara.Init(false, false);
            _naviChara.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(NAVICHARA_COMMENT), _naviCharaVoiceType, _naviCharaVoiceIndex);
        }

        public void OnButtonPressed(UnityEngine.Object button)
        {
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);

            // Routing is by GameObject name, so a button's name must match one of these cases.
            // Unknown names still play the decide sound but change no view.
            switch (button.name)
            {
                case "ButtonConsumeItem":
                    ChangeView(StageSceneDefine.eViewId.Item_Consume);
                    break;
                case "ButtonTrainingItem":
                    ChangeView(StageSceneDefine.eViewId.Item_Training);
                    break;
                case "ButtonChicketItem":
                    ChangeView(StageSceneDefine.eViewId.Item_Chicket);
                    break;
                case "ButtonTrainerItem":
                    ChangeView(StageSceneDefine.eViewId.Item_Trainer);
                    break;
                case "ButtonRehearsalItem":
                    ChangeView(StageSceneDefine.eViewId.Item_Rehearsal);
                    break;
                case "ButtonItemExchange":
                    ChangeView(StageSceneDefine.eViewId.Exchange);
                    break;
            }
        }

        public override void OnClickBackButton()
        {
            base.OnClickBackButton();
            ChangeView(StageSceneDefine.eViewId.Menu_Top);
        }

        public override void OnPushOsBackKey()
        {
            // Calls OnClickBackButton after the base key handling, so both base back handlers run
            // before the move to Menu_Top.
            base.OnPushOsBackKey();
            OnClickBackButton();
        }

    }
}
