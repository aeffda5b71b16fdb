/*
 * Shared constants for the member screens: unit and member counts, limits, experience and bonus
 * rates, format strings for status and skill labels and for card image, atlas and asset bundle
 * paths, and the card given per attribute in the tutorial. MemberEdit declares its own private
 * UNIT_MAX and UNIT_MEMBER_NUM with the same values, so changing them here does not change that
 * class.
 */
using System.Collections.Generic;


namespace Stage
{
	// メンバー系定数定義
	public class MemberDefine
	{
		// チーム数
		public const int UNIT_MAX = 9;
		// チームメンバー数
		public const int UNIT_MEMBER_NUM = 5;
		// 特訓メンバー数
		public const int TRAINING_MEMBER_NUM = 20;
		// 凸リミット
		public const int LIMIT_NUM = 20;
		// 売却メンバーMAX_NUM
		public const int SELL_MEMBER_NUM = 20;
		// トレーナーカードへの経験値加算倍率
		public const float ADD_TRAINER_CARD_EXP_RATE = 0.5f;
		/// <summary>
		/// Its value is the reciprocal of ADD_TRAINER_CARD_EXP_RATE, since 0.5 × 2 = 1.
		/// </summary>
		public const float ADD_TRAINER_CARD_EXP_RATE_FOR_SERVER_CALC = 2f;
		// 同属性ボーナス(特訓時のメンバー表示で使用する)
		public const float SAME_ATTRIBUTE_BONUS_RATE = 1.2f;
		// スキルLvの上昇確率の上限値[%]
		public const int SKILL_UP_RATE_LIMIT = 100;
		
		// 所持アイドル
		public const int CARD_MAX = 200;
		
		public const int ITEM_KIND_MAX = 4;
		
		public const int SKILL_MAX_LEVEL = 10;
		
		/// <summary>
		/// "{0:0}" rounds to a whole number, so 1234.6 gives "/1235(" and the parenthesis is left
		/// open.
		/// </summary>
		public const string STATUS_MAX_STRING = "/{0:0}(";
		
		/// <summary>
		/// The maximum of 10 is written into the text and matches SKILL_MAX_LEVEL, so level 7 gives
		/// "7/10".
		/// </summary>
		public const string SKILL_STRING = "{0}/10";
		public const string NOW_VALUE_STRING = "{0:0}(";
		public const string PLUS_VALUE_STIRNG = "+{0:0}";

		public const int ALL_POTENTIAL_MAX_LEVEL = 25;	// 全てのポテンシャルのMAXレベル
		public const int POTENTIAL_MAX_LEVEL = 10;	// ポテンシャルのMAXレベル
		public const int POTENTIAL_MAX_ITEM_NUM = 5;		// 使用できるアイテム数

		public const int MAX_MOVE_CARD_STORAGE_SELECT = 20;		// 保管BOXのカードMAX
		
		/// <summary>
		/// Both placeholders take the same argument padded to six digits, so id 1234 gives
		/// "Card/001234/card/card_001234_ss".
		/// </summary>
		public const string CARD_SS_SIZE = "Card/{0:000000}/card/card_{0:000000}_ss";
		public const string CARD_S_SIZE = "Card/{0:000000}/card/card_{0:000000}_s";
		public const string CARD_M_SIZE = "Card/{0:000000}/card/card_{0:000000}_m";
		public const string CARD_L_SIZE = "Card/{0:000000}/card/card_{0:000000}_l";
		public const string CARD_XL_SIZE = "Card/{0:000000}/card/card_{0:000000}_xl";
		public const string CARD_PETIT = "Card/{0:000000}/petit/petit_{0:000000}";

		public const string IDOL_ATLAS_NAME = "Atlas/Card/{0:000000}/{0:000000}";
		public const string ICON_ATLAS_NAME = "Atlas/Common/Icon";
		public const string ITEM_ATLAS_NAME = "Atlas/Item/Item";
		public const string DEFAULT_S_SIZE_CARD = "Card/Default/icon_card_default_s";
		public const string DEFAULT_M_SIZE_CARD = "Card/Default/icon_card_default_m";
		/// <summary>
		/// "{0:00}" pads to two digits, so 3 gives "icon_type_03".
		/// </summary>
		public const string ATTRIBUTE_ICON_PATH = "icon_type_{0:00}";
		public const string RARITY_ICON_PATH = "icon_rarity_{0:00}";
		public const string EMPTY_PATH = "icon_card_question_04_s_2";
		
		/// <summary>
		/// Asset bundle file names use the same six-digit padding as the card paths above.
		/// </summary>
		public const string CARD_SS_ASSET = "card_{0:000000}_ss.unity3d";
		public const string CARD_S_ASSET = "card_{0:000000}_s.unity3d";
		public const string CARD_M_ASSET = "card_{0:000000}_m.unity3d";
		public const string CARD_L_ASSET = "card_{0:000000}_l.unity3d";
		public const string CARD_XL_ASSET = "card_{0:000000}_xl.unity3d";

		// チュートリアルで持たせるアイドルリスト
		static public Dictionary<GameDefine.eAttributeType, int> tutorialCardList = new Dictionary<GameDefine.eAttributeType, int>()
		{
			{ GameDefine.eAttributeType.Cute, 100001 },
			{ GameDefine.eAttributeType.Cool, 200001 },
			{ GameDefine.eAttributeType.Passion, 300001 },
		};
	}
}
