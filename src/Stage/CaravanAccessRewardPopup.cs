/*
 * Shows one event access reward in a popup. Init stores the texture and creates a hidden card icon
 * under the reward icon. SetDataAccessReward then looks up the event's reward in master data. It
 * fills the name label and shows the stored texture either as the plain icon or, for card rewards,
 * through the card icon. Init must run before SetDataAccessReward, because the reward path uses
 * the card icon that Init creates.
 */
using UnityEngine;

namespace Stage
{
	public class CaravanAccessRewardPopup : MonoBehaviour
	{
		[SerializeField]
		private UITexture _rewardIcon;
		[SerializeField]
		private UILabel _nameLabel;
		[SerializeField]
		protected GameObject _prefabCardIcon;

		/// <summary>
		/// Created by Init from _prefabCardIcon as a child of the reward icon, so it is null until
		/// Init has run.
		/// </summary>
		private CardIcon _cardIcon;
		/// <summary>
		/// Texture given to Init. It is shown as the plain icon for most reward types and handed to
		/// the card icon for card rewards.
		/// </summary>
		private Texture2D _texture;

		public void Init(Texture2D texture)
		{
			_texture = texture;
			GameObject obj = NGUITools.AddChild(_rewardIcon.gameObject, _prefabCardIcon);
			_cardIcon = obj.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);
		}

		public void SetDataAccessReward(int eventId)
		{
			// When the event id has no access reward entry, nothing is touched and the popup keeps
			// whatever it showed before.
			if(SingletonMonoBehaviour<MasterDataManager>.instance.masterEventAccessReward.dictionary.ContainsKey(eventId))
			{
				// レンダリング用
				MasterEventAccessReward.EventAccessReward accessReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventAccessReward.dictionary[eventId];
				_rewardIcon.gameObject.SetActive(true);
				_nameLabel.gameObject.SetActive(true);

				// Both icons are cleared before the switch so a previous reward's image cannot
				// linger. Only the matching case sets a texture again. A reward type not covered
				// by the switch ends with both icons blank and the label keeping its old text.
				_rewardIcon.mainTexture = null;
				_cardIcon.SetTexture(null);
				_cardIcon.SetActiveAll(false);

				// addValue1 and addValue2 are used only by the Card case, where they are passed on
				// as card level and step.
				int rewardType = (int)accessReward.rewardType;
				int rewardId = (int)accessReward.rewardId;
				int rewardValue = (int)accessReward.rewardValue;
				int addValue1 = (int)accessReward.addValue1;
				int addValue2 = (int)accessReward.addValue2;

				// 報酬の検索と設定
				switch ((GameDefine.eRewardType)rewardType)
				{
					case GameDefine.eRewardType.Money:
					{
						string val = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
						// The static text is a format string whose {0} receives the amount, so a
						// rewardValue of 500 is inserted as "500".
						_nameLabel.text = string.Format(val,rewardValue);
						_rewardIcon.mainTexture = _texture;
						// リワードタイプがMoneyの場合、とくに追加情報はなし
					}
					break;
					case GameDefine.eRewardType.FriendPoint:
					{
						string val = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
						_nameLabel.text = string.Format(val,rewardValue);
						_rewardIcon.mainTexture = _texture;
					}
					break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
                    {
						string val = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
                        _nameLabel.text = string.Format(val, rewardValue);
						_rewardIcon.mainTexture = _texture;
					}
					break;
					case GameDefine.eRewardType.Item:
					{
						MasterItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
						// The item's extra text from GetAddTextData is appended to the format
						// string before formatting. In the result, {0} is the item name and {1} is
						// the count. The dictionary lookup on the next line throws if rewardId has
						// no item entry.
						string val = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0039) + itemData.GetAddTextData(rewardId);
						_nameLabel.text = string.Format(val, itemData.dictionary[rewardId].name, rewardValue);
						_rewardIcon.mainTexture = _texture;
					}
					break;
					case GameDefine.eRewardType.Card:
					{
						MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(rewardId);
						_nameLabel.text = cardData.name;
						// Card rewards draw through the card icon with level and step, leaving the
						// plain icon's mainTexture at null.
						SetCardIcon(cardData, addValue1, addValue2);
					}
					break;
					case GameDefine.eRewardType.RoomItem:
					{
						MasterRoomItem.RoomItem dt = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(rewardId);
						_nameLabel.text = dt.name;
						_rewardIcon.mainTexture = _texture;
					}
					break;
				}
			}
		}

		/// <summary>
		/// アイコン情報のセット
		/// </summary>
		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
		{
			// カードIDのセット
			_cardIcon.cardId = cardData.id;
			// CardIconを一旦すべて非表示
			_cardIcon.SetActiveAll(false);
			// 守護のセットは行わない
			_cardIcon.SetProtectFlag(false);
			// テクスチャーのセット
			_cardIcon.SetTexture(_texture);
			// リボンの表示を行わない
			_cardIcon.SetRibbonType(0);
			// フレームの表示
			_cardIcon.SetCardFrame(1);
			// ボーナスアイコンの表示を行わない
			_cardIcon.SetCardStatus(0);
			// MAゲージのサークル状態のセット
			_cardIcon.SetCircleClear();
			// レベルのセット
			_cardIcon.SetStatusLabel(cardLevel);

			// ★数とステップの設定
			_cardIcon.SetStarRank(cardStep, CardIcon.eCardFrameSize.SIZE_XS);
		}
	}
}
