/*
 * Holds the friend request popup's explanation label and fills it with the Friend0027 static text
 * when SetText is called.
 */
using UnityEngine;

namespace Stage
{
    public class LiveResultFriendRequestPopup : MonoBehaviour
    {
        private const StaticText.TextId STATIC_TEXT_CONFIRM = StaticText.TextId.Friend0027;

        [SerializeField]
        private UILabel _explainText;

        public void SetText()
        {
            _explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CONFIRM);
        }
    }
}
