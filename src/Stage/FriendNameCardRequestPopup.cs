/*
 * When Init is called, fills the name card request popup's title and explanation labels from
 * master static text.
 */
using UnityEngine;

namespace Stage
{
	public class FriendNameCardRequestPopup : MonoBehaviour
	{
		[SerializeField]
		UILabel _titleLabel;

		[SerializeField]
		UILabel _explainLabel;

		public void Init()
		{
			MasterDataManager dataMgr = SingletonMonoBehaviour<MasterDataManager>.instance;
			_titleLabel.text	= dataMgr.GetStaticText(StaticText.TextId.Friend0078);
			_explainLabel.text	= dataMgr.GetStaticText(StaticText.TextId.Friend0079);
		}
	}
}
