/*
 * Fills a popup announcing one story. Init picks the title and explanation rows, from RoomCommon
 * when addRoom is true and from EventAtapon otherwise. SetData shows the story's title, subtitle
 * and thumbnail for a story id.
 */
using UnityEngine;

namespace Stage
{
    public class LiveResultAtaponStoryPopup : MonoBehaviour
    {
        /// <summary>
        /// RoomCommon rows used when Init receives addRoom true. The ATAPON_ pair below are
        /// EventAtapon rows used otherwise.
        /// </summary>
        private const int ADD_ROOM_STORY_INDEX_STR_TITLE = 1;
        private const int ADD_ROOM_STORY_INDEX_STR_EXPLAIN = 2;

        private const int ATAPON_STORY_INDEX_STR_TITLE = 44;
        private const int ATAPON_STORY_INDEX_STR_EXPLAIN = 45;
        
        [SerializeField]
        private UILabel _titleText;

        [SerializeField]
        private UILabel _explainText;

        [SerializeField]
        private UILabel _storyTitleText;

        [SerializeField]
        private UILabel _storySubTitleText;

        [SerializeField]
        private UITexture _icon;

        private bool _addRoom;

         public void Init(bool addRoom = false)
        {
            _addRoom = addRoom;

            if(_addRoom)
            {
                _titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.RoomCommon, LiveResultAtaponStoryPopup.ADD_ROOM_STORY_INDEX_STR_TITLE);
                _explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.RoomCommon, LiveResultAtaponStoryPopup.ADD_ROOM_STORY_INDEX_STR_EXPLAIN);
            }
            else
            {
                _titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponStoryPopup.ATAPON_STORY_INDEX_STR_TITLE);
                _explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponStoryPopup.ATAPON_STORY_INDEX_STR_EXPLAIN);
            }
        }

        public void SetData(int id)
        {
            MasterStoryDetail.StoryDetail data = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(id);
            _storyTitleText.text = data.title;
            _storySubTitleText.text = data.subTitle;

            // dialogId is zero-padded to seven digits, so dialogId 1234 becomes
            // Story/Thumbnail/thumbnail_0001234. The texture is looked up in
            // LiveResultDownloadManager under that name.
            var imagePath = string.Format("Story/Thumbnail/thumbnail_{0:0000000}", data.dialogId);
            _icon.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath);

            // Toggling the object reruns OnDisable and OnEnable after the new text and texture are
            // in place.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }
}
