/*
 * Fills the result popup after an exchange from the shop entry and the number of exchanges made.
 * Init must run before SetData to cache the singletons and write the caution text. SetData loads
 * the gained item's icon and its name with the amount gained. Then, by the entry's view type, it
 * either shows the money-shop message, raising the top and content objects and showing the caution
 * when the TempData present flag is set, or shows item-exchange counts before and after, taken
 * from work data.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>交換所の交換後の結果ポップアップ</summary>
    public class ExchangeResultPopup : MonoBehaviour
    {
        /// <summary>
        /// Same pattern as the row thumbnails in ExchangePlate: the id is zero-padded to five
        /// digits.
        /// </summary>
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

        /// <summary>
        /// With the caution label shown, both the top and the content objects move up by 30 (30 to
        /// 60, and −2 to 28).
        /// </summary>
        private const float TOP_POS_Y_SHOP = 30f;
        private const float TOP_POS_Y_SHOP_CAUTION = 60f;
        private const float CONTENTS_POS_Y_SHOP = -2f;
        private const float CONTENTS_POS_Y_SHOP_CAUTION = 28f;

        [SerializeField]
        private GameObject _topObj = null;      // トップオブジェクト
        [SerializeField]
        private GameObject _contentsObj = null; // 結果表示内容オブジェクト


        /// <summary>ポップアップタイトル</summary>
        [SerializeField]
        private UILabel _labelTopTitle = null;
        /// <summary>説明ラベル</summary>
        [SerializeField]
        private UILabel _descriptionLabel = null;

        /// <summary>交換したアイテムのアイコンテクスチャ</summary>
        [SerializeField]
        private UITexture _texExchangedItem = null;
        /// <summary>交換したアイテムの名前ラベル</summary>
        [SerializeField]
        private UILabel _labelExchangedItemName = null;


        /// <summary>交換したアイテムの増減情報表示群</summary>
        [SerializeField]
        private GameObject _exchangedInfoObj = null;
        /// <summary>交換前の数</summary>
        [SerializeField]
        private UILabel _labelExchangedBefore = null;
        /// <summary>交換後の数</summary>
        [SerializeField]
        private UILabel _labelExchangedAfter = null;

        /// <summary>
        /// Text is written once in Init; SetData only switches it on or off.
        /// </summary>
        [SerializeField]
        private UILabel _cautionLabel = null;

        // マスターデータ
        MasterDataManager _masterDataManager = null;

        // ワークデータ
        WorkDataManager _workDataManager = null;

        // 抽出したアイテムデータ
        MasterItemData.ItemData _exchangeItemData = null;

        /// <summary>交換所の交換後の結果ポップアップの初期化</summary>
        public void Init()
        {
            // SetStaticText, called next, needs the master data, so the cache comes first.
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

            SetStaticText();
        }

        /// <summary>固定のテキストの表示設定</summary>
        private void SetStaticText()
        {
            _cautionLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange047);
        }

        /// <summary>交換所の交換後の結果の設定</summary>
        /// <param name="shopData">ショップのデータ</param>
        /// <param name="exchangeCount">交換した個数</param>
        public void SetData(MasterExchangeShopItem.ExchangeShopItem shopData, int exchangeCount)
        {
            // A null entry or an unknown item leaves every label as it was.
            if (shopData != null)
            {
                MasterItemData.ItemData itemData = _masterDataManager.masterItemData.Get(shopData.getId);

                if (itemData != null)
                {
                    // アイテムの更新
                    _exchangeItemData = itemData;

                    // アイコン設定
                    string assetPath = string.Format(ITEM_ASSET_PATH, itemData.id);
                    _texExchangedItem.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath);

                    // アイテム増加量
                    int addValue = shopData.getValue * exchangeCount;
                    // The amount gained is getValue times exchangeCount, e.g. 10 × 3 = 30. It is
                    // formatted with Common0168 and then followed by the suffix.
                    string addFText = _masterDataManager.masterItemData.GetAddTextData(_exchangeItemData.id);

					// 日英でつけるアイテムの文言によって文字数が変わるアイテムがあるためStaticTextから生成する
                    string num = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0168), addValue);

                    string text = string.Format("{0}{1}", num, addFText);
                    _labelExchangedItemName.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange043), _exchangeItemData.name, text);

                    ExchangeDefine.eViewType viewType = (ExchangeDefine.eViewType)(int)shopData.viewType;
                    switch (viewType)
                    {
                        case ExchangeDefine.eViewType.Shop:  // マネーショップ判定
                            _labelTopTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange042);
                            _descriptionLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange048);
                            _exchangedInfoObj.SetActive(false);
                            Vector3 topPos = _topObj.transform.localPosition;
                            Vector3 contentsPos = _contentsObj.transform.localPosition;
                            
                            // The same flag ExchangePopupManager.Open uses to pick the taller
                            // result height.
                            if( SingletonMonoBehaviour<TempData>.instance.exchangeTempData.IsPresent == true )
                            {
                                _cautionLabel.gameObject.SetActive(true);

                                topPos.y = TOP_POS_Y_SHOP_CAUTION;
                                contentsPos.y = CONTENTS_POS_Y_SHOP_CAUTION;
                            }
                            else
                            {
                                _cautionLabel.gameObject.SetActive(false);
                                
                                topPos.y = TOP_POS_Y_SHOP;
                                contentsPos.y = CONTENTS_POS_Y_SHOP;
                            }

                            // localPosition returns a copy, so the changed vectors must be written
                            // back.
                            _topObj.transform.localPosition = topPos;
                            _contentsObj.transform.localPosition = contentsPos;
                            break;

                        case ExchangeDefine.eViewType.Item:  // アイテム交換ショップ判定
                            _labelTopTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange041);
                            _descriptionLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange049);
                            _exchangedInfoObj.SetActive(true);
                            _cautionLabel.gameObject.SetActive(false);
                            // Both counts show "0" when the item is missing from work data.
                            _labelExchangedBefore.text = "0";
                            _labelExchangedAfter.text = "0";


                            // アイテムを持っているかどうか
                            if (_workDataManager.itemData.dictionary.ContainsKey(itemData.id))
                            {
                                WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[itemData.id];
                                if (workItemData != null)
                                {
                                    // アイテムの数を表示
                                    _labelExchangedAfter.text = workItemData.num.ToString();

                                    // 交換前の数　=　　現在の数 - 交換で増えた数
                                    int exchangedBefore = workItemData.num - addValue;

                                    // 結果表示
                                    _labelExchangedBefore.text = exchangedBefore.ToString();
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
        }
    }
}
