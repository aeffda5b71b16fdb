/*
 * Plays a card evolution animation on a Flash stage. Start queues the asset bundles and starts
 * loading them. The bundles cover the base and evolved card art, up to four item icons, the main
 * Flash bundle, the SE sheet, an optional card voice and, at rarity 5 or above, a card background.
 * FinishLoad only starts the fade-out. SetAndStart runs when the view opens: it builds the Flash
 * prefab, binds its motions, planes, objects and texts by path, fills them, hooks SE playback and
 * the skip status to motion labels, and plays the item label. The skip button shares the main
 * motion and gets each SE index from PlaySe.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// 進化アニメ(※Flash-Stage)
	/// </summary>
	public class EvolutionAnime : ViewBase 
	{
		/// <summary>
		/// Evolution is the only Flash slot (0), and Max gives the slot count passed to Init.
		/// </summary>
		public enum eFlashType
		{
			Evolution = 0,
			
			Max,
		}
		/// <summary>
		/// Item has value 0 and End has value 2, the same ints the skip button stores as its
		/// status.
		/// </summary>
		public enum eStageEvolutionStatus // アニメステータス
		{
			Item,
			Change,
			End,
			
			max,
		}
		/// <summary>
		/// Slot indices for the two objects from CreateObj(2): n_shine is slot 0 (kirakira_00) and
		/// ssr_shine is slot 1 (kirakira_01).
		/// </summary>
		public enum eStageEvolutionObject
		{
			n_shine,
			ssr_shine,
			
			max,
		}
		
		/// <summary>
		/// Values are plane slot indices and max sizes CreatePlane. item_1 to item_4 must stay
		/// consecutive because SetAndStart computes item_1 + i.
		/// </summary>
		public enum eStageEvolutionPlane
		{
			// ベースとなるカード
			cardbase,
			item_1,
			item_2,
			item_3,
			item_4,
			cardbase_2,
			cardbase_3,
			cardbase_4,
			
			max,
		}
		
		/// <summary>
		/// Text slot indices; max sizes CreateText.
		/// </summary>
		public enum eStageEvolutionText
		{
			name,
			comment,
			
			max,
		}

		[SerializeField]	private FlashOperateStageManager	_flashOperateManager		= null;
		[SerializeField]	private EvolutionAnimeSkipButton	_skipButton					= null;

		/// <summary>
		/// Built in SetAndStart from slot Evolution of the manager.
		/// </summary>
		private FlashOperateStage							_flashOperate				= null;
		private MasterCardData								_masterCardData				= null;
		/// <summary>
		/// Motion slot 0, the main animation. The skip button also drives it.
		/// </summary>
		private MELVEFEN.Main.FlMotion						_motion						= null;
		/// <summary>
		/// Shared TempData evolution record, read again in SetAndStart.
		/// </summary>
		private TempData.EvolutionTempData					_evolutionData				= null;

		/// <summary>
		/// Card comment key for the evolved card. It is used to preload the voice, to fill the
		/// comment text and to decide in PlaySe whether a voice plays.
		/// </summary>
		private ulong										_voiceId					= 0;
		
		/// <summary>
		/// Formatted with itemCount, so itemCount 3 plays label "item_3".
		/// </summary>
		private const string ITEM						= "item_{0}";		// アニメステータス
		private const string CHANGE						= "change";			// アニメステータス
		/// <summary>
		/// Label where the change phase starts. Reaching it sets the skip status to 2, and the skip
		/// button also jumps here directly.
		/// </summary>
		private const string CHANGE_START				= "end";			// アニメステータス
		private const string CHANGE_END					= "end_end";		// アニメステータス
		
		/// <summary>
		/// charaId is padded to three digits and pose to two: charaId 7, pose 2 gives
		/// "Chara/007/normal/chara_007_02_base". This mirrors the bundle name Start builds.
		/// </summary>
		private const string BASE_CARD_PATH				= "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base";		// カードのキャラ画像のパス
		/// <summary>
		/// Both placeholders take the card id, padded to six digits.
		/// </summary>
		private const string BASE_BG_PATH				= "Card/{0:D6}/bg/bg_{1:D6}";							// カード背景のパス
		private const string PARTNER_CARD_PATH			= "Card/{0:000000}/card/card_{0:000000}_l";				// パートナーカードのパス
		/// <summary>
		/// Item id is padded to five digits, matching the "item_{0:D5}_s.unity3d" bundle queued in
		/// Start.
		/// </summary>
		private const string ITEM_CARD_PATH				= "Item/item_{0:00000}_s";								// アイテムのパス
		private const string STORY_AUDIO_PTH			= "c/story_{0}.acb";									// カード台詞
		private const string STORY_VOICE_CUE_NAME		= "story_{0}";											// カード台詞のキュー名

		/// <summary>
		/// Wrap width passed to StageUtil.LineHeadWrap for the comment text.
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR	= 35;													// 台詞折り返し数

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// Cached here because Awake runs before Start, and both Start and SetAndStart read it.
			this._masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
		}

		/// <summary>
		/// 初期データ処理
		/// </summary>
		void Start()
		{
			MasterDataManager masterDataManager		= SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.EvolutionTempData evolutionData	= SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			// Base card is the card before evolution; cardData is the evolved card.
			MasterCardData.CardData cardBaseData		= this._masterCardData.GetData(evolutionData.baseCardId);
			MasterCardData.CardData cardData			= this._masterCardData.GetData(evolutionData.cardId);
			
			// ベースと進化後のカード画像を読み込む
			string basePath		= string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardBaseData.charaId, cardBaseData.pose);
			// Bundle names use the same charaId/pose padding as BASE_CARD_PATH, so SetAndStart can
			// later load those textures. Changing one format means changing the other.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(basePath);
			string evolutionPath = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.charaId, cardData.pose);
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(evolutionPath);
			
			// 全体で共通して表示するアイテム画像を読み込む
			this._evolutionData = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			// Four item slots. An id of 0 or less is an empty slot and is skipped, the same test
			// SetAndStart uses, so only displayed icons are loaded.
			for(int i = 0; i < 4; i++)
			{
				if(this._evolutionData[i] > 0)
				{
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("item_{0:D5}_s.unity3d", this._evolutionData[i]));
				}
			}
			
			// アニメーションの全体ベースとなるFlashデータを事前に読み込むようセット
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_str_main_00.unity3d");
			
			// アニメーションに使用するサウンドは事前に読み込んでおく
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_evolution.acb");
			
			//ボイスの事前読み込み
			this._voiceId = masterDataManager.masterCardComments.GetKey(evolutionData.cardId, 5, 1);
			// If no comment record exists, no voice sheet is queued, and PlaySe skips the voice as
			// well.
			MasterCardComments.CardComments data = masterDataManager.masterCardComments.Get(this._voiceId);
			
			if(data != null)
			{
				if(data.isVoice == true)
				{
					// Voice cue sheet is named by the evolved card id.
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(string.Format("v/card_{0}.acb", evolutionData.cardId));
				}
			}
			
			// バックグラウンドのリソース読み込み
			if(5 <= cardData.rarity) // 読み込みが必要な場合のみ通る
			{
				// The threshold 5 matches the high-rarity branch in SetAndStart, so the background
				// bundle is loaded only when that branch will show it.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", cardData.id));
			}
			
			// リソースのロード開始
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}
		
		/// <summary>
		/// 事前読み込み後にFlashデータを展開する
		/// </summary>
		public override void FinishLoad()
		{
			// フェードアウト開始(Flashの演出開始はFlash読み込み完了時に行う)
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}
		
		// view開く直前処理
		public override void StartViewProcess()
		{
			// Flash setup waits until here so the textures queued in Start are already loaded.
			this.SetAndStart();
		}
		
		// Flashデータの展開
		private void SetAndStart()
		{
			MasterDataManager masterDataManager		= SingletonMonoBehaviour<MasterDataManager>.instance;
			this._flashOperateManager.Init((int)eFlashType.Max);
			this._flashOperateManager.LoadPrefab((int)eFlashType.Evolution, "Anime/SpecialTraining/pf_fl_str_main_00", eFlashType.Evolution.ToString(), true, true);
			this._flashOperate = this._flashOperateManager.GetFlashOperate((int)eFlashType.Evolution);
			
			// モーション作成
			this._flashOperate.CreateMotion(3);
			// Indices 0 to 2 must stay within the three slots created just above.
			this._flashOperate.SearchMotion(0, "MOT_root/OBJ_object0/MOT_all", false); // アニメーション本体
			this._flashOperate.SearchMotion(1, "MOT_root/OBJ_object0/MOT_all/OBJ_lop_partcicle_snow_00/MOT_lop_particle_snow", false); // 背景演出用キラキラ(1)
			this._flashOperate.SearchMotion(2, "MOT_root/OBJ_object0/MOT_all/OBJ_lop_bg_circle_00/MOT_lop_bg_circle", false); // 背景演出用キラキラ(2)
			// Main motion. Labels, SE callbacks and the skip button all work on it.
			this._motion = this._flashOperate.GetMotion(0);
			
			// 背景演出用キラキラ(ステータス依存を解除)
			MELVEFEN.Main.FlMotion flMotion = null;
			flMotion = this._flashOperate.GetMotion(1);
			// The two loop motions keep playing while the main motion jumps between labels.
			flMotion.SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			flMotion = this._flashOperate.GetMotion(2);
			flMotion.SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			
			// プレーン取得
			this._flashOperate.CreatePlane((int)eStageEvolutionPlane.max);
			// Each enum value is the slot for the plane found at that path.
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.cardbase,	"MOT_root/OBJ_object0/MOT_all/PLN_dum_card_base_00",								false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.item_1,	"MOT_root/OBJ_object0/MOT_all/PLN_dum_item_01",										false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.item_2,	"MOT_root/OBJ_object0/MOT_all/PLN_dum_item_02",										false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.item_3,	"MOT_root/OBJ_object0/MOT_all/PLN_dum_item_03",										false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.item_4,	"MOT_root/OBJ_object0/MOT_all/PLN_dum_item_04",										false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.cardbase_2,"MOT_root/OBJ_object0/MOT_all/OBJ_object6/MOT_all2/PLN_dum_card_base_01",				false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.cardbase_3,"MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/PLN_dum_card_base_02",					false);
			this._flashOperate.SearchPlane((int)eStageEvolutionPlane.cardbase_4,"MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/PLN_dum_card_base_03",					false);
			
			// オブジェクト取得
			this._flashOperate.CreateObj(2);
			// Slot order here defines eStageEvolutionObject: n_shine is 0 and ssr_shine is 1.
			this._flashOperate.SearchObj(0, "MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/OBJ_dum_kirakira_00", false);
			this._flashOperate.SearchObj(1, "MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/OBJ_dum_kirakira_01", false);
			
			// テキスト取得
			this._flashOperate.CreateText((int)eStageEvolutionText.max);
			this._flashOperate.SearchText((int)eStageEvolutionText.name,	  "MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/TXT_txt_name_00", false);
			this._flashOperate.SearchText((int)eStageEvolutionText.comment,   "MOT_root/OBJ_object0/MOT_all/OBJ_all3/MOT_all3/TXT_txt_serif_00", false);
			
			// ベース画像セット
			this._evolutionData = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			MasterCardData.CardData cardBaseData		= this._masterCardData.GetData(this._evolutionData.baseCardId);
			MasterCardData.CardData cardData			= this._masterCardData.GetData(this._evolutionData.cardId);
			string basePath	= string.Format(BASE_CARD_PATH, cardBaseData.charaId, cardBaseData.pose);
			Texture2D baseTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(basePath, true, false);
			// The pre-evolution art appears on both cardbase and cardbase_2.
			this._flashOperate.SetPlaneTaxCharaBase((int)eStageEvolutionPlane.cardbase,  baseTex);
			this._flashOperate.SetPlaneTaxCharaBase((int)eStageEvolutionPlane.cardbase_2,  baseTex);

			// Filled by whichever rarity branch runs.
			string path = string.Empty;
			// レアリティで演出を切り替える
			if (5 <= cardData.rarity)
			{
				// 高レアリティ演出 (キャラ表示プレーンとキラキラ演出のオブジェクトを非表示にし、背景を表示)
				MELVEFEN.Main.FlPlane plane  = this._flashOperate.GetPlane((int)eStageEvolutionPlane.cardbase_3);
				// Rarity 5 takes this branch; rarity 4 takes the else branch. Each branch hides
				// the plane and shine object meant for the other.
				plane.GameObject.SetActive(false);

				GameObject obj = this._flashOperate.GetObj((int)eStageEvolutionObject.n_shine);
				obj.SetActive(false);

				// Card id 100123 gives "Card/100123/bg/bg_100123".
				path = string.Format(BASE_BG_PATH, cardData.id, cardData.id);
				Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				this._flashOperate.SetPlaneTaxCharaBase((int)eStageEvolutionPlane.cardbase_4, tex);
			}
			else
			{
				// 通常演出 (背景表示プレーンとキラキラ演出のオブジェクトを非表示にし、キャラを表示)
				MELVEFEN.Main.FlPlane plane  = this._flashOperate.GetPlane((int)eStageEvolutionPlane.cardbase_4);
				plane.GameObject.SetActive(false);

				GameObject obj = this._flashOperate.GetObj((int)eStageEvolutionObject.ssr_shine);
				obj.SetActive(false);

				// The evolved character art goes on cardbase_3, the plane left visible in this
				// branch.
				path = string.Format(BASE_CARD_PATH, cardData.charaId, cardData.pose);
				Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				this._flashOperate.SetPlaneTaxCharaBase((int)eStageEvolutionPlane.cardbase_3, tex);
			}

			// 全体で共通して表示するアイテム画像をセット
			for(int i = 0; i < 4; i++)
			{
				// Same empty-slot test as Start. Slot i maps to plane item_1 + i, so i = 2 fills
				// item_3. Skipped slots leave their plane untouched.
				if(this._evolutionData[i] > 0)
				{
					// アイテムのサムネイル画像をロード
					Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(ITEM_CARD_PATH, this._evolutionData[i]), true, false);

					// ロードしたら各プレーンにセットしていく
					MELVEFEN.Main.FlPlane plane = this._flashOperate.GetPlane((int)eStageEvolutionPlane.item_1 + i);
					plane.SetOuterResizeTexture(tex);
				}
			}
			
			// スキップボタンをアクティブに戻す
			this._skipButton.gameObject.SetActive(true);
			// The button needs the main motion so a tap in the item phase can jump to "end".
			this._skipButton.SetMotion(this._motion);

			// Registers the evolve SE cue sheet before any SE label can fire.
			SingletonMonoBehaviour<AudioManager>.instance.AddSeEvolveCueSheet();

			// SEをセット
			this.SetSe(this._motion, "se_evolution_");
			// PlaySe treats the name "se_evolution_99" as the voice trigger rather than an SE.
			this.SetSe(this._motion, "se_evolution_99");

			MELVEFEN.Main.FlText name = this._flashOperate.GetText((int)eStageEvolutionText.name);
			// Looks up the character by the evolved card's charaId and shows its name.
			MasterCharaData.CharaData chara = masterDataManager.masterCharaData.dictionary[cardData.charaId] as MasterCharaData.CharaData; // アイドルの名前を取得
			name.SetText(chara.name);
			name.SetTextAnchor(TextAnchor.MiddleCenter);

			MELVEFEN.Main.FlText comment = this._flashOperate.GetText((int)eStageEvolutionText.comment);
			// Comment text comes from _voiceId and is wrapped at 35 characters.
			comment.SetText(StageUtil.LineHeadWrap(StageUtil.GetCardCommentWithInsert(this._voiceId), CHARA_COMMENT_LINE_MAX_CHAR));
			comment.SetTextAnchor(TextAnchor.MiddleCenter);

			// アニメ中間でタッチ反応ステータスに変更
			this._motion.SetAction(CHANGE_START, CallbackLimitAnim, MELVEFEN.Main.FlMotionActionTypes.Start);
			
			// アニメーションを開始
			this._motion.SetMotionPlay(string.Format(ITEM, this._evolutionData.itemCount));
		}

		/// <summary>
		/// skip停止指定時間アニメ
		/// </summary>
		void CallbackLimitAnim()
		{
			// Fires when the "end" label starts, whether reached normally or by a skip. Status 2
			// makes the next tap leave the view.
			this._skipButton.SetStatus(2);
		}

		/// <summary>
		/// SEをセット
		/// </summary>
		private void SetSe(MELVEFEN.Main.FlMotion motion, string label_prefix)
		{
			// The callback receives a name string and forwards it to PlaySe.
			FlashOperate.SetLabelCallBackAllStr(motion, (string seName) => 
			{
				PlaySe(seName);
			}, MELVEFEN.Main.FlMotionActionTypes.Start, label_prefix, 3);
		}

		/// <summary>
		/// SEを再生
		/// </summary>
		private void PlaySe(string seName)
		{
			// Voice trigger label; every other name is played as an SE.
			if(seName == "se_evolution_99") // voice
			{
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				// Checked again at play time. A null or non-voice comment plays nothing.
				MasterCardComments.CardComments data = masterDataManager.masterCardComments.Get(this._voiceId);

				// 現在再生中のvoiceを停止
				if(data != null)
				{
					if(data.isVoice == true)
					{
						// Stops any current voice, then loads and plays the evolved card's Profile
						// cue.
						SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
						SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice(SingletonMonoBehaviour<TempData>.instance.evolutionTemp.cardId);
						SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(SingletonMonoBehaviour<TempData>.instance.evolutionTemp.cardId, SoundDefine.eCardVoiceCueId.Profile, false);
					}
				}
			}
			else
			{
				// Only the latest SE index is passed on, so a skip stops just that one.
				int seIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_evolution", seName, false);
				this._skipButton.SetSe(seIndex);
			}
		}
	}
}
