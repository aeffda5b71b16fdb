using System;
using System.Collections.Generic;
using LitJson;
using Stage;
using Story.Data;
using UnityEngine;

namespace Story
{
	/// <summary>
	/// Plays a story. It takes the story's commands as CommandStruct entries, creates each
	/// command by its class name (the class name is the command name), and runs them in order,
	/// each when the one before has completed. Goto and a chosen Choice move the story to a Tag.
	/// The story stops on a Touch until the page is fed, and ends after its last command.
	/// </summary>
	public class Manager
	{
		private const string LOG_COMMAND_NAME = "Log";

		private const string ARROW_ICON_NAME = "ArrowIcon";	// ページ送り待ちの矢印のオブジェクト名

		#region シングルトン
		private static Manager _instance = null;

		public static Manager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Manager();
					_instance.Init();
				}
				return _instance;
			}
		}

		private Manager()
		{
		}
		#endregion

		private StoryScene _storyScene;
		private GameObject _arrowIcon;

		private List<Command.Base> _commandList;			// 生成したコマンド
		private List<string[]> _commandArgsList;			// その引数
		private int _currentIndex;							// 実行中のコマンド番号

		private TouchDelegate _touchDelegate;
		private ReturnDelegate _returnDelegate;

		private bool _playingStory;
		private bool _isEndStory;
		private bool _noVoice;
		private bool _isVoicePage;

		private int _feedPageWaitCount;						// 自動再生でページを送るまでのフレーム数

		private Dictionary<int, LogInfo> _logDictionary;	// コマンド番号 → ログ
		private List<int> _execCommandLogList;				// 実行したログのコマンド番号
		private Dictionary<int, string> _iconPathDictionary;// キャラID → アイコンのパス

		private List<int> _pageStartIndexList;				// 表示したページの最初のコマンド番号
		private List<int> _pageLogCountList;				// そのページを始めた時のログ数

		private List<string> _needSoundAssetsBundleList;
		private List<string> _needImageAssetsBundleList;

		private List<string> _choiceLabelList;				// 表示を待っている選択肢
		private List<int> _choiceTagList;

		public StoryScene storyScene { get { return _storyScene; } }
		public bool playingStory { get { return _playingStory; } }
		public bool IsEndStory { get { return _isEndStory; } set { _isEndStory = value; } }
		public bool noVoice { get { return _noVoice; } set { _noVoice = value; } }
		public bool isVoicePage { get { return _isVoicePage; } set { _isVoicePage = value; } }
		public List<int> execCommandLogList { get { return _execCommandLogList; } }
		public Dictionary<int, string> iconPathDictionary { get { return _iconPathDictionary; } }

		/// <summary>
		/// The cue sheet of the story's voices.
		/// </summary>
		public string VoiceQueName
		{
			get { return string.Format(Constants.STORY_VOICE_CUE_NAME, (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyID); }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			_storyScene = UnityEngine.Object.FindObjectOfType<StoryScene>();
			_arrowIcon = GameObject.Find(ARROW_ICON_NAME);

			_commandList = new List<Command.Base>();
			_commandArgsList = new List<string[]>();
			_currentIndex = 0;

			_touchDelegate = null;
			_returnDelegate = null;

			_playingStory = false;
			_isEndStory = false;
			_noVoice = false;
			_isVoicePage = false;
			_feedPageWaitCount = 0;

			_logDictionary = new Dictionary<int, LogInfo>();
			_execCommandLogList = new List<int>();
			_iconPathDictionary = new Dictionary<int, string>();

			_pageStartIndexList = new List<int>();
			_pageLogCountList = new List<int>();

			_needSoundAssetsBundleList = new List<string>();
			_needImageAssetsBundleList = new List<string>();

			_choiceLabelList = new List<string>();
			_choiceTagList = new List<int>();
		}

		public void SetReturnDelegate(ReturnDelegate returnDelegate)
		{
			_returnDelegate = returnDelegate;
		}

		public void ReturnPrevScene()
		{
			if (_returnDelegate != null)
			{
				_returnDelegate();
			}
		}

		#region 読み込み
		/// <summary>
		/// Reads the story data at the path: a JSON list of commands, each with its Name, Args and
		/// Category. The list is kept in the story temp data as the story being played.
		/// </summary>
		public void LoadStoryData(ref string path)
		{
			TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<TextAsset>(path, Constants.ASSET_BUNDLE_STORY_LOAD, false);

			List<CommandStruct> commandDataList = JsonMapper.ToObject<List<CommandStruct>>(textAsset.text);
			SingletonMonoBehaviour<TempData>.instance.storyTemp.previewCommandList = commandDataList;

			SetupCommandList(commandDataList);
		}

		/// <summary>
		/// Creates the commands, then loads each one, and gathers the log, the icons and the asset
		/// bundles the story needs.
		/// </summary>
		private void SetupCommandList(List<CommandStruct> commandDataList)
		{
			_commandList = new List<Command.Base>();
			_commandArgsList = new List<string[]>();

			int count = commandDataList.Count;
			for (int index = 0; index < count; ++index)
			{
				CommandStruct data = commandDataList[index];
				string[] args = (data.Args != null) ? data.Args.ToArray() : new string[0];

				Command.Base command = CreateCommand(data.Name);
				command.Setup(index, data.Name, args);
				_commandList.Add(command);
				_commandArgsList.Add(args);

				AddLogInfo(index, data.Name, args);
				AddNeedAssetsBundle(data.Name, args);
			}

			for (int index = 0; index < count; ++index)
			{
				_commandList[index].OnLoad();
			}
		}

		/// <summary>
		/// A name with no command class gets the base command, which does nothing and completes.
		/// </summary>
		private Command.Base CreateCommand(string name)
		{
			Type type = typeof(Command.Base).Assembly.GetType(typeof(Command.Base).Namespace + "." + name);
			if (type == null || !typeof(Command.Base).IsAssignableFrom(type))
			{
				return new Command.Base();
			}

			return (Command.Base)Activator.CreateInstance(type);
		}

		/// <summary>
		/// A Log command holds a line for the log: the character id ("0" for none, several joined
		/// by ':'), the name, the text and, if there is one, the voice's cue id.
		/// </summary>
		private void AddLogInfo(int index, string name, string[] args)
		{
			if (name != LOG_COMMAND_NAME)
			{
				return;
			}

			LogInfo logInfo = new LogInfo();
			logInfo.CommandIndex = index;
			logInfo.CharaID = args[0];
			logInfo.Name = args[1];
			logInfo.Text = args[2];
			logInfo.VoiceIndex = (args.Length > 3) ? int.Parse(args[3]) : -1;
			_logDictionary.Add(index, logInfo);

			string[] charaIds = logInfo.CharaID.Split(':');
			for (int i = 0; i < charaIds.Length; ++i)
			{
				int charaId = int.Parse(charaIds[i]);
				if (charaId == 0 || _iconPathDictionary.ContainsKey(charaId))
				{
					continue;
				}

				// Six digits are a card's id, fewer a character's.
				if (charaId >= 100000)
				{
					_iconPathDictionary.Add(charaId, string.Format(Constants.CARD_ICON_PATH, charaId));
					AddNeed(_needImageAssetsBundleList, string.Format("card_{0:D6}_m.unity3d", charaId));
				}
				else
				{
					_iconPathDictionary.Add(charaId, string.Format(Constants.CHARA_ICON_PATH, charaId));
					AddNeed(_needImageAssetsBundleList, string.Format("chara_icon_{0:D3}.unity3d", charaId));
				}
			}
		}

		/// <summary>
		/// The sounds and pictures that the commands load, named as their asset bundles.
		/// </summary>
		private void AddNeedAssetsBundle(string name, string[] args)
		{
			switch (name)
			{
				case "Bgm":
					if (args[0] != "stop")
					{
						AddNeed(_needSoundAssetsBundleList, string.Format("b/{0}.acb", args[0].Replace("bgm/", string.Empty)));
					}
					break;

				case "Se":
					if (args.Length > 1)
					{
						AddNeed(_needSoundAssetsBundleList, string.Format("s/{0}.acb", args[0]));
					}
					break;

				case "Vo":
					// Voices are downloaded apart from the story, so only a voice bank that is
					// already stored is loaded.
					string voicePath = string.Format("c/story_{0:D7}.acb", (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyID);
					if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(voicePath))
					{
						AddNeed(_needSoundAssetsBundleList, voicePath);
					}
					break;

				case "Chara":
					if (int.Parse(args[0]) != 0)
					{
						AddNeed(_needImageAssetsBundleList, string.Format("chara_{0:D3}_{1:D2}_base.unity3d", int.Parse(args[0]), int.Parse(args[2])));
					}
					break;

				case "Type":
					AddNeed(_needImageAssetsBundleList, string.Format("chara_{0:D3}_{1:D2}_base.unity3d", int.Parse(args[0]), int.Parse(args[1])));
					break;

				case "Background":
					// The same lengths as the Background command reads.
					int bgId = int.Parse(args[0]);
					if (args[0].Length <= 3)
					{
						AddNeed(_needImageAssetsBundleList, string.Format("bg_{0:D3}.unity3d", bgId));
					}
					else if (args[0].Length == 4)
					{
						AddNeed(_needImageAssetsBundleList, string.Format("bg_{0:D4}.unity3d", bgId));
					}
					else if (args[0].Length == 6)
					{
						AddNeed(_needImageAssetsBundleList, string.Format("card_bg_{0:D6}.unity3d", bgId));
					}
					break;

				case "Transition":
					if (args.Length == 1 && args[0] == Constants.TRANSIT_NAME_ARROW)
					{
						AddNeed(_needImageAssetsBundleList, "anime_fl_cmn_scenechange_02.unity3d");
					}
					else
					{
						AddNeed(_needImageAssetsBundleList, "anime_fl_cmn_scenechange_00.unity3d");
					}
					break;
			}
		}

		private void AddNeed(List<string> list, string assetBundleName)
		{
			if (!list.Contains(assetBundleName))
			{
				list.Add(assetBundleName);
			}
		}

		public List<string> GetNeedSoundAssetsBundleList()
		{
			return _needSoundAssetsBundleList;
		}

		public List<string> GetNeedImageAssetsBundleList()
		{
			return _needImageAssetsBundleList;
		}
		#endregion

		#region 進行
		/// <summary>
		/// Starts the story at the command index kept in the story temp data (0, or the command
		/// after a Live when the story comes back from it).
		/// </summary>
		public void StartStory()
		{
			_currentIndex = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.currentCommandIndex;
			_playingStory = true;
			_isEndStory = false;

			// 画面転換の演出を用意する
			int count = _commandList.Count;
			for (int index = 0; index < count; ++index)
			{
				if (_commandList[index] is Command.Transition)
				{
					string[] args = _commandArgsList[index];
					if (args.Length == 1 && args[0] == Constants.TRANSIT_NAME_ARROW)
					{
						_storyScene.CreateTransitAllow();
					}
					else
					{
						_storyScene.CreateTransitFlower();
					}
				}
			}

			_storyScene.StartStory();

			_pageStartIndexList.Clear();
			_pageLogCountList.Clear();
			AddPage(_currentIndex);
		}

		/// <summary>
		/// Runs the command the story is on, or ends the story after the last one.
		/// </summary>
		public void ExecCurrentCommand()
		{
			if (_currentIndex >= _commandList.Count)
			{
				if (_playingStory)
				{
					EndStory();
				}
				return;
			}

			// タッチの判定はそのコマンドが登録する
			_touchDelegate = null;
			_feedPageWaitCount = 0;

			if (_logDictionary.ContainsKey(_currentIndex))
			{
				_execCommandLogList.Add(_currentIndex);
				UpdateMenuButtons();
			}

			_commandList[_currentIndex].ExecCommand();
		}

		public void ExecNextCommand()
		{
			++_currentIndex;
			ExecCurrentCommand();
		}

		/// <summary>
		/// Called by a command that is done. Only the command the story is on moves it on.
		/// </summary>
		public void CompleteCommand(int index)
		{
			if (!_playingStory || index != _currentIndex)
			{
				return;
			}

			ExecNextCommand();
		}

		/// <summary>
		/// Puts the story on the Tag with the id, so that the next command run is the one after
		/// it. An id with no Tag leaves the story where it is.
		/// </summary>
		public void GotoTag(int tagId)
		{
			int count = _commandList.Count;
			for (int index = 0; index < count; ++index)
			{
				if (_commandList[index] is Command.Tag && int.Parse(_commandArgsList[index][0]) == tagId)
				{
					_currentIndex = index;
					return;
				}
			}
		}

		private void EndStory()
		{
			_playingStory = false;
			_isEndStory = true;
			_touchDelegate = null;
			SetArrowIconVisible(false);

			_storyScene.EndStory();
		}

		/// <summary>
		/// Skips to the next Live, so that the live can still be chosen, or to the end.
		/// </summary>
		public void SkipStory()
		{
			if (!_playingStory)
			{
				return;
			}

			StopCurrentCommand();
			_storyScene.StopShake();
			SingletonMonoBehaviour<AudioManager>.instance.StopStory();

			int count = _commandList.Count;
			int index = _currentIndex + 1;
			while (index < count && !(_commandList[index] is Command.Live))
			{
				++index;
			}

			_currentIndex = index;
			ExecCurrentCommand();
		}

		/// <summary>
		/// Goes back to the start of the page before this one and runs the story again from there.
		/// </summary>
		public void BackPrevCommand()
		{
			if (!_playingStory || _pageStartIndexList.Count < 2)
			{
				return;
			}

			StopCurrentCommand();

			int last = _pageStartIndexList.Count - 1;
			_pageStartIndexList.RemoveAt(last);
			_pageLogCountList.RemoveAt(last);
			--last;

			int logCount = _pageLogCountList[last];
			_execCommandLogList.RemoveRange(logCount, _execCommandLogList.Count - logCount);

			_currentIndex = _pageStartIndexList[last];
			UpdateMenuButtons();

			ExecCurrentCommand();
		}

		private void StopCurrentCommand()
		{
			Command.Print print = GetCurrentCommand() as Command.Print;
			if (print != null)
			{
				print.StopTypeWrite();
			}

			_touchDelegate = null;
			SetArrowIconVisible(false);
		}

		private Command.Base GetCurrentCommand()
		{
			if (_commandList == null || _currentIndex < 0 || _currentIndex >= _commandList.Count)
			{
				return null;
			}

			return _commandList[_currentIndex];
		}

		private void AddPage(int startIndex)
		{
			_pageStartIndexList.Add(startIndex);
			_pageLogCountList.Add(_execCommandLogList.Count);
			UpdateMenuButtons();
		}

		private void UpdateMenuButtons()
		{
			StoryMenu menuBar = _storyScene.menuBar;
			menuBar.SetBackButtonEnabled(_pageStartIndexList.Count > 1);
			menuBar.SetLogButtonEnabled(_execCommandLogList.Count > 0);
		}
		#endregion

		#region タッチ
		public void SetTouchDelegate(TouchDelegate touchDelegate)
		{
			_touchDelegate = touchDelegate;
		}

		public void RemoveTouchDelegate(TouchDelegate touchDelegate)
		{
			if (_touchDelegate == touchDelegate)
			{
				_touchDelegate = null;
			}
		}

		/// <summary>
		/// A touch. The command that holds the touch delegate is asked first; a line that is
		/// still typing is shown whole; otherwise the page turns and the story goes on.
		/// </summary>
		/// <param name="checkTouchDelegate">Whether the touch delegate is asked first.</param>
		/// <param name="stopVoice">Whether a voice that is playing stops when the page turns.</param>
		public void FeedPage(bool checkTouchDelegate, bool stopVoice)
		{
			if (!_playingStory)
			{
				return;
			}

			if (checkTouchDelegate && _touchDelegate != null && _touchDelegate())
			{
				return;
			}

			Command.Print print = GetCurrentCommand() as Command.Print;
			if (print != null && print.isTypeWriting)
			{
				print.SkipTypeWrite();
				return;
			}

			if (stopVoice)
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopStory();
			}

			SetArrowIconVisible(false);

			AddPage(_currentIndex + 1);

			ExecNextCommand();
		}

		public bool IsTypeWriting()
		{
			Command.Print print = GetCurrentCommand() as Command.Print;

			return print != null && print.isTypeWriting;
		}

		public bool IsVoicePlary()
		{
			return SingletonMonoBehaviour<AudioManager>.instance.IsPlayingStory();
		}

		/// <summary>
		/// True while the page may not be fed by auto-play: while a command holds the touch, and
		/// for AUTO_PLAY_FEED_PAGE_WAIT calls after that, one a frame.
		/// </summary>
		public bool CheckFeedPage()
		{
			if (_touchDelegate != null)
			{
				return true;
			}

			if (_feedPageWaitCount < Constants.AUTO_PLAY_FEED_PAGE_WAIT)
			{
				++_feedPageWaitCount;
				return true;
			}

			return false;
		}

		public bool IsAutoPlay()
		{
			return _storyScene.IsAutoPlay;
		}
		#endregion

		#region 選択肢
		/// <summary>
		/// Keeps a choice. Choices that follow one another are shown together, when the last of
		/// them has run.
		/// </summary>
		public void AddChoiceButton(string labelText, int tagId)
		{
			_choiceLabelList.Add(labelText);
			_choiceTagList.Add(tagId);

			if (_currentIndex + 1 < _commandList.Count && _commandList[_currentIndex + 1] is Command.Choice)
			{
				ExecNextCommand();
				return;
			}

			StoryChoiceController choiceController = StoryChoiceController.Instance;

			// 自動再生は選択の間止めて、選択後に再開する
			choiceController.autoPlayContinuation = _storyScene.IsAutoPlay;
			if (_storyScene.IsAutoPlay)
			{
				_storyScene.StopAutoPlay();
			}

			int choiceCount = _choiceLabelList.Count;
			choiceController.AdjustChoiceButton(choiceCount);
			for (int index = 0; index < choiceCount; ++index)
			{
				choiceController.OpenChoiceButton(index, _choiceLabelList[index], _choiceTagList[index]);
			}

			_choiceLabelList.Clear();
			_choiceTagList.Clear();
		}

		/// <summary>
		/// A choice was chosen: the story goes to its Tag, and goes on once the buttons have gone.
		/// </summary>
		public void SelectChoice(int tagId)
		{
			GotoTag(tagId);

			StoryChoiceController.Instance.CloseChoiceButtons();
		}
		#endregion

		#region ログ
		public Dictionary<int, LogInfo> GetAllLogDictionary()
		{
			return _logDictionary;
		}

		/// <summary>
		/// The loaded icons of the characters in a log's character id.
		/// </summary>
		public List<Texture2D> CreateIconTextureList(string charaId)
		{
			List<Texture2D> textureList = new List<Texture2D>();

			string[] charaIds = charaId.Split(':');
			for (int index = 0; index < charaIds.Length; ++index)
			{
				Texture2D texture = _storyScene.GetIconTexture(int.Parse(charaIds[index]));
				if (texture != null)
				{
					textureList.Add(texture);
				}
			}

			return textureList;
		}
		#endregion

		#region 画面
		/// <summary>
		/// Shows or hides the text frame, the shaking frame that holds the text label, by its
		/// alpha, as the full display does.
		/// </summary>
		public void SetTextFrameVisible(bool visible)
		{
			UISprite textFrame = _storyScene.GetTextLabel().GetComponentInParent<UIShake>().GetComponent<UISprite>();
			textFrame.alpha = visible ? 1.0f : 0.0f;
		}

		public void SetArrowIconVisible(bool visible)
		{
			if (_arrowIcon != null)
			{
				_arrowIcon.SetActive(visible);
			}
		}

		public void SetDoubleLabelVisible(bool visible)
		{
			_storyScene.SetDoubleLabelVisible(visible);
		}

		public UILabel GetTextLabel()
		{
			return _storyScene.GetTextLabel();
		}

		public UILabel GetNameLabel()
		{
			return _storyScene.GetNameLabel();
		}

		public UILabel GetDoubleLabel()
		{
			return _storyScene.GetDoubleLabel();
		}

		public StoryCharacter GetCharacterWithName(string name)
		{
			return _storyScene.GetCharacterWithName(name);
		}

		public StoryCharacter GetCharacterWithPos(string pos)
		{
			return _storyScene.GetCharacterWithPos(pos);
		}

		public StoryMask GetFadeLayer()
		{
			return _storyScene.GetFadeLayer();
		}

		public void SetTouchEnabled(bool value)
		{
			_storyScene.SetTouchEnabled(value);
		}

		public void SetRunningTweenPosition(TweenPosition tweenPosition)
		{
			_storyScene.runningTweenPosition = tweenPosition;
		}

		public void ChangeBackground(ref string bgPath)
		{
			_storyScene.ChangeBackground(ref bgPath);
		}

		public void ViewTitleTelop(ref string telopPath, Action callback)
		{
			_storyScene.ViewTitleTelop(ref telopPath, callback);
		}

		public void ShakeTextFrame(Action callback)
		{
			_storyScene.ShakeText(callback);
		}

		public void ShakeScreen(Action callback)
		{
			_storyScene.ShakeScreen(callback);
		}

		public void PlayChangeSceneEffect(Action callback, string name)
		{
			_storyScene.PlayChangeSceneEffect(callback, name);
		}
		#endregion

		#region ライブ
		public void OpenLivePopup()
		{
			_storyScene.OpenLivePopup();
		}

		public void ChangeLiveScene()
		{
			((Command.Live)GetCurrentCommand()).ChangeLiveScene();
		}

		public void SkipLive()
		{
			((Command.Live)GetCurrentCommand()).SkipLive();
		}
		#endregion

		#region 画面遷移の準備
		/// <summary>
		/// Sets up the story temp data to play a story of the story master, and to come back to
		/// the view after it.
		/// </summary>
		public void SetupTempStoryData(int storyDetailId, StageSceneDefine.eViewId returnViewId)
		{
			MasterStoryDetail.StoryDetail storyDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(storyDetailId);

			SetupTempStoryDataWithDialogId((int)storyDetail.dialogId, returnViewId);

			SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId = storyDetailId;
		}

		/// <summary>
		/// Sets up the story temp data to play the story data of a dialog id, which is no story of
		/// the story master (the tutorial's).
		/// </summary>
		public void SetupTempStoryDataWithDialogId(int dialogId, StageSceneDefine.eViewId returnViewId)
		{
			TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;

			storyTemp.storyID = dialogId;
			storyTemp.storyDataPath = string.Format("{0}{1:D7}", Constants.STORY_DATA_PATH, dialogId);
			storyTemp.storyDetailId = 0;
			storyTemp.currentCommandIndex = 0;
			storyTemp.returnViewId = returnViewId;
		}

		/// <summary>
		/// Opens the story list of a character.
		/// </summary>
		public void ChangeIdolStorySelectView(int charaId)
		{
			SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = charaId.ToString();

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Idol_Order, false);
		}
		#endregion
	}
}
