using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 噂話を読むポップアップ.
	/// </summary>
	public class ReadGossipPopupDialog : MonoBehaviour
	{
		[SerializeField]
		private UILabel _titleLabel;

		[SerializeField]
		private UILabel _commentLabel;

		/// <summary>
		/// Shows the tip at index in the character's gossips list.
		/// </summary>
		public void SetData(Gossip.GossipData gossipData, int index, Gossip gossip)
		{
			MasterTips.Tips tips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips.dictionary[gossipData.gossips[index]];
			_titleLabel.text = tips.title;
			_commentLabel.text = StageUtil.ReplaceNewLine(tips.comment);
		}
	}
}
