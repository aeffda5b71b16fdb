/*
 * Shows one gallery card as either a character picture or a placeholder, marks selection by
 * swapping the frame sprite, and reports taps and long presses to its owner by index. SetShowIcon
 * must run first to store the card, index and callbacks. Taps count only while the picture is
 * shown. A press schedules a check 0.3 seconds later that fires the press callback if the press is
 * still held.
 */
using UnityEngine;
using System;

namespace Stage
{
    public class GalleryCardIcon : MonoBehaviour
    {
        private const string CARD_FRAME_XS_NORMAL = "frame_card_xs";
        private const string CARD_FRAME_XS_SELECTED = "frame_card_xs_02";

        [SerializeField] public UITexture _spriteCharaIcon;
        [SerializeField] public UISprite _spriteHatenaIcon;
        [SerializeField] public UISprite _spriteFrame;
        [SerializeField] public GameObject _textFrame;

        public MasterCardData.CardData _cardData;
        /// <summary>
        /// Stays -1 until SetShowIcon assigns an index.
        /// </summary>
        private int _index = -1;
        public int index
        {
            get
            {
                return _index;
            }
        }
        private Action<int, GameObject> _callbackClick;
        private Action<int> _callbackPress;
        private bool _pressFlag = false;
        private bool _pressStartFlag = false;

        /// <summary>
        /// hasCard picks picture or placeholder. A null callbackPress makes long presses do
        /// nothing.
        /// </summary>
        public void SetShowIcon(MasterCardData.CardData cardData, bool hasCard, Action<int, GameObject> callbackClick, int index, Action<int> callbackPress = null, bool isLoveMax = false)
        {
            _callbackClick = callbackClick;
            _callbackPress = callbackPress;
            _cardData = cardData;
            _index = index;

            if (hasCard == true)
            {
                _spriteCharaIcon.gameObject.SetActive(true);
                _spriteHatenaIcon.gameObject.SetActive(false);
            }
            else
            {
                _spriteCharaIcon.gameObject.SetActive(false);
                _spriteHatenaIcon.gameObject.SetActive(true);
            }
            if (isLoveMax)
            {
                _textFrame.SetActive(true);
            }
            else
            {
                _textFrame.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the picture whatever hasCard was, so after this call a placeholder tile also
        /// accepts taps.
        /// </summary>
        public void SetTexture(Texture2D texture)
        {
            _spriteCharaIcon.mainTexture = texture;
            _spriteCharaIcon.gameObject.SetActive(true);
            _spriteHatenaIcon.gameObject.SetActive(false);
        }

        public void SetSelectFlag(bool flag)
        {
            if (flag == true)
            {
                _spriteFrame.spriteName = CARD_FRAME_XS_SELECTED;
            }
            else
            {
                _spriteFrame.spriteName = CARD_FRAME_XS_NORMAL;
            }
        }

        //通常タップ
        private void OnClick()
        {
            // An inactive picture means the placeholder is showing, so the tap is ignored with no
            // sound.
            if (_spriteCharaIcon.gameObject.activeSelf)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
                if (_callbackClick != null)
                {
                    if (_cardData != null)
                    {
                        _callbackClick(_index, this.gameObject);
                    }
                }
            }
        }

        //長押し
        private void OnPress(bool flag)
        {
            _pressFlag = flag;
            if (flag == true && _pressStartFlag ==false)
            {
                _pressStartFlag = true;
                // For example, a release at 0.2 seconds clears _pressFlag before the check runs,
                // so no callback fires.
                Invoke("SetPressInvoke", 0.3f);
            }
            if (_pressStartFlag == true)
                _pressStartFlag = false;
        }

        private void OnDragOut()
        {
            // Dragging off the icon cancels a pending long press the same way a release does.
            _pressFlag = false;
        }

        private void SetPressInvoke()
        {
            // Only a press still held at the delayed check counts as a long press.
            if (_pressFlag == true)
            {
                if (_callbackPress != null)
                {
                    _callbackPress(_index);
                }
                if (_pressStartFlag == true)
                    _pressStartFlag = false;
            }
        }
    }
}
