/*
 * Shows a touchable delivery-box icon on the Room layer whose visuals are a flash object. Init
 * attaches a FlashOperateStage to the supplied flash object and stores the number motion, the
 * balloon motion and one plane under fixed index slots. SetParam then decides which parts are
 * visible and which frame each motion is paused on. SetDepth copies the depth into the flash sort
 * offset and moves the icon along depth. SetDepth does nothing before Init has run, and SetParam
 * uses _flashOperate without a null check, so Init must come first.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルームキット配達箱のアイコン.
	/// </summary>
	public class RoomDeliveryBoxIcon : MonoBehaviour {

        /// <summary>
        /// アイコンのモーション種類.
        /// </summary>
        public enum Motion
        {
            /// <summary>
            /// 数字.
            /// </summary>
            Number,
            /// <summary>
            /// ふきだし.
            /// </summary>
            Baloon,
            /// <summary>
            /// 最大値.
            /// </summary>
            Max,
        }

        /// <summary>
        /// プレーンの種類.
        /// </summary>
        public enum Plane
        {
            /// <summary>
            /// ふきだし最大値.
            /// </summary>
            MaxObj,
            /// <summary>
            /// 最大値.
            /// </summary>
            Max,
        }

        /// <summary>
        /// アイコンタイプ.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// アイテム.
            /// </summary>
            Item,
            /// <summary>
            /// プレゼント.
            /// </summary>
            MaxIcon,
        }

        /// <summary>
        /// モーション.
        /// NOTE:flamounスクリプトからの取込ですのでリネームしないこと
        /// </summary>
        private const string MOT_NUMBER = "MOT_dum_number_00";
        /// <summary>
        /// ふきだし
        /// NOTE:flamounスクリプトからの取込ですのでリネームしないこと
        /// </summary>
        private const string MOT_BALOON = "MOT_dum_balloon_00";
        /// <summary>
        /// ふきだしMAX
        /// NOTE:flamounスクリプトからの取込ですのでリネームしないこと
        /// </summary>
        private const string PLN_MAXOBJ = "OBJ_dum_balloon_00/PLN_object0";

        
        /// <summary>
	    /// タッチ処理用のブロックコライダー
	    /// </summary>
        [SerializeField] BoxCollider _boxCollider;

               /// <summary>
        /// アイテムインデックス.
        /// </summary>
        private int _itemIndex;

        /// <summary>
        /// タイプ.
        /// </summary>
        private Type _type;

        /// <summary>
        /// フラッシュ操作管理クラス(FLASHの当たり判定を有効にするため専用のスクリプトをアタッチして使用する).
        /// </summary>
        private FlashOperateStage _flashOperate;


        /// <summary>
	    /// タッチ処理用のコライダー.
	    /// </summary>
        public BoxCollider boxCollider
        {
            get
            {
                return _boxCollider;
            }
        }

		/// <summary>
		/// アイテムインデックスを取得.
		/// </summary>
        public int itemIndex
        {
            get
            {
                return _itemIndex;
            }
        }

        /// <summary>
        /// タイプを取得.
        /// </summary>
        public Type type { get { return _type; } }


        /// <summary>
		/// アクティブ有効時.
		/// </summary>
        private void OnEnable()
        {
            // The layer is set again on every enable, and SetParam calls this method directly so
            // the layer is reapplied after it toggles child objects.
            gameObject.layer = LayerMask.NameToLayer("Room");
        }

		/// <summary>
		/// 初期化.
		/// </summary>
        public void Init(int itemIndex, GameObject flashObject, Type type = Type.Item)
		{
            _itemIndex = itemIndex;

            _type = type;

            // The operator goes onto the supplied flash object, not onto this icon.
            _flashOperate = flashObject.AddComponent<FlashOperateStage>();

            // Every registered flash callback runs here, after the operator is attached and before
            // SetFlash.
            RoomSingleton<RoomFlashCallbackManager>.instance.Run();

            _flashOperate.SetFlash();
            // Motion.Max is 2, so two motion slots are created: Number at 0 and Baloon at 1. The
            // names are then resolved into those slots.
            _flashOperate.CreateMotion((int)Motion.Max);
            _flashOperate.SearchMotion((int)Motion.Number, MOT_NUMBER, false);
            _flashOperate.SearchMotion((int)Motion.Baloon, MOT_BALOON, false);

            // Plane.Max is 1, so a single plane slot is created, with MaxObj at 0.
            _flashOperate.CreatePlane((int)Plane.Max);
            _flashOperate.SearchPlane((int)Plane.MaxObj, PLN_MAXOBJ, false);
        }

        /// <summary>
        /// Depth幅のオフセット値をセット.
        /// </summary>
        public void SetDepth(int Depth)
        {
			if (_flashOperate != null)
            {
                // The same depth value drives both the sort offset and the local position computed
                // by RoomUtil.DepthToPos.
                _flashOperate.sortOffset = Depth;

                transform.localPosition = RoomUtil.DepthToPos(transform.localPosition, Depth);

            }
        }

        /// <summary>
		/// パラメータを設定.
		/// </summary>
        public void SetParam(int parcelNum, int max)
		{
            //設定された場合
            if (_type == Type.MaxIcon)
            {
                // For a MaxIcon, parcelNum and max are ignored. The number and the max plane are
                // hidden, and only the balloon is shown, paused on frame 1.
                _flashOperate.GetMotion((int)Motion.Number).GameObject.SetActive(false);
                _flashOperate.GetPlane((int)Plane.MaxObj).GameObject.SetActive(false);

                OnEnable();

                _flashOperate.GetMotion((int)Motion.Baloon).SetMotionPause(1);
            }
            else
            {
                // For an Item, a count of 0 or less hides the whole flash object and 1 to 5 shows
                // it. Above 5 neither branch runs, so the previous display is kept.
                if (parcelNum <= 0)
                {
                    // 0以下だったら非表示
                    _flashOperate.gameObject.SetActive(false);
                }
                else if (parcelNum <= 5)
                {
                    _flashOperate.gameObject.SetActive(true);

                    // Both branches show the number paused on frame parcelNum - 1. They differ
                    // only in the balloon frame, which is 1 when the count equals max and 0
                    // otherwise. For example, parcelNum 5 and max 5 give number frame 4 and
                    // balloon frame 1, while parcelNum 3 and max 5 give number frame 2 and balloon
                    // frame 0. The MaxObj plane is not touched on this path.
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
	}
}
