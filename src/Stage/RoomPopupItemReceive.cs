/*
 * Shows one received reward: SetPopupData writes the fixed title, info and warning texts, loads
 * the reward image at once under the name RoomUtil builds, and formats the quantity line by reward
 * type. POPUP_HEIGHT is exposed as a public constant.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupItemReceive : MonoBehaviour
	{
		#region const
		public const float POPUP_HEIGHT = 390f;
		#endregion

		#region Serialize
		[SerializeField]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelInfo;
		[SerializeField]
		private UITexture _textureReceiveItem;
		[SerializeField]
		private UILabel _labelReceiveItem;
		[SerializeField]
		private UILabel _labelWarning;
		#endregion

		public void Init ()
		{
		}

		public void SetPopupData(GameDefine.eRewardType rewardType, int rewardId, int rewardNum, string imageName)
		{
			var data = SingletonMonoBehaviour<MasterDataManager>.instance;
			_labelTitle.text = data.GetStaticText(StaticText.TextId.Room0162);
			_labelInfo.text = data.GetStaticText(StaticText.TextId.Room0136);
			_labelWarning.text = data.GetStaticText(StaticText.TextId.Room0163);

			// The texture must load, because its width and height are read at once to snap the
			// widget size through calcTextureSize.
			var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(RoomUtil.GetItemRewardTextureName(rewardType, rewardId, imageName), true);
			_textureReceiveItem.mainTexture = texture;
			_textureReceiveItem.MakePixelPerfect();
			_textureReceiveItem.width = ResourcesManager.calcTextureSize(texture.width);
			_textureReceiveItem.height = ResourcesManager.calcTextureSize(texture.height);

			var name = StageUtil.GetRewardName(rewardType, rewardId);
			// Money shows only the amount through Common0062; every other type puts the reward
			// name before the Common0079 count text.
			switch (rewardType) {
			case GameDefine.eRewardType.Money:
				_labelReceiveItem.text = string.Format(data.GetStaticText(StaticText.TextId.Common0062), rewardNum);
				break;
			default:
				_labelReceiveItem.text = name + string.Format(data.GetStaticText(StaticText.TextId.Common0079), rewardNum);
				break;
			}
		}

		public void FinishOpenPopup()
		{
		}
	}
}
