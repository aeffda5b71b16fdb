/*
 * A pass-through view that starts scene loading on Start, then jumps to the view id saved in the
 * room work data and resets that id to Room_Mine for the next pass.
 */
using UnityEngine;

namespace Stage
{
    public class RoomBlankScene : ViewBase
    {
        public RoomBlankScene()
            : base()
        {

        }

        void Start()
        {
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        public override void StartViewProcess()
        {
            WorkRoomData work = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView((StageSceneDefine.eViewId)(int)work.blankSceneViewId, false);
            work.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Mine;
        }
    }
}
