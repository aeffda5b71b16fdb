using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Costume ids of the unit edit. A stored costume id is a dress id that may carry, in its last
	/// two digits, the common dress worn before it: the SSR dress is GameDefine.DRESS_SSR_ID
	/// (100) plus that common dress, and a unit dress (GameDefine.DRESS_UNIT_ID and above) is the
	/// unit dress plus it.
	/// </summary>
	public static class DressUtil
	{
		/// <summary>
		/// Ids below this are common dresses that the SSR and unit dresses keep.
		/// </summary>
		private const int COMMON_DRESS_DIGIT = 100;

		public static bool IsUnitDressId(int dressId)
		{
			return StageUtil.IsUnitDressId(dressId);
		}

		/// <summary>
		/// Whether a dress for the target type (an attribute, or All) may be worn by cards of
		/// the attribute.
		/// </summary>
		public static bool IsTargetAttribute(int targetCharaType, GameDefine.eAttributeType attribute)
		{
			return targetCharaType == (int)attribute || targetCharaType == (int)GameDefine.eAttributeType.All;
		}

		/// <summary>
		/// The dress a stored costume id stands for: the unit dress without the kept common dress,
		/// the SSR dress, or the common dress itself.
		/// </summary>
		public static int ConvertRealCostumeId(int costumeId)
		{
			if (IsUnitDressId(costumeId))
			{
				return costumeId - costumeId % COMMON_DRESS_DIGIT;
			}
			if (costumeId >= GameDefine.DRESS_SSR_ID)
			{
				return GameDefine.DRESS_SSR_ID;
			}
			return costumeId;
		}

		/// <summary>
		/// The dress a stored costume id stands for on a card: the SSR dress only for a card with
		/// a dress of its own, otherwise the common dress kept with it.
		/// </summary>
		public static int ConvertRealCostumeId(int cardId, int costumeId)
		{
			if (IsUnitDressId(costumeId) || costumeId < GameDefine.DRESS_SSR_ID)
			{
				return ConvertRealCostumeId(costumeId);
			}
			int modelDressId = (cardId != 0) ? StageUtil.GetModelDressId(cardId) : GameDefine.DRESS_DEFAULT_ID;
			if (StageUtil.IsModelCommonDressId(modelDressId))
			{
				return costumeId % COMMON_DRESS_DIGIT;
			}
			return GameDefine.DRESS_SSR_ID;
		}

		/// <summary>
		/// Whether a chara of the attribute may wear the dress of a costume id: a dress with no
		/// target may be worn by all, one with targets by the charas it names or by the attribute
		/// it names.
		/// </summary>
		public static bool IsEquipableDress(int costumeId, int charaId, GameDefine.eAttributeType attribute)
		{
			MasterDressTarget.DressTarget target = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressTarget.Get(ConvertRealCostumeId(costumeId));
			if (target == null)
			{
				return true;
			}
			List<ObscuredInt> charaList = target.targetCharacterList;
			for (int i = 0; i < charaList.Count; i++)
			{
				if ((int)charaList[i] == charaId)
				{
					return true;
				}
			}
			return IsTargetAttribute((int)target.targetCharaType, attribute);
		}

		/// <summary>
		/// The model dress of a unit costume for a chara of the attribute: the unit dress when the
		/// chara may wear it, otherwise the default dress.
		/// </summary>
		public static int ConvertUnitDressModelId(int costumeId, int charaId, GameDefine.eAttributeType attribute)
		{
			if (IsEquipableDress(costumeId, charaId, attribute))
			{
				return ConvertRealCostumeId(costumeId);
			}
			return GameDefine.DRESS_DEFAULT_ID;
		}
	}
}
