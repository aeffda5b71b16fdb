using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 噂話一覧の一行: one character's icon and a button for each of the character's tips, with a
	/// comic's thumbnail in the comic view, and a new mark on each tip not read yet.
	/// </summary>
	public class GossipPlate : MonoBehaviour
	{
		const string COMIC_S_ASSET_PATH = "Comic/{0:D3}/comic_{0:D3}_{1:D2}_s";
		const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}";

		[SerializeField]
		private UITexture _charaIcon;			// キャラアイコン

		[SerializeField]
		private GameObject[] _buttons;			// 噂・漫画のボタン

		[SerializeField]
		private UITexture[] _comicTextures;		// 漫画のサムネイル

		[SerializeField]
		private GameObject[] _newIcons;			// 未読マーク

		public Gossip.GossipData _gossipData;

		private Gossip _gossip;
		private Gossip.GossipViewType _gossipViewType;

		public void Init(Gossip gossip)
		{
			_gossip = gossip;
		}

		/// <summary>
		/// Shows a character's tips; the pictures come from the gossip view's texture pool, which
		/// has loaded them all.
		/// </summary>
		public void SetGossipData(Gossip.GossipData gossipData, Gossip.GossipViewType gossipViewType, Gossip gossip)
		{
			_gossipData = gossipData;
			_gossipViewType = gossipViewType;
			_gossip = gossip;

			_charaIcon.mainTexture = gossip._texturePool.GetPoolTexture(string.Format(CHARA_ICON_PATH, gossipData.charaId));

			LocalData.GossipSaveData gossipSaveData = SingletonMonoBehaviour<LocalData>.instance.gossipSaveData;
			bool isComic = (gossipViewType == Gossip.GossipViewType.Comic);

			for (int index = 0; index < _buttons.Length; ++index)
			{
				bool exists = index < gossipData.gossips.Count;
				_buttons[index].SetActive(exists);

				_comicTextures[index].gameObject.SetActive(exists && isComic);
				if (exists && isComic)
				{
					// The page number is the tip's place in the list, from 1.
					_comicTextures[index].mainTexture = gossip._texturePool.GetPoolTexture(string.Format(COMIC_S_ASSET_PATH, gossipData.charaId, index + 1));
				}

				// A tip the player has is saved as false until it is read.
				bool isNew = false;
				if (exists)
				{
					bool isRead;
					isNew = gossipSaveData._checkedGossipDictionary.TryGetValue(gossipData.gossips[index].ToString(), out isRead) && !isRead;
				}
				_newIcons[index].SetActive(isNew);
			}
		}

		public void RemoveNew(int index)
		{
			_newIcons[index].SetActive(false);
		}

		/// <summary>
		/// A tip's button, given as the event's parameter.
		/// </summary>
		public void OnClickButton(GameObject button)
		{
			int index = System.Array.IndexOf(_buttons, button);

			if (_gossipViewType == Gossip.GossipViewType.Comic)
			{
				_gossip.OnComicPressed(this, index);
			}
			else
			{
				_gossip.OnGossipPressed(this, index);
			}
		}
	}
}
