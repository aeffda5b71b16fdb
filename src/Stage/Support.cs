/*
 * Support screen. Start sets the title bar, registers the common, support and navigator bundles
 * and starts loading. FinishLoad then loads the support atlas, creates the navigator character and
 * begins the loading fade-out, and FinishLoadFadeIn unloads that atlas again. Buttons open the
 * FAQ, contact and official pages in the external browser from a yes/no popup, or show the terms
 * web view with a two-tab switch, and the back paths return to the menu.
 */
namespace Stage{using System;using System.Collections;using UnityEngine; /// <summary>
/// サポートビュー
/// </summary>
public class Support : ViewBaseWithInOut
{
    private const StaticText.TextId NAVICHARA_COMMENT = StaticText.TextId.Help0012;      // ナビキャラクターコメント
    private const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Help0010;            // サポートタイトル名
    private const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Help0011;      // タイトル説明

    private const StaticText.TextId FAQ_TITLE = StaticText.TextId.Help0007;              // FAQボタン
    private const StaticText.TextId AGREEMENT_TITLE = StaticText.TextId.Help0014;        // 「利用規約」タイトル

    private const StaticText.TextId CONTACT_TITLE = StaticText.TextId.Help0008;          // コンタクトボタン

    private const StaticText.TextId OFFICIALSITE_TITLE = StaticText.TextId.Help0013;     // 公式サイトのタイトル

    private const StaticText.TextId OPEN_BROWSER_POPUP_EXPLAIN = StaticText.TextId.Common0133;   // ブラウザ起動ポップアップ

    private const StaticText.TextId STATIC_TEXT_AGREEMENT_TAB_BUTTON = StaticText.TextId.Help0015;
    private const StaticText.TextId STATIC_TEXT_RIGHTS_TAB_BUTTON = StaticText.TextId.Help0016;

    /// <summary>
    /// Voice type and index passed to NaviChara.SetText together with the navigator comment.
    /// </summary>
    private const int _naviCharaVoiceType = 1;
    private const int _naviCharaVoiceIndex = 27;

    /// <summary>
    /// Created in CreateNaviChara during FinishLoad; OnEndInAnimation expects it to exist.
    /// </summary>
    private NaviChara _naviCharaClass;

    [SerializeField] private GameObject _naviCharaParent;
    [SerializeField] private GameObject _baseNaviChara;
    [SerializeField] private GameObject _prefabSwitchButtonS2;
    [SerializeField] private GameObject _buttonOfficial;

    /// <summary>
    /// Objects that SetAssetBundleToAtlas turns off for one frame and back on after assigning atlas
    /// materials.
    /// </summary>
    [SerializeField] protected GameObject[] _UISpritesObject;

    /// <summary>
    /// new hides an inherited member of the same name, so this class's code uses this field.
    /// </summary>
    public new UIAtlas _commonAtlas;
    public UIAtlas _supportAtlas;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        Init();
        SetTitleBar();
        SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
        SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_support.unity3d");
        NaviChara.AddLoadResourcesToSceneManager();
        SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
    }

    /// <summary>
    /// SetAssetBundleToAtlas
    /// </summary> 
    private IEnumerator SetAssetBundleToAtlas(Action callback)
    {
        // A material is assigned only where one is missing, so an atlas already set up is left as
        // it is.
        if (_commonAtlas.spriteMaterial == null)
        {
            UnityEngine.Material material;
            material = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Material>("Atlas/CommonNew/CommonAtlas1");
            _commonAtlas.spriteMaterial = material;
        }
        if (_supportAtlas.spriteMaterial == null)
        {
            UnityEngine.Material material;
            material = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Material>("Atlas/Support/Support");
            _supportAtlas.spriteMaterial = material;
        }

        for (int i = 0; i < _UISpritesObject.Length; ++i)
        {
            _UISpritesObject[i].SetActive(false);
        }

        // Waits one frame with the objects inactive before turning them back on.
        yield return null;

        for (int i = 0; i < _UISpritesObject.Length; ++i)
        {
            _UISpritesObject[i].SetActive(true);
        }

        if (callback != null)
        {
            callback();
        }
    }

