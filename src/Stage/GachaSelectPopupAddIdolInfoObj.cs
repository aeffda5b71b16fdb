/*
 * Fills an idol detail panel for one card and for the card it evolves into. CreateObj looks up the
 * card and its evolution target in the master card data and stores both in a two-slot array
 * indexed by EvolveType. It also keeps the loader and then calls Change, which passes the chosen
 * slot to SetCardDataValue. That method resolves the chara, leader skill and live skill records,
 * writes the stats and skill text into the Status labels, and sets the type, rarity and stage
 * sprite names. It then takes the card and Spine textures from the loader and moves the Spine
 * centre object. CreateObj has to run before Change, because Change reads _cardDatas and
 * SetCardDataValue reads _loader.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のアイドル詳細クラス
	/// </summary>
	public class GachaSelectPopupAddIdolInfoObj : MonoBehaviour 
	{
		#region SerializeField

		/// <summary>
		/// パラメータ
		/// </summary>
		[System.Serializable]
		public class Status
		{
			/// <summary>
			/// HP
			/// </summary>
			[SerializeField]
			private UILabel _hp = null;
			public UILabel hp { set { _hp = value; } get { return _hp; } }

			/// <summary>
			/// ボーカル
			/// </summary>
			[SerializeField]
			private UILabel _vocal = null;
			public UILabel vocal { set { _vocal = value; } get { return _vocal; } }

			/// <summary>
			/// ダンス
			/// </summary>
			[SerializeField]
			private UILabel _dance = null;
			public UILabel dance { set { _dance = value; } get { return _dance; } }

			/// <summary>
			/// ビジュアル
			/// </summary>
			[SerializeField]
			private UILabel _visual = null;
			public UILabel visual { set { _visual = value; } get { return _visual; } }

			/// <summary>
			/// センター効果
			/// </summary>
			[SerializeField]
			private UILabel _centerSpec = null;
			public UILabel centerSpec { set { _centerSpec = value; } get { return _centerSpec; } }

			/// <summary>
			/// スペック１
			/// </summary>
			[SerializeField]
			private UILabel _Effect1 = null;
			public UILabel Effect1 { set { _Effect1 = value; } get { return _Effect1; } }

			/// <summary>
			/// アビリティ
			/// </summary>
			[SerializeField]
			private UILabel _Ability = null;
			public UILabel Ability { set { _Ability = value; } get { return _Ability; } }

			/// <summary>
			/// スペック２
			/// </summary>
			[SerializeField]
			private UILabel _Effect2 = null;
			public UILabel Effect2 { set { _Effect2 = value; } get { return _Effect2; } }
		}

		//===========================================================================

		/// <summary>
		/// パラメータ
		/// </summary>
		[SerializeField]
		private Status _status = null;		

		/// <summary>
		/// 説明テキストのパネルのラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelInfo = null;

		/// <summary>
		/// ボイス
		/// </summary>
		[SerializeField]
		private UILabel _labelCV = null;

		/// <summary>
		/// タイプ
		/// </summary>
		[SerializeField]
		private UISprite _spriteType = null;

		/// <summary>
		/// レアリティ
		/// </summary>
		[SerializeField]
		private UISprite _spriteRarity = null;

		/// <summary>
		/// 名前
		/// </summary>
		[SerializeField]
		private UILabel _labelName = null;

		/// <summary>
		/// カードイメージのテクスチャ
		/// </summary>
		[SerializeField]
		private UITexture _texCard = null;

		/// <summary>
		/// ステージ
		/// </summary>
		[SerializeField]
		private UISprite _spriteStage = null;

		/// <summary>
		/// Spineアイドルキャラのテクスチャ
		/// </summary>
		[SerializeField]
		private UITexture _texSpineChara = null;

		/// <summary>
		/// Spineアイドルを中心に出すための親になるオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _spineCharaCenterObj = null;

		#endregion

		/// <summary>固定値用</summary>
		public enum EvolveType
		{
			/// <summary>
			/// Prev (0) and After (1) also serve as indexes into _cardDatas: slot 0 holds the card
			/// given to CreateObj and slot 1 holds its evolution.
			/// </summary>
			Prev,
			After,

			/// <summary>
			/// Max has the value 2, which matches the length of _cardDatas.
			/// </summary>
			Max,
		}

		private EvolveType _evolveType = EvolveType.Prev;
		
		private GachaSelectIdolLoader _loader = null;

		/// <summary>カードの情報を入れてる配列</summary>
		private MasterCardData.CardData[] _cardDatas = new MasterCardData.CardData[2];

		/// <summary>
		/// アイドル情報オブジェクト作成
		/// </summary>
		public void CreateObj(int cardId,GachaSelectIdolLoader loader)
		{
			MasterDataManager mng = MasterDataManager.instance;
			// Both card lookups here index the dictionary directly, with no ContainsKey check like
			// the ones in SetCardDataValue.
			_cardDatas[0] = mng.masterCardData.dictionary[cardId];
			
			// 進化後の情報
			_cardDatas[1] = mng.masterCardData.dictionary[(int)_cardDatas[0].evolutionId];

			// 進化前(最初の方)で固定だけど・・・
			_evolveType     = EvolveType.Prev;
			_loader         = loader;

			// The panel always opens on the pre-evolution card; only a later
			// Change(EvolveType.After) shows slot 1.
			this.Change(_evolveType);
		}

		/// <summary>
		/// 進化/進化前の変更
		/// </summary>
		/// <param name="type"></param>
		public void Change(EvolveType type)
		{
			// The enum's integer value picks the slot, so Prev reads _cardDatas[0] and After reads
			// _cardDatas[1].
			SetCardDataValue(_cardDatas[(int)type], type);
		
		}

		/// <summary>同じ処理が達すぎるので</summary>
		private void SetCardDataValue(MasterCardData.CardData cardData, EvolveType type)
		{
			MasterDataManager mng = MasterDataManager.instance;

			// リーダースキル
			MasterLeaderSkillData.LeaderSkillData ldData = null;

			// ライブスキル
			MasterSkillData.SkillData skData = null;

			MasterCharaData.CharaData chData = null;
			// chData stays null when the card's charaId has no chara record, and the CV label is
			// then hidden further down.
			if (mng.masterCharaData.dictionary.ContainsKey(cardData.charaId))
			{
				chData = mng.masterCharaData.dictionary[cardData.charaId];
			}

			// A leader skill id must be greater than zero to count, while a live skill id of zero
			// is still looked up; an id that fails its test leaves that record null.
			if (cardData.leaderSkillId > 0 && mng.masterLeaderSkillData.dictionary.ContainsKey(cardData.leaderSkillId))
			{
				ldData = mng.masterLeaderSkillData.dictionary[cardData.leaderSkillId];
			}

			if (cardData.liveSkillId >= 0 && mng.masterSkillData.dictionary.ContainsKey(cardData.liveSkillId))
			{
				skData = mng.masterSkillData.dictionary[cardData.liveSkillId];
			}



			//ステータス
			_status.hp.text = cardData.hpMax.ToString();
			_status.vocal.text = cardData.vocalMax.ToString();
			_status.dance.text = cardData.danceMax.ToString();
			_status.visual.text = cardData.visualMax.ToString();
			// When a skill record is missing, its labels get an empty string, which also clears
			// text left over from the card shown before. The type and rarity sprite names above
			// pad the number to two digits, so attribute 5 gives "icon_type_05".
			_status.centerSpec.text = ldData != null ? (string)ldData.name : string.Empty;
			_status.Effect1.text = ldData != null ? (string)ldData.explain : string.Empty;
			_status.Ability.text = skData != null ? (string)skData.skillName : string.Empty;
			_status.Effect2.text = skData != null ? (string)skData.explain : string.Empty;

			// タイプ
			_spriteType.spriteName = "icon_type_" + cardData.attribute.ToString().PadLeft(2, '0');

			// レアリティ
			_spriteRarity.spriteName = "icon_rarity_" + cardData.rarity.ToString().PadLeft(2, '0');

			_labelName.text = cardData.name;


			// 説明
			_labelInfo.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0041);
			// CV
			if(chData != null && chData.voice != string.Empty)
			{
				// The chara's voice name is inserted into the Gacha0042 template.
				_labelCV.text = chData != null ? string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0042), chData.voice) : string.Empty;
			}
			else
			{
				// The whole CV label object is hidden when there is no chara record or its voice
				// string is empty.
				_labelCV.gameObject.SetActive(false);
			}

			// The loader is keyed by card id; a null result clears both textures instead of
			// keeping the previous card's images.
			GachaSelectIdolLoader.IdolData idolData = _loader.GetData((int)cardData.id);
			if(idolData == null)
			{
				_texCard.mainTexture        = null;
				_texSpineChara.mainTexture  = null;
			}
			else
			{
				_texCard.mainTexture        = idolData.GetData(GachaSelectIdolLoader.IdolData.Type.Card).texture;
				_texSpineChara.mainTexture  = idolData.GetData(GachaSelectIdolLoader.IdolData.Type.SpineCard).texture;
			}

			// MakePixelPerfect first sizes the Spine widget to its texture, and each dimension is
			// then passed through ResourcesManager.calcTextureSize.
			this._texSpineChara.MakePixelPerfect();
			this._texSpineChara.width   = ResourcesManager.calcTextureSize(_texSpineChara.width);
			this._texSpineChara.height  = ResourcesManager.calcTextureSize(_texSpineChara.height);

			// ステージとアイドルの背景の色が変わったので
			int gCardGachaRide = (int)Stage.GachaSelectDefine.Changer.GameToGacha((GameDefine.eCardRarity)(int)cardData.rarity)+1;
			// Stage sprite name example: attribute 3 with a converted gacha rarity whose integer
			// value is 1 gives gCardGachaRide 2 and the name "petit_stage_03_2".
			this._spriteStage.spriteName = string.Format("petit_stage_{0:00}_{1}", cardData.attribute, gCardGachaRide);

			MasterCardImagePosition.CardImagePosition charaImagePos = MasterDataManager.instance.masterCardImagePosition.Get((int)cardData.id);
			// Only X comes from the image position table, and Y and Z are kept. Without an entry,
			// the object stays wherever it was, which may be a position set for a card shown
			// earlier.
			if (charaImagePos != null)
			{
				Vector3 newVec3 = _spineCharaCenterObj.transform.localPosition;
				// The int cast truncates any fraction in petitPositionX.
				newVec3.x = (int)charaImagePos.petitPositionX;
				_spineCharaCenterObj.transform.localPosition = newVec3;
			}

		}

	}
}
