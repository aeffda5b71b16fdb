using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;

public class DebugMenu : MonoBehaviour
{
   private class ButtonData
   {
      public string label;
      public string name;
      public List<ButtonData> childs = new List<ButtonData>();
   }

   public enum MenuType
   {
      Root,
      Server,
      Scene,
      Tools,
      Option,
      OptionDebug,
      OptionCaching,
      OptionDownload,
      OptionSwitchResources,
      OptionResolution,
      OptionRotateScreen
   }

   public bool IsEnable { get; set; }

   private MenuType current_menu_;
   private MenuType previous_menu_;

   private List<GameObject> root_menu_;
   private List<GameObject> server_menu_;
   private List<GameObject> scene_menu_;
   private List<GameObject> tool_menu_;
   private List<GameObject>[] option_menu_;

   // CriWareオプションのUI
   const int LIMIT_BUFFER_TIME = 500;
   private GameObject _objCriWareSetting;
   private List<GameObject> _lstCriWareSettingUI = new List<GameObject>();
   private UIButton _btnApply;
   private UIButton _btnCriDefault;
   private UIButton _btnDeviceDefault;
   private UIButton _btnReset;
   private UIButton _btnClose;
   private Stage.DebugGauge _sliderSndStartTime;
   private Stage.DebugGauge _sliderSndBufferSize;

   void Awake()
   {
      IsEnable = false;
      current_menu_ = MenuType.Root;
   }

   public void SetVisible(bool enable)
   {
      IsEnable = enable;
      SetMenuVisible(root_menu_, IsEnable ? true : false);
      SetMenuVisible(scene_menu_, false);
      SetMenuVisible(tool_menu_, false);
      foreach (var objs in option_menu_) {
         SetMenuVisible(objs, false);
      }
   }

