using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 漫画を読むポップアップ.
	/// </summary>
	public class ReadComicPopupDialog : MonoBehaviour
	{
		/// <summary>
		/// The character id padded to three digits and the one-based page padded to two, as
		/// Gossip loads them.
		/// </summary>
		const string COMIC_M_ASSET_PATH = "Comic/{0:D3}/comic_{0:D3}_{1:D2}_m";
		const string COMIC_M_ASSET_NAME = "comic_{0:D3}_{1:D2}_m.unity3d";

		[SerializeField]
		private UILabel _titleLabel;

		[SerializeField]
		private UITexture _comicTexture;

		/// <summary>
		/// Shows page index + 1 of the character's comic. The texture comes from the view's pool,
		/// and is set when its load ends if it is not there yet.
		/// </summary>
		public void SetData(Gossip.GossipData gossipData, int index, Gossip gossip)
		{
			MasterTips.Tips tips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips.dictionary[gossipData.gossips[index]];
			_titleLabel.text = tips.title;

			string textureName = string.Format(COMIC_M_ASSET_NAME, gossipData.charaId, (index + 1));
			string texturePath = string.Format(COMIC_M_ASSET_PATH, gossipData.charaId, (index + 1));
			gossip._texturePool.AttachPoolTexture(textureName, texturePath, _comicTexture);
		}
	}
}
