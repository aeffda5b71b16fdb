/*
 * Holds guest-setting state for a profile: one leader card and four support cards, all indexed by
 * attribute value minus one. For the player's own profile, the constructor reads serial ids from
 * user data, resolves them to card data through WorkCardData and mirrors them into TempData. It
 * also records default serial ids that isChangeData compares against. For a friend, card data is
 * taken directly from the TempData friend selection and no serial ids are stored. The getters read
 * name, stats, potential, center effect, rarity and attribute from the stored support card data.
 */
using System.Collections.Generic;

namespace Stage {
	/// <summary>
	/// ゲスト設定に関するデータを格納するクラス
	/// </summary>
	public class ProfileGuestSettingData {

		public enum eChangeType {
			None		// なし
			, Leader	// リーダーアイドルの変更
			, GuestCute	// 属性キュートサポートアイドルの変更
			, GuestCool	// 属性クールサポートアイドルの変更
			, GuestPassion // 属性パッションサポートアイドルの変更
			, GuestAll	// ALLサポートアイドルの変更
		}

		#region properties
		const StaticText.TextId NO_SKILL = StaticText.TextId.Idle0064;			// なし

		// 変更タイプ
		private eChangeType _changeType;
		private int _leaderSerialId;
		private int _defaultLeaderSerialId;
		private WorkCardData.CardData _leaderCardData = new WorkCardData.CardData();
		private WorkCardData.CardData[] _supportCardData = new WorkCardData.CardData[4];
		private int[] _supportSerialId = new int[4];
		//WorkDataの取得
		private WorkCardData		_workCardData		= SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
		// セットされていたアイドルのデフォルトシリアルID
		private int[] _defaultSupportSerialId = new int[4];
		#endregion

		#region properties getter
		public eChangeType changeType { get { return this._changeType; } set { this._changeType = value; } }
		/// <summary> リーダーアイドルのシリアルID </summary>
		public int leaderSerialId
		{ 
			get { return this._leaderSerialId; }
			// Every assignment, including the one in the constructor, resolves the card through
			// WorkCardData and writes the id into TempData.
			set {
				this._leaderSerialId = value;
				this._leaderCardData = this._workCardData.GetCardDataWithSerial(this._leaderSerialId);
				TempData.ProfileGuestSettingTempData tmp = SingletonMonoBehaviour<TempData>.instance.profileGuestSettingTemp;
				tmp.leaderSerialId = this._leaderSerialId;
			}
		}
		public WorkCardData.CardData	leaderCardData	{ get { return this._leaderCardData; } }
		#endregion


		#region method
		public ProfileGuestSettingData(bool isMyself)
		{
			//最初の情報
			if (isMyself)
			{
				WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
				//serialIDの取得
				this.leaderSerialId = (int)userData.leaderSerialId;
				// Defaults are copied from the same user data values, so isChangeData returns
				// false right after construction.
				this._defaultLeaderSerialId = (int)userData.leaderSerialId;
				int serialId;
				// 格納
				for (int i = 1; i < 5; i++)
				{
					serialId = (int)userData.GetSupportSerialId((GameDefine.eAttributeType)i);
					this.SetSupportSerialId((GameDefine.eAttributeType)i, serialId);
					// The default for attribute i is stored at index i - 1, matching
					// _supportSerialId.
					this._defaultSupportSerialId[i - 1] = serialId;
				}
			}
			else
			{
				// In the friend branch, serial ids and defaults all stay 0, so isChangeData
				// returns false. The leader is stored without going through the leaderSerialId
				// setter, so TempData is not written.
				TempData.FriendTempData tmpData = SingletonMonoBehaviour<TempData>.instance.selectFriendTemp;
				//サポートカードデータの取得
				SetFriendLeaderCardData(tmpData.cardData);
				for (int i = 1; i < 5; i++)
				{
					SetFriendSupporterCardDatas((GameDefine.eAttributeType)i, tmpData.GetSupporterCardData((GameDefine.eAttributeType)i));
				}
			}
		}

