namespace Stage
{
	public class TutorialDefine
	{
		/// <summary>
		/// Equals eTutorialHelp.Max; the two values must change together.
		/// </summary>
		public const int TUTORIAL_HELP_NUM = 55;

		/// <summary>
		/// アイドル選択の画面で使うBGM
		/// </summary>
		public const string TUTORIAL_IDOL_SELECT_BGM = "bgm_commu_regular";

		/// <summary>
		/// アイドル選択の画面で使うBGMのアセット
		/// </summary>
		public const string TUTORIAL_IDOL_SELECT_ASSET = "b/bgm_commu_regular.acb";

		/// <summary>
		/// 選手名入力の画面で使うBGM
		/// </summary>
		public const string TUTORIAL_NAME_EDIT_BGM = "bgm_commu_regular";

		/// <summary>
		/// 選手名入力の画面で使うBGMのアセット
		/// </summary>
		public const string TUTORIAL_NAME_EDIT_ASSET = "b/bgm_commu_regular.acb";

		/// <summary>
		/// チュートリアルのヘルプのステップ
		/// </summary>
		public enum eTutorialHelp
		{
			/// <summary>
			/// None is -1 so it stays outside the 0..Max-1 range used for help indexes.
			/// </summary>
			None = -1,
			/// <summary>ガチャプラチナ</summary>
			GachaPratinum = 0,
			/// <summary>ルートップ</summary>
			RoomTop = 1,
			/// <summary>ルショップ</summary>
			RoomShop = 2,
			/// <summary>ル倉庫</summary>
			RoomStoreHouse = 3,
			/// <summary>ルいいね</summary>
			RoomLikeHistory = 4,
			/// <summary>ル演出</summary>
			RoomEffect = 5,
			/// <summary>ルビュー</summary>
			RoomViewMode = 6,
			/// <summary>メンバー編成</summary>
			MemberEdit = 7,
			/// <summary>メンバー育成</summary>
			MemberTraining = 8,
			/// <summary>メンバー強化</summary>
			MemberEvolution = 9,
			/// <summary>メンバー限界</summary>
			MemberLimit = 10,
			/// <summary>ストーリーメイン</summary>
			StoryMain = 11,
			/// <summary>ストーリーアイドル記念</summary>
			StoryIdolMemorial = 12,
			/// <summary>ストーリーアイドルエピソード</summary>
			StoryIdolEpisode = 13,
			/// <summary>アルバム</summary>
			Album = 14,
			Uwasa = 15,
			/// <summary>プロデューサーランク</summary>
			ProducerRank = 16,
			/// <summary>プロフィール</summary>
			Profile = 17,
			/// <summary>フレンド</summary>
			Friend = 18,
			/// <summary>ミッション（パネル）</summary>
			PanelMission = 19,
			/// <summary>ミッション</summary>
			Mission = 20,
			/// <summary>ライブ選択</summary>
			LiveSelect = 21,
			/// <summary>ライブ選択パーティ</summary>
			LiveSelectParty = 22,
			/// <summary>合唱トップファースト</summary>
			AtaponTopFirst = 23,
			/// <summary>合唱トップセカンド</summary>
			AtaponTopSecond = 24,
			/// <summary>合唱トップオール</summary>
			AtaponTopAll = 25,
			/// <summary>キャラバントップ</summary>
			CaravanTop = 26,
			/// <summary>メドレー</summary>
			MedleyTop = 27,
			/// <summary>パーティトップ</summary>
			PartyTop = 28,
			/// <summary>ユニット</summary>
			EventUnitTop = 29,
			/// <summary>スタンプ</summary>
			PartyStampTop = 30,
			/// <summary>ルームに行く</summary>
			RoomGivePresent = 31,
			/// <summary>エンブレム</summary>
			Emblem = 32,
			/// <summary>ガチャチケット</summary>
			GachaTicket = 33,
			/// <summary>ガチャローカル</summary>
			GachaLocal = 34,
			/// <summary>ルームTPSリニューアル後</summary>
			RoomViewModeNew = 35,
			/// <summary>ルーム1.9.8アップデート後</summary>
			RoomVersionUpdate198 = 36,
			/// <summary>ルーム追加(3部屋から１部屋解禁)説明文</summary>
			RoomAddRoom = 37,
			/// <summary>マスタープラスのライブが解放されたときのお知らせ</summary>
			LiveSelectMasterPlus = 38,
			/// <summary>育成(可能性演出)</summary>
			OldMemberPotential = 39,
			/// <summary>名刺</summary>
			NameCard = 40,
			/// <summary>プロデューサーランクSSSのとき</summary>
			ProducerRankSSS = 41,
			/// <summary>衣装選択</summary>
			CostumeSelect = 42,
			/// <summary>育成(ハイライトの可能性演出)</summary>
			MemberPotential = 43,
			/// <summary>ルーム カードストレージの確認</summary>
			MemberCardStorage = 44,
			/// <summary>ルーム アイテムの受け取り(同梱)</summary>
			RoomAllReceipt = 45,
			/// <summary>アイテム交換</summary>
			ItemExchange = 46,
			/// <summary>お金ショップでのガイド</summary>
			MoneyShop = 47,
			/// <summary>プロデューサー・ルームのゲスト編成</summary>
			ProfileGuestSetting = 48,
			/// <summary>ルームもようがえ</summary>
			RoomMyset = 49,
			/// <summary>名刺2(カードケース)</summary>
			NameCard2 = 50,
			/// <summary>ライブ選択でロトに関する文言追加(ルーレット)</summary>
			Lottery = 51,
			/// <summary>ガシャでピニャリクエストについて文言追加(ルーレット)</summary>
			PinyaRequest = 52,
			/// <summary>編成でユニット数+1についての文言追加</summary>
			UnitNumAdd = 53,
			/// <summary>ドレスショップ</summary>
			DressShop = 54,
			/// <summary>
			/// Max is the count of help steps, not a step itself. Add new help steps before it and
			/// keep TUTORIAL_HELP_NUM the same.
			/// </summary>
			Max = 55,
		}

