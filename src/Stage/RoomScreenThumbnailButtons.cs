/*
 * Handles the buttons around a room screen thumbnail: moving it between two corner positions,
 * stepping its culling size up or down, and sliding the thumbnail out of view and back. ChangeMode
 * asks the RoomScreenThumbnail to move. It then repositions the button group and the slide toggle,
 * and swaps the icon and button sprites using lookup tables keyed by the new position. The culling
 * methods read the thumbnail's current culling type and set the neighbouring one, wrapping at
 * either end. ReceiptUI flips _isDrawThumbnail and plays the slide tween forward or back, turning
 * the thumbnail's collider off or on to match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
    public class RoomScreenThumbnailButtons : MonoBehaviour
    {
        [SerializeField]
        private RoomScreenThumbnail _thumbnail;

        [SerializeField]
        private GameObject _objGroup;
        [SerializeField]
        private GameObject _objReceipt;

        [SerializeField]
        private TweenPosition _tweenPosSlide;
        
        [SerializeField]
        private StageButton2D _buttonChange;  //パネル情報ボタン位置変更　ボタン
        [SerializeField]
        private StageButton2D _buttonCullingSub;  //パネル情報カリングサイズ　ボタン
        [SerializeField]
        private StageButton2D _buttonCullingAdd;  //パネル情報カリングサイズ　ボタン

        [SerializeField]
        private UISprite _spriteChange;
        [SerializeField]
        private UISprite _spriteCullingSub;
        [SerializeField]
        private UISprite _spriteCullingAdd;
        [SerializeField]
        private UISprite _spriteReceipt;

        /// <summary>
        /// True while the thumbnail is shown; it starts true, so the first ReceiptUI call hides the
        /// thumbnail.
        /// </summary>
        private bool _isDrawThumbnail = true;


        /// <summary>
        /// These tables hold entries only for LeftTop and LeftButtom, so the lookups in ChangeMode
        /// need posType to be one of those two.
        /// </summary>
        private static readonly Dictionary<RoomScreenThumbnail.ePosType, Vector2> DIC_GROUP_POS = new Dictionary<RoomScreenThumbnail.ePosType, Vector2>()
        { 
            { RoomScreenThumbnail.ePosType.LeftTop, new Vector2(-178f, -156f) }, 
            { RoomScreenThumbnail.ePosType.LeftButtom, new Vector2(-178f, 156f) }
        };

        private static readonly Dictionary<RoomScreenThumbnail.ePosType, Vector2> DIC_RECEIPT_POS = new Dictionary<RoomScreenThumbnail.ePosType, Vector2>()
        { 
            { RoomScreenThumbnail.ePosType.LeftTop, new Vector2(240f, 92f) }, 
            { RoomScreenThumbnail.ePosType.LeftButtom, new Vector2(240f, -92f) }
        };

        private static readonly Dictionary<RoomScreenThumbnail.ePosType, string> DIC_GROUP_BUTTON_NAME = new Dictionary<RoomScreenThumbnail.ePosType, string>()
        {
            { RoomScreenThumbnail.ePosType.LeftTop, "button_yellow_02" },
            { RoomScreenThumbnail.ePosType.LeftButtom, "button_yellow_01" }
        };
        
        private static readonly Dictionary<RoomScreenThumbnail.ePosType, string> DIC_CHANGE_ICON_NAME = new Dictionary<RoomScreenThumbnail.ePosType, string>()
        {
            { RoomScreenThumbnail.ePosType.LeftTop, "icon_symbol_37" },
            { RoomScreenThumbnail.ePosType.LeftButtom, "icon_symbol_36" }
        };

        /// <summary>
        /// Vertical offset shared by the three group icons and their colliders; its sign flips with
        /// the position.
        /// </summary>
        private static readonly Dictionary<RoomScreenThumbnail.ePosType, float> DIC_CHANGE_ICON_MOVE_POS = new Dictionary<RoomScreenThumbnail.ePosType, float>()
        {
            { RoomScreenThumbnail.ePosType.LeftTop, 4f },
            { RoomScreenThumbnail.ePosType.LeftButtom, -4f },
        };
        
        private const string RECEIPT_ARROW_NAME_L  = "icon_arrow_15_l";
        private const string RECEIPT_ARROW_NAME_R  = "icon_arrow_15_r";

        //移動先設定
        public void ChangeMode()
        {
            // Toggles between the two positions; any other value is left unchanged.
            switch (_thumbnail.posType)
            {
                case RoomScreenThumbnail.ePosType.LeftTop:
                    _thumbnail.ChangePos(RoomScreenThumbnail.ePosType.LeftButtom);
                    break;

                case RoomScreenThumbnail.ePosType.LeftButtom:
                    _thumbnail.ChangePos(RoomScreenThumbnail.ePosType.LeftTop);
                    break;
            }

            // Read back after ChangePos so the layout follows the position the thumbnail now
            // reports.
            var type = _thumbnail.posType;

            //各パーツの位置・スプライトの変更
            _spriteChange.spriteName = DIC_CHANGE_ICON_NAME[type];

            var groupButtonName = DIC_GROUP_BUTTON_NAME[type];
            var setPos = new Vector3(0f, DIC_CHANGE_ICON_MOVE_POS[type], 0f);
            // Moves each icon and its button's BoxCollider center by the same offset so the touch
            // area stays over the icon. It also gives the button one sprite for both normal and
            // pressed states; the StageButton2D fields are passed in as UIButton.
            Action<UISprite, UIButton> WrapFunc = (sprite, button) =>
            {
                sprite.transform.localPosition = setPos;

                var boxCol = button.GetComponent<BoxCollider>();
                boxCol.center = setPos;

                button.normalSprite  = groupButtonName;
                button.pressedSprite = groupButtonName;
            };
            WrapFunc(_spriteChange,     _buttonChange);
            WrapFunc(_spriteCullingSub, _buttonCullingSub);
            WrapFunc(_spriteCullingAdd, _buttonCullingAdd);

            _objGroup.transform.localPosition   = DIC_GROUP_POS[type];
            _objReceipt.transform.localPosition = DIC_RECEIPT_POS[type];
        }


        public void ChangeCullingSub()
        {
            //カリングサイズ変更処理
            int cType = ((int)_thumbnail.cullingType) - 1;
            // Stepping below zero wraps around to L.
            if(cType < 0) {
                _thumbnail.SetCullingSize(RoomScreenThumbnail.eCullingType.L);
            }
            else {
                _thumbnail.SetCullingSize((RoomScreenThumbnail.eCullingType)cType);
            }
        }

        public void ChangeCullingAdd()
        {
            //カリングサイズ変更処理
            int cType = ((int)_thumbnail.cullingType) + 1;
            // Example: from an int value of 2 the step gives 3, which is past the top and wraps to
            // S.
            if (cType > 2)
            {
                _thumbnail.SetCullingSize(RoomScreenThumbnail.eCullingType.S);
            }
            else
            {
                _thumbnail.SetCullingSize((RoomScreenThumbnail.eCullingType)cType);
            }
        }

        public void ReceiptUI()
        {
            _isDrawThumbnail = !_isDrawThumbnail;

            BoxCollider boxCol = _thumbnail.GetComponent<BoxCollider>();

            // While the thumbnail is slid away its collider is disabled so it takes no touches,
            // and it is enabled again as the thumbnail slides back.
            if(_isDrawThumbnail)
            {
                boxCol.enabled = true;

                //スプライトの向きを変える
                _spriteReceipt.spriteName = RECEIPT_ARROW_NAME_L;

                // Showing plays the tween in reverse and hiding plays it forward, so the tween's
                // start position is the shown one.
                _tweenPosSlide.PlayReverse();
            }
            else
            {

                boxCol.enabled = false;

                //スプライトの向きを変える
                _spriteReceipt.spriteName = RECEIPT_ARROW_NAME_R;

                _tweenPosSlide.PlayForward();
            }
        }
    }
}
