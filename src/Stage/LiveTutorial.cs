/*
 * Runs the in-live tutorial as a scripted list of steps. InitData fills _steps according to the
 * current play mode, and NextStep walks through them by incrementing _stepIndex and running
 * ExecTutorial on the new entry. Steps that need no user input (page label, animation, info mark)
 * call NextStep themselves and chain straight on. The other steps wait: Message for
 * OnTouchNextButton, Close for EndOpenClose, a practice play for CheckResult, and LessonClear for
 * its animation's handler. While the window's open or close tween runs, _windowAnimation blocks
 * NextStep. Sound effects raised by animation labels are tracked in _seId and gated by
 * _playSeFlag.
 */
using System.Collections.Generic;
using UnityEngine;
using MELVEFEN.Main;

namespace Stage
{
	/// <summary>
	/// Starts hidden. InitData and LoadFiles have to run before Open, because executing any step
	/// reads _steps and the animation players.
	/// </summary>
	public class LiveTutorial : MonoBehaviour
	{
		#region Constants

		// 演出パス
		private const string ANIME_PATH_TUTORIAL_1 = "Anime/Tutorial/pf_fl_tutorial_main_00";
		private const string ANIME_PATH_TUTORIAL_2 = "Anime/Tutorial/pf_fl_tutorial_main_01";
		private const string ANIME_PATH_LESSON_CLEAR = "Anime/Tutorial/pf_fl_tutorial_lessonClear_00";

		// モーション名
		private static string MOTION_CUTE_BEFORE = "cuteCenter_BFspLsn";
		/// <summary>
		/// BEFORE clips go on the character-icon motion. PlayAnime1 always uses them, and
		/// PlayAnime2 uses them in every mode except tutorial_type_2.
		/// </summary>
		private static string MOTION_COOL_BEFORE = "coolCenter_BFspLsn";
		private static string MOTION_PASSION_BEFORE = "passionCenter_BFspLsn";

		/// <summary>
		/// AFTER clips are played only by PlayAnime2, and only when the play mode is
		/// tutorial_type_2.
		/// </summary>
		private static string MOTION_CUTE_AFTER = "cuteCenter_AFspLsn";
		private static string MOTION_COOL_AFTER = "coolCenter_AFspLsn";
		private static string MOTION_PASSION_AFTER = "passionCenter_AFspLsn";

		/// <summary>
		/// Cut-in clips are played by PlayAnime2 on both the cut-in motion and the cut-in
		/// skill-icon motion.
		/// </summary>
		private static string MOTION_CUTE_CUTIN = "cutin_cuteCenter";
		private static string MOTION_COOL_CUTIN = "cutin_coolCenter";
		private static string MOTION_PASSION_CUTIN = "cutin_passionCenter";

		#endregion // Constants
		#region Public

		public int stepIndex { get { return _stepIndex; } }

		public bool open { get { return _open; } }

		/// <summary>
		/// Indexes _steps directly, so reading it before InitData has filled the list, or after
		/// stepping past the last entry, throws the List indexer's out-of-range exception.
		/// </summary>
		public LiveTutorialStep currentStep { get { return _steps[_stepIndex]; } }

		/// <summary>
		/// Each value selects one branch of ExecTutorial. SetPageLabel, PlayAnime1, PlayAnime2 and
		/// InfoMark advance by themselves, Open advances through Open(), and the rest wait for an
		/// outside call.
		/// </summary>
		public enum eLiveTutorialExecType
		{
			Open,   // ウィンドウを開く
			SetPageLabel,   // ページラベルの設定
			PlayAnime1, // 演出:チュートリアル１
			PlayAnime2, // 演出:チュートリアル２
			Message,    // メッセージ表示
			Close, // ウィンドウを閉じる
			PlayMusic, // 演奏
			PlayNormal,    // 演奏:ノーマルノーツ
			PlaySync,  // 演奏:シンクロノート
			PlayLong,  // 演奏:ロングノーツ
			PlayFlick, // 演奏:フリックノーツ
			PlayFlickCombination,  // 演奏:フリックノーツ+回避ノーツ
			InfoMark,   // 情報マーク
			LessonClear,   // レッスンクリア
			End,   // 終了
		}

		#endregion // Public

