/*
 * Holds the name card settings sent to the server: content ids, per-item visibility switches, the
 * comment, and card and sign placement. NameCardInfoParam is the flat payload, with a nested
 * NameCardLayoutParam for positions, and NameCardInfoList wraps one such payload in its info
 * field. Both SetLocalWorkData methods copy the same fields from a WorkNameCardSetPostTemData, so
 * either route produces identical info contents.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage {
	///
	/// ネームカードセット関係
	///
	public class NameCardInfoList
	{
		/// <summary>
		/// Created together with the wrapper, so SetLocalWorkData can write into it without a null
		/// check.
		/// </summary>
		public NameCardInfoParam info = new NameCardInfoParam();

		public NameCardInfoList(){}

		public void SetLocalWorkData( WorkNameCardSetPostTemData postData )
		{
			// Every field is overwritten, including the layout, so nothing from an earlier call
			// survives.
			info.name_card_id = postData.nameCardId;
			info.card_id = postData.cardId;
			info.emblem_id_1 = postData.emblemId1;
			info.emblem_id_2 = postData.emblemId2;
			info.bg_id = postData.bgId;
			info.id_enabled = postData.nameCardIdEnabled;
			info.viewer_id_enabled = postData.viewIdEnabled;
			info.prp_enabled = postData.prpEnabled;
			info.plv_enabled = postData.plvEnabled;
			info.fan_enabled = postData.fanEnabled;
			info.rank_enabled = postData.rankEnabled;
			info.comment_enabled = postData.commentEnabled;
			info.card_enabled = postData.cardEnabled;
			info.sign_enabled = postData.signEnabled;
			info.img_enabled = postData.imgEnabled;
			info.comment = postData.comment;
			info.layout.place_type = postData.placeType;
			info.layout.card_x = postData.cardX;
			info.layout.card_y = postData.cardY;
			info.layout.sign_x = postData.signX;
			info.layout.sign_y = postData.signY;
		}
	}

	///
	/// ネームカードセット関係
	///
	public class NameCardInfoParam {
		public string	name_card_id;		//!< ネームカードID
		public int		card_id;			//!< カードID
		public int		emblem_id_1;		//!< エンブレムID1
		public int		emblem_id_2;		//!< エンブレムID2
		public int		bg_id;				//!< 背景ID
		public int		id_enabled;			//!< ID登録可否
		public int		viewer_id_enabled;	//!< viewer_id登録可否
		public int		prp_enabled;		//!< 総合性能登録可否
		public int		plv_enabled;		//!< 総合レベル登録可否
		public int		fan_enabled;		//!< ファン登録可否
		public int		rank_enabled;		//!< ランク登録可否
		public int		comment_enabled;	//!< プロデュースコメント可否
		public int		card_enabled;		//!< カード登録可否
		public int		sign_enabled;		//!< サイン登録可否
		public int		img_enabled;		//!< 画像登録可否
		public string	comment;			//!< プロデュースコメント
		/// <summary>
		/// Allocated with the object because SetLocalWorkData writes the layout fields directly and
		/// would fail on a null layout.
		/// </summary>
		public NameCardLayoutParam layout = new NameCardLayoutParam();
		
		public NameCardInfoParam() { }


		/// <summary>
		/// This is the same field-for-field copy as NameCardInfoList.SetLocalWorkData. The
		/// id_enabled and viewer_id_enabled writes come in the opposite order, but the result is
		/// identical.
		/// </summary>
		public void SetLocalWorkData( WorkNameCardSetPostTemData postData )
		{
			name_card_id = postData.nameCardId;
			card_id = postData.cardId;
			emblem_id_1 = postData.emblemId1;
			emblem_id_2 = postData.emblemId2;
			bg_id = postData.bgId;
			viewer_id_enabled = postData.viewIdEnabled;
			id_enabled = postData.nameCardIdEnabled;
			prp_enabled = postData.prpEnabled;
			plv_enabled = postData.plvEnabled;
			fan_enabled = postData.fanEnabled;
			rank_enabled = postData.rankEnabled;
			comment_enabled = postData.commentEnabled;
			card_enabled = postData.cardEnabled;
			sign_enabled = postData.signEnabled;
			img_enabled = postData.imgEnabled;
			comment = postData.comment;
			layout.place_type = postData.placeType;
			layout.card_x = postData.cardX;
			layout.card_y = postData.cardY;
			layout.sign_x = postData.signX;
			layout.sign_y = postData.signY;
		}
	}

	///
	/// ネームカード配置情報
	///
	public class NameCardLayoutParam {
		public int		place_type;		//!< 配置タイプ
		public int		card_x;			//!< カードx座標
		public int		card_y;			//!< カードy座標
		public int		sign_x;			//!< サインx座標
		public int		sign_y;			//!< サインy座標
	}
}
