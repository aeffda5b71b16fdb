/*
 * Builds and fills a confirmation popup for card evolution, showing the base card, up to three
 * required materials and the evolved card. CreateEvolutionConfirm must run first: it stores the
 * download manager, instantiates both card icons under their anchors and adds three material icons
 * to the grid, and later calls reuse these objects. SetEvolutionConfirm reads a player card, owned
 * item counts and the album, while SetEvolutionTutorialConfirm takes a master card and reads its
 * materials from master evolve item data. Both hide unused material slots, move the grid by
 * material count and call the optional callback last. SetConfirmTextState picks the confirmation
 * text and places a caution icon beside it.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 進化確認ポップアップを表示するスクリプト.
    /// </summary>
    public class MemberPopupEvolutionConfirm : MonoBehaviour
    {
        /// <summary>
        /// 進化に必要な素材数.
        /// </summary>
        private const int ITEM_NUM = 3;

        /// <summary>
        /// アイコン表示時の列数.
        /// </summary>
        private const int COLUMN_NUM = 2;

        /// <summary>
        /// 素材数2個用の座標.
        /// </summary>
        private const float TWO_MATERIAL_POSITION = -10f;

        /// <summary>
        /// 素材数3個用の座標.
        /// </summary>
        private const float THREE_MATERIAL_POSITION = 40f;

        /// <summary>
        /// Factor used in SetConfirmTextState to take half of the confirm label's width.
        /// </summary>
        private const float HALF_SIZE = 0.5f;

        /// <summary>
        /// Extra x offset added to the negated half width when placing the caution icon;
        /// SetConfirmTextState works through an example.
        /// </summary>
        private const float MODIFIED_POS = -17f;

        /// <summary>
        /// 確認画面状態.
        /// </summary>
        public enum eEvolutionConfirm
        {
            /// <summary>
            /// None shows the plain confirmation text with no caution icon; Duplicate and Already
            /// each show their own text plus the caution icon.
            /// </summary>
            None,
            Duplicate,
            Already,
        }

        /// <summary>
        /// カードアイコンゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _cardIcon;

        /// <summary>
        /// アイテムアイコンゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _itemIcon;

        /// <summary>
        /// ベースとなるカードを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _baseObject;

        /// <summary>
        /// 進化されたカードを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _evolutionObject;

        /// <summary>
        /// 素材を表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _itemGrid;

        /// <summary>
        /// 進化先カードが全てはてなカードのゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _evolutionHatenaCard;

        /// <summary>
        /// 確認テキスト(ラベル).
        /// </summary>
        [SerializeField]
        private UILabel _confirmLabel;

        /// <summary>
        /// 注意アイコンのゲームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _cautionIconObject;

        /// <summary>
        /// ベースのカードゲームオブジェクト.
        /// </summary>
        private GameObject _baseCardObject;

        /// <summary>
        /// 進化されたカードゲームオブジェクト.
        /// </summary>
        private GameObject _evolutionCardObject;

        /// <summary>
        /// ベースのカードアイコンScript.
        /// </summary>
        private CardIcon _baseCardIconScript;

        /// <summary>
        /// 進化されたカードアイコンScript.
        /// </summary>
        private CardIcon _evolutionCardIconScript;

        /// <summary>
        /// 素材のアイコンゲームオブジェクト.
        /// </summary>
        private GameObject[] _itemObjects = new GameObject[ITEM_NUM];

        /// <summary>
        /// 素材を表示したグリッド.
        /// </summary>
        private UIGrid _itemUIGrid;

        /// <summary>
        /// メンバー画像の検索・読込を行うマネージャー
        /// </summary>
        private MemberCardDownloadManager _manager;

        /// <summary>
        /// 確認ポップアップ生成
        /// </summary>
        public void CreateEvolutionConfirm(MemberCardDownloadManager manager)
        {
            // The manager kept here serves all texture requests in both setup methods, so this
            // method must run before either of them.
            _manager = manager;
            
            // ベースのカードを生成
            _baseCardObject = Instantiate(_cardIcon);
            // The copy is attached by setting transform.parent directly, and only its local
            // position is reset, not its local scale or rotation.
            _baseCardObject.transform.parent = _baseObject.transform;
            _baseCardObject.transform.localPosition = Vector3.zero;
            _baseCardIconScript = _baseCardObject.GetComponent<CardIcon>();

            // 素材アイコンの生成
            for (int index = 0; index < ITEM_NUM; index++)
            {
                // Exactly ITEM_NUM (3) material icons are created, once; the setup methods show or
                // hide them per card rather than making new ones.
                _itemObjects[index] = NGUITools.AddChild(_itemGrid, _itemIcon);
            }

            // The grid component is cached so each setup call can reposition the icons after
            // toggling them.
            _itemUIGrid = _itemGrid.GetComponent<UIGrid>();

            // 進化されたカードを生成
            _evolutionCardObject = Instantiate(_cardIcon);
            // The evolved card icon is built the same way as the base icon, under its own anchor.
            _evolutionCardObject.transform.parent = _evolutionObject.transform;
            _evolutionCardObject.transform.localPosition = Vector3.zero;
            _evolutionCardIconScript = _evolutionCardObject.GetComponent<CardIcon>();
        }

        /// <summary>
        /// 確認ポップアップ表示
        /// </summary>
        public void SetEvolutionConfirm(WorkCardData.CardData cardData, System.Action callback)
        {
            // カードが全てはてなかどうか確認
            if (!SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.ContainsKey((int)cardData.GetEvolutionId()))
            {
                // The question-mark overlay is shown when the evolved card id is not a key in the
                // album dictionary, and hidden when it is.
                _evolutionHatenaCard.SetActive(true);
            }else{
                _evolutionHatenaCard.SetActive(false);
            }

            // ベースのカード画像を設定
            _manager.RequestGetTexture((int)cardData.GetCardId(),
                                       (Texture2D texture, int id) =>
                                       {
                    // The texture is applied only when the returned id matches this card's id.
                    if((int)cardData.GetCardId() == id)
                    {
                        _baseCardIconScript.SetTexture(texture);
                    }
                }, 2);

            // Frame 3 is used for the base icon and frame 4 for the evolved icon, in both setup
            // methods.
            _baseCardIconScript.SetActiveAll(false);
            _baseCardIconScript.SetCardFrame(3);
            
            // num counts the materials actually shown and decides the grid's vertical position
            // below.
            int num = 0;
            // 必要な素材を作成
            for(int index = 0; index < ITEM_NUM; index++)
            {
                // Every slot is turned back on first, because an earlier call may have hidden it.
                _itemObjects[index].SetActive(true);
                MemberItemIcon icon = _itemObjects[index].GetComponent<MemberItemIcon>();

                // Material slots are numbered from 1 in the card data, so index 0 reads material
                // 1; an id of 0 or less marks the slot as unused and its icon is hidden.
                if(cardData.GetEvolveItemId(index + 1) > 0)
                {
                    // The owned count stays 0 when the item is not in the player's item
                    // dictionary.
                    int itemNum = 0;

                    if(SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey((int)cardData.GetEvolveItemId(index + 1)))
                    {
                        WorkItemData.ItemData itemCardData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[(int)cardData.GetEvolveItemId(index + 1)];
                        itemNum = (int)itemCardData.num;
                    }

                    icon.SetItemSprite((int)cardData.GetEvolveItemId(index + 1));
                    icon.SetItemFrame(true);
                    icon.SetItemStatusActive(2);
                    // Shows the owned count against the required count, e.g. 2 owned out of 5
                    // required.
                    icon.SetResourceText(itemNum, (int)cardData.GetEvolveItemNum(index + 1));
                    num++;
                }else{
                    _itemObjects[index].SetActive(false);
                }
            }

            // Reposition runs after every slot's active state has been settled.
            _itemUIGrid.Reposition();

            // For two or fewer materials (one row with COLUMN_NUM 2) the grid moves to y = -10;
            // otherwise it moves to the three-material position.
            if(num <= COLUMN_NUM)
            {
                Vector3 vec = _itemGrid.transform.localPosition;
                vec.y = TWO_MATERIAL_POSITION;
                _itemGrid.transform.localPosition = vec;
            }
            else
            {
                Vector3 vec = _itemGrid.transform.localPosition;
                vec.y = THREE_MATERIAL_POSITION;
                _itemGrid.transform.localPosition = vec;
            }

            // 進化後のカードを取得
            MasterCardData.CardData masterCard = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData((int)cardData.GetEvolutionId());

            // 進化後のカード画像を表示
            _manager.RequestGetTexture((int)masterCard.id,
                                       (Texture2D texture, int id) =>
                                       {
                    // masterCard is dereferenced with no null check, so the evolution id must
                    // exist in the master card data.
                    if((int)masterCard.id == id)
                    {
                        _evolutionCardIconScript.SetTexture(texture);
                    }
                }, 3);

            _evolutionCardIconScript.SetActiveAll(false);
            _evolutionCardIconScript.SetCardFrame(4);

            // The callback runs only after all fields have been set, and is skipped when null.
            if(callback != null)
            {
                callback();
            }
        }
        
        /// <summary>
        /// チュートリアル用確認ポップアップ表示
        /// </summary>
        public void SetEvolutionTutorialConfirm(MasterCardData.CardData cardData, System.Action callback)
        {
            // カードが全てはてなかどうか確認
            _evolutionHatenaCard.SetActive(true);

            // ベースのカード画像を設定
            _manager.RequestGetTexture((int)cardData.id,
                                       (Texture2D texture, int id) =>
                                       {
                    if((int)cardData.id == id)
                    {
                        _baseCardIconScript.SetTexture(texture);
                    }
                }, 2);

            _baseCardIconScript.SetActiveAll(false);
            _baseCardIconScript.SetCardFrame(3);
            
            // The evolve item record is read through the dictionary indexer using the card's
            // evolution type, which throws KeyNotFoundException if that type is missing.
            MasterCardEvolveItem.CardEvolveItem masterCardEvolveItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary[(int)cardData.evolutionType];

            int num = 0;
            // 必要な素材を作成
            for(int index = 0; index < ITEM_NUM; index++)
            {
                _itemObjects[index].SetActive(true);
                MemberItemIcon icon = _itemObjects[index].GetComponent<MemberItemIcon>();

                int itemId = 0;
                int itemNum = 0;

                // Slot indexes 0, 1 and 2 map to the record's numbered item and count fields.
                switch(index)
                {
                    case 0:
                        itemId = (int)masterCardEvolveItem.evolveItem1;
                        itemNum = (int)masterCardEvolveItem.itemNum1;
                        break;

                    case 1:
                        itemId = (int)masterCardEvolveItem.evolveItem2;
                        itemNum = (int)masterCardEvolveItem.itemNum2;
                        break;

                    case 2:
                        itemId = (int)masterCardEvolveItem.evolveItem3;
                        itemNum = (int)masterCardEvolveItem.itemNum3;
                        break;

                }

                if(itemId > 0)
                {
                    // The owned count shown is set equal to the required count, so each tutorial
                    // material reads as exactly met, e.g. 3 of 3.
                    int itemHavingNum = itemNum;

                    icon.SetItemSprite(itemId);
                    icon.SetItemFrame(true);
                    icon.SetItemStatusActive(2);
                    icon.SetResourceText(itemHavingNum, itemNum);
                    num++;
                }else{
                    _itemObjects[index].SetActive(false);
                }
            }

            _itemUIGrid.Reposition();

            // Only the two-or-fewer case moves the grid here; with three materials the grid keeps
            // the y it already has.
            if(num <= COLUMN_NUM)
            {
                Vector3 vec = _itemGrid.transform.localPosition;
                vec.y = TWO_MATERIAL_POSITION;
                _itemGrid.transform.localPosition = vec;
            }

            // 進化後のカードを取得
            MasterCardData.CardData masterCard = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)cardData.evolutionId];

            // 進化後のカード画像を表示
            _manager.RequestGetTexture((int)masterCard.id,
                                       (Texture2D texture, int id) =>
                                       {
                    if((int)masterCard.id == id)
                    {
                        _evolutionCardIconScript.SetTexture(texture);
                    }
                }, 3);

            _evolutionCardIconScript.SetActiveAll(false);
            _evolutionCardIconScript.SetCardFrame(4);

            // As in SetEvolutionConfirm, the callback runs last and only when it is not null.
            if(callback != null)
            {
                callback();
            }
        }
        

        /// <summary>
        /// 進化可能かどうかのテキストを設定
        /// </summary>
        public void SetConfirmTextState(eEvolutionConfirm state)
        {

            // posX stays 0 for None, where the caution icon is hidden and vec is never written
            // back.
            float posX = 0;
            Vector3 vec = _cautionIconObject.transform.localPosition;
            // The texture scale ratio divides the computed x so the offset is expressed in the
            // icon's local units.
            float scale = ResourcesManager.TextureScaleRatio;

            switch(state)
            {
                case eEvolutionConfirm.None:
                    _confirmLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0046);
                    _cautionIconObject.SetActive(false);
                    break;

                case eEvolutionConfirm.Duplicate:
                    _confirmLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0138);

                    // The label width is read after the new text is assigned; the icon x becomes
                    // minus half the width plus -17, divided by the scale, e.g. width 300 with
                    // ratio 1 gives (-150 - 17) / 1 = -167.
                    posX = _confirmLabel.width * HALF_SIZE;
                    vec.x = (-posX + MODIFIED_POS) / scale;
                    _cautionIconObject.transform.localPosition = vec;

                    _cautionIconObject.SetActive(true);
                    break;

                case eEvolutionConfirm.Already:
                    _confirmLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0147);

                    // Already places the caution icon with the same formula as Duplicate and
                    // differs only in its text.
                    posX = _confirmLabel.width * HALF_SIZE;
                    vec.x = (-posX + MODIFIED_POS) / scale;
                    _cautionIconObject.transform.localPosition = vec;

                    _cautionIconObject.SetActive(true);
                    break;
            }
        }
    }
}
