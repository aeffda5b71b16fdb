/*
 * Shows a count badge for a room ticket board, driven by a Flash animation object. Init attaches a
 * FlashOperateStage to the given object and looks up two named motions, a number and a balloon.
 * SetParam then pauses those motions at positions chosen from the parcel count. SetDepth sets the
 * sort offset and moves the icon to match. Init must run before SetParam, which uses the Flash
 * component without a null check.
 */
using UnityEngine;

namespace Stage
{
    public class RoomTicketBoardIcon : MonoBehaviour
    {
        /// <summary>
        /// Number and Baloon are slot indices into the Flash motion table; Max is the slot count
        /// given to CreateMotion.
        /// </summary>
        public enum Motion
        {
            Number,
            Baloon,

            Max,
        }
        private const string MOT_NUMBER = "MOT_dum_number_00";
        private const string MOT_BALOON = "MOT_dum_balloon_00";

        [SerializeField]
        private BoxCollider _boxCollider;
        public BoxCollider boxCollider
        {
            get { return _boxCollider; }
        }

        private int _itemIndex;
        public int itemIndex
        {
            get { return _itemIndex; }
        }
        private FlashOperateStage _flashOperate;

        /// <summary>
        /// Moves this object, but not its children, to the "Room" layer each time it is enabled;
        /// SetParam also calls it directly to re-apply the layer.
        /// </summary>
        private void OnEnable()
        {
            gameObject.layer = LayerMask.NameToLayer("Room");
        }
        /// <summary>
        /// The motions are looked up by name into fixed slots, so GetMotion((int)Motion.Number)
        /// later returns MOT_dum_number_00 and Baloon returns MOT_dum_balloon_00.
        /// </summary>
        public void Init(int itemIndex, GameObject flashObject)
        {
            _itemIndex = itemIndex;

            _flashOperate = flashObject.AddComponent<FlashOperateStage>();
            RoomSingleton<RoomFlashCallbackManager>.instance.Run();
            _flashOperate.SetFlash();
            _flashOperate.CreateMotion((int)Motion.Max);
            _flashOperate.SearchMotion((int)Motion.Number, MOT_NUMBER, false);
            _flashOperate.SearchMotion((int)Motion.Baloon, MOT_BALOON, false);

        }
        /// <summary>
        /// Does nothing before Init has created the Flash component.
        /// </summary>
        public void SetDepth(int Depth)
        {
            if (_flashOperate != null)
            {
                _flashOperate.sortOffset = Depth;
                this.transform.localPosition = RoomUtil.DepthToPos(transform.localPosition, Depth);
            }
        }
        /// <summary>
        /// A count of 0 or less hides the badge. A count above 5 returns early and leaves the badge
        /// as it was. For 1 to 5, the number motion is paused at parcelNum - 1, so 3 gives 2.
        /// </summary>
        public void SetParam(int parcelNum, int max)
        {
            if (parcelNum <= 0)
            {
                _flashOperate.gameObject.SetActive(false);
                return;
            }
            if (parcelNum > 5)
            {
                return;
            }
            _flashOperate.gameObject.SetActive(true);
            // The balloon motion is paused at 1 when the count equals max and at 0 otherwise; for
            // example, parcelNum 4 with max 4 gives 1.
            if (max == parcelNum)
            {
                _flashOperate.GetMotion((int)Motion.Number).GameObject.SetActive(true);
                OnEnable();
                _flashOperate.GetMotion((int)Motion.Number).SetMotionPause(parcelNum - 1);
                _flashOperate.GetMotion((int)Motion.Baloon).SetMotionPause(1);
            }
            else
            {
                _flashOperate.GetMotion((int)Motion.Number).GameObject.SetActive(true);
                OnEnable();
                _flashOperate.GetMotion((int)Motion.Number).SetMotionPause(parcelNum - 1);
                _flashOperate.GetMotion((int)Motion.Baloon).SetMotionPause(0);
            }
        }

    }
}
