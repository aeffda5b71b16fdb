/*
 * Init sets the result popup's explanation label from master static text.
 */
using UnityEngine;

namespace Stage
{
	public class FriendNameCardRequestResultPopup : MonoBehaviour
	{
		[SerializeField]
		UILabel _explainLabel;

		public void Init()
		{
			_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0080);
		}

	}
}