		//サポーターアイドルの情報を設定する
		public void SetSupportSerialId(GameDefine.eAttributeType attribute, int serialId)
		{
			// No range check is done; attribute values must be 1–4, or the index falls outside the
			// four-element arrays.
			this._supportSerialId[(int)attribute - 1] = serialId;
			this._supportCardData[(int)attribute - 1] = this._workCardData.GetCardDataWithSerial(serialId);
			// 一時データに設定保存
			TempData.ProfileGuestSettingTempData tmp = SingletonMonoBehaviour<TempData>.instance.profileGuestSettingTemp;
			tmp.SetSupportSerialId(attribute, serialId);
		}

		public int GetSupportSerialId( GameDefine.eAttributeType attribute )
		{
			return this._supportSerialId[ (int)attribute -1 ];
		}


		//フレンドリーダーデータの取得
		private void SetFriendLeaderCardData(WorkCardData.CardData cardData)
		{
			this._leaderCardData = cardData;
		}

		//フレンドサポーターデータの取得
		private void SetFriendSupporterCardDatas(GameDefine.eAttributeType attribute, WorkCardData.CardData cardData)
		{
			_supportCardData[(int)attribute - 1] = cardData;
		}

		//サポートアイドルに設定したカードデータを返す
		public WorkCardData.CardData GetSupportIdolWorkCardData(GameDefine.eAttributeType attribute)
		{
			return this._supportCardData[(int)attribute - 1];
		}

		//サポートアイドルにセットしたアイドルの名前を返す
		public string GetSupportIdolName(GameDefine.eAttributeType attribute)
		{
			return (string)this._supportCardData[(int)attribute - 1].GetName();
		}

		//ステータスの値を返す
		public int GetSupportIdolStatus(GameDefine.eAttributeType attribute, GameDefine.eCardParam param)
		{
			return (int)this._supportCardData[(int)attribute-1].GetParam((int)param);
		}

		//ポテンシャルの値を返す
		public int GetSupportIdolPotential(GameDefine.eAttributeType attribute, GameDefine.ePotentialType potential)
		{
			// A friend's card carries its own potential array. For the player's own cards, levels
			// come from the character dictionary, and 0 is returned when that dictionary is empty
			// or has no entry for the card's character.
			if (this._supportCardData[(int)attribute-1].isFriendData()) {
				return (int)this._supportCardData[(int)attribute-1].potential[(int)potential];
			}
			else {
				Dictionary<int, WorkCharaData.CharaData> dic = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;
				if (dic.Count == 0) {
					return 0;
				}
				WorkCharaData.CharaData charaData = null;
				dic.TryGetValue((int)this._supportCardData[(int)attribute-1].GetCharaId(), out charaData);
				if (charaData == null) {
					return 0;
				}
				switch(potential) {
				case GameDefine.ePotentialType.Vocal:
					return (int)charaData.potentialVocalLevel;
				case GameDefine.ePotentialType.Dance:
					return (int)charaData.potentialDanceLevel;
				case GameDefine.ePotentialType.Visual:
					return (int)charaData.potentialVisualLevel;
				case GameDefine.ePotentialType.Life:
					return (int)charaData.potentialLifeLevel;
				default:
					return 0;
				}
			}
		}

		//LeaderSkillを返す
		public string GetSupportIdolCenterEffect(GameDefine.eAttributeType attribute)
		{
			WorkCardData.LeaderSkillData leaderSkillData = _supportCardData[(int)attribute-1].leaderSkillData;
			// A card without a leader skill shows the "none" static text instead of an
			// explanation.
			if (leaderSkillData == null) {
				return SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(NO_SKILL);
			}
			return leaderSkillData.GetExplain();
		}

		//レアリティを返す
		public int GetSupportIdolRarity(GameDefine.eAttributeType attribute)
		{
			return (int)this._supportCardData[(int)attribute - 1].GetRarity();
		}

		//属性を返す
		public int GetSupportIdolAttribute(GameDefine.eAttributeType attribute)
		{
			return (int)this._supportCardData[(int)attribute - 1].GetAttribute();
		}

		/// <summary>
		/// 編集したかどうかの有無
		/// </summary>
		/// <returns></returns>
		public bool isChangeData()
		{
			// Compares current ids against the defaults captured at construction. For example, a
			// support slot at index 2 changed from 1001 to 1005 returns true, and restoring 1001
			// makes it false again.
			if (this._leaderSerialId != this._defaultLeaderSerialId) {
				return true;
			}
			for (int i = 1; i < 5; i++)
			{
				if (this._supportSerialId[i-1] != this._defaultSupportSerialId[i-1]) {
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