		/// <summary>
		/// Kept inactive until Open or the End step turns it on, so Update does not poll sound
		/// effects before then.
		/// </summary>
		private void Awake()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Clearing _playSeFlag first mutes label-driven sound effects from any animation the next
		/// step starts, until that animation's 0.3-second timer sets the flag again. If no
		/// animation step follows, the flag stays false.
		/// </summary>
		public void OnTouchNextButton()
		{
			_playSeFlag = false;
			NextStep();
		}

		#region Functions

		/// <summary>
		/// The players created here are used by every PlayAnime1, PlayAnime2 and LessonClear step,
		/// so this must run before those steps execute.
		/// </summary>
		public void LoadFiles()
		{
			LoadTutorialAnime();
		}

		// データ初期化
		public void InitData()
		{
			// Steps are appended, never cleared, so a second call duplicates the script. A play
			// mode other than the two tutorial types leaves _steps empty.
			switch (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode)
			{
				// Each lesson block has the same shape: Open, then SetPageLabel with the block's
				// Message count, then animations and messages, Close, a practice play and
				// LessonClear. End follows the last block.
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
					// 表示用リスト作成
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					// 5 matches the five Message steps in this block, so the label runs from 1/5
					// to 5/5.
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 5));
					// The string is the clip name that PlayAnime1 plays on the tutorial base
					// motion.
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime1, "practice1"));     // キッチュループ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0036)));
					///////////////////////////////////////////////////
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime1, "practice2"));     // エレガンスループ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0037)));
					///////////////////////////////////////////////////
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime1, "practice3"));     // エキセントリックループ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0038)));
					///////////////////////////////////////////////////
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime1, "practice4"));     // クールループ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0039)));
					///////////////////////////////////////////////////
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime1, "practice5"));     // スペシャルループ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0040)));
					///////////////////////////////////////////////////
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					// Practice play on score 2 (see ExecTutorial). CheckResult moves on to
					// LessonClear only if the play had no misses and no bads.
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayNormal));     // 通常ノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.LessonClear));
					///////////////////////////////////////////////////
					//　通常ノーツチュートリアル終了

					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 1));
					// PlayAnime2 plays this clip on its base motion, so it must name a clip of the
					// second tutorial animation.
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime2, "doubleTap"));     // シンクロノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0041)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlaySync));       // シンクロノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.LessonClear));
					///////////////////////////////////////////////////
					//　シンクロノーツチュートリアル終了

					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 1));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime2, "longTap"));     // ロングノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0042)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayLong));       // ロングノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.LessonClear));
					///////////////////////////////////////////////////
					//　ロングノーツチュートリアル終了

					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 1));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime2, "flick"));     // フリックノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0043)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayFlick));       // フリックノーツ
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.LessonClear));
					///////////////////////////////////////////////////
					//　フリックノーツチュートリアル終了

					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 1));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime2, "flickSerial"));     // フリック回避
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0044)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayFlickCombination));       // フリック＋回避
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.LessonClear));
					///////////////////////////////////////////////////
					//　フリック＋回避チュートリアル終了

					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.End));
					///////////////////////////////////////////////////
					//　チュートリアル終了
					break;

				// Two Message steps, so SetPageLabel 2 gives 1/2 and then 2/2. This script ends
				// with PlayMusic and has no End step.
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_2:
					// 表示用リスト作成
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Open));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.SetPageLabel, 2));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayAnime2, "honbanLive3"));     // レッスン３ループ
					// InfoMark 1 shows the mark during the first message, and InfoMark 0 hides it
					// before the second.
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.InfoMark, 1)); //情報マーク表示
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0045)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.InfoMark, 0)); //情報マーク非表示
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Message, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0046)));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.Close));
					_steps.Add(new LiveTutorialStep(eLiveTutorialExecType.PlayMusic));
					break;
			}
		}

		#endregion // Functions

		#region Windows

		// チュートリアルアニメ読み込み
		private void LoadTutorialAnime()
		{
			// ステップ説明演出アニメ
			GameObject obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_tutorial_main_00.unity3d", ANIME_PATH_TUTORIAL_1, true));
			// If the prefab has no player, one is added with isOneShot set to false.
			_tutorialAnime1 = obj.GetComponent<MelvefenPlayer>();
			if (_tutorialAnime1 == null)
			{
				_tutorialAnime1 = obj.AddComponent<MelvefenPlayer>();
				_tutorialAnime1.isOneShot = false;
			}

			// Parented under the scale tween so the animation scales with the window, then moved
			// to local y 20.
			GameObjectUtility.SetTransformParent(_tutorialAnime1.gameObject, _tweenScale.transform);
			var localPos = _tutorialAnime1.transform.localPosition;
			localPos.y = 20;
			_tutorialAnime1.transform.localPosition = localPos;

			_tutorialAnime1.Init("MOT_root");
			_tutorialAnime1.sortOffset = 150;

			// チュートリアルアニメ2
			obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_tutorial_main_01.unity3d", ANIME_PATH_TUTORIAL_2, true));
			_tutorialAnime2 = obj.GetComponent<MelvefenPlayer>();
			if (_tutorialAnime2 == null)
			{
				_tutorialAnime2 = obj.AddComponent<MelvefenPlayer>();
				_tutorialAnime2.isOneShot = false;
			}

			GameObjectUtility.SetTransformParent(_tutorialAnime2.gameObject, _tweenScale.transform);
			localPos = _tutorialAnime1.transform.localPosition;
			localPos.y = 20;
			_tutorialAnime2.transform.localPosition = localPos;

			_tutorialAnime2.Init("MOT_root");
			_tutorialAnime2.sortOffset = 150;
			// Only the first player starts visible. Each animation step activates one player and
			// deactivates the other.
			_tutorialAnime2.gameObject.SetActive(false);

			// レッスン終了演出
			obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_tutorial_lessonclear_00.unity3d", ANIME_PATH_LESSON_CLEAR, true));
			// No player is added here, so this prefab is expected to carry a MelvefenPlayer
			// already.
			_lessonClear = obj.GetComponent<MelvefenPlayer>();

			// Parented to the TK2D lower anchor rather than the window's scale tween, and placed
			// at local y 320.
			GameObjectUtility.SetTransformParent(_lessonClear.gameObject, _tk2dLowerAnchor.transform);// 下げる
			localPos = _lessonClear.transform.localPosition;
			localPos.y = 320;
			_lessonClear.transform.localPosition = localPos;

			_lessonClear.Init("MOT_root");
			_lessonClear.sortOffset = 150;
			_lessonClear.gameObject.SetActive(false);
		}

		void Update()
		{
			// -1 means no tracked sound effect. Once AudioManager reports the sound finished, the
			// id is dropped so that _seId names only a sound still playing.
			if (_seId == -1) return;

			if (!SingletonMonoBehaviour<AudioManager>.instance.IsPlaySe(_seId))
			{
				_seId = -1;
			}
		}

		// 開く
		public void Open()
		{
			// Activated first so the tweens and Update can run. NextStep is called before
			// _windowAnimation is raised, so the page label and animation steps chain up to the
			// first Message while the window is still opening.
			gameObject.SetActive(true);

			NextStep();
			_tweenScale.enabled = true;
			_tweenScale.PlayForward();
			_tweenAlpha_Mask.enabled = true;
			_tweenAlpha_Mask.PlayForward();

			// Blocks NextStep until EndOpenClose clears this flag.
			_windowAnimation = true;
			SingletonMonoBehaviour<LiveController>.instance.isAppearMusicInfo = true;
			SingletonMonoBehaviour<LiveController>.instance.ChangeParentPoseButton(true);
			SingletonMonoBehaviour<LiveController>.instance.EnablePauseButton(true);
			_open = true;
		}

		// 閉じる
		public void Close()
		{
			_tweenScale.enabled = true;
			// Plays the same tweens as Open in reverse. Setting _open to false is what makes
			// EndOpenClose hide the object and advance.
			_tweenScale.PlayReverse();

			_tweenAlpha_Mask.enabled = true;
			_tweenAlpha_Mask.PlayReverse();

			_windowAnimation = true;
			_open = false;
			// The pause button stays disabled during the close, and EndOpenClose turns it back on.
			SingletonMonoBehaviour<LiveController>.instance.EnablePauseButton(false);
			SingletonMonoBehaviour<LiveController>.instance.ChangeParentPoseButton(false);
		}

		// 開閉終了
		public void EndOpenClose()
		{
			SingletonMonoBehaviour<LiveController>.instance.EnablePauseButton(true);
			_windowAnimation = false;

			// Only the end of a close advances. After an open, the window stays on its Message
			// step until the next button is pressed.
			if (!_open)
			{
				gameObject.SetActive(false);
				NextStep();
			}
		}

		// 次に進む
		public void NextStep()
		{
			// Ignored while the window tween runs, so taps or chained calls during that time
			// cannot skip steps.
			if (_windowAnimation)
			{
				return;
			}

			// Any sound effect from the previous step is cut off before the next step starts.
			StopSe();

			// Incremented before ExecTutorial runs. With _stepIndex at its initial 0, the first
			// call therefore executes _steps[1].
			_stepIndex++;

			ExecTutorial();
		}

		// 演出アニメ1 再生
		void PlayAnime1()
		{
			// Label handlers are registered on all motions first. Each SetMotion below chooses the
			// motion that the following Play acts on.
			SetAnime1SeCallBack();

			_tutorialAnime1.SetMotion("MOT_fl_tutorial_mainBase_00_00", true);
			_tutorialAnime1.Play(currentStep.paramStr, null);

			_tutorialAnime1.SetMotion("MOT_chara_icon", true);

			// The attribute of the first unit card picks the character-icon clip. An attribute
			// other than Cute, Cool or Passion plays no clip.
			var unitBg = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			switch ((GameDefine.eAttributeType)(int)unitBg.GetAttribute())
			{
				case GameDefine.eAttributeType.Cute:
					_tutorialAnime1.Play(MOTION_CUTE_BEFORE, null);
					break;
				case GameDefine.eAttributeType.Cool:
					_tutorialAnime1.Play(MOTION_COOL_BEFORE, null);
					break;
				case GameDefine.eAttributeType.Passion:
					_tutorialAnime1.Play(MOTION_PASSION_BEFORE, null);
					break;
			}

			// PlaySe ignores animation labels until this timer sets _playSeFlag, 0.3 seconds after
			// the animation starts.
			NGUISurpport.Timer(this, 0.3f, () =>
			{
				_playSeFlag = true;
			});
		}

		// 演出アニメ2 再生
		void PlayAnime2()
		{
			SetAnime2SeCallBack();

			_tutorialAnime2.SetMotion("MOT_fl_tutorial_mainBase_00", true);
			_tutorialAnime2.Play(currentStep.paramStr, null);

			_tutorialAnime2.SetMotion("MOT_chara_icon", true);

			var unitBg = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			switch ((GameDefine.eAttributeType)(int)unitBg.GetAttribute())
			{
				case GameDefine.eAttributeType.Cute:
					// In tutorial_type_2 the AFTER clip is played, and in every other mode the
					// BEFORE clip.
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
						_tutorialAnime2.Play(MOTION_CUTE_AFTER, null);
					else
						_tutorialAnime2.Play(MOTION_CUTE_BEFORE, null);
					break;
				case GameDefine.eAttributeType.Cool:
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
						_tutorialAnime2.Play(MOTION_COOL_AFTER, null);
					else
						_tutorialAnime2.Play(MOTION_COOL_BEFORE, null);
					break;
				case GameDefine.eAttributeType.Passion:
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
						_tutorialAnime2.Play(MOTION_PASSION_AFTER, null);
					else
						_tutorialAnime2.Play(MOTION_PASSION_BEFORE, null);
					break;
			}

			// The same attribute-based cut-in clip is played on the cut-in motion here and on the
			// skill-icon motion below.
			_tutorialAnime2.SetMotion("MOT_lop_cutin", true);

			switch ((GameDefine.eAttributeType)(int)unitBg.GetAttribute())
			{
				case GameDefine.eAttributeType.Cute:
					_tutorialAnime2.Play(MOTION_CUTE_CUTIN, null);
					break;
				case GameDefine.eAttributeType.Cool:
					_tutorialAnime2.Play(MOTION_COOL_CUTIN, null);
					break;
				case GameDefine.eAttributeType.Passion:
					_tutorialAnime2.Play(MOTION_PASSION_CUTIN, null);
					break;
			}

			_tutorialAnime2.SetMotion("MOT_lop_cutin_skillIcon", true);

			switch ((GameDefine.eAttributeType)(int)unitBg.GetAttribute())
			{
				case GameDefine.eAttributeType.Cute:
					_tutorialAnime2.Play(MOTION_CUTE_CUTIN, null);
					break;
				case GameDefine.eAttributeType.Cool:
					_tutorialAnime2.Play(MOTION_COOL_CUTIN, null);
					break;
				case GameDefine.eAttributeType.Passion:
					_tutorialAnime2.Play(MOTION_PASSION_CUTIN, null);
					break;
			}

			NGUISurpport.Timer(this, 0.3f, () =>
			{
				_playSeFlag = true;
			});
		}

		// チュートリアルの実行
		void ExecTutorial()
		{
			switch (currentStep._execType)
			{
				// Open() has already called NextStep, so touchSound is set false only after the
				// chained steps up to the next Message have run.
				case eLiveTutorialExecType.Open:
					Open();
					SingletonMonoBehaviour<LiveController>.instance.touchSound = false;
					break;

				case eLiveTutorialExecType.SetPageLabel:
					// Starts at 0 because each Message increments before displaying. With param 5,
					// the first message shows 1/5.
					_pageNo = 0;
					_pageMax = currentStep.param;
					UpdatePageLabel();
					NextStep();
					break;

				case eLiveTutorialExecType.PlayAnime1:
					_tutorialAnime1.gameObject.SetActive(true);
					_tutorialAnime2.gameObject.SetActive(false);
					PlayAnime1();
					NextStep();
					break;

				case eLiveTutorialExecType.PlayAnime2:
					_tutorialAnime1.gameObject.SetActive(false);
					_tutorialAnime2.gameObject.SetActive(true);
					PlayAnime2();
					NextStep();
					break;

				case eLiveTutorialExecType.Message:
					// This step stops the chain. OnTouchNextButton is what advances past it.
					_pageNo++;
					UpdatePageLabel();
					_messageLabel.text = currentStep.paramStr;
					break;

				case eLiveTutorialExecType.Close:
					Close();
					break;

				case eLiveTutorialExecType.InfoMark:
					// Any nonzero param shows the mark, and 0 hides it.
					if (currentStep.param == 0)
						_infoMark.gameObject.SetActive(false);
					else
						_infoMark.gameObject.SetActive(true);
					NextStep();
					break;

				case eLiveTutorialExecType.End:
					// The object was deactivated after the last Close. It is turned on again here
					// because the StartCoroutine below cannot start on an inactive object.
					gameObject.SetActive(true);
					LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
					// チュートリアルの最終ステップなら
					if (tutorialData.step == TutorialDefine.eTutorialStep.Finish)
					{
						// If the tutorial was entered from one of the four live-select views, the
						// saved play mode, live ids and quality are restored and the live returns
						// to party select. From any other view it goes to the menu top.
						if (SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select ||
							SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Party_Select ||
							SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Member_Edit ||
							SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Guest_Select)
						{
							// プレイモードを戻す
							TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
							liveTempData._playMode = liveTempData._oldPlayMode;
							liveTempData._liveDetailId = liveTempData._oldLiveDetailId;
							liveTempData._liveId = liveTempData._oldLiveId;
							SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality = liveTempData._oldQuality;

							SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Live_Select_Party_Select);
						}
						else
						{
							SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Menu_Top);
						}
					}
					// チュートリアルの途中なら
					else
					{
						// If the tutorial step is not Finish, the end request runs as a coroutine
						// on this component instead of ending the scene here.
						StartCoroutine(SingletonMonoBehaviour<LiveController>.instance.StartTutorialLive1EndApi());
					}
					break;

				// Final step of tutorial_type_2. It starts the real game with touch sound on, and
				// no step follows.
				case eLiveTutorialExecType.PlayMusic:
					SingletonMonoBehaviour<LiveController>.instance.touchSound = true;
					SingletonMonoBehaviour<LiveController>.instance.StartGame();
					break;

				case eLiveTutorialExecType.LessonClear:
					// EndLessonClear is handed to Play, and it is what calls NextStep past this
					// step.
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Rankup_2, 4.0f, 1.0f);
					_lessonClear.Play(EndLessonClear);
					break;

				case eLiveTutorialExecType.PlayNormal:
				case eLiveTutorialExecType.PlaySync:
				case eLiveTutorialExecType.PlayLong:
				case eLiveTutorialExecType.PlayFlick:
				case eLiveTutorialExecType.PlayFlickCombination:
					// チュートリアル用スコアを読み込む
					int musicId = 0;
					// 2 is only a default. The switch below sets scoreId for every practice type,
					// and musicId stays 0.
					int scoreId = 2;
					// Score, HP, combo, notes and end-of-music state are all reset. This lets
					// RetryTutorial re-run the same practice step from a clean state.
					SingletonMonoBehaviour<TempData>.instance.liveTemp.InitScore();
					SingletonMonoBehaviour<LiveController>.instance.touchSound = true;
					SingletonMonoBehaviour<LiveController>.instance.EndNote();
					SingletonMonoBehaviour<LiveController>.instance.RecoverHP();
					SingletonMonoBehaviour<LiveController>.instance.ResetScore();
					SingletonMonoBehaviour<LiveController>.instance.ResetCombo(true);
					SingletonMonoBehaviour<LiveController>.instance.musicScore.ClearScore();
					SingletonMonoBehaviour<LiveController>.instance.ResetEndMusicFlag();
					SingletonMonoBehaviour<LiveController>.instance.ResetReserveEraseKey();

					// チュートリアル用スコアを使用する
					switch (currentStep._execType)
					{
						case eLiveTutorialExecType.PlayNormal:
							scoreId = 2;
							break;

						case eLiveTutorialExecType.PlaySync:
							scoreId = 3;
							break;

						case eLiveTutorialExecType.PlayLong:
							scoreId = 4;
							break;

						case eLiveTutorialExecType.PlayFlick:
							scoreId = 5;
							break;

						case eLiveTutorialExecType.PlayFlickCombination:
							scoreId = 6;
							break;
					}
					// Example: PlayLong loads score (0, 4) and adds song cue sheet 4, because the
					// same scoreId picks both the chart and the cue sheet.
					SingletonMonoBehaviour<LiveController>.instance.musicScore.LoadScore(musicId, scoreId);
					SingletonMonoBehaviour<LiveController>.instance.EnablePauseButton(true);

					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(scoreId, false);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySong(0.0f, false);
					break;
			}
		}

		void SetAnime1SeCallBack()
		{
			// キービジュアル
			_tutorialAnime1.SetMotion("MOT_fl_tutorial_mainBase_00_00", true);
			// Passes PlaySe as the handler for labels with the "se_" prefix on the key-visual
			// motion. The loop motions below get the same registration.
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime1.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			// キッチュループ
			_tutorialAnime1.SetMotion("MOT_lop_practice1_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime1.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			// エレガンスループ
			_tutorialAnime1.SetMotion("MOT_lop_practice2_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime1.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			// クールループ
			_tutorialAnime1.SetMotion("MOT_lop_practice4_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime1.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			// スペシャルループ
			_tutorialAnime1.SetMotion("MOT_lop_practice5_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime1.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);
		}

		void SetAnime2SeCallBack()
		{
			_tutorialAnime2.SetMotion("MOT_fl_tutorial_mainBase_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime2.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			_tutorialAnime2.SetMotion("MOT_lop_doubleTap", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime2.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			_tutorialAnime2.SetMotion("MOT_lop_longTap", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime2.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			_tutorialAnime2.SetMotion("MOT_lop_flickSerial", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime2.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			_tutorialAnime2.SetMotion("MOT_lop_flick_00", true);
			FlashOperate.SetLabelCallBackAllStr(_tutorialAnime2.motion, seName => PlaySe(seName), FlMotionActionTypes.Start, "se_", 3);

			_tutorialAnime2.SetMotion("MOT_lop_cutin", true);
			// The cut-in motion routes labels with the "se_voice_" prefix to PlayVoice, which
			// receives an int id instead of a name.
			FlashOperate.SetLabelCallBackAll(_tutorialAnime2.motion, charaId => PlayVoice(charaId), FlMotionActionTypes.Start, "se_voice_", 3, true);
		}

		void PlaySe(string seName)
		{
			// A sound plays only while _playSeFlag is set and the player's touch-sound option is
			// on. The previous tracked sound is stopped first, so only the newest one is tracked.
			if (_playSeFlag && (bool)SingletonMonoBehaviour<LocalData>.instance.option.isTouchSound)
			{
				StopSe();
				_seId = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_live_00", seName, false);
			}
		}

		public void StopSe()
		{
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seId);

			_seId = -1;
		}

		void PlayVoice(int charaId)
		{
			for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData.Length; i++)
			{
				if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[i].GetCharaId() == charaId && _playSeFlag)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Completion handler given to the lesson-clear animation in ExecTutorial.
		/// </summary>
		private void EndLessonClear()
		{
			NextStep();
		}

		private void UpdatePageLabel()
		{
			// Example: _pageNo 2 and _pageMax 5 show "2/5".
			_pageLabel.text = string.Format("{0}/{1}", _pageNo, _pageMax);
		}

		// 結果チェック
		public void CheckResult()
		{
			SingletonMonoBehaviour<AudioManager>.instance.StopSong();
			// Example: _miss 0 and _bad 1 opens the retry popup. Only zero misses and zero bads
			// move on to the next step.
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._miss > 0 || SingletonMonoBehaviour<TempData>.instance.liveTemp._bad > 0)	// BADかMISSがあったらやり直し
			{
				SingletonMonoBehaviour<LiveController>.instance.OpenPopup_RetryTutorial();
			}
			else
			{
				NextStep();
			}
		}

		// チュートリアルのやり直し
		public void RetryTutorial()
		{
			SingletonMonoBehaviour<LiveController>.instance.SetBackkeyStatus(false);
			// Re-runs the current practice step without incrementing _stepIndex, so the same score
			// is loaded again.
			ExecTutorial();
		}

		#endregion // Windows

		public void OnClosePopUp()
		{
			// Turns the back key and pause button back on. RetryTutorial is the method here that
			// turns the back key off.
			SingletonMonoBehaviour<LiveController>.instance.SetBackkeyStatus(true);
			SingletonMonoBehaviour<LiveController>.instance.EnablePauseButton(true);
		}

		#region LiveTutorialStep

		/// <summary>
		/// One scripted entry. Each constructor sets at most one of param and paramStr, and the
		/// other keeps its default of 0 or null.
		/// </summary>
		public class LiveTutorialStep
		{
			public eLiveTutorialExecType _execType;
			private int _param;
			private string _paramStr;

			/// <summary>
			/// Page count for SetPageLabel, and show (nonzero) or hide (0) for InfoMark.
			/// </summary>
			public int param { get { return _param; } }
			/// <summary>
			/// Message text for Message steps, and clip name for PlayAnime1 and PlayAnime2 steps.
			/// </summary>
			public string paramStr { get { return _paramStr; } }

			public LiveTutorialStep(eLiveTutorialExecType exec)
			{
				_execType = exec;
			}

			public LiveTutorialStep(eLiveTutorialExecType exec, string message)
			{
				_execType = exec;
				_paramStr = message;
			}

			public LiveTutorialStep(eLiveTutorialExecType exec, int pageNo)
			{
				_execType = exec;
				_param = pageNo;
			}
		}

		#endregion // LiveTutorialStep

		#region Fields

		// 現在のページ番号
		private int _pageNo = 1;

		private int _pageMax = 1;

		// 説明メッセージ
		[SerializeField]
		private UILabel _messageLabel;

		// 開閉アニメ
		[SerializeField]
		private TweenScale _tweenScale;
		/// <summary>
		/// Mask fade that plays forward and in reverse together with _tweenScale.
		/// </summary>
		[SerializeField]
		private TweenAlpha _tweenAlpha_Mask;

		// チュートリアルページ数
		[SerializeField]
		private UILabel _pageLabel;

		// 情報マーク
		[SerializeField]
		private UISprite _infoMark;

		// TK2Dに合わせるオブジェクト
		[SerializeField]
		private GameObject _tk2dLowerAnchor;

		// チュートリアル演出アニメ
		private MelvefenPlayer _tutorialAnime1;
		private MelvefenPlayer _tutorialAnime2;
		private MelvefenPlayer _lessonClear;

		// 現在のステップ
		private int _stepIndex;

		// チュートリアルウィンドウが開いているか
		private bool _open;

		// ウィンドウ遷移中か
		private bool _windowAnimation;

		// 再生中のSE
		private int _seId = -1;

		/// <summary>
		/// Cleared by OnTouchNextButton and set again 0.3 seconds after an animation step starts.
		/// PlaySe does nothing while it is false.
		/// </summary>
		private bool _playSeFlag = true;

		// 設定値一覧
		private List<LiveTutorialStep> _steps = new List<LiveTutorialStep>();
		#endregion // Fields
	}
}
