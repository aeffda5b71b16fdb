/*
 * Shows a lottery result. Init sets the title from the Lottery string category. SetData picks a
 * message format by reward type and fills it with the card name, amount, room item name or item
 * details. It then loads the reward icon and toggles the object to refresh the display.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// 抽選結果を表示するポップアップ
	/// </summary>
	public class LoginBonusSpecialRewardPopup : MonoBehaviour 
	{
		/// <summary>
		/// Row indices within MasterString's Lottery category.
		/// </summary>
		private const int INDEX_STR_TITLE = 6;
		private const int INDEX_STR_JEWEL = 7;
		private const int INDEX_STR_ITEM = 8;
		private const int INDEX_STR_FRIEND_POINT = 9;
		private const int INDEX_STR_MONEY = 10;
		private const int INDEX_STR_CARD = 11;
		private const int INDEX_STR_ROOM = 12;

		[SerializeField]	private UILabel _titleText;
		[SerializeField]	private UITexture _icon;
		[SerializeField]	private UILabel _iconText;
		
		// 抽選：ローカライズ文言などを準備する
		public void Init()
		{
			// タイトルテキストを取得し設定する
			this._titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_TITLE);
		}
		
		// 抽選：抽選結果を表示する
		public void SetData(int type, int id, int value)
		{
			// マスターデータ管理を取得
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Stays empty for reward types the switch does not handle, which blanks the label
			// while the icon still loads.
			string str = string.Empty;
			// 抽選でもらえるアイテムの種類で文言を変えるため種類ごとに文言を置き換えていく
			switch((GameDefine.eRewardType)type)
			{
			case GameDefine.eRewardType.Card: // カードの場合
				string cardFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_CARD);
				MasterCardData.CardData cardData = master.masterCardData.dictionary[id] as MasterCardData.CardData;
				str = string.Format(cardFormat, cardData.GetNameWithTitleSeparate());
				break;
			// Charge and free jewels share one format.
			case GameDefine.eRewardType.ChargeJewel:
			case GameDefine.eRewardType.FreeJewel: // ジュエルの場合
				string jewelFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_JEWEL);
				str = string.Format(jewelFormat, value);
				break;
			case GameDefine.eRewardType.Money: // コインの場合
				string moneyFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_MONEY);
				str = string.Format(moneyFormat, value);
				break;
			case GameDefine.eRewardType.FriendPoint: // フレポの場合
				string friendPointFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_FRIEND_POINT);
				str = string.Format(friendPointFormat, value);
				break;
			case GameDefine.eRewardType.RoomItem: // ルーム家具の場合
				string roomItemFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_ROOM);
				// Room items show a name from masterRoomItemExtension rather than a count.
				str = string.Format(roomItemFormat, master.masterRoomItemExtension.GetSubLiveItemName(id));
				break;
			case GameDefine.eRewardType.Item: // アイテムの場合(アイテム名・個数・追加表示)
				MasterItemData.ItemData item = master.masterItemData.dictionary[id];
				string itemFormat = master.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_ITEM);
				string addTextData = master.masterItemData.GetAddTextData((int)item.id);
				// The format takes three values: item name, count and extra text from
				// GetAddTextData.
				str = string.Format(itemFormat, item.name, value, addTextData);
				break;
			}
			// ローカライズした抽選結果文言をウィンドウに出力する
			this._iconText.text = str;

			// 報酬に該当するアイコンのパスを取得する
			string iconTexturePath = StageUtil.GetRewardIconTexturePath(type, id, 0, false);
			
			// アイコン画像を読み込んで設定する
			this._icon.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(iconTexturePath, true, false) as Texture2D;

			// 表示を更新するためアクティブを切り替える
			this.gameObject.SetActive(false);
			// Deactivating and then reactivating the object refreshes the display.
			this.gameObject.SetActive(true);
		}
	}
}
