/*
 * Builds the lists of asset bundle and sound file names a live performance needs, then loads those
 * assets into tk2d sprite collections, cutin, card and skill textures, and 2D backgrounds and
 * characters. Every list builder reads the shared live session state (TempData.liveTemp) and the
 * player options (LocalData), and adds names only for the play modes, quality levels and options
 * that apply. When _3dDirector's GameObject is active, the 3D-specific parts of listing and
 * loading are handed to its Director component. The loaders ask ResourcesManager for objects under
 * the same bundle names the builders add, so a name pattern changed in one place must be changed
 * in the other. InitScene1st caches the quality and builds the UI atlases, and the later loaders
 * read that cached quality.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	public partial class LiveController : SingletonMonoBehaviour<LiveController> {

		//ロードするファイルリストを作る
		public void Make1stLoadAssetBundleList(ref List<string> downloadList)
		{
			// tempData and localData are read throughout; every later branch depends on the play
			// mode, rehearsal flag and options they hold.
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			// Quality is read once here and later decides the tap effect, the 2D assets and the
			// Low-quality background.
			LocalData.OptionData.eQualityType quality = tempData.playModeQuality;

			//譜面拡張情報ロード
			string maskMusicScoreExtensionFileName = string.Format("MusicScores/m{0:D03}/m{0:D03}_extension", tempData._liveId);
			// The extension file is read first, then it appends its own bundle names to the same
			// list.
			_liveMusicScoreExtension.Load(maskMusicScoreExtensionFileName);
			_liveMusicScoreExtension.AddDownloadList(downloadList);

			//ノートタイプごとのUI
			int noteType = (int)localData.option.liveNoteType;
			// Note type 0 uses the single combined atlas; any other value needs the without-note
			// atlas plus a per-type note atlas. LoadSpriteCollectionData branches the same way, so
			// these names must stay in step with it.
			if (noteType == 0)//全てのUIが入っているタイプ
			{	
				downloadList.Add("live_atlas_liveui.unity3d");
			} else {	//ノートタイプ4以上の時のUI
				downloadList.Add("live_atlas_liveuiwithoutnote.unity3d");
				if (LiveUtils.IsNoteTypeChange() && localData.option.isSmallNoteLine)
				{
					// The small note atlas is chosen only when IsNoteTypeChange and
					// isSmallNoteLine are both true; note type 5 gives
					// "live_atlas_noteuismall_05.unity3d".
					downloadList.Add(string.Format("live_atlas_noteuismall_{0:D2}.unity3d", noteType));
				}
				else
				{
					downloadList.Add(string.Format("live_atlas_noteui_{0:D2}.unity3d", noteType));
				}
			}

			// The add-on atlas depends on isSmallNoteLine alone, whatever the note type, matching
			// the choice in LoadSpriteCollectionData.
			if (localData.option.isSmallNoteLine)
			{
				downloadList.Add("live_atlas_liveuiaddsmallline.unity3d");
			}
			else
			{
				downloadList.Add("live_atlas_liveuiadd.unity3d");
			}

			downloadList.Add("atlas_live.unity3d");

			downloadList.Add("anime_fl_liv_failure_00.unity3d");

			//メドレー三曲目　全員生存でクリア演出を入れる
			if ((tempData._playMode == TempData.LiveTempData.eLivePlayMode.medley)
				&& (tempData._medleyStep == TempData.LiveTempData.eLiveMedleyStep.type_3rd)
				&& !tempData._isRehearsal)
			{
				// The perfect-combo animation is added only for the third step of a medley that is
				// not a rehearsal.
				downloadList.Add("anime_fl_liv_perfectcombo_00.unity3d");
			}

			// Exactly one of the rehearsal-exit and clear animations is listed.
			if( SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal == true ) {
				downloadList.Add("anime_fl_liv_rehearsalexit_00.unity3d");// リハーサル終了アニメ
			}else{
				downloadList.Add("anime_fl_liv_liveclear_00.unity3d");//クリアアニメ
			}

			downloadList.Add("anime_fl_liv_fullcombo_00.unity3d");
		
			downloadList.Add("anime_fl_liv_ready_00.unity3d");	//準備中(リハーサル)
			downloadList.Add("anime_fl_liv_life_00.unity3d");	

			//演出OFFの場合は入れない
			downloadList.Add("anime_fl_liv_scoreflash_00.unity3d");
			// The score flash is listed whatever the effect option is; the star and tap effects
			// are listed only with effects on.
			if (localData.option.isEffect) {
				downloadList.Add("anime_fl_liv_longtapstar_00.unity3d");
				downloadList.Add("anime_fl_liv_notes_star_00.unity3d");

				//LowとLight
				if (quality == LocalData.OptionData.eQualityType.Quality3D_Low || quality == LocalData.OptionData.eQualityType.Quality3D_Light)	{
					// Low and Light quality get tap_02; every other quality gets tap_03.
					downloadList.Add("anime_fl_liv_tap_02.unity3d");
				} else {//Standard
					downloadList.Add("anime_fl_liv_tap_03.unity3d");
				}
			}

			// Only the two tutorial modes add the tutorial lesson animations and the common atlas.
			if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1 || tempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
			{
				downloadList.Add("atlas_commonnew.unity3d");
				downloadList.Add("anime_fl_tutorial_main_00.unity3d");
				downloadList.Add("anime_fl_tutorial_main_01.unity3d");
				downloadList.Add("anime_fl_tutorial_lessonclear_00.unity3d");
			}

			//マルチライブの場合、他プレイヤーのカードも入れる
			if(tempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
			{
				// One small card bundle is added per party member; D6 pads the id, so card 42
				// gives "card_000042_s.unity3d". Repeated ids give repeated entries, because the
				// list is not deduplicated here.
				foreach(KeyValuePair<int,TempData.LiveTempData.PartyUserInfo> kvpPartyUserInfo in tempData._partyUserList)
				{
					downloadList.Add(string.Format("card_{0:D6}_s.unity3d", kvpPartyUserInfo.Value.cardData.GetCardId()));
				}	
				//マルチライブ参加者待ち
				downloadList.Add("anime_fl_eve_waitplayers_00.unity3d");
			}
			// Outside MV mode each of the five slots adds a circle image with an unpadded id (card
			// 42 gives "card_42_circle.unity3d"), the name LoadCard loads. _unitCardData must hold
			// at least five entries.
			if(tempData.isMV == false) {
				for( int i = 0; i < 5; i++ )
				{
					int card_id = (int)tempData._unitCardData[i].GetCardId();
					downloadList.Add(string.Format("card_{0}_circle.unity3d", card_id));
				}
			}

			// Slots with null liveSkillData are skipped; D5 pads, so skill 7 gives
			// "skill_00007.unity3d", the name LoadSkill loads.
			if (tempData.isCommu == false) {
				//スキルは全スキルマスターからｌｉｖｅスキルがセットされている物をダウンロードする様にしているので
				// ユニット編成なしの分も入っている
				for(int i = 0; i < 5; i++) {
					if (tempData._unitCardData[i].liveSkillData == null) {
						continue;
					}
					int skill_id = tempData._unitCardData[i].liveSkillData.GetId();
					downloadList.Add(string.Format("skill_{0:D5}.unity3d", skill_id));
				}
			}

			// 2D stage card images are listed only in 2D mode, outside rehearsal and not for
			// tutorial type 1. For the listed modes the series comes from master card data looked
			// up by _unitCardId, with no zero check. Other modes read the series from the slot
			// data and skip series 0.
			if((tempData.Is2DMode()) && (tempData._isRehearsal == false) && tempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1) {
				if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.normal ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.medley ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.tour ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo) {
					MasterDataManager masterMng = SingletonMonoBehaviour<MasterDataManager>.instance;
					for (int i = 0; i < 5; i++) {
						MasterCardData.CardData card = masterMng.masterCardData.GetData(tempData._unitCardId[i]);
						downloadList.Add(string.Format("card_live_{0}.unity3d", card.seriesId));
					}
				} else if (tempData.isCommu) {
					for(int i = 0; i < 5; ++i) {
						WorkCardData.CardData card = tempData._unitCardData[i];
						int series_id = card.GetSeriesId();
						if( series_id == 0) {
							continue;
						}
						// isCommu is already true inside this branch, so the card's is2DLiveEnable
						// flag alone decides the skip.
						if (tempData.isCommu && card.is2DLiveEnable == false) {
							continue;
						}
						downloadList.Add(string.Format("card_live_{0}.unity3d", series_id));
					}
				} else {
					for(int i = 0; i < 5; ++i) {
						int series_id = tempData._unitCardData[i].GetSeriesId();
						if( series_id == 0 ) {
							continue;
						}
						downloadList.Add(string.Format("card_live_{0}.unity3d", series_id));
					}
				}
			}

			// The 2D-quality bundles (fever, 2D characters, background, cyalume and cutins) are
			// listed only outside rehearsal. Rehearsal gets its own set further down.
			if ( quality == LocalData.OptionData.eQualityType.Quality2D && tempData._isRehearsal == false) {
				
				if (localData.option.isEffect) {
					downloadList.Add("anime_fl_liv_fever_00.unity3d");
				}
				downloadList.Add("anime_fl_liv_2dchara.unity3d");

				// The background id is the season replacement from masterLiveBgReplace, looked up
				// by season id, live id and default background. That happens only when a current
				// season exists and IsAdaptSeasonBgData is true; otherwise the live's own
				// background is used. D4 pads, so id 12 gives "anime_fl_liv_2dbg_0012.unity3d".
				MasterLiveSeasonData.LiveSeasonData seasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
				if (seasonData != null) {
					if (tempData.IsAdaptSeasonBgData () == true) {
						int decidedLiveBgId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg( seasonData.id, _liveData.GetId(), _liveData.GetLiveBg() );
						downloadList.Add (string.Format ("anime_fl_liv_2dbg_{0:D4}.unity3d", decidedLiveBgId));
					} else {
						downloadList.Add(string.Format("anime_fl_liv_2dbg_{0:D4}.unity3d", _liveData.GetLiveBg()));
					}
				} else {
					downloadList.Add(string.Format("anime_fl_liv_2dbg_{0:D4}.unity3d", _liveData.GetLiveBg()));
				}

				// The cyalume animation is added only when the audience flag is set.
				if (tempData._isAudience) {
					downloadList.Add("anime_fl_liv_cyalume_01.unity3d");
				}
				
				if (tempData.isCommu == false) {
					downloadList.Add("anime_fl_liv_cutin_00.unity3d");

					// Base character textures are listed only for slots with skill data, which are
					// the same slots LoadCutinCharacter loads. Character 5 with pose 2 gives
					// "chara_005_02_base.unity3d".
					for(int unitIndex = 0; unitIndex < 5; ++unitIndex) {
						if (tempData._unitCardData[unitIndex].liveSkillData == null) {
							continue;
						}
						int characterID = tempData._unitCardData[unitIndex].GetCharaId();
						int posture = tempData._unitCardData[unitIndex].GetPose();
						downloadList.Add(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", characterID, posture));
					}
				}

			}

			//Lowの時の背景読み込み
			if (quality == LocalData.OptionData.eQualityType.Quality3D_Low && tempData._isRehearsal == false) {
				// bgId stays 0 for tutorial type 1; otherwise it is the live's background or the
				// season replacement, chosen by the same rule Load2DBg uses.
				int bgId = 0;

				if ( tempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1 )
				{
					bgId = liveData.GetLiveBg();

					MasterLiveSeasonData.LiveSeasonData seasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
					if (seasonData != null) {
						if (tempData.IsAdaptSeasonBgData () == true) {
							bgId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg(seasonData.id, SingletonMonoBehaviour<LiveController>.instance.liveData.GetId(), SingletonMonoBehaviour<LiveController>.instance.liveData.GetLiveBg());
						}
					}
				}
				
				downloadList.Add(string.Format("live_bg2d_bg_live_{0:D4}.unity3d", bgId));
				// A cyalume overlay is listed only with the audience flag and a nonzero
				// background, so background 0 never gets one. Its id comes from GetCyalume, padded
				// to two digits.
				if (tempData._isAudience && quality == LocalData.OptionData.eQualityType.Quality3D_Low && bgId != 0) {
					downloadList.Add(string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", liveData.GetCyalume()));
				}
			}

			// Rehearsal always lists background 0, whatever the quality, which matches Load2DBg's
			// rehearsal branch. It also lists fever with effects on, and the cutin and character
			// assets for non-commu lives.
			if (tempData._isRehearsal) {
				if (SingletonMonoBehaviour<LocalData>.instance.option.isEffect) {
					downloadList.Add("anime_fl_liv_fever_00.unity3d");
				}
				// 背景
				downloadList.Add(string.Format("live_bg2d_bg_live_{0:D4}.unity3d",
					0));
				if (SingletonMonoBehaviour<TempData>.instance.liveTemp.isCommu == false) {
					downloadList.Add("anime_fl_liv_cutin_00.unity3d");

					for(int unitIndex = 0; unitIndex < 5; ++unitIndex) {
						if (SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[unitIndex].liveSkillData == null) {
							continue;
						}
						int characterID = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[unitIndex].GetCharaId();
						int posture = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[unitIndex].GetPose();
						downloadList.Add(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", characterID, posture));
					}
				}
			}
			// 3D bundles are appended by the Director only while its GameObject is active;
			// otherwise none are listed.
			if (_3dDirector.gameObject.activeSelf) {
				_3dDirector.GetComponent<Director>().Make1stLoadAssetBundleList(ref downloadList);
			}
		}

		//ロードするファイルリストを作る
		public void Make3rdLoadAssetBundleList(ref List<string> downloadList)
		{
			// The third-stage list comes entirely from the Director and is left unchanged when it
			// is inactive.
			if (_3dDirector.gameObject.activeSelf) {
				_3dDirector.GetComponent<Director>().Make3rdLoadAssetBundleList(ref downloadList);
			}
		}

		//ロードするファイルリストを作る
		public void MakeLoadSoundList(ref List<string> downloadList)
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			// Tutorial type 1 always loads the five fixed songs 2 to 6. Every other mode loads one
			// song chosen by the voice type.
			switch(tempData._playMode)
			{
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
				{
					downloadList.Add(string.Format("l/song_{0:D4}.acb", 2));
					downloadList.Add(string.Format("l/song_{0:D4}.acb", 3));
					downloadList.Add(string.Format("l/song_{0:D4}.acb", 4));
					downloadList.Add(string.Format("l/song_{0:D4}.acb", 5));
					downloadList.Add(string.Format("l/song_{0:D4}.acb", 6));
					// _liveSeType is set in both branches because the SE file name after the
					// switch is built from it.
					_liveSeType = (int)localData.option.liveSeType;
					break;
				}
				default:
				{
					//ソロ曲の場合
					if (tempData._soundType == TempData.LiveTempData.eLiveMusicVoiceType.solo )
					{
						// A solo song is keyed by the music id and the first slot's character id;
						// music 12 and character 5 give "l/song_0012_005.acb".
						downloadList.Add(string.Format("l/song_{0:D4}_{1:D3}.acb", _liveData.GetMusicId(), tempData._unitCardData[0].GetCharaId()));
					}
					//アナザー曲の場合
					else if (tempData._soundType == TempData.LiveTempData.eLiveMusicVoiceType.another )
					{
						downloadList.Add(string.Format("l/song_{0:D4}_another.acb", _liveData.GetMusicId()));					
					}
					else
					{
						downloadList.Add(string.Format("l/song_{0:D4}.acb", _liveData.GetMusicId()));
					}
					_liveSeType = (int)localData.option.liveSeType;
					break;
				}
			}
			
			// se
			downloadList.Add(string.Format("s/se_live_{0:D2}.acb", _liveSeType));

			// The flag is reset on each call. It becomes true only outside tutorials and only when
			// the asset bundle manifest contains the common live SE file.
			_isUseLiveCommonSe = false;
			// リズムゲーム専用のSEを使うよ(チュートリアル以外)
			if (!tempData.isTutorial)
			{
				if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundleManifest("s/se_live_common.acb"))
				{
					_isUseLiveCommonSe = true;
					downloadList.Add("s/se_live_common.acb");	//リズムゲーム専用のSEを使うよ
				}
			}
			

			// A card voice file is added only for slots whose card id passes IsVoice; card 42
			// gives "v/card_000042.acb".
			if (tempData.isCommu == false ) {
				// 音声
				for(int i = 0; i < 5; i++) {

					int card_id = (int)tempData._unitCardData[i].GetCardId();

					if(SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(card_id))
					{
						downloadList.Add(string.Format("v/card_{0:D06}.acb", card_id));
					}
				}
			}
			{
				// This block also runs for commu lives. It passes the first slot's character id to
				// the same IsVoice check used for card ids.
				int chara_id = (int)tempData._unitCardData[0].GetCharaId();//まずユニット全体のボイスからフラグをとる
				if(SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(chara_id))
				{
					downloadList.Add(string.Format("v/chara_{0:D03}.acb", chara_id));
				}
			}
		}

		public void MakeLoadErrorPopup()
		{
			// The popup offers the TITLE button type, and the callback passed to it calls
			// SoftwareReset.
			string strErrorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0043);
			string strErrorText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0042);

			SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(strErrorTitle, strErrorText, Popup.eButtonType.TITLE, null, () =>
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
		}

		//リソースの初期化(一回目)
		public void InitScene1st()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// The quality is cached here; LoadCutinCharacter, Load2DBg and Load2DCharacter read
			// this cached value, so they depend on this method having run.
			_playModeQuality = tempData.playModeQuality;

			// The atlases must be instantiated before SetTk2DCollection, which reads
			// liveUICollection. On either failure the error popup opens and the rest of the
			// initialisation, InitLive included, is skipped.
			if (!LoadSpriteCollectionData())
			{
				MakeLoadErrorPopup();
				return;
			}

			if (!SetTk2DCollection())
			{
				MakeLoadErrorPopup();
				return;
			}

			LoadNguiAtlas();

			_cutin.StartInit();
			// The grade display takes the UI collection just built from the atlas.
			_grade.StartInit(_liveUICollection);
			_hpGauge.StartInit();
			_noteLine.StartInit();

			if (_3dDirector.gameObject.activeSelf) {
				// The Director starts loading its first-stage resources only while its GameObject
				// is active.
				_3dDirector.GetComponent<Director>().StartLoad1stResources();
			}

			//歌詞生成
			_lyricsManager = LyricsManager.getCompornent();
			// Lyrics are created only when a LyricsManager component is found.
			if(_lyricsManager != null)
			{
				_lyricsManager.CreateLyricsObject((int)tempData._liveId);
			}

			// InitLive runs last, after the atlases, UI components, Director and lyrics are set
			// up.
			InitLive();
		}

		//リソースの読み込み
		public void StartMake2ndLoadAssetBundleListAsync(Action callback = null)
		{
			if (_3dDirector.gameObject.activeSelf) {
				// The callback is passed only to the Director, so it is never invoked from here
				// when the Director object is inactive.
				_3dDirector.GetComponent<Director>().StartMake2ndLoadAssetBundleListAsync(callback);
			}
		}

		//リソースの読み込み
		public void StartMake3rdLoadAssetBundleListAsync(Action callback = null)
		{
			if (_3dDirector.gameObject.activeSelf) {
				// As with the second stage, the callback is not invoked when the Director object
				// is inactive.
				_3dDirector.GetComponent<Director>().StartMake3rdLoadAssetBundleListAsync(callback);
			}
		}

		//ロードするアセット名のリストを取得
		public List<string> GetAssetNameList()
		{
			// The Director's per-stage name arrays are flattened into one list in stage order. The
			// list is empty when the Director is inactive.
			List<string> lstAssetName = new List<string>();

			if (_3dDirector.gameObject.activeSelf) {
				Director tDirector = _3dDirector.GetComponent<Director>();
				for(int i = 0; i < tDirector.assetBundleList.Length; i++)
				{
					lstAssetName.AddRange(tDirector.assetBundleList[i]);
				}
			}

			return lstAssetName;
		}

		//リソースの読み込み
		public void InitScene2nd()
		{
			if (_3dDirector.gameObject.activeSelf) {
				_3dDirector.GetComponent<Director>().StartLoad2ndResources();
			}
		}

		//リソースの読み込み
		public void InitScene3rd()
		{
			if (_3dDirector.gameObject.activeSelf) {
				_3dDirector.GetComponent<Director>().StartLoad3rdResources();
			}
		}

		private bool SetTk2DCollection()
		{
			bool bResult = false;

			// If the pause button sprite cannot be set, false is returned at once and the pause
			// icon is left untouched. The icon's own result is not checked.
			bResult = _pauseButton.GetComponent<tk2dSprite>().SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_POSEBUTTON_IMAGENAME);
			if (!bResult)
			{
				return bResult;
			}

			_pauseIcon.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, "icon_symbol_05");

			return true;
		}

		private void LoadNguiAtlas()
		{
			// Turning the object off and on again makes Unity deliver OnDisable and OnEnable to
			// its components.
			_musicInfo.gameObject.SetActive(false);
			_musicInfo.gameObject.SetActive(true);
		}

		//tk2dAtlasの貼り付け
		private bool LoadSpriteCollectionData()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			//ノートタイプ
			_liveNoteCollection = null;
			
			// Note type 0 loads only the combined atlas into _liveUICollection and leaves
			// _liveNoteCollection null. Any other type loads the note atlas into
			// _liveNoteCollection and the without-note atlas into _liveUICollection.
			_liveNoteType = (int)localData.option.liveNoteType;
			UnityEngine.Object tObject = null;
			if (_liveNoteType == 0) {
				//全てのUIが入っている
				tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("live_atlas_liveui.unity3d", "Live/Atlas/LiveUI/LiveUI", true);
			} else {//ノートタイプ4以上の時のUI
				if (LiveUtils.IsNoteTypeChange() && localData.option.isSmallNoteLine)
				{
					tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("live_atlas_noteuismall_{0:D2}.unity3d", _liveNoteType), string.Format("Live/Atlas/NoteUISmall_{0:D2}/NoteUISmall_{0:D2}", _liveNoteType), true);
				}
				else
				{
					tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("live_atlas_noteui_{0:D2}.unity3d", _liveNoteType), string.Format("Live/Atlas/NoteUI_{0:D2}/NoteUI_{0:D2}", _liveNoteType), true);
				}
				// A missing note atlas returns false, which makes InitScene1st show the error
				// popup.
				if (tObject == null)
				{
					return false;
				}

				// The loaded prefab is instantiated, and the sprite collection component is taken
				// from the copy.
				GameObject tNoteUI = UnityEngine.Object.Instantiate(tObject) as GameObject;
				_liveNoteCollection = tNoteUI.GetComponent<tk2dSpriteCollectionData>();
				
				//ノートを除いたもの
				tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("live_atlas_liveuiwithoutnote.unity3d", "Live/Atlas/LiveUIWithoutNote/LiveUIWithoutNote", true);
			}
			if (tObject == null)
			{
				return false;
			}
		
			GameObject tControllerObject = UnityEngine.Object.Instantiate(tObject) as GameObject;
			_liveUICollection = tControllerObject.GetComponent<tk2dSpriteCollectionData>();

			// The add-on atlas follows isSmallNoteLine, the same choice Make1stLoadAssetBundleList
			// makes.
			if (localData.option.isSmallNoteLine)
			{
				tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("live_atlas_liveuiaddsmallline.unity3d", "Live/Atlas/LiveUIAddSmallLine/LiveUIAddSmallLine", true);
			}
			else
			{
				tObject = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("live_atlas_liveuiadd.unity3d", "Live/Atlas/LiveUIAdd/LiveUIAdd", true);
			}
			if (tObject == null)
			{
				return false;
			}

			GameObject tAddControllerObject = UnityEngine.Object.Instantiate(tObject) as GameObject;
			_liveUIAddCollection = tAddControllerObject.GetComponent<tk2dSpriteCollectionData>();

			// The instantiated atlas objects are kept inactive. _liveNoteCollection exists only
			// for nonzero note types, hence the null check.
			_liveUICollection.gameObject.SetActive(false);
			_liveUIAddCollection.gameObject.SetActive(false);
			if (_liveNoteCollection != null)
			{
				_liveNoteCollection.gameObject.SetActive(false);
			}
			return true;
		}

		//カットインのキャラクター
		public void LoadCutinCharacter()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Runs only for cached Quality2D and non-commu lives. NUM_CHARACTER_POSITION maps each
			// slot index to its index in _characterTexture.
			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality2D && !tempData.isCommu) {
				for(int i = 0; i < 5; ++i) {
					if (tempData._unitCardData[i].liveSkillData == null) {
						continue;
					}
					int characterID = tempData._unitCardData[i].GetCharaId();
					int posture = tempData._unitCardData[i].GetPose();
					int position = LiveDefine.NUM_CHARACTER_POSITION[i];

					//キャラクターのテクスチャ
					_characterTexture[position] = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", characterID, posture), string.Format("Chara/{0}/normal/chara_{0}_{1:D2}_base", characterID, posture), true) as Texture;
				}
			}
		}

		public void  LoadCard()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// MV lives load no card circles, matching the list builder that skips them in MV mode.
			if(tempData.isMV)
			{
				return;
			}
			for(int i = 0; i < 5; ++i) {
				int cardID = (int)tempData._unitCardData[i].GetCardId();
				int position = LiveDefine.NUM_CHARACTER_POSITION[i];
				// A circle texture is loaded only when GetPlayUnitCardID returns nonzero for the
				// slot; otherwise that position keeps its previous value.
				if (tempData.GetPlayUnitCardID(i) != 0) {
					_cardTexture[position] = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("card_{0}_circle.unity3d", cardID), string.Format("Card/{0}/card/card_{0}_circle", cardID), true) as Texture;
				}
			}

		}

		public void LoadSkill()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (tempData.isCommu == false) {
				// The array is created fresh, so positions with no skill or no played card stay
				// null when handed to CreateSkillTexture.
				Texture[] skillTexture = new Texture[5];
				for(int i = 0; i < 5; ++i) {
					if (tempData._unitCardData[i].liveSkillData == null) {
						continue;
					}
					int skillID = tempData._unitCardData[i].liveSkillData.GetId();
					int position = LiveDefine.NUM_CHARACTER_POSITION[i];
					// This check passes the slot index, as LoadCard does.
					if (tempData.GetPlayUnitCardID(i) != 0) {
						skillTexture[position] = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("skill_{0:D5}.unity3d", skillID), string.Format("Skill/skill{0:D5}/skill_{0:D5}", skillID), true) as Texture;
					}
				}
				_cutin.CreateSkillTexture(skillTexture);
			}
		}

		private void Load2DBg()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// 共通パターンを定義
			Action<int> generate2DBgCore = (int id) => {
				{
					// The shared lambda turns the whole texture into a single-sprite tk2d
					// collection anchored at half its width and its full height. It scales the
					// sprite to 1280 by 824 units, so a 640x412 texture gets a scale of 2 by 2.
					string unity3dPath = string.Format ("live_bg2d_bg_live_{0:D4}.unity3d", id);
					string resPath = string.Format ("Live/Bg2D/bg_live_{0:D4}", id);

					_bgTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject (unity3dPath, resPath, true) as Texture;

					string[] spriteNames = { "bg" };
					Rect[] spriteRects = { new Rect (0, 0, _bgTexture.width, _bgTexture.height) };
					Vector2[] spritePositions = { new Vector2 (_bgTexture.width / 2, _bgTexture.height) };
					_bgCollection = tk2dSpriteCollectionData.CreateFromTexture (_bgTexture, tk2dSpriteCollectionSize.ForTk2dCamera (), spriteNames, spriteRects, spritePositions);
					_bgCollection.gameObject.SetActive (false);
					// 背景
					_2dBg.SetSprite (_bgCollection, spriteNames [0]);
					// The background is tinted to 60% grey with full alpha.
					_2dBg.color = new Color (0.6f, 0.6f, 0.6f, 1);
					_2dBg.transform.localScale = new Vector3 (1280 / (float)_bgTexture.width, 824 / (float)_bgTexture.height, 1);
				}
			};

			//Lowの時の背景読み込み
			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Low && tempData._isRehearsal == false) {
				// bgId is chosen by the same rule as in the list builder: 0 for tutorial type 1,
				// otherwise the live's background or the season replacement.
				WorkLiveData.LiveData liveData = SingletonMonoBehaviour<LiveController>.instance.liveData;
				int bgId = 0;

				if ( SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1 )
				{
					bgId = liveData.GetLiveBg();

					MasterLiveSeasonData.LiveSeasonData seasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
					if (seasonData != null) {
						if (SingletonMonoBehaviour<TempData>.instance.liveTemp.IsAdaptSeasonBgData () == true) {
							bgId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg(seasonData.id, liveData.GetId(), liveData.GetLiveBg());
						}
					}
				}

				generate2DBgCore.Invoke (bgId);

				// The cyalume overlay needs the audience flag and a nonzero background. It sorts
				// one above the background and is scaled to 1280 by 175 units, so a 1280x175
				// texture keeps scale 1.
				if (tempData._isAudience && bgId != 0) {
					_bgTextureCyalume = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", liveData.GetCyalume()), string.Format("Live/Bg2D/bg_live_cl_{0:D2}", liveData.GetCyalume()), true) as Texture;
					string[] spriteNames = { "cyalume" };
					Rect[] spriteRects = { new Rect(0, 0, _bgTextureCyalume.width, _bgTextureCyalume.height) };
					Vector2[] spritePositions = { new Vector2(_bgTextureCyalume.width / 2, _bgTextureCyalume.height) };
					_bgCyalumeCollection = tk2dSpriteCollectionData.CreateFromTexture(_bgTextureCyalume, tk2dSpriteCollectionSize.ForTk2dCamera(), spriteNames, spriteRects, spritePositions);
					_bgCyalumeCollection.gameObject.SetActive(false);
					_2dBgCyalume.SetSprite(_bgCyalumeCollection, spriteNames[0]);
					_2dBgCyalume.SortingOrder = _2dBg.SortingOrder + 1;
					_2dBgCyalume.transform.localScale = new Vector3(1280 / (float)_bgTextureCyalume.width, 175 / (float)_bgTextureCyalume.height, 1);
				}

				// The grey tint is applied whenever _2dBgCyalume is set, even when no cyalume
				// texture was loaded on this call.
				if (_2dBgCyalume != null) {
					_2dBgCyalume.color = new Color(0.6f, 0.6f, 0.6f, 1);
				}
			}else if (tempData._isRehearsal == true) {
				// Rehearsal always uses background 0, whatever the quality.
				generate2DBgCore.Invoke (0);
			}

		}

		private void Load2DCharacter()
		{
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
			{
				return;
			}

			//Lowの時のキャラクター読み込み
			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Low && tempData._isRehearsal == false) {
				// For these modes the series id comes from master card data looked up by
				// _unitCardId. Other modes use the value GetPlayUnitCardID returns as the series
				// id.
				bool fgIsOwnerCard = false;
				//メインストーリーのライブの際は他人所有カードの場合でもボーナスカードのカットインはスチルの画像を参照する必要がある
				if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.normal ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo ||//ミュージックビデオもメインストーリー同様にシナリオから始まり、ユニット編成を通らずに動作するので他人所有カードの場合考慮する必要がある
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.medley ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.tour ||
					tempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party) {
					fgIsOwnerCard = true;
				}

				// 共通パターンを定義
				tk2dSpriteCollectionData collectionData = null;
				string[] spriteNames = { "card" };
				Rect[] spriteRects = { new Rect() };
				Vector2[] spritePositions = { new Vector2() };

				MasterDataManager masterMng = SingletonMonoBehaviour<MasterDataManager>.instance;

				// Slots whose series id is 0 are skipped and their sprite is left unset. Only
				// after every slot is processed is the array passed to DestroyImmediateEmptySlot
				// and then AlignInitPos.
				for (int i = 0; i < MemberUnitNumber; ++i) {
					int series_id;
					if (fgIsOwnerCard) {
						MasterCardData.CardData card = masterMng.masterCardData.GetData(tempData._unitCardId[i]);
						series_id = card.seriesId;
					} else {
						series_id = tempData.GetPlayUnitCardID(i);
					}
					if (series_id == 0) {
						continue;
					}
					// This LoadObject overload takes only a resource path, with no bundle name.
					_stageCardTexture[i] = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Card/{0}/live/live_{0}_01", series_id), true, false) as Texture;
					Texture texture = _stageCardTexture[i];
					// Rect and Vector2 are structs, so Set on the array element changes the single
					// shared entry in place, and that entry is reused for every slot.
					spriteRects[0].Set(0, 0, texture.width, texture.height);
					spritePositions[0].Set(texture.width / 2, texture.height);
					collectionData = tk2dSpriteCollectionData.CreateFromTexture(texture, tk2dSpriteCollectionSize.ForTk2dCamera(), spriteNames, spriteRects, spritePositions);
					collectionData.gameObject.SetActive(false);
					_2dCharacter[i].SetSprite(collectionData, spriteNames[0]);
					_2dCharacter[i].color = new Color(0.6f, 0.6f, 0.6f, 1);
					_2dCharacter[i].SortingOrder = _2dBg.SortingOrder + 1;
					// Each character is scaled to 256 by 256 units, so a 512x512 texture gets a
					// scale of 0.5.
					_2dCharacter[i].transform.localScale = new Vector3(256 / (float)texture.width, 256 / (float)texture.height, 1);
				}

				Live2DCharacter.DestroyImmediateEmptySlot(_2dCharacter, MemberUnitNumber);

				Live2DCharacter.AlignInitPos(_2dCharacter, MemberUnitNumber);
			}
		}
	}
}