    public override void FinishLoad()
    {
        SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Support/Support", () =>
        {
            // Once the atlas is ready, the view object is switched off and on, the official-site
            // button is shown and the navigator is created.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            _buttonOfficial.gameObject.SetActive(true);
            InitSupport();
        });
    }

    public override void FinishLoadFadeIn()
    {
        // 全ての読込みが終わったら、サポート画面のスプライトアトラス( Atlas/Support/Support )をアンロードする。
        SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Support/Support");

        base.FinishLoadFadeIn();
    }

    public override void StartViewProcess()
    {
        // The title bar's scene-in animation starts after the base view process.
        base.StartViewProcess();

        SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
    }

    public override void OnEndInAnimation()
    {
        base.OnEndInAnimation();

        // The navigator's voice plays only after the view's in-animation ends.
        _naviCharaClass.PlaySound(NaviChara.eNaviChara.CHIHIRO);
    }

    /// <summary>
    /// サポート初期化処理
    /// </summary>
    private void InitSupport()
    {
        // ナビキャラクタの作成処理。
        CreateNaviChara();
        // ロード画面のフェードアウト開始
        SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
    }

    /// <summary>
    /// タイトルバーの設定
    /// </summary>
    private void SetTitleBar()
    {
        // サポートタイトル
        SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_TITLE));
        SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_EXPLAIN));
    }

    /// <summary>
    /// ナビキャラクター初期化と設定
    /// </summary>
    public void CreateNaviChara()
    {
        // The clone is attached under _naviCharaParent and initialized with both flags false
        // before its text is set.
        var obj = Instantiate(_baseNaviChara);
        obj.transform.SetParent(_naviCharaParent.transform);

        _naviCharaClass = obj.GetComponent<NaviChara>();
        _naviCharaClass.Init(false, false);
        _naviCharaClass.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(NAVICHARA_COMMENT), _naviCharaVoiceType, _naviCharaVoiceIndex);
    }

    public void OnPushFAQButton()
    {
        SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(FAQ_TITLE),
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(OPEN_BROWSER_POPUP_EXPLAIN),
                        Popup.eButtonType.YES_NO, () =>
                        {
                            // Runs as the popup's callback and opens the page in the device
                            // browser.
                            Application.OpenURL("http://support.example/contact/faq_list/1699");
                        });
    }

    public void OnPushContactButton()
    {
        SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CONTACT_TITLE),
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(OPEN_BROWSER_POPUP_EXPLAIN),
                        Popup.eButtonType.YES_NO, () =>
                        {
                            Application.OpenURL("http://support.example/contact/note_c/1699");
                        });
    }

    /// <summary>
    /// 「利用規約」ボタンを押下した際の処理。利用規約ページを開き、
    /// ポップアップのボタンによる切り替え処理を行う。
    /// </summary>
    public void OnPushAgreementButton()
    {
        // The web view opens only when the network is reachable; otherwise an error popup with a
        // close button is shown.
        if (Cute.Toolbox.NetworkManager.IsReachability())
        {
            // 切り替えスイッチ作成
            GameObject switchObject = Instantiate(_prefabSwitchButtonS2);
            SwitchButton switchButton = switchObject.GetComponent<SwitchButton>();

            // Tab 0 is the terms page and tab 1 the rights page, wired to the two callbacks below
            // that swap the web view URL.
            switchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_AGREEMENT_TAB_BUTTON));
            switchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_RIGHTS_TAB_BUTTON));
            switchButton.Init();

            switchButton.SetCallbackFunc(0, new EventDelegate(this, "OnPopupChangeAgreeement"));
            switchButton.SetCallbackFunc(1, new EventDelegate(this, "OnPopupChangeRights"));
            switchButton.SetEnable(true);
            switchButton.gameObject.SetActive(true);

            // The switch object is handed to the web view along with the terms URL and title.
            SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.AGREEMENT),
                                                                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(AGREEMENT_TITLE), 550, 80, 130, 20, 20, switchObject, 321, 240);
        }
        else
        {
            string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
            string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);

            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
        }
    }

    /// <summary>
    /// 利用規約表示時にポップアップ内のスイッチを「利用規約」に切り替えた際に実行されるコールバックメソッド
    /// </summary>
    private void OnPopupChangeAgreeement()
    {
        SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.AGREEMENT));
    }

    /// <summary>
    /// 利用規約表示時にポップアップ内のスイッチを「権利表記」に切り替えた際に実行されるコールバックメソッド
    /// </summary>
    private void OnPopupChangeRights()
    {
        SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.RIGHTS));
    }

    public void OnPushOfficialSiteButton()
    {
        SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(OFFICIALSITE_TITLE),
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(OPEN_BROWSER_POPUP_EXPLAIN),
                        Popup.eButtonType.YES_NO, () =>
                        {
                            Application.OpenURL("http://official.example/");
                        });
    }

    /// <summary>
    /// 戻るボタンを押下した際の処理
    /// </summary>
    public override void OnPushOsBackKey()
    {
        // Ignored while a view change is already in progress.
        if (_isViewChange)
        {
            return;
        }

        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
        OnClickBackButton();

        // The cancel sound and the menu transition run before the base handling.
        base.OnPushOsBackKey();
    }

    /// <summary>
    /// 戻るボタンを押下した際の処理
    /// </summary>
    public override void OnClickBackButton()
    {
        // Plays the title bar's scene-out animation and returns to the menu top view.
        SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Menu_Top);
    }
}
}
