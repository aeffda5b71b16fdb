/*
 * Gathers the textures for a gacha card reveal, with one subclass each for N, R, SR and SSR. The
 * base class holds one Texture2D slot per Res value and the drawn card record. Load and DownLoad
 * both look the card up by cardNo and pass its id and master record to an overridable step.
 * DownLoad only queues asset-bundle names with the scene manager, while Load reads the textures
 * into their slots. N and R use the base set; SR and SSR use the card background instead of pose
 * art and always take the title, and SSR adds a large photo and a sign.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャアニメ演出アイキャッチ画像クラス
	/// </summary>
	public abstract class GachaAnimeCharaResourceBase
	{
		/// <summary>
		/// Max is the slot count (six) and sizes the array. Zoom is an alias of CharaBase, so both
		/// read the same slot.
		/// </summary>
		public enum Res
		{
			Card,
			Name,
			Photo,
			Katagaki,
			Sign,
			CharaBase,
			Max,
			Zoom = CharaBase,
		}
		/// <summary>
		/// Slots stay null until LoadTex fills them. For example, an N card without titleFlag
		/// leaves Katagaki null, and only SSR fills Sign.
		/// </summary>
		Texture2D[] _resources;
		public abstract GachaSelectDefine.eGachaRareType gachaRareType { get; }
		/// <summary>
		/// The rarity's enum value is formatted as {1:00}, zero-padded to two digits, inside the
		/// photo, title and sign names.
		/// </summary>
		public int gachaRareTypeToIdx { get { return (int)gachaRareType; } }
		GachaGetCardData _getCardData;
		public GachaGetCardData getCardData { get { return _getCardData; } }


		// コンストラクタ
		protected GachaAnimeCharaResourceBase(GachaGetCardData getCardData)
		{
			_resources = new Texture2D[(int)Res.Max];
			_getCardData = getCardData;
		}

		public Texture2D GetResource(Res res)
		{
			// Returns null for any slot the rarity's loader did not fill. Passing Max is outside
			// the array.
			return _resources[(int)res];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void Load()
		{
			MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			// Both Load and DownLoad resolve the master record for the card here, then defer the
			// actual names to the override.
			MasterCardData.CardData dataCard = masterCardData.GetData(_getCardData.cardNo);

			LoadOverride(_getCardData.cardNo, dataCard);
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		public void DownLoad()
		{
			MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			MasterCardData.CardData dataCard = masterCardData.GetData(_getCardData.cardNo);

			DownLoadOverride(_getCardData.cardNo, dataCard);
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		protected virtual void DownLoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			// Bundle names use the three-digit character id. For example, charaId 7 with pose 2
			// gives "chara_007_02_base.unity3d".
			DownLoadTex(string.Format("chara_gacha_{0:000}_name.unity3d", dataCard.charaId));
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_photo.unity3d", cardId, gachaRareTypeToIdx));
			DownLoadTex(string.Format("chara_{0:000}_{1:00}_base.unity3d", dataCard.charaId, dataCard.pose));
			// The title bundle is queued only for cards whose titleFlag is set, matching
			// LoadOverride.
			if (dataCard.titleFlag)
			{
				DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", cardId, gachaRareTypeToIdx));
			}
		}

		/// <summary>
		/// ダウンロード予約
		/// </summary>
		protected void DownLoadTex(string assetBandleName)
		{
			// This only registers the bundle name through AddLoadResource; nothing is loaded into
			// a slot here.
			SceneManager _sceneMan = SingletonMonoBehaviour<SceneManager>.instance;
			_sceneMan.AddLoadResource(assetBandleName);
		}

		/// <summary>
		/// 読み込みオーバーライド
		/// </summary>
		protected virtual void LoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			// The resource paths mirror the bundles queued in DownLoadOverride. Card id 12345
			// gives "Card/012345/gacha/gacha_012345_" followed by the two-digit rarity and
			// "_photo".
			LoadTex(Res.Name, string.Format("Chara/{0:000}/gacha/gacha_{0:000}_name", dataCard.charaId));
			LoadTex(Res.Photo, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_photo", cardId, gachaRareTypeToIdx));
			LoadTex(Res.CharaBase, string.Format("Chara/{0:000}/normal/chara_{0:000}_{1:00}_base", dataCard.charaId, dataCard.pose));
			if (dataCard.titleFlag)
			{
				LoadTex(Res.Katagaki, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title", cardId, gachaRareTypeToIdx));
			}
		}

		// テクスチャの読み込み・アサインを行う
		protected void LoadTex(Res res, string resName)
		{
			ResourcesManager _resourcesMan = SingletonMonoBehaviour<ResourcesManager>.instance;
			// The result is written into the slot for res, replacing any texture loaded there
			// before.
			Texture2D tex = _resourcesMan.LoadObject<Texture2D>(resName, true, false);
			_resources[(int)res] = tex;
		}

	}

	/// <summary>
	/// ガチャアニメ演出アイキャッチ画像Nクラス
	/// </summary>
	public class GachaAnimeCharaResourceRareN : GachaAnimeCharaResourceBase
	{
		public override GachaSelectDefine.eGachaRareType gachaRareType { get { return GachaSelectDefine.eGachaRareType.N; } }

		// コンストラクタ
		public GachaAnimeCharaResourceRareN(GachaGetCardData getCardData) : base(getCardData) { }
	}

	/// <summary>
	/// ガチャアニメ演出アイキャッチ画像Rクラス
	/// </summary>
	public class GachaAnimeCharaResourceRareR : GachaAnimeCharaResourceBase
	{
		public override GachaSelectDefine.eGachaRareType gachaRareType { get { return GachaSelectDefine.eGachaRareType.R; } }
	
		// コンストラクタ
		public GachaAnimeCharaResourceRareR(GachaGetCardData getCardData) : base(getCardData) { }
	}

	/// <summary>
	/// ガチャアニメ演出アイキャッチ画像SRクラス
	/// </summary>
	public class GachaAnimeCharaResourceRareSR : GachaAnimeCharaResourceBase
	{ 
		public override GachaSelectDefine.eGachaRareType gachaRareType { get { return GachaSelectDefine.eGachaRareType.SR; } }

		// コンストラクタ
		public GachaAnimeCharaResourceRareSR(GachaGetCardData getCardData) : base(getCardData) { }

		/// <summary>
		/// 読み込みオーバーライド
		/// </summary>
		protected override void LoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			LoadTex(Res.Name, string.Format("Chara/{0:000}/gacha/gacha_{0:000}_name", dataCard.charaId));
			LoadTex(Res.Photo, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_photo", cardId, gachaRareTypeToIdx));
			// SR fills CharaBase with the card background rather than character pose art, and
			// loads the title whatever titleFlag says.
			LoadTex(Res.CharaBase, string.Format("Card/{0:000000}/bg/bg_{0:000000}", cardId));
			LoadTex(Res.Katagaki, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title", cardId, gachaRareTypeToIdx));
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		protected override void DownLoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			DownLoadTex(string.Format("chara_gacha_{0:000}_name.unity3d", dataCard.charaId));
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_photo.unity3d", cardId, gachaRareTypeToIdx));
			// This queues the background bundle that matches the CharaBase path in the SR loader.
			DownLoadTex(string.Format("card_bg_{0:000000}.unity3d", cardId));
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", cardId, gachaRareTypeToIdx));
		}
	}

	/// <summary>
	/// ガチャアニメ演出アイキャッチ画像SSRクラス
	/// </summary>
	public class GachaAnimeCharaResourceRareSSR : GachaAnimeCharaResourceBase
	{
		public override GachaSelectDefine.eGachaRareType gachaRareType { get { return GachaSelectDefine.eGachaRareType.SSR; } }

		// コンストラクタ
		public GachaAnimeCharaResourceRareSSR(GachaGetCardData getCardData) : base(getCardData) { }

		/// <summary>
		/// 読み込みオーバーライド
		/// </summary>
		protected override void LoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			LoadTex(Res.Name, string.Format("Chara/{0:000}/gacha/gacha_{0:000}_name", dataCard.charaId));
			// SSR uses the large "_photo_l" variant and is the only rarity that fills the Sign
			// slot.
			LoadTex(Res.Photo, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_photo_l", cardId, gachaRareTypeToIdx));
			LoadTex(Res.CharaBase, string.Format("Card/{0:000000}/bg/bg_{0:000000}", cardId));
			LoadTex(Res.Katagaki, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title", cardId, gachaRareTypeToIdx));
			LoadTex(Res.Sign, string.Format("Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_sign", cardId, gachaRareTypeToIdx));
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		protected override void DownLoadOverride(int cardId, MasterCardData.CardData dataCard)
		{
			DownLoadTex(string.Format("chara_gacha_{0:000}_name.unity3d", dataCard.charaId));
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_photo_l.unity3d", cardId, gachaRareTypeToIdx));
			DownLoadTex(string.Format("card_bg_{0:000000}.unity3d", cardId));
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", cardId, gachaRareTypeToIdx));
			// SSR queues five bundles, one for each texture its loader reads.
			DownLoadTex(string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardId, gachaRareTypeToIdx));
		}
	}
}
