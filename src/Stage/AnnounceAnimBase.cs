/*
 * Runs a full-screen announcement animation, choosing its flow from the announce record's type.
 * Start reads the target id and the next view from temp data, saves the local announce data,
 * clears the temp data, looks up the master records, queues bundles and sound sheets, and starts
 * loading. When loading finishes, FinishLoad builds the animation object. For types that use a
 * skip button it also adds that button. It then hooks label start and end callbacks on the MOT_all
 * motion and calls Initialize, which sets textures and BGM and plays the first label. Label
 * callbacks keep _state current, label ends move the gacha chain forward, and taps jump ahead
 * through the type's NextAnim method. Leaving always goes through NextView to the view saved in
 * Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// アナウンスアニメーション(基底)クラス.
	/// </summary>
	public class AnnounceAnimBase : ViewBase
	{
		/// <summary>
		/// Each value is an index into ANIM_KEY_NAME. Gacha states run from 0 to 12 and Extra
		/// states from 13 to 54. Max (55) equals the length of that table.
		/// </summary>
		private enum eAnimState
		{
			None = -1,
			GachaSceneIn = 0,
			GachaCardIn01,
			GachaCardEnd01,
			GachaCardOut01,
			GachaCardIn02,
			GachaCardEnd02,
			GachaCardOut02,
			GachaCardIn03,
			GachaCardEnd03,
			GachaFinishIn01,
			GachaCardInFinish,
			GachaFinishIn02,
			GachaFinishEnd,
			/// <summary>
			/// The explicit 13 equals GachaFinishEnd + 1, so the values stay contiguous with the
			/// key table.
			/// </summary>
			ExtraSceneIn = 13,
			ExtraMain01In,
			ExtraSub01In,
			ExtraSub01End,
			ExtraMain01End,
			ExtraMain02In,
			ExtraSub02In,
			ExtraSub02End,
			ExtraMain02End,
			ExtraMain03In,
			ExtraSub03In,
			ExtraSub03End,
			ExtraMain03End,
			ExtraMain04In,
			ExtraSub04In,
			ExtraSub04End,
			ExtraMain04End,
			ExtraMain05In,
			ExtraSub05In,
			ExtraSub05End,
			ExtraMain05End,
			ExtraMain06In,
			ExtraSub06In,
			ExtraSub06End,
			ExtraMain06End,
			ExtraMain07In,
			ExtraSub07In,
			ExtraSub07End,
			ExtraMain07End,
			ExtraMain08In,
			ExtraSub08In,
			ExtraSub08End,
			ExtraMain08End,
			ExtraMain09In,
			ExtraSub09In,
			ExtraSub09End,
			ExtraMain09End,
			ExtraMain10In,
			ExtraSub10In,
			ExtraSub10End,
			ExtraMain10End,
			/// <summary>
			/// ExtraSceneOut is 54, which is Max - 1, the "scene_end" key that NextAnimExtra and
			/// AddLoadResourceExtra refer to as Max - 1.
			/// </summary>
			ExtraSceneOut,
			Max,
		}

		/// <summary>
		/// Holds the label names in the motion, passed to Play and compared in the label callbacks.
		/// "scene_in" appears at both 0 and 13, so lookups limit the index range by type to pick
		/// the right state.
		/// </summary>
		private readonly string[] ANIM_KEY_NAME = new string[]
		{
			"scene_in",
			"card_in_01",
			"card_end_01",
			"card_out_01",
			"card_in_02",
			"card_end_02",
			"card_out_02",
			"card_in_03",
			"card_end_03",
			"finish_in_01",
			"card_in_finish",
			"finish_in_02",
			"finish_end_00",
			"scene_in",
			"main_01_in",
			"sub_01_in",
			"sub_01_end",
			"main_01_end",
			"main_02_in",
			"sub_02_in",
			"sub_02_end",
			"main_02_end",
			"main_03_in",
			"sub_03_in",
			"sub_03_end",
			"main_03_end",
			"main_04_in",
			"sub_04_in",
			"sub_04_end",
			"main_04_end",
			"main_05_in",
			"sub_05_in",
			"sub_05_end",
			"main_05_end",
			"main_06_in",
			"sub_06_in",
			"sub_06_end",
			"main_06_end",
			"main_07_in",
			"sub_07_in",
			"sub_07_end",
			"main_07_end",
			"main_08_in",
			"sub_08_in",
			"sub_08_end",
			"main_08_end",
			"main_09_in",
			"sub_09_in",
			"sub_09_end",
			"main_09_end",
			"main_10_in",
			"sub_10_in",
			"sub_10_end",
			"main_10_end",
			"scene_end",
		};

		/// <summary>
		/// Indexed by announce type (None 0, Gacha 1, Room 2, Story 3, Extra 4). FinishLoad reads
		/// it only when no anim record exists. Gacha, Room and Story share one prefab, while None
		/// and Extra have an empty path.
		/// </summary>
		private readonly string[] ANIM_FILE_NAME = new string[]
		{
			string.Empty,
			"Anime/Announce/pf_fl_anc_cardIntroduce_00",
			"Anime/Announce/pf_fl_anc_cardIntroduce_00",
			"Anime/Announce/pf_fl_anc_cardIntroduce_00",
			string.Empty,
		};

		/// <summary>
		/// Indexed by announce type. When true, FinishLoad builds the skip button and looks for
		/// MOT_all under OBJ_object1 instead of OBJ_object0.
		/// </summary>
		private readonly bool[] ANIM_SKIP_BUTTON = new bool[]
		{
			false,
			true,
			true,
			true,
			false,
		};

		/// <summary>
		/// Sort offsets for the main player and the skip-button player; the button's offset is 100
		/// higher.
		/// </summary>
		private const int SORT_ORDER_BASE = 1100;
		private const int SORT_ORDER_SKIP_BUTTON = 1200;

		/// <summary>
		/// Indexed by type, but only index 1 is read, from AddLoadResourceGacha, which Room and
		/// Story also use. Extra builds its BGM path from the anim record instead.
		/// </summary>
		private readonly string[] LOAD_ACB_NAME_BGM = new string[]
		{
			string.Empty,
			"b/bgm_announce_gacha.acb",
			string.Empty,
			string.Empty,
			string.Empty,
		};

		/// <summary>
		/// Same indexing as the load table; only index 1 is played, by InitializeGacha.
		/// </summary>
		private readonly string[] PLAY_ACB_NAME_BGM = new string[]
		{
			string.Empty,
			"bgm_announce_gacha",
			string.Empty,
			string.Empty,
			string.Empty,
		};

		/// <summary>
		/// Start queues this sheet for every type, and OnAnimStart plays cues from it.
		/// </summary>
		private const string LOAD_ACB_NAME_SE = "s/se_anm_onetime.acb";
		private const string PLAY_ACB_NAME_SE = "se_anm_onetime";

		/// <summary>
		/// OnAnimStart cuts this many characters from the end of an "se_" label to get the cue
		/// name. For example, "se_jump_1" (9 characters) becomes "se_jump", so labels that differ
		/// only in their last two characters play the same cue.
		/// </summary>
		private const int SE_END_OFFSET = 2;

		/// <summary>
		/// This feeds only the bundle name. SetGachaCardData uses the literal 3 for the same
		/// texture, so the two must change together.
		/// </summary>
		private const int SIGN_INDEX = 3;

		/// <summary>
		/// The same pairing applies here: SetGachaCardData uses literals 2 and 3. If only a
		/// constant changes, the queued bundle and the requested texture stop matching.
		/// </summary>
		private const int NAME_TITLE_INDEX_FOR_SR = 2;
		private const int NAME_TITLE_INDEX_FOR_SSR = 3;

		/// <summary>
		/// Resource paths that must match the bundles queued in AddLoadResourceGacha. D4 pads
		/// partsId, so 12 gives "Announce/Bg/announce_bg_0012". D6 pads the card id, so card 100123
		/// with index 3 gives "Card/100123/gacha/gacha_100123_03_sign". D3 pads the chara id, so 7
		/// gives "Chara/007/gacha/gacha_007_name".
		/// </summary>
		private const string GACHA_BG_NAME = "Announce/Bg/announce_bg_{0:D4}";
		private const string GACHA_TEXT_NAME = "Announce/Text/announce_text_{0:D4}";
		private const string GACHA_LOGO_NAME = "Announce/Title/announce_title_{0:D4}";
		private const string GACHA_IDOL_BG_NAME = "Card/{0:D6}/bg/bg_{0:D6}";
		private const string GACHA_IDOL_SIGN_NAME = "Card/{0:D6}/gacha/gacha_{0:D6}_{1:D2}_sign";
		private const string GACHA_IDOL_TITLE_NAME = "Card/{0:D6}/gacha/gacha_{0:D6}_{1:D2}_title";
		private const string GACHA_IDOL_NAME_NAME = "Chara/{0:D3}/gacha/gacha_{0:D3}_name";

		/// <summary>
		/// _animObj is the instantiated prefab, and _anim is the main player added to it. motionAll
		/// is the MOT_all motion whose labels drive the flow and whose child planes receive
		/// textures.
		/// </summary>
		private GameObject _animObj = null;
		private MelvefenPlayer _anim = null;
		private FlMotion motionAll = null;

		/// <summary>
		/// _announceData.type selects the branch in every dispatch method. _animData may be null,
		/// and FinishLoad then uses ANIM_FILE_NAME. The two dictionaries are built only for the
		/// Extra type.
		/// </summary>
		private MasterAnnounceData.AnnounceData _announceData = null;
		private StageSceneDefine.eViewId _nextViewId = StageSceneDefine.eViewId.None;
		private MasterAnnounceAnimData.AnnounceAnimData _animData = null;
		private Dictionary<string,MasterAnnounceAnimDetailData.AnnounceAnimDetailData> _dictionaryAnim = null;
		private Dictionary<string, eAnimState> _tblKeyState = null;

		/// <summary>
		/// Set both by StartAnim and by OnAnimStart when a label matches. Taps read it to decide
		/// where to jump.
		/// </summary>
		private eAnimState _state = eAnimState.None;

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// Both values are read before the temp data is cleared a few lines below.
			int announceId = SingletonMonoBehaviour<TempData>.instance.announceTempData.targetId;
			this._nextViewId = SingletonMonoBehaviour<TempData>.instance.announceTempData.viewId;

			// ローカルに保存.

			SingletonMonoBehaviour<LocalData>.instance.announceData.Save();
			SingletonMonoBehaviour<TempData>.instance.announceTempData.Clear();
			
			// 情報.
			this._announceData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAnnounceData.Get(announceId);
			// The anim record is looked up by the announce record's id. It may be null, and
			// FinishLoad handles that case.
			this._animData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAnnounceAnimData.Get((int)this._announceData.id);

			// ロードするアセットを追加する.
			this.AddLoadResource();
			// The SE sheet is queued after the type-specific assets. StartLoad loads everything
			// queued so far, and FinishLoad runs when loading completes.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(LOAD_ACB_NAME_SE);
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		/// <summary>
		/// ロードが完了した時に呼ばれる.
		/// </summary>
		public override void FinishLoad()
		{
			if (this._animData != null)
			{
				// The master record names the prefab, which is loaded from under Anime/Announce/.
				GameObject prefab = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Announce/" + this._animData.prefabName, true, false) as GameObject;
				this._animObj = GameObject.Instantiate(prefab) as GameObject;
			}
			else
			{
				// Fallback prefab chosen by type. For the None and Extra types this path is empty.
				GameObject prefab = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(this.ANIM_FILE_NAME[(int)this._announceData.type], true, false) as GameObject;
				this._animObj = GameObject.Instantiate(prefab) as GameObject;
			}
			this._anim = this._animObj.AddComponent<MelvefenPlayer>();
			this._anim.Init("MOT_all");

			this._anim.sortOffset = SORT_ORDER_BASE;

			this._anim.transform.SetParent(this.transform);
			// Uses the shared scale from SceneManager so the animation matches other Melvefen
			// views.
			this._anim.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

			this._anim.isOneShot = false;

			if (this.ANIM_SKIP_BUTTON[(int)this._announceData.type] == true)
			{
				// The skip-button layout keeps MOT_all under OBJ_object1. A second player is added
				// on the same object for MOT_btn, drawn with the higher sort offset.
				this.motionAll = FlUtility.FindUI<FlMotion>(this._anim.root, this._animObj, "OBJ_object1/MOT_all", false);

				MelvefenPlayer melvefenBtn = this._animObj.AddComponent<MelvefenPlayer>();
				melvefenBtn.Init("MOT_btn");
				melvefenBtn.sortOffset = SORT_ORDER_SKIP_BUTTON;

				melvefenBtn.transform.SetParent(this.transform);
				melvefenBtn.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

				melvefenBtn.isOneShot = false;

				// Tapping the hit area calls OnClickSkipButton, which leaves the screen at once
				// instead of stepping through states.
				FlButton flButton = new FlButton(melvefenBtn.root, this._animObj, SingletonMonoBehaviour<SceneManager>.instance.mainCamera, "MOT_btn_toAllskip", "MOT_btn_toAllskip/OBJ_hit_area00", FlButton.ButtonTypes.OutOn);
				flButton.ActionDownInStart = this.OnClickSkipButton;
			}
			else
			{
				this.motionAll = FlUtility.FindUI<FlMotion>(this._anim.root, this._animObj, "OBJ_object0/MOT_all", false);
			}

			// OnAnimStart and OnAnimEnd receive each label key of motionAll on its start and end.
			// Initialize runs only after both are set, because it plays the first label.
			FlashOperate.SetLabelCallBackAllStr(this.motionAll, this.OnAnimStart, FlMotionActionTypes.Start, string.Empty, 0);
			FlashOperate.SetLabelCallBackAllStr(this.motionAll, this.OnAnimEnd, FlMotionActionTypes.End, string.Empty, 0);

			this.Initialize();

			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/// <summary>
		/// アニメーションを開始.
		/// </summary>
		/// <param name="state">State.</param>
		private void StartAnim(eAnimState state)
		{
			// None (-1) and Max (55) and anything outside them are ignored, which also keeps the
			// table index in range.
			if(state <= eAnimState.None || eAnimState.Max <= state)
				return;

			this._anim.Play(this.ANIM_KEY_NAME[(int)state], null);
			this._state = state;
		}

		/// <summary>
		/// スキップボタンをクリックしたら.
		/// </summary>
		public void OnClickSkipButton()
		{
			// Unlike screen taps, which step through states, the skip button goes straight to the
			// next view.
			this.NextView();
		}

		/// <summary>
		/// OSのバックキーを押したとき.Unity側で戻るを押したら続けて戻るになる対策.(即呼ばれます)
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// 次のビューへ行く.
			this.NextView();
		}

		/// <summary>
		/// Changes to the view id saved in Start. Every way out of the screen ends here.
		/// </summary>
		private void NextView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(this._nextViewId, false);
		}

		/// <summary>
		/// Queues assets by type. Type None queues nothing type-specific, so only the SE sheet
		/// loads.
		/// </summary>
		private void AddLoadResource()
		{
			if(this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
			{
				this.AddLoadResourceGacha();
			}
			else if(this._announceData.type == (int)AnnounceDefine.AnimType.Room)
			{
				this.AddLoadResourceRoom();
			}
			else if(this._announceData.type == (int)AnnounceDefine.AnimType.Story)
			{
				this.AddLoadResourceStory();
			}
            else if(this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
            {
                this.AddLoadResourceExtra();
            }
        }

        /// <summary>
        /// Type None matches no branch, so no label is started.
        /// </summary>
        private void Initialize()
		{
			if (this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
			{
				this.InitializeGacha();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Room)
			{
				this.InitializeRoom();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Story)
			{
				this.InitializeStory();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
			{
				this.InitializeExtra();
			}
		}

		private void OnAnimStart(string key)
		{
			// Plays the cue for an SE label before the state lookup; such labels match no state
			// key.
			if (key.StartsWith("se_") == true)
			{
				string cueName = key.Substring(0, key.Length - SE_END_OFFSET);
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(PLAY_ACB_NAME_SE, cueName, false);
			}

			// Finds the state for the key by its first match in the table. Gacha searches only 0
			// to 12 and Extra only 13 to 54. Room and Story search the whole table, so "scene_in"
			// resolves to index 0. Unknown keys leave _state unchanged.
			for (int i = 0; i < (int)eAnimState.Max; i++)
			{
				if (this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
				{
					if (i < (int)eAnimState.GachaSceneIn || (int)eAnimState.GachaFinishEnd < i)
						continue;
				}
				else if (this._announceData.type == (int)AnnounceDefine.AnimType.Room)
				{
				}
				else if (this._announceData.type == (int)AnnounceDefine.AnimType.Story)
				{
				}
				else if (this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
				{
					if (i < (int)eAnimState.ExtraSceneIn || (int)eAnimState.ExtraSceneOut < i)
						continue;
				}

				if (key == this.ANIM_KEY_NAME[i])
				{
					this._state = (eAnimState)i;
					break;
				}
			}

			// The type-specific handler runs after _state is updated.
			if (this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
			{
				this.OnAnimStartGacha(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Room)
			{
				this.OnAnimStartRoom(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Story)
			{
				this.OnAnimStartStory(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
			{
				this.OnAnimStartExtra(key);
			}
		}

		/// <summary>
		/// Dispatches the label end by type. Extra's handler is empty, so Extra advances only
		/// through taps.
		/// </summary>
		private void OnAnimEnd(string key)
		{
			if (this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
			{
				this.OnAnimEndGacha(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Room)
			{
				this.OnAnimEndRoom(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Story)
			{
				this.OnAnimEndStory(key);
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
			{
				this.OnAnimEndExtra(key);
			}
		}
		
		/// <summary>
		/// Public tap entry. Room and Story end up in the gacha handling.
		/// </summary>
		public void OnClickButton()
		{
			if (this._announceData.type == (int)AnnounceDefine.AnimType.Gacha)
			{
				this.OnClickButtonGacha();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Room)
			{
				this.OnClickButtonRoom();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Story)
			{
				this.OnClickButtonStory();
			}
			else if (this._announceData.type == (int)AnnounceDefine.AnimType.Extra)
			{
				this.OnClickButtonExtra();
			}
		}

		/// <summary>
		/// ガチャ演出のロードアセット.
		/// </summary>
		private void AddLoadResourceGacha()
		{
			// The prefab bundle shared by the gacha, room and story flows.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_anc_cardintroduce_00.unity3d");

			// For example, partsId 12 gives "announce_announce_bg_0012.unity3d". These bundles
			// back the GACHA_BG, TEXT and LOGO paths.
			string textureBgName = string.Format("announce_announce_bg_{0:D4}.unity3d", this._announceData.partsId);
			string textureTextName = string.Format("announce_announce_text_{0:D4}.unity3d", this._announceData.partsId);
			string textureTitleName = string.Format("announce_announce_title_{0:D4}.unity3d", this._announceData.partsId);

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureBgName);
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureTextName);
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureTitleName);

			// Queues per set entry, skipping entries whose card or chara record is missing. SSR
			// and above get the sign and the 03 title, SR gets the 02 title, and lower rarities
			// get neither.
			for (int setIndex = 0; setIndex < this._announceData.setNum; setIndex++)
			{
				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(this._announceData.GetSetId(setIndex));
				if (cardData != null)
				{
					MasterCharaData.CharaData charaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.Get((int)cardData.charaId);
					if (charaData != null)
					{
						string textureBgIdolName = string.Format("card_bg_{0:D6}.unity3d", cardData.id);
						string textureNameIdolName = string.Format("chara_gacha_{0:000}_name.unity3d", charaData.charaId);

						SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureBgIdolName);
						SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureNameIdolName);

						if (cardData.rarity >= CardDefine.RARITY.SSR)
						{
							string textureSignIdolName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardData.id, SIGN_INDEX);
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureSignIdolName);
						}
						if (cardData.rarity >= CardDefine.RARITY.SSR)
						{
							string textureTitleIdolName = string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", cardData.id, NAME_TITLE_INDEX_FOR_SSR);
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureTitleIdolName);
						}
						else if (cardData.rarity >= CardDefine.RARITY.SR)
						{
							string textureTitleIdolName = string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", cardData.id, NAME_TITLE_INDEX_FOR_SR);
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(textureTitleIdolName);
						}
					}
				}

				// This sits inside the loop, so it is queued once per set entry, for example three
				// times when setNum is 3, and not at all when setNum is 0.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(this.LOAD_ACB_NAME_BGM[1]);
			}
		}

		/// <summary>
		/// ガチャ演出の初期化.
		/// </summary>
		private void InitializeGacha()
		{
			// Only the logo and text planes are filled here. Card planes are filled later, when
			// each card_in label starts.
			FlPlane logo = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "PLN_dum_logo_00", true);
			Texture2D logoTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_LOGO_NAME, this._announceData.partsId), true, false);
			logo.SetOuterResizeTexture(logoTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			FlPlane text = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "PLN_dum_tx_00", true);
			Texture2D textTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_TEXT_NAME, this._announceData.partsId), true, false);
			text.SetOuterResizeTexture(textTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			
			SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(this.PLAY_ACB_NAME_BGM[1], false);

			this.StartAnim(eAnimState.GachaSceneIn);
		}

		/// <summary>
		/// ガチャのカード設定して.
		/// </summary>
		/// <returns>成否</returns>
		/// <param name="index">設定データの配置番号</param>
		private bool SetGachaCardData(int index)
		{
			// Fills the shared card planes for set entry index and returns false if the card or
			// chara record is missing. For rarities below SR, the sign and title planes keep what
			// they held before.
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(this._announceData.GetSetId(index));
			if (cardData != null)
			{
				MasterCharaData.CharaData charaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.Get((int)cardData.charaId);
				if (charaData != null)
				{
					FlPlane bg = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "PLN_dum_chara_00", true);
					FlPlane sign = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "PLN_dum_sign_00", true);
					FlPlane name = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "OBJ_name/MOT_mc_name_plate_00/PLN_dam_name_00", true);
					FlPlane title = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "OBJ_name/MOT_mc_name_plate_00/PLN_dam_katagaki_00", true);

					Texture2D bgTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_IDOL_BG_NAME, cardData.id), true, false);
					Texture2D nameTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_IDOL_NAME_NAME, charaData.charaId), true, false);

					bg.SetOuterResizeTexture(bgTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
					name.SetOuterResizeTexture(nameTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);

					if (cardData.rarity >= CardDefine.RARITY.SSR)
					{
						Texture2D signTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_IDOL_SIGN_NAME, cardData.id, 3), true, false);
						sign.SetOuterResizeTexture(signTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
					}

					if(cardData.rarity >= CardDefine.RARITY.SSR)
					{
						Texture2D createTitle = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_IDOL_TITLE_NAME, cardData.id, 3), true, false);
						title.SetOuterResizeTexture(createTitle, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
					}
					else if(cardData.rarity >= CardDefine.RARITY.SR)
					{
						Texture2D createTitle = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_IDOL_TITLE_NAME, cardData.id, 2), true, false);
						title.SetOuterResizeTexture(createTitle, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
					}
					
					// Resets the name plate once with ResetAll so it replays from the start for
					// this card, then switches back to None.
					FlMotion plate = FlUtility.FindUI<FlMotion>(this._anim.root, this._animObj, "OBJ_object1/offset/MOT_all/OBJ_name/MOT_mc_name_plate_00", false);
					plate.SetResetModeType(FlMotion.ResetModeTypes.ResetAll);
					plate.SetMotionReset();
					plate.SetResetModeType(FlMotion.ResetModeTypes.None);

					// The card attribute picks the plate variant. Any other attribute plays
					// nothing.
					FlMotion motion = FlUtility.FindUI<FlMotion>(this._anim.root, this._animObj, "OBJ_object1/offset/MOT_all/OBJ_name/MOT_mc_name_plate_00/OBJ_plate/MOT_name_plate_00", false);
					if ((int)cardData.attribute == (int)CardDefine.ATTRIBUTE.CUTE)
					{
						motion.SetMotionPlay("plate_03_cu");
					}
					else if ((int)cardData.attribute == (int)CardDefine.ATTRIBUTE.COOL)
					{
						motion.SetMotionPlay("plate_03_co");
					}
					else if ((int)cardData.attribute == (int)CardDefine.ATTRIBUTE.PASSION)
					{
						motion.SetMotionPlay("plate_03_pa");
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ガチャの終了フレーム設定して.
		/// </summary>
		private void SetGachaFinishData()
		{
			// Reuses the card picture plane to show the announcement background for partsId.
			FlPlane bg = FlUtility.FindUI<FlPlane>(this.motionAll.Root, this.motionAll.GameObject, "PLN_dum_chara_00", true);
			Texture2D bgTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(GACHA_BG_NAME, this._announceData.partsId), true, false);
			bg.SetOuterResizeTexture(bgTexture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
		}

		/// <summary>
		/// ガチャのアニメーションの次の実行
		/// </summary>
		/// <param name="current">現在の状態</param>
		/// <param name="isSkip">スキップによる遷移かどうか</param>
		private void NextAnimGacha(eAnimState current, bool isSkip = false)
		{
			// Called with isSkip false from label ends and true from taps. Without a tap, with
			// setNum 2: scene_in, then card_in_01; the end of card_end_01 starts card_out_01, then
			// card_in_02; the end of card_end_02 starts finish_in_01. The ends of card_in labels
			// do nothing without a tap.
			switch (current)
			{
				case eAnimState.GachaSceneIn:
					this.StartAnim(eAnimState.GachaCardIn01);
					break;
				// A tap here skips the first card: with setNum 1 it goes to finish_in_01,
				// otherwise to the second card.
				case eAnimState.GachaCardIn01:
					if (isSkip == true)
					{
						if (this._announceData.setNum > 1)
						{
							this.StartAnim(eAnimState.GachaCardIn02);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn01);
						}
					}
					break;
				// With setNum 1, both a tap and a natural end go to finish_in_02 rather than
				// finish_in_01.
				case eAnimState.GachaCardEnd01:
					if (isSkip == true)
					{
						if (this._announceData.setNum > 1)
						{
							this.StartAnim(eAnimState.GachaCardIn02);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn02);
						}
					}
					else
					{
						if (this._announceData.setNum > 1)
						{
							this.StartAnim(eAnimState.GachaCardOut01);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn02);
						}
					}
					break;
				case eAnimState.GachaCardOut01:
					this.StartAnim(eAnimState.GachaCardIn02);
					break;
				case eAnimState.GachaCardIn02:
					if (isSkip == true)
					{
						if (this._announceData.setNum > 2)
						{
							this.StartAnim(eAnimState.GachaCardIn03);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn01);
						}
					}
					break;
				case eAnimState.GachaCardEnd02:
					if (isSkip == true)
					{
						if (this._announceData.setNum > 2)
						{
							this.StartAnim(eAnimState.GachaCardIn03);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn01);
						}
					}
					else
					{
						if (this._announceData.setNum > 2)
						{
							this.StartAnim(eAnimState.GachaCardOut02);
						}
						else
						{
							this.StartAnim(eAnimState.GachaFinishIn01);
						}
					}
					break;
				case eAnimState.GachaCardOut02:
					this.StartAnim(eAnimState.GachaCardIn03);
					break;
				// The finish background is set before card_in_finish plays, so the plane already
				// shows it.
				case eAnimState.GachaCardIn03:
					if(isSkip == true)
					{
						this.SetGachaFinishData();
						this.StartAnim(eAnimState.GachaCardInFinish);
					}
					break;
				case eAnimState.GachaCardEnd03:
					if(isSkip == true)
					{
						this.SetGachaFinishData();
						this.StartAnim(eAnimState.GachaCardInFinish);
					}
					else
					{
						this.StartAnim(eAnimState.GachaFinishIn01);
					}
					break;
				// The finish background is set whether or not a tap caused this; only a tap moves
				// on to finish_end_00.
				case eAnimState.GachaFinishIn01:
					this.SetGachaFinishData();
					if (isSkip == true)
					{
						this.StartAnim(eAnimState.GachaFinishEnd);
					}
					break;
				case eAnimState.GachaCardInFinish:
					if(isSkip == true)
					{
						this.StartAnim(eAnimState.GachaFinishEnd);
					}
					break;
				case eAnimState.GachaFinishIn02:
					if (isSkip == true)
					{
						this.StartAnim(eAnimState.GachaFinishEnd);
					}
					break;
				// This state never advances on its own. A tap, the skip button or the back key
				// leaves the screen.
				case eAnimState.GachaFinishEnd:
					if(isSkip == true)
					{
						this.NextView();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// ガチャのUIタッチした時.
		/// </summary>
		public void OnClickButtonGacha()
		{
			// Steps from the current state as a skip, then stops any voice that is playing.
			this.NextAnimGacha(this._state, true);

			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		}

		/// <summary>
		/// ガチャのアニメーションタイミング開始.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimStartGacha(string key)
		{
			// The bound stops before GachaFinishEnd, and the first match wins, so "scene_in"
			// resolves to index 0. Card textures are filled as each card_in label starts.
			for (int i = 0; i < (int)eAnimState.GachaFinishEnd; i++)
			{
				if (key == this.ANIM_KEY_NAME[i])
				{
					if(i == (int)eAnimState.GachaCardIn01)
					{
						this.SetGachaCardData(0);
					}
					else if(i == (int)eAnimState.GachaCardIn02)
					{
						this.SetGachaCardData(1);
					}
					else if(i == (int)eAnimState.GachaCardIn03)
					{
						this.SetGachaCardData(2);
					}
					else if(i == (int)eAnimState.GachaCardInFinish)
					{
						this.SetGachaFinishData();
					}
					break;
				}
			}
		}

		/// <summary>
		/// ガチャのアニメーションタイミング終了.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimEndGacha(string key)
		{
			// Since GachaFinishEnd is outside the loop, the end of finish_end_00 triggers nothing
			// here.
			for (int i = 0; i < (int)eAnimState.GachaFinishEnd; i++)
			{
				if (key == this.ANIM_KEY_NAME[i])
				{
					this.NextAnimGacha((eAnimState)i, false);
					break;
				}
			}
		}

		/// <summary>
		/// ルーム演出のロードアセット.
		/// </summary>
		private void AddLoadResourceRoom()
		{
			// Room runs the gacha path unchanged. Each Room handler below forwards to its gacha
			// counterpart.
			this.AddLoadResourceGacha();
		}

		/// <summary>
		/// ルーム演出の初期化.
		/// </summary>
		private void InitializeRoom()
		{
			this.InitializeGacha();
		}
		
		/// <summary>
		/// ルームのUIタッチした時.
		/// </summary>
		public void OnClickButtonRoom()
		{
			this.OnClickButtonGacha();
		}
		
		/// <summary>
		/// ルームのアニメーションタイミング開始.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimStartRoom(string key)
		{
			this.OnAnimStartGacha(key);
		}
		
		/// <summary>
		/// ルームのアニメーションタイミング終了.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimEndRoom(string key)
		{
			this.OnAnimEndGacha(key);
		}

		/// <summary>
		/// ストーリー演出のロードアセット.
		/// </summary>
		private void AddLoadResourceStory()
		{
			// Story likewise forwards every step to the gacha handlers.
			this.AddLoadResourceGacha();
		}

		/// <summary>
		/// ストーリー演出の初期化.
		/// </summary>
		private void InitializeStory()
		{
			this.InitializeGacha();
		}
		
		/// <summary>
		/// ストーリーのUIタッチした時.
		/// </summary>
		public void OnClickButtonStory()
		{
			this.OnClickButtonGacha();
		}
		
		/// <summary>
		/// ストーリーのアニメーションタイミング開始.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimStartStory(string key)
		{
			this.OnAnimStartGacha(key);
		}
		
		/// <summary>
		/// ストーリーのアニメーションタイミング終了.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimEndStory(string key)
		{
			this.OnAnimEndGacha(key);
		}

		/// <summary>
		///汎用演出のロードアセット.
		/// </summary>
		private void AddLoadResourceExtra()
		{
			// Detail rows for partsId are keyed by keyName, which must be unique because
			// Dictionary.Add throws on duplicates. _tblKeyState maps each key to its state by
			// searching only 13 to 54.
			List<MasterAnnounceAnimDetailData.AnnounceAnimDetailData> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterAnnounceAnimDetailData.GetListWithId((int)this._announceData.partsId);
			this._dictionaryAnim = new Dictionary<string, MasterAnnounceAnimDetailData.AnnounceAnimDetailData>();
			this._tblKeyState = new Dictionary<string, eAnimState>();
			for (int j = 0; j < list.Count; j++)
			{
				this._dictionaryAnim.Add(list[j].keyName, list[j]);
				for (int i = (int)eAnimState.ExtraSceneIn; i <= (int)eAnimState.ExtraSceneOut; i++)
				{
					if (list[j].keyName == this.ANIM_KEY_NAME[i])
					{
						this._tblKeyState.Add(list[j].keyName, (eAnimState)i);
						break;
					}
				}
			}
			// Index Max - 1 (54) is "scene_end", mapped to ExtraSceneOut. A skipKeyName of
			// scene_end therefore resolves even without a row. A row already named scene_end would
			// be added twice.
			this._tblKeyState.Add(this.ANIM_KEY_NAME[(int)eAnimState.Max - 1], eAnimState.ExtraSceneOut);

			// Requires a non-null anim record. For example, bgmName "x" queues "b/x.acb". The
			// Extra prefab comes from the record's prefabName, since ANIM_FILE_NAME holds an empty
			// path for Extra.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(this._animData.assetName + ".unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("b/" + this._animData.bgmName + ".acb");
		}

		/// <summary>
		/// 汎用演出の初期化.
		/// </summary>
		private void InitializeExtra()
		{
			// resetNodeList is a comma-separated list of motion paths under the main player; each
			// part is used as is, and each node gets reset mode None. An empty list skips this
			// step.
			SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(this._animData.bgmName, false);
			if (this._animData.resetNodeList != string.Empty)
			{
				string node = this._animData.resetNodeList;
				string[] source = node.Split(new char[]
				{
					','
				});
				for (int i = 0; i < source.Length; i++)
				{
					FlUtility.FindUI<FlMotion>(this._anim.root, this._animObj, source[i], false).SetResetModeType(FlMotion.ResetModeTypes.None);
				}
			}

			// アニメスタート.
			this.StartAnim(eAnimState.ExtraSceneIn);
		}

		/// <summary>
		/// 汎用演出のアニメーションの次の実行
		/// </summary>
		/// <param name="current">現在の状態</param>
		/// <param name="isSkip">スキップによる遷移かどうか</param>
		private void NextAnimExtra(eAnimState current, bool isSkip = false)
		{
			// Called only from taps. At ExtraSceneOut it leaves, then still checks the row. For
			// example, a main_02_in row with isSkip 1 and skipKeyName "main_02_end" starts
			// ExtraMain02End (21). A row whose skip target is scene_end leaves even without a tap.
			if (current == eAnimState.ExtraSceneOut)
			{
				this.NextView();
			}
			if (this._dictionaryAnim.ContainsKey(this.ANIM_KEY_NAME[(int)current]) == true)
			{
				MasterAnnounceAnimDetailData.AnnounceAnimDetailData animData = this._dictionaryAnim[this.ANIM_KEY_NAME[(int)current]];
				if (animData.skipKeyName == this.ANIM_KEY_NAME[(int)eAnimState.Max - 1])
				{
					this.NextView();
				}
				else if (isSkip == true && (int)animData.isSkip == 1 && this._tblKeyState.ContainsKey(animData.skipKeyName) == true)
				{
					this.StartAnim(this._tblKeyState[animData.skipKeyName]);
				}
			}
		}

		/// <summary>
		/// 汎用のUIタッチした時.
		/// </summary>
		public void OnClickButtonExtra()
		{
			// Steps from the current state as a skip, then stops any voice, as the gacha handler
			// does.
			this.NextAnimExtra(this._state, true);

			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		}

		/// <summary>
		/// 汎用のアニメーションタイミング開始.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimStartExtra(string key)
		{
		}

		/// <summary>
		/// 汎用のアニメーションタイミング終了.
		/// </summary>
		/// <param name="key">キー</param>
		private void OnAnimEndExtra(string key)
		{
		}
	}
}