		/// <summary>
		/// チュートリアルのステップ(サーバ)
		/// </summary>
		public enum eTutorialServerStep
		{
			/// <summary>
			/// None and Start share the value 0, so a stored 0 cannot tell them apart.
			/// </summary>
			None = 0,
			/// <summary>開始</summary>
			Start = 0,
			/// <summary>ストーリー1</summary>
			Story_1 = 10,
			/// <summary>カード選択</summary>
			Select_Card = 20,
			/// <summary>ストーリー2</summary>
			Story_2 = 30,
			/// <summary>ガチャ</summary>
			Gacha = 40,
			/// <summary>練習ライブ</summary>
			Live_1 = 50,
			/// <summary>練習ライブ結果</summary>
			Live_1_Result = 55,
			/// <summary>限界突破</summary>
			Evolve = 60,
			/// <summary>ライブ2</summary>
			Live_2 = 70,
			/// <summary>ライブ2プレイ開始</summary>
			Live_2_Play = 73,
			/// <summary>ライブ2結果</summary>
			Live_2_Result = 77,
			/// <summary>部屋</summary>
			Room = 80,
			/// <summary>プロデューサー名決定</summary>
			Edit_Name = 90,
			/// <summary>終了</summary>
			End = 100,
			/// <summary>
			/// Max is one greater than End.
			/// </summary>
			Max = 101,
		}

		/// <summary>
		/// ステップ定義
		/// </summary>
		public enum eTutorialStep
		{
			/// <summary>
			/// A player who has not started the game: the saved step of a fresh install (a missing
			/// key reads as 0), so it shares its value with Rule, the first step.
			/// </summary>
			New = 0,
			/// <summary>はじめに</summary>
			Rule = 0,
			/// <summary>オープニング</summary>
			StoryOpening = 1,
			/// <summary>アイドル選択</summary>
			IdolSelect = 2,
			/// <summary>ストーリー アイドル</summary>
			StoryIdol = 3,
			/// <summary>ガチャ</summary>
			Gacha = 4,
			/// <summary>ガチャ結果</summary>
			GachaResult = 5,
			/// <summary>ストーリー トレーニングライブ</summary>
			StoryTrainingLive = 6,
			/// <summary>トレーニングライブ</summary>
			TrainingLive = 7,
			/// <summary>トレーニングライブ結果</summary>
			TrainingLiveResult = 8,
			/// <summary>ストーリー 限界突破</summary>
			StoryEvolution = 9,
			/// <summary>限界突破</summary>
			Evolution = 10,
			/// <summary>ストーリー　限界突破　アイドル</summary>
			StoryEvolutionIdol = 11,
			/// <summary>限界突破　結果</summary>
			EvolutionResult = 12,
			/// <summary>ストーリー　ライブ</summary>
			StoryLive = 13,
			/// <summary>ライブ選択</summary>
			LiveSelect = 14,
			/// <summary>ライブ</summary>
			Live = 15,
			/// <summary>ライブ結果</summary>
			LiveResult = 16,
			/// <summary>ストーリー　ルーム</summary>
			StoryRoom = 17,
			/// <summary>ルーム</summary>
			Room = 18,
			/// <summary>ストーリー　プロデューサー名変更</summary>
			StoryNameEdit = 19,
			/// <summary>プロデューサー名変更</summary>
			NameEdit = 20,
			/// <summary>ストーリー　終わり</summary>
			StoryFinish = 21,
			/// <summary>
			/// Max is the count of real steps. Finish is placed far beyond it so it can never be
			/// taken for a step index.
			/// </summary>
			Max = 22,
			/// <summary>おわり</summary>
			Finish = 1000,
		}

		/// <summary>
		/// チュートリアルで選んだ属性
		/// </summary>
		public enum eTutorialType
		{
			Cute = 1,
			Cool = 2,
			Passion = 3,
		}

		/// <summary>
		/// チュートリアルのストーリー種別 (eTutorialType)
		/// </summary>
		public enum eTutorialStoryType
		{
			NONE = 0,
			Cute = 1,
			Cool = 2,
			Passion = 3,
		}
	}
}
