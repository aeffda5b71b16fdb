/*
 * Drives the gacha reveal screen. Start queues asset bundles, sounds and per-card resources
 * according to gachaTemp (platinum or local gacha, rarities drawn, tutorial) and then starts
 * loading. FinishLoad runs Init, which builds one flash operator per prefab keyed by eFlashType,
 * links them into the main flash together with the character resources, and sets up sort offsets,
 * SE, voices and the all-skip button. PlayFirst then sets up each sheet for its card's rarity and
 * starts the root flash. CallbackMainRootFlashIn moves forward one sheet at a time and hides
 * earlier sheets through SetSheetOff. Once it passes the card count, PlayResultChangeEffectIn
 * plays the result effect once and changes view. GachaAnimeData is the shared state (skip state,
 * current sheet index, SSR positions, buttons, sheet-off callback) given to every operator, so
 * Init must finish before PlayFirst or any callback runs.
 */
namespace Stage
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using MELVEFEN.Main;
	using MELVEFEN.Main.Utility;
	using Object = UnityEngine.Object;
	using UnityEngine;

	/// <summary>
	/// ガチャ演出画面のクラスです。
	/// <para>設定されたガチャ演出により、FLASHと表示対象のキャラクターの各リソースを探索し、画面更新を行います。</para>
	/// <para>FLASH側の設定に依存して関数名が決められているため、修正等を行う際は、暗黙の了解として捉えてください。</para>
	/// </summary>
	public class GachaAnime : ViewBase
	{
		private const string _labelBaseSheetSetOutEnd = "out_end";
		private const string _labelBaseSheetSetBackMove = "back_move_";
		private const string _labelBaseSheetSetBackStartNext = "start_";

		/// <summary>
		/// Second numeric field of the tutorial bundle name built in Start, formatted to two
		/// digits.
		/// </summary>
		private const int TEXT_TUTORIAL_TEX_NUM = 99;

		#region Serialize変数

		/// <summary>
		/// Skipボタンが管理するStage上に設置しているスクリプト管理用クラスです。
		/// </summary>
		[SerializeField]
		private GachaAnimeSkipButton _skipButton;

		/// <summary>
		/// FLASHを管理するStage上に設置しているスクリプト管理用クラスです。
		/// </summary>
		[SerializeField]
		private FlashOperateStageManager _flashManger;

		/// <summary>
		/// チュートリアル告知テクスチャの読み込み前にインスタンスされるプレハブです。
		/// </summary>
		[SerializeField]
		private GameObject _prefabTutorialTextBox;

		#endregion

		#region  メンバ変数

		/// <summary>
		/// メインFLASHの情報クラスです。
		/// </summary>
		private GachaAnimeFlashMain _mainFlash;

		/// <summary>
		/// FLASHごとのルートとするクラスを管理するリストです。
		/// </summary>
		private Dictionary<GachaAnimeFlashOperateBase.eFlashType, GachaAnimeFlashOperateBase> _dictionaryFlashOperates;

		/// <summary>
		/// キャラクターの情報を管理するディクショナリです。
		/// </summary>
		private Dictionary<int, GachaAnimeCharaResourceBase> _dictionaryCharaRes;

		/// <summary>
		/// ガチャ演出の共通情報を格納するクラスとして作成している環境固有のクラスです。
		/// </summary>
		private GachaAnime.GachaAnimeData _gachaAnimeData;

		/// <summary>
		/// リザルト演出を起動させたかどうかのフラグです。
		/// </summary>
		private bool _alreadyResultEffect;
		#endregion

		/// <summary>
		/// Casts the Main entry of _dictionaryFlashOperates, so it only works after Init has filled
		/// the dictionary; before that the indexer throws KeyNotFoundException. Init adds Main in
		/// both gacha modes and always constructs it as GachaAnimeFlashOperateMain, which keeps the
		/// cast valid.
		/// </summary>
		private GachaAnimeFlashOperateMain flashOperateMain
		{
			get { return (GachaAnimeFlashOperateMain)_dictionaryFlashOperates[GachaAnimeFlashOperateBase.eFlashType.Main]; }
		}

		/// <summary>
		/// Start関数実行時に必要なデータのセットを行います。
		/// <para>また、ガチャ演出開始の前準備として必要とするアセットのダウンロードを開始をします。</para>
		/// </summary>
		private void Start()
		{
			// ガチャ演出開始の前準備となる組み込み必要アセットの登録を行います
			if(gachaTemp.platinumRun)
			{
				// プラチナガチャの場合
				// リザルト演出
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_gacharesulteffect_00.unity3d");

				// プラチナガチャの演出Flash
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachamain_00.unity3d");

				// レアごとのFlash
				bool[] isAlready = new bool[7];
				// isAlready is indexed by the rarity's integer value and marks rarities already
				// handled, so each rarity's bundle is queued at most once however many cards share
				// it.
				for(int idx = 0; idx < 7; idx++)
				{
					isAlready[idx] = false;
				}
				// Example: cards drawn as R, R, SR queue the R bundle on the first card, skip the
				// second, then queue the SR bundle.
				for(int idx = 0; idx < gachaTemp.gachaGetDataCardList.Count; idx++)
				{
					GachaGetCardData gachaData = gachaTemp.gachaGetDataCardList[idx];

					if(!isAlready[(int)gachaData.rareType])
					{
						isAlready[(int)gachaData.rareType] = true;

						// N is marked as seen but gets no bundle in platinum mode; Init skips N
						// the same way, so no N flash exists in platinum mode.
						if(gachaData.rareType == GachaSelectDefine.eGachaRareType.N)
						{
							continue;
						}

						if (gachaData.rareType == GachaSelectDefine.eGachaRareType.R)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachar_00.unity3d");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SR)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachasr_00.unity3d");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachassr_00.unity3d");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR2)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachassr_01.unity3d");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR3)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachassr_02.unity3d");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR4)
						{
							SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachassr_03.unity3d");
						}
					}
				}
			}
			else
			{
				// リザルト演出
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_gacharesulteffect_00.unity3d");

				// ローカルガチャの演出Flash
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_localgachamain_00.unity3d");

				// プラチナガチャの演出Flash
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachasr_00.unity3d");
				// The local branch queues a fixed set (main, SR, R and local N) whatever cards
				// were drawn, matching the fixed effect paths Init registers for local gacha.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_platinumgachar_00.unity3d");
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_gch_localgachan_00.unity3d");
			}

			// 光(レア度ごと)
			if (SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.isUseScT)
			{
				// The light bundle name comes from the highest rarity's integer value padded to
				// two digits, e.g. a value of 3 gives "anime_gacha_futou_03.unity3d". When
				// isUseScT is set, gachaType is also forced to 3; otherwise GetHighestRareRandom
				// picks the value.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("anime_gacha_futou_{0:00}.unity3d", (int)gachaTemp.GetHighestRare()));
				SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.gachaType = 3;
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("anime_gacha_futou_{0:00}.unity3d", (int)gachaTemp.GetHighestRareRandom()));
			}

			// 図鑑ボイスコメントマスター
			MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;
			// checkCard removes duplicate card numbers, so a card drawn twice gets one resource
			// object and one voice load. It also keeps the Add into _dictionaryCharaRes, which is
			// keyed by cardNo, from throwing on a repeated key.
			Dictionary<int, bool> checkCard = new Dictionary<int, bool>();
			_dictionaryCharaRes = new Dictionary<int, GachaAnimeCharaResourceBase>();

			for(int idx = 0; idx < gachaTemp.gachaGetDataCardList.Count; idx++)
			{
				GachaGetCardData gachaData = gachaTemp.gachaGetDataCardList[idx];

				int cardNo = gachaData.cardNo;
				if(checkCard.ContainsKey(cardNo))
				{
					continue;
				}
				checkCard.Add(cardNo, true);

				// キャラクターのボイスデータをロードをかける
				// 新規の場合のみ取得する
				if (gachaData.isNew && masterCardComments.IsVoice(cardNo))
				{
					// Voice files are named by card number padded to six digits, e.g. card 1234
					// loads "v/card_001234.acb". Init loads the same voice again under the same
					// new-and-has-voice condition.
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(string.Format("v/card_{0:D6}.acb", cardNo));
				}

				GachaAnimeCharaResourceBase charaResRare = null;
				// The rarity used here comes from the card ID through GachaAnimeUtil, not from
				// gachaData.rareType; only N, R, SR and SSR have a resource class.
				switch (GachaAnimeUtil.CardIdToGachaRareType(cardNo))
				{
					case GachaSelectDefine.eGachaRareType.N:
						charaResRare = new GachaAnimeCharaResourceRareN(gachaData);
						break;
					case GachaSelectDefine.eGachaRareType.R:
						charaResRare = new GachaAnimeCharaResourceRareR(gachaData);
						break;
					case GachaSelectDefine.eGachaRareType.SR:
						charaResRare = new GachaAnimeCharaResourceRareSR(gachaData);
						break;
					case GachaSelectDefine.eGachaRareType.SSR:
						charaResRare = new GachaAnimeCharaResourceRareSSR(gachaData);
						break;
					default:
						break;
				}
				// DownLoad runs before StartLoad so the card's assets are part of the same load
				// pass; Init later calls Load on each entry once loading has finished.
				charaResRare.DownLoad();
				_dictionaryCharaRes.Add(cardNo, charaResRare);
			}

			// SEデータをロードをかける
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_gacha.acb");

			if (GachaAnimeUtil.IsTutorialRun())
			{
				// With the constants this builds "tutorial_individual_tutorial_10001_99.unity3d".
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("tutorial_individual_tutorial_{0:00000}_{1:00}.unity3d", 10001, TEXT_TUTORIAL_TEX_NUM));
			}

			// Starts every load queued above; FinishLoad is the override that runs once they
			// complete, so nothing here may touch the loaded assets yet.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}


		/// <summary>
		/// ガチャ演出開始に必要とするアセットのダウンロードが終了したタイミングで実行されます。
		/// <para>各クラスの初期化及び、演出開始をします。</para>
		/// </summary>
		public override void FinishLoad()
		{
			// Init must run before PlayFirst, because PlayFirst reads _mainFlash, _gachaAnimeData
			// and the operator dictionary that Init creates.
			Init();

			PlayFirst();

			// The loading fade-out starts only after the first sheet is set up, so the screen is
			// ready when it becomes visible.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/// <summary>
		/// 後処理は必要がないため、実装を割愛しています。
		/// </summary>
		public override void StartViewProcess()
		{
		}

		/// <summary>
		/// 画面遷移時に実行される関数です。
		/// </summary>
		protected override void EndView()
		{
			// Releases the gacha SE cue sheet that Init registered with AddSeGachaCueSheet, before
			// the base class finishes the view change.
			SingletonMonoBehaviour<AudioManager>.instance.RemoveSeGachaCueSheet();
			base.EndView();
		}

		#region ガチャ演出前準備用関数

		/// <summary>
		/// <para>ガチャ演出開始に必要とするクラスの連携や初期化を行う関数です。</para>
		/// </summary>
		private void Init()
		{
			// Built first because every flash operator below receives it. SetSheetOff is passed in
			// so operators can hide finished sheets, and the constructor reads the SSR positions
			// from gachaTemp at this point.
			_gachaAnimeData = new GachaAnimeData(_skipButton, SetSheetOff);
			
			// Capacity 9 is only an initial size: platinum mode adds at most eight entries (main,
			// up to six rarity effects from R to SSR4, result) and local mode exactly five.
			Dictionary<GachaAnimeFlashOperateBase.eFlashType, string> dictionaryFlPath = new Dictionary<GachaAnimeFlashOperateBase.eFlashType, string>(9);
			
			// FLASHのパスディクショナリの追加
			if(gachaTemp.platinumRun)
			{
				// プラチナガチャの場合

				// FlashMainRootの追加
				dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.Main, "Anime/Gacha/pf_fl_gch_platinumgachaMain_00");

				// 表示フラッシュの作成
				// レアごとのFlash
				bool[] isAlready = new bool[7];
				// Same once-per-rarity filtering as Start, so each prefab path matches a bundle
				// queued there; the guard also keeps Dictionary.Add from throwing on a repeated
				// eFlashType.
				for(int idx = 0; idx < 7; idx++)
				{
					isAlready[idx] = false;
				}
				for(int idx = 0; idx < gachaTemp.gachaGetDataCardList.Count; idx++)
				{
					GachaGetCardData gachaData = gachaTemp.gachaGetDataCardList[idx];

					if(!isAlready[(int)gachaData.rareType])
					{
						isAlready[(int)gachaData.rareType] = true;

						if(gachaData.rareType == GachaSelectDefine.eGachaRareType.N)
						{
							continue;
						}

						if (gachaData.rareType == GachaSelectDefine.eGachaRareType.R)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectR, "Anime/Gacha/pf_fl_gch_platinumgachaR_00");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SR)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSR, "Anime/Gacha/pf_fl_gch_platinumgachaSR_00");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSSR, "Anime/Gacha/pf_fl_gch_platinumgachaSSR_00");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR2)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSSR2, "Anime/Gacha/pf_fl_gch_platinumgachaSSR_01");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR3)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSSR3, "Anime/Gacha/pf_fl_gch_platinumgachaSSR_02");
						}
						else if (gachaData.rareType == GachaSelectDefine.eGachaRareType.SSR4)
						{
							dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSSR4, "Anime/Gacha/pf_fl_gch_platinumgachaSSR_03");
						}
					}
				}
			}
			else
			{
				// ローカルガチャの場合

				dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.Main, "Anime/Gacha/pf_fl_gch_localgachaMain_00");
				// Local mode always registers the normal, R and SR effects, two of which reuse the
				// platinum prefabs.
				dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectNormal, "Anime/Gacha/pf_fl_gch_localgachaN_00");
				dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectR, "Anime/Gacha/pf_fl_gch_platinumgachaR_00");
				dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.EffectSR, "Anime/Gacha/pf_fl_gch_platinumgachaSR_00");
			}

			// リザルト表示
			dictionaryFlPath.Add(GachaAnimeFlashOperateBase.eFlashType.ResultEffect, "Anime/Gacha/pf_fl_gch_gachaResultEffect_00");
			
			
			_dictionaryFlashOperates = new Dictionary<GachaAnimeFlashOperateBase.eFlashType, GachaAnimeFlashOperateBase>();

			// ルート登録用(キー名を配列化しているのはEnumをforで沿わせるため)
			GachaAnimeFlashOperateBase.eFlashType[] dictionaryKeyName = new GachaAnimeFlashOperateBase.eFlashType[dictionaryFlPath.Count];
			// The keys are copied into an array so each flash gets a positional index;
			// _flashManger.Init receives the count, and each index is the slot passed to
			// LoadPrefab.
			dictionaryFlPath.Keys.CopyTo(dictionaryKeyName, 0);

			// create
			_flashManger.Init(dictionaryKeyName.Length);

			// Created empty before the loop because the rarity operators take it in their
			// constructors; it is filled by Create only after every operator exists.
			_mainFlash = new GachaAnimeFlashMain();
			
			// FLASHデータ
			for(int idx = 0; idx < dictionaryKeyName.Length ; idx++)
			{
				GachaAnimeFlashOperateBase.eFlashType at = dictionaryKeyName[idx];

				GachaAnimeFlashOperateBase charaResRare = null;

				// Only the result effect clears this flag when its prefab is loaded; every other
				// flash keeps it set.
				bool visibleFlashPlayActionSet = true;

				switch(at)
				{
					case GachaAnimeFlashOperateBase.eFlashType.Main:
						charaResRare = new GachaAnimeFlashOperateMain(dictionaryFlPath[at], _gachaAnimeData);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectNormal:
						// Rarity operators receive CallbackMainRootFlashIn and _mainFlash, the
						// same callback PlayFirst hands to the root flash, so sheet advancement
						// can also be driven from their side.
						charaResRare = new GachaAnimeFlashOperateRareN(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectR:
						charaResRare = new GachaAnimeFlashOperateRareR(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectSR:
						charaResRare = new GachaAnimeFlashOperateRareSR(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR:
						charaResRare = new GachaAnimeFlashOperateRareSSR(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR2:
						charaResRare = new GachaAnimeFlashOperateRareSSR2(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR3:
						charaResRare = new GachaAnimeFlashOperateRareSSR3(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR4:
						charaResRare = new GachaAnimeFlashOperateRareSSR4(dictionaryFlPath[at], _gachaAnimeData, CallbackMainRootFlashIn, _mainFlash);
						break;

					case GachaAnimeFlashOperateBase.eFlashType.ResultEffect:
						visibleFlashPlayActionSet = false;
						charaResRare = new GachaAnimeFlashOperateResult(dictionaryFlPath[at], _gachaAnimeData);
						break;
					default:
						break;
				}

				// A type not covered by the switch leaves null and is neither loaded nor
				// registered.
				if(charaResRare != null)
				{
					charaResRare.LoadPrefab(idx, _flashManger, visibleFlashPlayActionSet);
					_dictionaryFlashOperates.Add(at, charaResRare);
				}

			}

			// Needs the main operator's stage object and the fully populated character and
			// operator dictionaries, so it must follow the loop above.
			_mainFlash.Create(flashOperateMain.GetOperate(), gachaTemp, _dictionaryCharaRes, _dictionaryFlashOperates);

			// FLASH用GameObjectControlのFLASHごとの初期化
			for(int idx = 0; idx < dictionaryKeyName.Length; idx++)
			{
				GachaAnimeFlashOperateBase.eFlashType at = dictionaryKeyName[idx];

				GachaAnimeFlashOperateBase chara = _dictionaryFlashOperates[at];

				// 組み込んだFLASHのDepth初期化
				if(at == GachaAnimeFlashOperateBase.eFlashType.Main)
				{
					// メインのFlashはDepthの底上げを行わない
				}
				else if(at == GachaAnimeFlashOperateBase.eFlashType.ResultEffect)
				{
					// The result effect gets an offset of 22000, higher than the 20000 given to
					// rarity effects, while the main flash keeps its own depth.
					chara.AddSortOffset(22000);
				}
				else
				{
					chara.AddSortOffset(20000);
				}
				
				// FlashにSE設定
				GachaAnimeUtil.SetSe(chara.GetRootMotion(), "se_");

				// 全てのFLASHボディは非表示にすることとします
				chara.SetGameObjectEnable(false);
			}

			// SRの時のみ流れるMotionのSEセット
			FlMotion srMotion = _mainFlash.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
			// The SR exception motion belongs to the main flash rather than to an entry in the
			// operator dictionary, so it needs its own SE setup.
			GachaAnimeUtil.SetSe(srMotion, "se_");

			// ガチャ専用のSEキューシートの登録
			if (SingletonMonoBehaviour<AudioManager>.instance != null)
			{
				// The cue sheet added here is the one EndView removes when the screen is left.
				SingletonMonoBehaviour<AudioManager>.instance.AddSeGachaCueSheet();
			}

			// 図鑑ボイスコメントマスター
			MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			// キャラデータの状態を更新
			Dictionary<int, GachaAnimeCharaResourceBase>.KeyCollection newKeys = _dictionaryCharaRes.Keys;
			// Voices are loaded only for new cards that have voice data, the same condition under
			// which Start queued the voice file; every character then gets Load.
			foreach (int key in newKeys)
			{
				GachaAnimeCharaResourceBase chara = _dictionaryCharaRes[key];

				// キャラクターのボイスデータをロードをかける
				// 新規の場合のみ取得する
				if (chara.getCardData.isNew && masterCardComments.IsVoice(key))
				{
					SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice(key);
				}

				chara.Load();
			}

			// Skipボタン
			_gachaAnimeData.SetAllSkipButton(CreateAllSkipButton());

			if(GachaAnimeUtil.IsTutorialRun())
			{
				// チュートリアルテクスチャチェック
				_gachaAnimeData.SetTutorialTexture(NGUITools.AddChild(gameObject, _prefabTutorialTextBox).GetComponent<GashaTutorialTextBox>());
				_gachaAnimeData.tutorialTextBox.Init();
			}
		}

		/// <summary>
		/// Skipボタンの作成を行います
		/// </summary>
		private FlButton CreateAllSkipButton()
		{
			FlButton allSkipButton = null;
			// The button lives on the main flash root and uses the scene's main camera, with
			// motion and hit-area paths inside that flash.
			allSkipButton = new FlButton(
				flashOperateMain.GetOperate().flRoot,
				flashOperateMain.GetOperate().flRoot.gameObject,
				SingletonMonoBehaviour<SceneManager>.instance.mainCamera,
				"MOT_btn/MOT_btn_toAllskip",
				"MOT_btn/OBJ_hit_area00",
				FlButton.ButtonTypes.OutOn);

			// The button starts hidden and uses offset 15000; CallbackMainRootFlashIn shows it for
			// non-SSR sheets.
			if(allSkipButton != null && allSkipButton.Motion != null)
			{
				allSkipButton.Motion.SetResetModeType(FlMotion.ResetModeTypes.None);
				allSkipButton.Motion.GameObject.SetActive(false);
				allSkipButton.Motion.SetSortOffset(15000);

				// The handler stops any voice, then ignores the press unless skipState is None, so
				// only the first all-skip takes effect and nothing happens while another skip or
				// the result is running.
				allSkipButton.ActionDownInEnd = () =>
					{
						// ボイスストップ
						SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

						if (_gachaAnimeData.skipState != SkipState.None)
						{
							// ガチャ結果開示演出や、AllSkip中や、演出終了を行なっている最中は動作をしない
							return;
						}

						allSkipButton.Motion.GameObject.SetActive(false);
						_gachaAnimeData.skipState = SkipState.AllSkip;

						// With no SSR drawn it goes straight to the result. Otherwise it jumps to
						// the next SSR after nowRunIdx. Example: SSR list [3, 7] with nowRunIdx 4
						// gives 7, so SetSheetOff(7) hides sheets 0–6 and
						// CallbackMainRootFlashIn(8) plays sheet 7.
						if (_gachaAnimeData.listIndexSSR.Count == 0)
						{
							// SSRが出ない時
							PlayResultChangeEffectIn(true);
						}
						else
						{
							// SSRが出る時

							// 次のSSRの位置を取得して、先に出て良いSheetのセットする
							int nextSSRIndex = _gachaAnimeData.SearchNextSSrIndex();
							// -1 means every SSR sheet has already played, so the result is shown
							// instead.
							if(nextSSRIndex == -1)
							{
								PlayResultChangeEffectIn(true);
							}
							else
							{
								SetSheetOff(nextSSRIndex);
								CallbackMainRootFlashIn(nextSSRIndex + 1);
							}
						}
					};
			}
			
			return allSkipButton;
		}


		#endregion

		#region ガチャ演出処理関数

		/// <summary>
		/// ガチャ演出を開始する際に通る最初の関数です。<para>この関数の実行により、ガチャ演出が開始されます。</para>
		/// </summary>
		public void PlayFirst()
		{
			// ガチャRootMotionを表示させながらコールバックの設定を行う
			flashOperateMain.PlayRootFirst(CallbackMainRootFlashIn);

			// Skipボタン無効
			_gachaAnimeData.skipButton.SetSkipActionDisable();

			// それぞれのレアに合わせてFlashの制御を行います
			for(int idx = 0; idx < _mainFlash.GetSheetMax(); idx++)
			{
				GachaAnimeFlashMain.Sheet sheetNow = _mainFlash.GetSheet(idx);
				GachaSelectDefine.eGachaRareType rareTypeNowSheet = GachaSelectDefine.eGachaRareType.None;

				// Sheets past the number of cards drawn are deactivated; e.g. with 10 sheets and
				// one card, sheets 1–9 are hidden and skipped.
				if(idx < gachaTemp.gachaGetDataCardList.Count)
				{
					// 該当する箇所に確認データがある時
					rareTypeNowSheet = gachaTemp.gachaGetDataCardList[idx].rareType;

					// SSR以上は同じ
					if((int)rareTypeNowSheet > (int)GachaSelectDefine.eGachaRareType.SSR)
					{
						// Rarities above SSR collapse to SSR, so SSR2–SSR4 cards use the SSR sheet
						// motion. The pause label pads the value to two digits, e.g. a value of 2
						// gives "rarity02".
						rareTypeNowSheet = GachaSelectDefine.eGachaRareType.SSR;
					}

					sheetNow.GetMotionSheet().SetResetModeType(FlMotion.ResetModeTypes.None);
					sheetNow.GetMotionSheet().SetMotionPause("rarity" + ((int)rareTypeNowSheet).ToString().PadLeft(2, '0'));
				}
				else
				{
					// 該当する箇所に確認データがない時

					// GameObjectを消して終了
					sheetNow.GetMotionSheet().GameObject.SetActive(false);
					continue;
				}

				int nowcardBaseno = gachaTemp.gachaGetDataCardList[idx].cardNo;
				// The card number is assigned to the rare data of the collapsed rarity, the same
				// one the texture loop below fills.
				sheetNow.GettMotionRareData(rareTypeNowSheet).SetCardData(nowcardBaseno);

				// All seven rarity values are walked, and values above SSR map back to SSR, so the
				// SSR entry is visited again for those values.
				for(int jdx = 0; jdx < 7; jdx++)
				{
					GachaSelectDefine.eGachaRareType rareIndex = (GachaSelectDefine.eGachaRareType)jdx;

					if(rareIndex > GachaSelectDefine.eGachaRareType.SSR)
					{
						// SSR以上は共通
						rareIndex = GachaSelectDefine.eGachaRareType.SSR;
					}

					GachaAnimeFlashMain.Rare rare = sheetNow.GetRare(rareIndex);
					if(rare.motion == null)
					{
						continue;
					}

					// Only the rarity matching the sheet gets its SE, a pause at "wait" and the
					// card photo; every other rarity's parent object is hidden, so each sheet
					// shows one rarity's visuals.
					if(rareTypeNowSheet == rareIndex)
					{
						if(rareIndex == GachaSelectDefine.eGachaRareType.N || rareIndex == GachaSelectDefine.eGachaRareType.R)
						{
							GachaAnimeUtil.SetSe(rare.motion, "se_gacha");
							rare.motion.SetMotionPause("wait");

						}
						else if(rareIndex == GachaSelectDefine.eGachaRareType.SR || rareIndex == GachaSelectDefine.eGachaRareType.SSR)
						{
							GachaAnimeUtil.SetSe(rare.motion, "se_gacha");
							rare.motion.SetMotionPause("wait");
						}

						// カード画像の変更
						Texture2D texture = _dictionaryCharaRes[nowcardBaseno].GetResource(GachaAnimeCharaResourceBase.Res.Photo);
						FlPlaneExtensions.SetOuterResizeTexture(rare.photo, texture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
						// The SSR rare only receives the main photo, not photoOut.
						if(rareIndex != GachaSelectDefine.eGachaRareType.SSR)
						{
							FlPlaneExtensions.SetOuterResizeTexture(rare.photoOut, texture, null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
						}
						GachaAnimeUtil.SetSe(rare.motion, "se_gacha");
					}
					else
					{
						rare.motion.GameObject.transform.parent.gameObject.SetActive(false);
					}
				}
			}

			// root操作有効
			flashOperateMain.SetGameObjectEnable(true);
		}

		/// <summary>
		/// メインの表示物のFlashが表示完了したタイミングで実行される関数です。
		/// </summary>
		/// <param name="nowIdx">次のインデックスにあたる値</param>
		private void CallbackMainRootFlashIn(int nowIdx)
		{
			// nowIdx is one-based and names the next sheet, so sheet nowIdx-1 is played and the
			// sheets before it are hidden. Example with five cards: nowIdx 1 plays sheet 0 and
			// SetSheetOff(0) hides only rarity flashes; nowIdx 6 gives 5 ≥ 5 and leads to the
			// result.
			int callbackWorkCount = nowIdx - 1;

			if(callbackWorkCount >= gachaTemp.gachaGetDataCardList.Count)
			{
				// AllSkipボタンを表示しない
				_gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);
				// 表示Sheet数を上回る場合は、次のFLASH再生によるSheetの更新を行わず、リザルトを表示させる～　true引数はスキップによって処理抜けしたことを現すフラグ
				PlayResultChangeEffectIn(true);
				// Returning here keeps the out-of-range sheet from being fetched or played.
				return;
			}


			GachaAnimeFlashMain.Sheet sheetNow = _mainFlash.GetSheet(callbackWorkCount);

			// ひとつ前のSheetの終了
			SetSheetOff(nowIdx - 1);

			// Skipボタン無効
			_gachaAnimeData.skipButton.SetSkipActionDisable();

			// SSR手前まで、allSkipボタンを表示させるのでここで、setActiveをONにする

			if(sheetNow.myRareType != GachaSelectDefine.eGachaRareType.SSR && sheetNow.myRareType != GachaSelectDefine.eGachaRareType.SSR2 && sheetNow.myRareType != GachaSelectDefine.eGachaRareType.SSR3 && sheetNow.myRareType != GachaSelectDefine.eGachaRareType.SSR4)
			{
				// The all-skip button is shown only for sheets below SSR rarity; on SSR sheets it
				// keeps whatever visibility it already had.
				_gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(true);
			}
			// Playback is handed to the rarity operator stored on the sheet, which receives the
			// same one-based index.
			sheetNow.myOperateRare.CallbackMainFlashSheetPlay(nowIdx, sheetNow);

			// Any voice from the previous card is stopped when the next sheet starts.
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		}
		#endregion

		#region ガチャ演出用Flashの制御

		/// <summary>
		/// 引数から取得した数値インデックス値まで、FLASHを非表示にする処理行います。
		/// <para>同時に演出状態を初期化し、次の演出処理への対応を行います。</para>
		/// </summary>
		/// <param name="sheetCount">対象IDまで、FLASHを非表示にします。</param>
		private void SetSheetOff(int sheetCount)
		{
			// レアごとのGameObjectSetを切り替える
			foreach(GachaAnimeFlashOperateBase.eFlashType at in _dictionaryFlashOperates.Keys)
			{
				// Every registered flash is visited by its key, so rarity flashes that were not
				// loaded are never touched.
				switch (at)
				{
					case GachaAnimeFlashOperateBase.eFlashType.EffectNormal:
					case GachaAnimeFlashOperateBase.eFlashType.EffectR:
					case GachaAnimeFlashOperateBase.eFlashType.EffectSR:
					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR:
					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR2:
					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR3:
					case GachaAnimeFlashOperateBase.eFlashType.EffectSSR4:
						if(_dictionaryFlashOperates.ContainsKey(at))
						{
							// Every rarity key is expected to map to a
							// GachaAnimeFlashOperateRareBase, which Init's switch ensures for
							// these types.
							GachaAnimeFlashOperateRareBase studyClass = _dictionaryFlashOperates[at] as GachaAnimeFlashOperateRareBase;
							studyClass.SetActive(false);
						}
						break;
				}
			}

			// ここでやっているのは、Sheetが生きているかどうかの判断
			for(int idx = 0; idx < sheetCount; idx++)
			{
				// Hides sheets with an index below sheetCount; e.g. SetSheetOff(3) hides 0, 1 and
				// 2 and leaves sheet 3, the one about to play, untouched.
				GachaAnimeFlashMain.Sheet sheetNow = _mainFlash.GetSheet(idx);
				sheetNow.GetMotionSheet().GameObject.SetActive(false);
			}

			// まだ出ていないかもしれないので、SR MotionにSetするGameObject用のActionがあるGameObjectは消しておく
			FlMotion srMotion = _mainFlash.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
			// The SR exception motion is hidden on every call, whatever the count.
			srMotion.GameObject.SetActive(false);
		}

		/// <summary>
		/// 演出中にSheet全ての演出の終了が必要な場合、以下を実行させます。<para>最終Sheetのオフを行います</para>
		/// </summary>
		private void AllSheetOff()
		{
			// Passes 10 as the count, so sheets 0 through 9 are hidden together with the rarity
			// flashes and the SR motion.
			SetSheetOff(10); // 10は適当
		}

		/// <summary>
		/// メインのガチャ演出が終了してから実行される処理。<para>結果開示演出を開始させます。</para>
		/// </summary>
		/// <param name="allSheetOff">演出の途中から開始した場合は、現在の実行頁の暗幕を終了します。</param>
		private void PlayResultChangeEffectIn(bool allSheetOff = false)
		{
			// The guard makes the result effect start only once, even if both the all-skip handler
			// and the final sheet callback request it.
			if(_alreadyResultEffect)
			{
				return;
			}

			_alreadyResultEffect = true;
			

			// 結果開示画面演出
			GachaAnimeFlashOperateBase flashResultBorder = _dictionaryFlashOperates[GachaAnimeFlashOperateBase.eFlashType.ResultEffect];
			FlashOperateStage operate = flashResultBorder.GetOperate();

			// 白抜け終了後のコールバック
			operate.SetActionCallBack("white_out", () => { GachaAnimeUtil.ChangeNextView(); }, FlMotionActionTypes.End);

			// AllSkipした場合の、白抜け開始後のFlashの終了処理
			if(allSheetOff)
			{
				// After an all-skip, the remaining sheets are hidden when "white_out" starts, so
				// they disappear under the white-out rather than before it.
				operate.SetActionCallBack("white_out", () => { AllSheetOff(); }, FlMotionActionTypes.Start);
			}

			operate.gameObject.SetActive(true);
			operate.Play("in");
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Gacha_Main_20, false);
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// ガチャの一時データを取得します。
		/// </summary>
		private TempData.GachaTempData gachaTemp
		{
			// Reads the singleton on every access rather than caching it.
			get{ return SingletonMonoBehaviour<TempData>.instance.gachaTemp; }
		}
		#endregion


		/// <summary>
		/// ガチャアニメ用Class群が必要とするデータを保持するクラスです。
		/// </summary>
		public class GachaAnimeData
		{
			/// <summary>
			/// The SSR list is built from gachaTemp at construction, so the drawn card list must be
			/// final before Init creates this object.
			/// </summary>
			public GachaAnimeData(GachaAnimeSkipButton skipButton, Action<int> actionSheetOff)
			{
				_skipButton = skipButton;
				_actionSheetOff = actionSheetOff;
				CreateSSRIndexList();
			}
			
			/// <summary>
			/// 現在実行中のSheetIndex
			/// </summary>
			private int _nowRunIdx = -1;

			/// <summary>
			/// Skipボタンや、スワイプスキップが実施されたときのフラグです。
			/// </summary>
			private SkipState _skipState = SkipState.None;

			/// <summary>
			/// スキップフラグ取得用のプロパティです。
			/// </summary>
			public SkipState skipState
			{
				get{ return _skipState;}
				set{ _skipState = value; }
			}

			/// <summary>
			/// 全体スキップボタン
			/// </summary>
			private FlButton _allSkipButton = null;

			/// <summary>
			/// allスキップのボタン情報取得用のプロパティ
			/// </summary>
			public FlButton allSkipButton
			{
				get{ return _allSkipButton; }
			}

			/// <summary>
			/// nowRunIdx取得用プロパティ
			/// </summary>
			public int nowRunIdx
			{
				// Starts at -1, so a search before any sheet has run can return an SSR at index 0.
				get{ return _nowRunIdx; }
				set{ _nowRunIdx = value; }
			}

			/// <summary>
			/// SSR以上のシートの位置を保持するList
			/// </summary>
			private List<int> _listIndexSSR;

			/// <summary>
			/// _listIndexSSR取得用のプロパティ
			/// </summary>
			public List<int> listIndexSSR
			{
				// The list itself is returned, not a copy; the all-skip handler only checks its
				// Count.
				get{ return _listIndexSSR; }
			}

			/// <summary>
			/// Skipボタン
			/// </summary>
			private GachaAnimeSkipButton _skipButton;

			/// <summary>
			/// _skipButton取得用のプロパティ
			/// </summary>
			public GachaAnimeSkipButton skipButton
			{
				get{ return _skipButton; }
			}

			/// <summary>
			/// 指定位置までのシートを非表示にするための関数を格納します。
			/// </summary>
			private Action<int> _actionSheetOff;

			/// <summary>
			/// _actionSheetOffのプロパティ
			/// </summary>
			public Action<int> actionSheetOff
			{
				get{ return _actionSheetOff; }
			}

			/// <summary>
			/// チュートリアル用のテクスチャ告知Motion
			/// </summary>
			private GashaTutorialTextBox _tutorialTextBox;

			/// <summary>
			/// _tutorialTextBox用のプロパティ
			/// </summary>
			public GashaTutorialTextBox tutorialTextBox
			{
				get{ return _tutorialTextBox; }
			}

			/// <summary>
			/// 全体スキップボタンを保持します。
			/// </summary>
			public void SetAllSkipButton(FlButton button)
			{
				_allSkipButton = button;
			}

			/// <summary>
			/// 告知用テクスチャクラスを保持します。
			/// </summary>
			/// <param name="tutorialTexture"></param>
			public void SetTutorialTexture(GashaTutorialTextBox tutorialTexture)
			{
				_tutorialTextBox = tutorialTexture;
			}


			/// <summary>
			/// SSR以上のリスト作成を行います
			/// </summary>
			private void CreateSSRIndexList()
			{
				_listIndexSSR = new List<int>();
				for(int idx = 0; idx < gachaTemp.gachaGetDataCardList.Count; idx++)
				{
					GachaGetCardData gachaData = gachaTemp.gachaGetDataCardList[idx];
					// Every rarity at or above SSR counts, so SSR2–SSR4 cards are listed too,
					// matching how PlayFirst groups them with SSR.
					if(gachaData.rareType >= GachaSelectDefine.eGachaRareType.SSR)
					{
						_listIndexSSR.Add(idx);
					}
				}
			}

			/// <summary>
			/// 次のSSR位置を取得します。
			/// </summary>
			/// <returns></returns>
			public int SearchNextSSrIndex()
			{
				// The list is ascending because it is built in card order, so the first entry
				// strictly greater than nowRunIdx is the next SSR. Example: [2, 5, 8] with
				// nowRunIdx 5 returns 8; with nowRunIdx 8 it returns -1.
				int searchResult = -1;
				for(int idx = 0; idx < _listIndexSSR.Count; idx++)
				{
					if(_listIndexSSR[idx] > _nowRunIdx)
					{
						searchResult = _listIndexSSR[idx];
						break;
					}
				}

				return searchResult;
			}

			/// <summary>
			/// チュートリアルガチャチェック
			/// </summary>
			public void GashaTutorialTex()
			{
				// _tutorialTextBox is only assigned in tutorial runs, so this check also guards
				// against using it when it was never set.
				if(GachaAnimeUtil.IsTutorialRun())
				{
					_tutorialTextBox.StartFirstState();
				}
			}
			#region 環境固有のクラスのメンバへのアクセス
			/// <summary>
			/// ガチャの一時データを取得します。
			/// </summary>
			private TempData.GachaTempData gachaTemp
			{
				get{ return SingletonMonoBehaviour<TempData>.instance.gachaTemp; }
			}
			#endregion
		}

	    /// <summary>
	    /// Skip処理のフラグ
	    /// </summary>
	    public enum SkipState
	    {
		    /// <summary>
		    /// The all-skip handler only acts while the state is None and then sets AllSkip.
		    /// </summary>
		    None = 0, // 実行なし
		    NextSheetSkip,// 次へスキップ
		    NowSheetSkip,// 現在單一finishスキップ(今動いている表示物を終了させる)
		    AllSkip,// 全表示物抜きで表示物を終了させる
	    }
    }
}
