/*
 * Holds the widgets of a single-item result popup. Through Init, it also creates a card icon under
 * the thumbnail so card images can be shown there.
 */
using UnityEngine;

namespace Stage
{
    public class GetResultItemPopupDialog : MonoBehaviour
    {
        public UISprite _typeIcon;
        public UISprite _rarelityIcon;
        public UILabel _presentName;
        public UILabel _labelTitle;
        public UILabel _labelComment;
        public UITexture _thumbIcon;
        public GameObject _table;
        public UIGrid _grid;

        public CardIcon _cardIcon;
        [SerializeField]
        private GameObject _prefabCardIcon;


        /// <summary>
        /// Instantiates the card icon prefab as a child of the thumbnail and resets it to a plain
        /// look: no protect flag, ribbon, status, star rank, circle, solo icon or texture, with a
        /// normal frame. Each call adds another child, so run it before _cardIcon is used and not
        /// repeatedly.
        /// </summary>
        public void Init()
        {
            GameObject cardIconObj = NGUITools.AddChild(_thumbIcon.gameObject, _prefabCardIcon);
            _cardIcon = cardIconObj.GetComponent<CardIcon>();
            _cardIcon.SetProtectFlag(false);
            _cardIcon.SetRibbonType(CardDefine.eRibbonType.NONE);
            _cardIcon.SetCardFrame(CardDefine.eCardFrameType.NORMAL);
            _cardIcon.SetCardStatus(CardDefine.eCardStatus.NONE);
            _cardIcon.HideStarRankIcon();
            _cardIcon.SetCircleClear();
            _cardIcon.SetSoloIcon((int)SoloPlay.eType.NONE);
            _cardIcon.SetTexture(null);
        }
    }
}