   /// <summary>
   /// 自分のUIのルート
   /// </summary>
   /// <returns>全てのメニューのインスタンスを自分たちのルートに生成する</returns>
   /// <param name="root">親ルート.</param>
   public void CreateMenu(GameObject root)
   {
      transform.parent = root.transform;
      transform.localScale = Vector3.one;

      List<ButtonData> lstButtonData = new List<ButtonData>();
      lstButtonData.Add(new ButtonData() { label = "サーバ選択", name = "Server" });
      lstButtonData.Add(new ButtonData() { label = "シーン選択", name = "Scene" });
      lstButtonData.Add(new ButtonData() { label = "ツール", name = "Tool" });
      lstButtonData.Add(new ButtonData() { label = "オプション", name = "Option" });
      lstButtonData.Add(new ButtonData() { label = "リセット", name = "SoftwareReset" });
      lstButtonData.Add(new ButtonData() { label = "アプリ終了", name = "Exit" });
      lstButtonData.Add(new ButtonData() { label = "閉じる", name = "Close" });
      root_menu_ = CreateDebugMenu(gameObject, gameObject, "OnClickRoot", lstButtonData, false);
      SetMenuVisible(root_menu_, true);

      lstButtonData[0].childs.Add(new ButtonData() { label = "Dev1", name = "Dev1" });
      lstButtonData[0].childs.Add(new ButtonData() { label = "Dev2", name = "Dev2" });
      lstButtonData[0].childs.Add(new ButtonData() { label = "Dev3", name = "Dev3" });
      lstButtonData[0].childs.Add(new ButtonData() { label = "Staging", name = "Staging" });
      lstButtonData[0].childs.Add(new ButtonData() { label = "Production", name = "Production" });
      server_menu_ = CreateDebugMenu(gameObject, gameObject, "OnClickServer", lstButtonData[0].childs, true);
      SetMenuVisible(server_menu_, false);

      lstButtonData[1].childs.Add(new ButtonData() { label = "タイトル", name = "Title" });
      lstButtonData[1].childs.Add(new ButtonData() { label = "ホーム", name = "Home" });
      lstButtonData[1].childs.Add(new ButtonData() { label = "ライブ", name = "Live" });
      lstButtonData[1].childs.Add(new ButtonData() { label = "ルーム", name = "Room" });
      lstButtonData[1].childs.Add(new ButtonData() { label = "コミュ", name = "Commu" });
      scene_menu_ = CreateDebugMenu(gameObject, gameObject, "OnClickScene", lstButtonData[1].childs, true);
      SetMenuVisible(scene_menu_, false);

      lstButtonData[2].childs.Add(new ButtonData() { label = "APIテスト", name = "ServerTest" });
      lstButtonData[2].childs.Add(new ButtonData() { label = "ムービーテスト", name = "MovieTest" });
      lstButtonData[2].childs.Add(new ButtonData() { label = "モデルビュアー", name = "ModelViewer" });
      lstButtonData[2].childs.Add(new ButtonData() { label = "サウンドテスト", name = "SoundTest" });
      lstButtonData[2].childs.Add(new ButtonData() { label = "LiveDirectAB Local", name = "LiveDirectAssetBundleLocal" });
      lstButtonData[2].childs.Add(new ButtonData() { label = "CriWareSetting", name = "CriWareSetting" });
      tool_menu_ = CreateDebugMenu(gameObject, gameObject, "OnClickTool", lstButtonData[2].childs, true);
      SetMenuVisible(tool_menu_, false);

      option_menu_ = new List<GameObject>[7];

      lstButtonData[3].childs.Add(new ButtonData() { label = "デバッグコマンド", name = "DebugCommand" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "ユーザークリア", name = "UserClear" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "リソース切り替え", name = "SwitchResources" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "セーブデータクリア", name = "SaveDataClear" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "アセットクリア", name = "Caching" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "ダウンロード", name = "Download" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "解像度", name = "Resolution" });
      lstButtonData[3].childs.Add(new ButtonData() { label = "画面回転", name = "ScreenRotation" });
      option_menu_[0] = CreateDebugMenu(gameObject, gameObject, "OnClickOption", lstButtonData[3].childs, true);

      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "チュートリアル初期化", name = "TutorialInit" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "チュートリアル突破", name = "TutorialFinish" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "ライブデバッグシーンへ", name = "LiveDebug" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "無敵モード", name = "NoDamageMode" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "スキル100％", name = "SkillAlways" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "ルームデバッグ有効", name = "RoomDebug" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "フレーム数切り替え", name = "FrameChange" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "アイドルトピックス開放", name = "GossipOpen" });
      lstButtonData[3].childs[0].childs.Add(new ButtonData() { label = "サンプルI", name = "CommandSampleI" });
      option_menu_[1] = CreateDebugMenu(gameObject, gameObject, "OnClickOptionDebug", lstButtonData[3].childs[0].childs, true);

      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "全アセットバンドルクリア", name = "ClearBandleAll" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "全サウンドクリア", name = "ClearSoundAll" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "BGMクリア", name = "ClearSoundBgm" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "SEクリア", name = "ClearSoundSe" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "Voiceクリア", name = "ClearSoundVoice" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "VoiceStoryクリア", name = "ClearSoundVoiceStory" });
      lstButtonData[3].childs[1].childs.Add(new ButtonData() { label = "全ムービークリア", name = "ClearMovieAll" });
      option_menu_[2] = CreateDebugMenu(gameObject, gameObject, "OnClickOptionCaching", lstButtonData[3].childs[1].childs, true);

      lstButtonData[3].childs[2].childs.Add(new ButtonData() { label = "一括アセットバンドルDL", name = "AssetBundleAll" });
      lstButtonData[3].childs[2].childs.Add(new ButtonData() { label = "一括サウンドDL", name = "SoundAll" });
      lstButtonData[3].childs[2].childs.Add(new ButtonData() { label = "一括ムービーDL", name = "MovieAll" });
      option_menu_[3] = CreateDebugMenu(gameObject, gameObject, "OnClickOptionDownload", lstButtonData[3].childs[2].childs, true);

      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "アセットバンドル高品質", name = "AssetBundleHigh" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "アセットバンドル低品質", name = "AssetBundleLow" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "サウンド高品質", name = "SoundHigh" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "サウンド低品質", name = "SoundLow" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "なし(直下)", name = "None" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "アセットバンドル圧縮あり", name = "Compress" });
      lstButtonData[3].childs[3].childs.Add(new ButtonData() { label = "アセットバンドル圧縮なし", name = "CompressNone" });
      option_menu_[4] = CreateDebugMenu(gameObject, gameObject, "OnClickOptionSwitch", lstButtonData[3].childs[3].childs, true);

      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(通常)", name = "Normal" });
      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(9割)", name = "TestLevel1" });
      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(8割)", name = "TestLevel2" });
      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(7割)", name = "TestLevel3" });
      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(6割)", name = "TestLevel4" });
      lstButtonData[3].childs[4].childs.Add(new ButtonData() { label = "解像度(5割)", name = "TestLevel5" });
      option_menu_[5] = CreateDebugMenu(gameObject, gameObject, "OnClickOptionResolution", lstButtonData[3].childs[4].childs, true);

      lstButtonData[3].childs[5].childs.Add(new ButtonData() { label = "回転あり", name = "On" });
      lstButtonData[3].childs[5].childs.Add(new ButtonData() { label = "固定(左)", name = "OffLeft" });
      lstButtonData[3].childs[5].childs.Add(new ButtonData() { label = "固定(右)", name = "OffRight" });
      option_menu_[6] = CreateDebugMenu(gameObject, gameObject, "OnClickRotateScreen", lstButtonData[3].childs[5].childs, true);

      foreach (var objs in option_menu_)
      {
         SetMenuVisible(objs, false);
      }

      Constants.SetEtoESetting(transform.parent.GetComponent<UIRoot>());

      CreateCriWareSettingNode(this.gameObject);
   }

   /// <summary>
   /// inspectorを参考に一覧を作成する.
   /// </summary>
   /// <returns>The debug menu.</returns>
   /// <param name="parent">Parent.普通はメニューのルート </param>
   /// <param name="reciever">Reciever.SendMessageの受け取り額体</param>
   /// <param name="name">Name.SendMessageで送るメソッドの名前のプレフィックス</param>
   /// <param name="buttonDataList">Button data list.ボタンのデータ</param>
   /// <param name="bBack">If set to <c>true</c> b back.戻るボタンをつけるかどうか</param>
   private List<GameObject> CreateDebugMenu(GameObject parent, GameObject reciever, string name, List<ButtonData> buttonDataList, bool bBack = false)
   {
      List<GameObject> created_objs = new List<GameObject>();

      //ボタン後付
      if (bBack)
      {
         buttonDataList.Add(new ButtonData() { label = "戻る", name = "Back" });
      }
      //ボタンつける
      ButtonData button;
      // 表示位置 ( とりあえず上に固定 )
      // 左、右端
      float start_x = 0.15f;
      float start_y = -0.15f;
      // オフセット
      float x_offset = 0.18f;
      float y_offset = -0.1f;
      int count = 7;
      int x = 0;
      int y = 0;

      for (int i = 0; i < buttonDataList.Count; i++)
      {
         if (i % (count + 1) == count)
         {
            x += 1;
            y = 0;
         }

         button = buttonDataList[i];
         // 戻るのSendMessageは、1つ上のメニューを表示する
         GameObject obj =
              button.name.Equals("Back")
              ? CreateDebugButton(parent, button.name, button.label, "OnClickBack")
              : CreateDebugButton(parent, button.name, button.label, name + button.name);
         obj.GetComponent<UIAnchor>().relativeOffset.Set(x * x_offset + start_x, y * y_offset + start_y);
         created_objs.Add(obj);

         y += 1;
      }
      return created_objs;
   }

   /// <summary>
   /// パレットのルートに生成する
   /// </summary>
   private GameObject CreateDebugButton(GameObject parent, string name, string label_text, string sendmessage)
   {
      GameObject ret = (GameObject)GameObject.Instantiate(Resources.Load("Debug/DebugButton"));
      ret.transform.parent = parent.transform;
      ret.transform.localScale = Vector3.one;
      ret.name = name;
      ret.GetComponentInChildren<UILabel>().text = label_text;
      EventDelegate event_delegate = new EventDelegate(this, sendmessage);
      ret.GetComponentInChildren<UIButton>().onClick.Add(event_delegate);
      return ret;
   }

   /// <summary>
   /// 引数にあるメニューを非/表示にする.
   /// </summary>
   private void SetMenuVisible(List<GameObject> objs, bool enable)
   {
      foreach (var obj in objs)
      {
         obj.SetActive(enable);
      }
   }

   public void OnClickBack()
   {
      switch (current_menu_)
      {
         case MenuType.Root:
            SetMenuVisible(root_menu_, false);
            break;
         case MenuType.Server:
            SetMenuVisible(server_menu_, false);
            break;
         case MenuType.Scene:
            SetMenuVisible(scene_menu_, false);
            break;
         case MenuType.Tools:
            SetMenuVisible(tool_menu_, false);
            break;
         case MenuType.Option:
            SetMenuVisible(option_menu_[0], false);
            previous_menu_ = MenuType.Root;
            break;
         case MenuType.OptionDebug:
            SetMenuVisible(option_menu_[1], false);
            break;
         case MenuType.OptionCaching:
            SetMenuVisible(option_menu_[2], false);
            break;
         case MenuType.OptionDownload:
            SetMenuVisible(option_menu_[3], false);
            break;
         case MenuType.OptionSwitchResources:
            SetMenuVisible(option_menu_[4], false);
            break;
         case MenuType.OptionResolution:
            SetMenuVisible(option_menu_[5], false);
            break;
         case MenuType.OptionRotateScreen:
            SetMenuVisible(option_menu_[6], false);
            break;
      }

      switch (previous_menu_)
      {
         case MenuType.Root:
            SetMenuVisible(root_menu_, true);
            break;
         case MenuType.Server:
            SetMenuVisible(server_menu_, true);
            break;
         case MenuType.Scene:
            SetMenuVisible(scene_menu_, true);
            break;
         case MenuType.Tools:
            SetMenuVisible(tool_menu_, true);
            break;
         case MenuType.Option:
            SetMenuVisible(option_menu_[0], true);
            break;
         case MenuType.OptionDebug:
            SetMenuVisible(option_menu_[1], true);
            break;
         case MenuType.OptionCaching:
            SetMenuVisible(option_menu_[2], true);
            break;
         case MenuType.OptionDownload:
            SetMenuVisible(option_menu_[3], true);
            break;
         case MenuType.OptionSwitchResources:
            SetMenuVisible(option_menu_[4], true);
            break;
         case MenuType.OptionResolution:
            SetMenuVisible(option_menu_[5], true);
            break;
         case MenuType.OptionRotateScreen:
            SetMenuVisible(option_menu_[6], true);
            break;
      }

      current_menu_ = previous_menu_;
   }

   public void OnClickRootScene()
   {
      previous_menu_ = MenuType.Root;
      current_menu_ = MenuType.Scene;
      SetMenuVisible(root_menu_, false);
      SetMenuVisible(scene_menu_, true);
   }

   public void OnClickRootServer()
   {
      previous_menu_ = MenuType.Root;
      current_menu_ = MenuType.Server;
      SetMenuVisible(root_menu_, false);
      SetMenuVisible(server_menu_, true);
   }

   public void OnClickRootTool()
   {
      previous_menu_ = MenuType.Root;
      current_menu_ = MenuType.Tools;
      SetMenuVisible(root_menu_, false);
      SetMenuVisible(tool_menu_, true);
   }

   public void OnClickRootOption()
   {
      previous_menu_ = MenuType.Root;
      current_menu_ = MenuType.Option;
      SetMenuVisible(root_menu_, false);
      SetMenuVisible(option_menu_[0], true);
   }

   public void OnClickRootSoftwareReset()
   {
      ISoftwareReset.SoftwareReset();
   }

   public void OnClickRootExit()
   {
      Application.Quit();
   }

   public void OnClickRootClose()
   {
      SetVisible(false);
   }
   #region Server

   public void OnClickServerDev1()
   {
      // Dev01サーバ
      // アプリケーションサーバ
      string resourceServerUrl = "dev01.stage.example/stage/";

      CustomPreference.SetApplicationServerURL(resourceServerUrl);

      // リソースサーバ
      CustomPreference.SetResourceServerURL(resourceServerUrl);

      // 通知サーバ
      CustomPreference.SetNodeServerURL("dev01.stage.example:13560/");
   }

   public void OnClickServerDev2()
   {
      // Dev02サーバ
      // アプリケーションサーバ
      string resourceServerUrl = "dev02.stage.example/stage/";

      CustomPreference.SetApplicationServerURL(resourceServerUrl);

      // リソースサーバ
      CustomPreference.SetResourceServerURL(resourceServerUrl);

      // 通知サーバ
      CustomPreference.SetNodeServerURL("dev02.stage.example:13560/");
   }

   public void OnClickServerDev3()
   {
      // Dev03サーバ
      // アプリケーションサーバ
      string resourceServerUrl = "dev03.stage.example/stage/";

      CustomPreference.SetApplicationServerURL(resourceServerUrl);

      // リソースサーバ
      CustomPreference.SetResourceServerURL(resourceServerUrl);

      // 通知サーバ
      CustomPreference.SetNodeServerURL("dev03.stage.example:13560/");
   }

   public void OnClickServerStaging()
   {
      // STAGINGサーバ
      // アプリケーションサーバ
      string resourceServerUrl = "203.0.113.10:80/stage/";

      CustomPreference.SetApplicationServerURL(resourceServerUrl);

      // リソースサーバ
      CustomPreference.SetResourceServerURL(resourceServerUrl);

      // 通知サーバ
      CustomPreference.SetNodeServerURL("203.0.113.10:13560/");
   }

   public void OnClickServerProduction()
   {
      // 本番サーバ
      // アプリケーションサーバ
      string resourceServerUrl = "203.0.113.20:80/stage/";

      CustomPreference.SetApplicationServerURL(resourceServerUrl);

      // リソースサーバ
      CustomPreference.SetResourceServerURL(resourceServerUrl);

      // 通知サーバ
      CustomPreference.SetNodeServerURL("203.0.113.20:13560/");
   }
   #endregion

   #region Scene

   public void OnClickSceneTitle()
   {
      ISoftwareReset.SoftwareReset();
   }

   public void OnClickSceneHome()
   {
      Toolbox.SceneManager.ChangeScene(SceneType.Main, string.Empty);
   }

   public void OnClickSceneLive()
   {
      Toolbox.SceneManager.ChangeScene(SceneType.Live, string.Empty);
   }

   public void OnClickSceneRoom()
   {
      Toolbox.SceneManager.ChangeScene(SceneType.Room, string.Empty);
   }

   public void OnClickSceneCommu()
   {
      Toolbox.SceneManager.ChangeScene(SceneType.Story, string.Empty);
   }

   #endregion

   #region Tool

   public void OnClickToolServerTest()
   {
      ISoftwareReset.SoftwareReset("ApiTest");
   }

   public void OnClickToolMovieTest()
   {
      ISoftwareReset.SoftwareReset("TestMovie");
   }

   public void OnClickToolModelViewer()
   {
      ISoftwareReset.SoftwareReset("ModelViewer");
   }

   public void OnClickToolSoundTest()
   {
      ISoftwareReset.SoftwareReset("SoundTest");
   }

   public void OnClickToolLiveDirectAssetBundleLocal()
   {
      ISoftwareReset.SoftwareReset("LiveDirectLocalAssetBundle");
   }

   public void OnClickToolCriWareSetting()
   {
      ShowCriWareSettingUI(true);
      SetVisible(false);
   }

   #endregion

   #region Option

   public void OnClickOptionDebugCommand()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionDebug;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[1], true);
   }

   public void OnClickOptionUserClear()
   {
      Certification.InitializeFileds();
      OnClickOptionSaveDataClear();
   }

   public void OnClickOptionSaveDataClear()
   {
      if (Toolbox.SavedataManager != null)
      {
         Toolbox.SavedataManager.DeleteAll();
      }
   }

   public void OnClickOptionCaching()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionCaching;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[2], true);
   }

   public void OnClickOptionCachingClearBandleAll()
   {
      Toolbox.AssetManager.ClearAssetBundleAll(true);
      Debug.Log("AssetManager.ClearAssetBundleAll done.");
   }

   public void OnClickOptionCachingClearSoundAll()
   {
      Toolbox.AssetManager.ClearSoundFileAll();
      Debug.Log("AssetManager.ClearSoundFileAll done.");
   }

   public void OnClickOptionCachingClearSoundBgm()
   {
      Toolbox.AssetManager.ClearSoundFileBgm();
      Debug.Log("AssetManager.ClearSoundFileBgm done.");
   }

   public void OnClickOptionCachingClearSoundSe()
   {
      Toolbox.AssetManager.ClearSoundFileSe();
      Debug.Log("AssetManager.ClearSoundFileSe done.");
   }

   public void OnClickOptionCachingClearSoundVoice()
   {
      Toolbox.AssetManager.ClearSoundFileVoice();
      Debug.Log("AssetManager.ClearSoundFileVoice done.");
   }

   public void OnClickOptionCachingClearSoundVoiceStory()
   {
      Toolbox.AssetManager.ClearSoundFileVoiceStory();
      Debug.Log("AssetManager.ClearSoundFileVoiceStory done.");
   }

   public void OnClickOptionCachingClearMovieAll()
   {
      Toolbox.AssetManager.ClearMovieAll();
      Debug.Log("AssetManager.ClearMovieAll done.");
   }

   public void OnClickOptionDownload()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionDownload;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[3], true);
   }

   public void OnClickOptionDownloadAssetBundleAll()
   {
      Debug.Log("OnClickOptionDownloadAssetBundleAll start.");
      StartCoroutine(Toolbox.AssetManager.DownloadAssetBundleAll(() => {
         Debug.Log("download assetbundle all done.");
      }));
   }

   public void OnClickOptionDownloadSoundAll()
   {
      Debug.Log("OnClickOptionDownloadSoundAll start.");
      StartCoroutine(Toolbox.AssetManager.DownloadSoundAll(() => {
         Debug.Log("download sound all done.");
      }));
   }

   public void OnClickOptionDownloadMovieAll()
   {
      Debug.Log("OnClickOptionDownloadMovieAll start.");
      StartCoroutine(Toolbox.AssetManager.DownloadMovieAll(() => {
         Debug.Log("download movie all done.");
      }));
   }

   public void OnClickOptionSwitchResources()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionSwitchResources;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[4], true);
   }

   public void OnClickOptionSwitchAssetBundleHigh()
   {
      QualityManager.SetAssetQualityLevel(QualityManager.AssetQualityLevel.Level_2);
   }

   public void OnClickOptionSwitchAssetBundleLow()
   {
      QualityManager.SetAssetQualityLevel(QualityManager.AssetQualityLevel.Level_1);
   }

   public void OnClickOptionSwitchSoundHigh()
   {
      QualityManager.SetSoundQualityLevel(QualityManager.SoundQualityLevel.Level_2);
      Toolbox.SavedataManager.SetInt("SOUNDQUALIY", (int)QualityManager.GetSoundQualityLevel());
      Toolbox.SavedataManager.Save();
   }

   public void OnClickOptionSwitchSoundLow()
   {
      QualityManager.SetSoundQualityLevel(QualityManager.SoundQualityLevel.Level_1);
      Toolbox.SavedataManager.SetInt("SOUNDQUALIY", (int)QualityManager.GetSoundQualityLevel());
      Toolbox.SavedataManager.Save();
   }

   public void OnClickOptionSwitchNone()
   {
      QualityManager.SetAssetQualityLevel(QualityManager.AssetQualityLevel.None);
      QualityManager.SetAssetQualityLevel(QualityManager.AssetQualityLevel.None);
   }

   public void OnClickOptionSwitchCompress()
   {
      Toolbox.AssetManager.isCompressionAssetBundle = true;
      Toolbox.SavedataManager.SetInt("DEV_COMPASSETBUNDLE", 1);
      Toolbox.SavedataManager.Save();
   }

   public void OnClickOptionSwitchCompressNone()
   {
      Toolbox.AssetManager.isCompressionAssetBundle = false;
      Toolbox.SavedataManager.SetInt("DEV_COMPASSETBUNDLE", 0);
      Toolbox.SavedataManager.Save();
   }


   public void OnClickOptionResolution()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionResolution;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[5], true);
   }

   public void OnClickOptionResolutionNormal()
   {
      QualityManager.instance.ChangeResolution(1f, true);
   }
   public void OnClickOptionResolutionTestLevel1()
   {
      QualityManager.instance.ChangeResolution(0.9f, true);
   }
   public void OnClickOptionResolutionTestLevel2()
   {
      QualityManager.instance.ChangeResolution(0.8f, true);
   }
   public void OnClickOptionResolutionTestLevel3()
   {
      QualityManager.instance.ChangeResolution(0.7f, true);
   }
   public void OnClickOptionResolutionTestLevel4()
   {
      QualityManager.instance.ChangeResolution(0.6f, true);
   }
   public void OnClickOptionResolutionTestLevel5()
   {
      QualityManager.instance.ChangeResolution(0.5f, true);
   }

   public void OnClickOptionScreenRotation()
   {
      previous_menu_ = MenuType.Option;
      current_menu_ = MenuType.OptionRotateScreen;
      SetMenuVisible(option_menu_[0], false);
      SetMenuVisible(option_menu_[6], true);
   }

   public void OnClickRotateScreenOn()
   {
      Screen.autorotateToLandscapeLeft = true;
      Screen.autorotateToLandscapeRight = true;
      Screen.orientation = ScreenOrientation.AutoRotation;
   }

   public void OnClickRotateScreenOffLeft()
   {
      Screen.autorotateToLandscapeLeft = false;
      Screen.autorotateToLandscapeRight = false;
      Screen.orientation = ScreenOrientation.LandscapeLeft;
   }

   public void OnClickRotateScreenOffRight()
   {
      Screen.autorotateToLandscapeLeft = false;
      Screen.autorotateToLandscapeRight = false;
      Screen.orientation = ScreenOrientation.LandscapeRight;
   }

   public void OnClickOptionDebugCommandSampleA()
   {
      // サンプルA
   }

   public void OnClickOptionDebugCommandSampleB()
   {
      // サンプルB
   }

   public void OnClickOptionDebugCommandSampleC()
   {
      // サンプルC
   }

   public void OnClickOptionDebugCommandSampleD()
   {
      // サンプルD
   }

   public void OnClickOptionDebugCommandSampleE()
   {
      // サンプルE
   }

   public void OnClickOptionDebugCommandSampleF()
   {
      // サンプルF
   }

   public void OnClickOptionDebugCommandSampleG()
   {
      // サンプルG
   }

   public void OnClickOptionDebugCommandSampleH()
   {
      // サンプルH
   }

   public void OnClickOptionDebugCommandSampleI()
   {
      // サンプルI
   }

   public void OnClickOptionDebugTutorialInit()
   {
      Debug.Log("********** チュートリアル初期化 **********");
      StartCoroutine(StartConnectTutorialInit());
   }

   public IEnumerator StartConnectTutorialInit()
   {
      Debug.Log("********** チュートリアル初期化通信開始 **********");

      Stage.UserDataResetTask task = new Stage.UserDataResetTask();
      task.SetParameterForInit();

      yield return StartCoroutine(Toolbox.NetworkManager.Connect(task, CallbackTutorialInit));
   }

   //インフォメーション通信終了
   public void CallbackTutorialInit(NetworkTask.ResultCode error)
   {
      Debug.Log("********** チュートリアル初期化通信完了 **********");
      //チュートリアルのローカルデータ更新
      Stage.LocalData.TutorialData local_tutorial_data = Stage.LocalData.instance.tutorialData;
      local_tutorial_data.step = Stage.TutorialDefine.eTutorialStep.Rule;
      local_tutorial_data.Save();
   }

   public void OnClickOptionDebugTutorialFinish()
   {
      Debug.Log("********** チュートリアル突破 **********");
      if (Certification.ViewerId != 0)
      {
         StartCoroutine(StartConnectTutorialFinish());
      }
      else
      {
         Debug.LogError("********** ユーザーを作成してから実行してください **********");
      }
   }

   public IEnumerator StartConnectTutorialFinish()
   {
      Debug.Log("********** チュートリアル突破通信開始 **********");

      Stage.UserDataResetTask task = new Stage.UserDataResetTask();
      task.SetParameterForFinish();

      yield return StartCoroutine(Toolbox.NetworkManager.Connect(task, CallbackTutorialFinish));
   }

   public void CallbackTutorialFinish(NetworkTask.ResultCode error)
   {
      Debug.Log("********** チュートリアル突破通信完了 **********");
      //チュートリアルのローカルデータ更新
      Stage.LocalData.TutorialData local_tutorial_data = Stage.LocalData.instance.tutorialData;
      local_tutorial_data.step = Stage.TutorialDefine.eTutorialStep.Finish;
      local_tutorial_data.Save();
   }

   public void OnClickOptionDebugLiveDebug()
   {
      // ライブデバッグシーンへ
   }

   public void OnClickOptionDebugNoDamageMode()
   {
      // 無敵モード
   }

   public void OnClickOptionDebugSkillAlways()
   {
      // スキル100％
   }

   public void OnClickOptionDebugRoomDebug()
   {
      // ルームデバッグ有効
   }

   public void OnClickOptionDebugFrameChange()
   {
      // フレーム数切り替え
   }

   public void OnClickOptionDebugGossipOpen()
   {
      // アイドルトピックス開放
   }

   #endregion

   #region CriWareSetting

   private T CreateDebugUI<T>(string prefabName, string objName, Vector3 pos)
   {
      GameObject uiGameObject = (GameObject)GameObject.Instantiate(Resources.Load(prefabName));
      _lstCriWareSettingUI.Add(uiGameObject);
      uiGameObject.name = objName;
      uiGameObject.transform.parent = _objCriWareSetting.transform;
      uiGameObject.transform.localScale = Vector3.one;
      uiGameObject.transform.localPosition = pos;


      return uiGameObject.GetComponent<T>();
   }

   // CriWare Setting表示のオン/オフを切り替える
   private void ShowCriWareSettingUI(bool bSwitch)
   {
      for (int i = 0; i < _lstCriWareSettingUI.Count; ++i)
      {
         _lstCriWareSettingUI[i].SetActive(bSwitch);
      }
   }

   private void ResetDeviceDefault()
   {
      AudioCriSetting objAudioSetting = new AudioCriSetting();  // デバイス推奨値を取得
      AudioCriSetting.SoundBufferSizeTable ssbsTable;
      objAudioSetting.GetSoundBufferSizeTable(out ssbsTable);
      _sliderSndStartTime.GaugeValue = ssbsTable.getStartTime();
      _sliderSndBufferSize.GaugeValue = ssbsTable.getbufferSize();
   }

   private void UpdateGaugeUI()
   {
      if (AudioCriSetting.UseTestValue)
      {
         _sliderSndStartTime.GaugeValue = AudioCriSetting.TestSndStartTime;
         _sliderSndBufferSize.GaugeValue = AudioCriSetting.TestSndBufferSize;
      }
      else
      {
         ResetDeviceDefault();
      }
   }


   private void CreateCriWareSettingNode(GameObject root)
   {
      // Cri Ware設定UIが確実にOFFするように、再度生成する場合リストを空にしてから作る
      _lstCriWareSettingUI.Clear();

      // super lambda
      System.Action<UIButton, string, int, EventDelegate.Callback> initUIButton = (btn, caption, idx, callback) =>
      {
         btn.GetComponentInChildren<UILabel>().text = caption;
         btn.GetComponent<UIAnchor>().relativeOffset = new Vector2(0.15f, -0.1f * idx - 0.2f);
         EventDelegate event_delegate = new EventDelegate(callback);
         btn.onClick.Add(event_delegate);
      };

      // 親ノード生成
      _objCriWareSetting = new GameObject("CriWareSettingNode");
      _lstCriWareSettingUI.Add(_objCriWareSetting);
      _objCriWareSetting.transform.parent = root.transform;
      _objCriWareSetting.transform.localScale = Vector3.one;

      // Sound Start Time
      _sliderSndStartTime = CreateDebugUI<Stage.DebugGauge>("Debug/DebugGauge", "sliderSndStartTime", new Vector3(120f, 90, 0));
      _sliderSndStartTime.Caption = "Start time :";
      _sliderSndStartTime.max = LIMIT_BUFFER_TIME;
      // Sound Buffer Size
      _sliderSndBufferSize = CreateDebugUI<Stage.DebugGauge>("Debug/DebugGauge", "sliderSndBufferSize", new Vector3(120f, -30f, 0));
      _sliderSndBufferSize.Caption = "Buffer size :";
      _sliderSndBufferSize.max = LIMIT_BUFFER_TIME;

      UpdateGaugeUI();

      // Ok
      int btnIdx = 1;
      _btnApply = CreateDebugUI<UIButton>("Debug/DebugButton", "btnApply", Vector3.zero);
      initUIButton(_btnApply, "Apply", btnIdx++, () =>
      {
         AudioCriSetting.UseTestValue = true;
         AudioCriSetting.TestSndStartTime = _sliderSndStartTime.GaugeValue;
         AudioCriSetting.TestSndBufferSize = _sliderSndBufferSize.GaugeValue;
         AudioCriSetting.SaveAndroidConfig();

         Application.Quit();  // 反映に時間がかかると困るので、終了させちゃう
      });
      // CriWare Default
      _btnCriDefault = CreateDebugUI<UIButton>("Debug/DebugButton", "btnCriDefault", Vector3.zero);
      initUIButton(_btnCriDefault, "CriWare default", btnIdx++, () =>
      {
         _sliderSndStartTime.GaugeValue = 133;
         _sliderSndBufferSize.GaugeValue = 133;
      });
      // Device Default
      _btnDeviceDefault = CreateDebugUI<UIButton>("Debug/DebugButton", "btnDeviceDefault", Vector3.zero);
      string deviceDefaultCaption = "Device default";
      #if UNITY_EDITOR
      #elif UNITY_ANDROID
      deviceDefaultCaption = AudioCriSetting.GetAndroidName() + " default";
      #endif
      initUIButton(_btnDeviceDefault, deviceDefaultCaption, btnIdx++, () =>
      {
         ResetDeviceDefault();
      });
      // Reset
      _btnReset = CreateDebugUI<UIButton>("Debug/DebugButton", "btnReset", Vector3.zero);
      initUIButton(_btnReset, "Reset", btnIdx++, () =>
      {
         UpdateGaugeUI();
      });
      // Close
      _btnClose = CreateDebugUI<UIButton>("Debug/DebugButton", "btnClose", Vector3.zero);
      initUIButton(_btnClose, "Close", btnIdx++, () =>
      {
         UpdateGaugeUI();
         ShowCriWareSettingUI(false);
         SetVisible(true);
      });

      ShowCriWareSettingUI(false);
      SetVisible(false);
   }

   #endregion
}
