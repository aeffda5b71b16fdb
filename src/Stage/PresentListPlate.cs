/*
 * One row of a present list. It shows either a present waiting to be received or a received
 * present from the log. Init must run first: it picks which WorkPresentData dictionary the row
 * reads and, for the receive list, wires the row's button to PresentList. Until then
 * SetPresentData would call TryGetValue on a null dictionary and throw. SetPresentData looks up an
 * entry by index and branches on its reward type. The branch chooses which labels are visible,
 * builds the name text and asks TexturePool for an icon through a callback. The callback is
 * filtered by _wantId so that late loads are dropped. ShowIdolDetail forwards a card reward to
 * PresentDetailCallback, but only after that card's texture has arrived.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class PresentListPlate : MonoBehaviour
    {
        /// <summary>
        /// マネーアイコンのid
        /// </summary>
        private const int MONEY_ICON_ID = 90001;

        /// <summary>
        /// フレンドポイント用アイコンのid
        /// </summary>
        private const int FRIENDPOINT_ICON_ID = 99999;

        /// <summary>
        /// フリージュエルアイコンのid
        /// </summary>
        private const int FREEJEWEL_ICON_ID = 90021;

        /// <summary>
        /// チャージ用ジュエルアイコンのid
        /// </summary>
        private const int CHARGEJEWEL_ICON_ID = 90021;

        /// <summary>
        /// ルームアイテムアイコンのid
        /// </summary>
        private const int ROOMITEM_ICON_ID = 40001;

        /// <summary>
        /// カードアイコンアセット名
        /// </summary>
        private const string CARD_ASSET_S_NAME = "card_{0:00000}_s.unity3d";

        /// <summary>
        /// アイテムアイコンアセット名
        /// </summary>
        private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";

        /// <summary>
        /// カードアイコンアセットパス
        /// </summary>
        private const string CARD_ASSET_S_PATH = "Card/{0:00000}/card/card_{0:00000}_s";

        /// <summary>
        /// アイテムアイコンアセットパス
        /// </summary>
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

        /// <summary>
        /// ルームアイテムアイコンアセット名
        /// </summary>
        private const string ROOMITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";

        /// <summary>
        /// ルームアイテムアイコン
        /// </summary>
        private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

        /// リサイズ後のアイコンサイズ
        private const int RESIZE_ICON_SIZE = 100;

        /// <summary>
        /// プレゼントの詳細を表示するコールバック
        /// </summary>
        public PresentDetailFunc PresentDetailCallback;

        /// <summary>
        /// テクスチャプールのキャッシュ
        /// </summary>
        private TexturePool _texturePool;

        /// <summary>
        /// アイコンをダウンロードしてくれる君のキャッシュ
        /// </summary>
        private IconDownloadManager iconDownloadManager;

        /// <summary>
        /// テクスチャプール
        /// </summary>
        public TexturePool TexturePool
        {
            // Looks the panel up by name on first use and caches it. "(Clone)" is the suffix Unity
            // gives to instantiated objects. If no such object exists, Find returns null and
            // GetComponent throws.
            get { return _texturePool ?? (_texturePool = GameObject.Find("PresentListPanel(Clone)").GetComponent<TexturePool>()); }
        }

        /// <summary>
        /// アイコンをダウンロードしてくれる君
        /// </summary>
        public IconDownloadManager IconDownloadManager
        {
            // Looks up the download manager by object name on first use and caches it after that,
            // the same way TexturePool does.
            get { return iconDownloadManager ?? (iconDownloadManager = GameObject.Find("IconDownloadManager").GetComponent<IconDownloadManager>()); }
        }

        /// <summary>
        /// UI Labels for each present info.
        /// </summary>
        [SerializeField]
        private UISprite _typeIcon;
        [SerializeField]
        private UISprite _rarelityIcon;
        [SerializeField]
        private UILabel _presentName;
        [SerializeField]
        private UILabel _presentCardName;
        [SerializeField]
        private UITexture _thumbIconChara;
        [SerializeField]
        private SystemTextLabel _labelLimit;
        [SerializeField]
        private UILabel _labelComment;
        [SerializeField]
        private UILabel _labelGetTime;
        [SerializeField]
        private GameObject _getObjects;
        [SerializeField]
        private GameObject _logObjects;
        [SerializeField]
        private UIButton _buttonGetPresent;
        [SerializeField]
        private GameObject _parentCardIcon;
        [SerializeField]
        private CardIcon _cardIcon;

        /// <summary>
        /// Instantiated in Awake, but only when no CardIcon was assigned in the inspector.
        /// </summary>
        [SerializeField]
        private GameObject _prefabCardIcon;
        [SerializeField]
        private StageButton2D _buttonIcon;

        /// <summary>
        /// プレゼントID
        /// </summary>
        public long _presentId;

        /// <summary>
        /// Holds the display name last built by SetPresentData. The Emblem branch writes its name
        /// straight to the label and leaves this field as it was.
        /// </summary>
        public string _presentNameStr;

        /// <summary>
        /// ボタンが押された時に詳細を表示するカード
        /// </summary>
        private MasterCardData.CardData _loadDetailCard = null;

        /// <summary>
        /// プレゼントリストのタイプ
        /// </summary>
        private PresentList.PresentListType _presentListType;

        /// <summary>
        /// プレゼントのデータ
        /// </summary>
        private Dictionary<long, WorkPresentData.PresentData> _presentDataDictionary;

        /// <summary>
        /// プレセントのディレクトリ
        /// </summary>
        private WorkPresentData _workPresentData;

        /// <summary>
        /// ダウンロード対象のID
        /// </summary>
        private int _wantId;

        /// <summary>
        /// 最後に設定したインデックス
        /// </summary>
        private int _lastIndex;

        /// <summary>
        /// Card id of the current card reward. Only the Card branch sets it, and ShowIdolDetail
        /// passes it to the detail callback.
        /// </summary>
        private int _nowCardId;

        /// <summary>
        /// Builds the card icon from the prefab when none was serialized, then resets its ribbon,
        /// frame, status, star rank and texture to a neutral state.
        /// </summary>
        void Awake()
        {
            if (_cardIcon == null)
            {
                var go = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
                _cardIcon = go.GetComponent<CardIcon>();
                _cardIcon.SetProtectFlag(false);
                _cardIcon.SetRibbonType(0);
                _cardIcon.SetCardFrame(1);
                _cardIcon.SetCardStatus(0);
                _cardIcon.HideStarRankIcon();
                _cardIcon.SetCircleClear();
                _cardIcon.SetSoloIcon(0);
                _cardIcon.SetTexture(null);
                // Removing the collider stops NGUI from sending clicks to the card icon. Destroy
                // takes effect at the end of the frame.
                Destroy(_cardIcon.gameObject.GetComponent<Collider>());
                var uiTexture = _cardIcon.GetComponent<UITexture>();
                // Forces the icon widget to 100x100, whatever size the prefab has.
                uiTexture.width = RESIZE_ICON_SIZE;
                uiTexture.height = RESIZE_ICON_SIZE;
            }
        }
        /// <summary>
        /// プレゼントリストの型と基本情報の型から、初期化する
        /// </summary>
        /// <param name="presentListType"></param>
        /// <param name="presentList"></param>
        public void Init(PresentList.PresentListType presentListType, PresentList presentList)
        {
            // Reads the shared present data at the moment of the call. Any other list type leaves
            // _presentDataDictionary unset.
            _workPresentData = WorkDataManager.instance.presentData;
            _presentListType = presentListType;
            switch (_presentListType)
            {
                case PresentList.PresentListType.GetPresent:
                    _presentDataDictionary = _workPresentData.dictionary;
                    break;
                case PresentList.PresentListType.LogPresent:
                    _presentDataDictionary = _workPresentData.logDictionrary;
                    break;
            }

            // Switches visibility between the receive controls and the log controls. Only
            // GetPresent hooks up the button.
            switch (presentListType)
            {
                case PresentList.PresentListType.GetPresent:
                    _getObjects.SetActive(true);
                    _logObjects.SetActive(false);
                    //プレゼント受け取りボタン
                    var button = this._buttonGetPresent;
                    // Binds by method name, so PresentList needs a method named OnButtonPressed
                    // that takes at least one parameter. Parameter 0 is fixed to this row's button
                    // object, so the handler can tell which row was pressed. Each call to Init
                    // appends one more delegate to onClick.
                    var deleg = new EventDelegate(presentList, "OnButtonPressed");
                    deleg.parameters[0] = new EventDelegate.Parameter(button.gameObject, null);
                    button.onClick.Add(deleg);
                    break;
                case PresentList.PresentListType.LogPresent:
                    _getObjects.SetActive(false);
                    _logObjects.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 設定したプレゼントデータを再読み込みする
        /// </summary>
        public void ResetPresentData()
        {
            // Redraws the row from whatever the dictionary now holds at the remembered index. This
            // picks up changes made to the shared data after the last draw.
            SetPresentData(this._lastIndex);
        }

        /// <summary>
        /// プレゼントデータを設定する
        /// </summary>
        /// <param name="index"></param>
        public void SetPresentData(int index)
        {
            // The index is stored before the lookup, so a later ResetPresentData retries it. A
            // missing key returns early and leaves the previous contents on screen.
            this._lastIndex = index;
            WorkPresentData.PresentData data;
            // The dictionary is keyed by long; the int index widens implicitly.
            if (!_presentDataDictionary.TryGetValue(index, out data))
            {
                return;
            }

            // Any non-card reward drops the detail card and disables the icon button. For a card,
            // the button is re-enabled only inside the texture callback.
            if ((RewardType)(int)data.rewardType != RewardType.Card)
            {
                _loadDetailCard = null;
                _buttonIcon.isEnabled = false;
            }
            if ((RewardType)(int)data.rewardType == RewardType.Money)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                var text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0036);
                // The reward count fills placeholder {0} of the static text. For example, a count
                // of 500 is inserted there.
                _presentNameStr = string.Format(text, (int)data.rewardCount);
                _presentName.text = _presentNameStr; ;
                _wantId = MONEY_ICON_ID;
                // Clearing the texture first keeps the previous row's icon from showing while the
                // new one loads.
                _thumbIconChara.mainTexture = null;
                // The load may finish after SetPresentData has run again for another entry. The
                // callback applies the texture only if its id still equals _wantId. It also checks
                // that _thumbIconChara still exists, because a destroyed Unity object tests false.
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.FriendPoints)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                var text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0037);
                _presentNameStr = string.Format(text, (int)data.rewardCount); 
                _presentName.text = _presentNameStr;
                _wantId = FRIENDPOINT_ICON_ID;
                _thumbIconChara.mainTexture = null;
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.ChargeJewel)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                var text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0038);
                _presentNameStr = string.Format(text, (int)data.rewardCount); 
                _presentName.text = _presentNameStr;
                // ChargeJewel uses FREEJEWEL_ICON_ID and Present0038, so it renders exactly like
                // the FreeJewel branch.
                _wantId = FREEJEWEL_ICON_ID;
                _thumbIconChara.mainTexture = null;
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.FreeJewel)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                var text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0038);
                _presentNameStr = string.Format(text, (int)data.rewardCount); 
                _presentName.text = _presentNameStr;
                _wantId = FREEJEWEL_ICON_ID;
                _thumbIconChara.mainTexture = null;
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.Item)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                // The indexer throws KeyNotFoundException if rewardId is not in the item master.
                var item = MasterDataManager.instance.masterItemData.dictionary[(int)data.rewardId];
                string baseString = MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0039);
                string addString = MasterDataManager.instance.masterItemData.GetAddTextData((int)data.rewardId);
                _presentNameStr = baseString + addString;
                // The extra text is appended to the base text before formatting. {0} becomes the
                // item name and {1} the count, and either half may use them.
                _presentNameStr = string.Format(_presentNameStr,item.name, (int)data.rewardCount);
                _presentName.text = _presentNameStr;
                // The icon is keyed by item id. For example, id 12 gives the path
                // "Item/item_00012_s".
                _wantId = (int)item.id;
                _thumbIconChara.mainTexture = null;
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.Card)
            {
                _typeIcon.gameObject.SetActive(true);
                _rarelityIcon.gameObject.SetActive(true);
                _presentCardName.gameObject.SetActive(true);
                _presentName.gameObject.SetActive(false);
                var card = MasterDataManager.instance.masterCardData.GetData((int)data.rewardId);
                _presentNameStr = (string)card.name;
                _presentCardName.text = _presentNameStr;
                _wantId = (int)card.id;
                _nowCardId = (int)card.id;
                _thumbIconChara.mainTexture = null;
                // "00000" pads to at least five digits. Card 12345 gives
                // "Card/12345/card/card_12345_s".
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(CARD_ASSET_S_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                        // ShowIdolDetail needs _loadDetailCard, so details open only after this
                        // card's texture has been applied.
                        _loadDetailCard = card;
                    }
                    _buttonIcon.isEnabled = true;
                });
                // The attribute and rarity are padded to two digits to name the sprites. Attribute
                // 3 gives "icon_type_03".
                _typeIcon.spriteName = "icon_type_" + card.attribute.ToString("00");
                _rarelityIcon.spriteName = "icon_rarity_" + card.rarity.ToString("00");
                _cardIcon.cardId = (int)data.rewardId;
                // The star rank shown on the card icon comes from the present's rewardStep.
                _cardIcon.SetStarRank((int)data.rewardStep, CardIcon.eCardFrameSize.SIZE_XS);
            }
            else if ((RewardType)(int)data.rewardType == RewardType.RoomItem)
            {
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);
                var roomItem = MasterDataManager.instance.masterRoomItem.GetDataFromId((int)data.rewardId);
                _presentNameStr = (string)roomItem.name;
                _presentName.text = _presentNameStr;
                _wantId = (int)roomItem.id;
                _thumbIconChara.mainTexture = null;
                // D6 pads to six digits. Id 4021 gives "Room/Icon/004021/room_item_004021_s".
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ROOMITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            else if ((RewardType)(int)data.rewardType == RewardType.Emblem)
            {
                // 称号
                _typeIcon.gameObject.SetActive(false);
                _rarelityIcon.gameObject.SetActive(false);
                _presentCardName.gameObject.SetActive(false);
                _presentName.gameObject.SetActive(true);

                // エンブレムのデータ取得
                var emblems = MasterDataManager.instance.masterEmblem;
                var emblem = emblems.Get(data.rewardId);
                if (emblem == null)
                {
                    // When the emblem master has no entry for rewardId, the code overwrites
                    // rewardId with a fixed id and looks it up again. If that lookup also returns
                    // null, reading emblem.name on the next line throws.
                    data.rewardId = 1000001;
                    emblem = emblems.Get(data.rewardId);
                }
                _presentName.text = (string)(emblem.name);

                // Every emblem uses the same item icon id, whatever its rewardId.
                _wantId = 7;
                _thumbIconChara.mainTexture = null;
                TexturePool.AttachPoolTextureForPresent(_wantId, string.Format(ITEM_ASSET_PATH, _wantId), 
                    (Texture2D texture, int id) =>
                {
                    if (_wantId == id && _thumbIconChara)
                    {
                        _thumbIconChara.mainTexture = texture;
                    }
                });
                _cardIcon.HideStarRankIcon();
            }
            _labelComment.text = (string)data.text;
            // Tells NGUI to rebuild the widget, so a texture that is still null or just changed is
            // redrawn this frame.
            _thumbIconChara.MarkAsChanged();

            switch (_presentListType)
            {
                case PresentList.PresentListType.GetPresent:
                    // Presents with a limit show the time left, computed from rewardLimitTime. All
                    // others show fixed text from Present0013.
                    if ((ObscuredLimitType)(int)data.limitType == ObscuredLimitType.LIMIT)
                    {
                        _labelLimit.SetTextString(TimeUtil.GetRestTimeString((long)data.rewardLimitTime));
                    }
                    else
                    {
                        _labelLimit.SetTextString(MasterDataManager.instance.GetStaticText(StaticText.TextId.Present0013));
                    }
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it cannot read. The result is shown as month/day and 24-hour time.
                    DateTime getTime = DateTime.Parse(data.createTime);
                    _labelGetTime.text = getTime.ToString("MM/dd HH:mm");
                    break;
                case PresentList.PresentListType.LogPresent:
                    // Log entries have no expiry, so the limit label is blanked.
                    _labelLimit.SetTextString(string.Empty);
                    // When updateTime is null, the row keeps the get-time text from whatever entry
                    // it last showed.
                    if (data.updateTime != null)
                    {
                        var gotTime = DateTime.Parse(data.updateTime);
                        _labelGetTime.text = gotTime.ToString("MM/dd HH:mm");
                    }
                    break;
            }
            //プレゼントアイディーをセット
            _presentId = data.presentId;
        }

        /// <summary>
        /// Does nothing until a card texture has loaded for the current entry. It then passes the
        /// card id and the row's last index to the listener, if one is set.
        /// </summary>
        public void ShowIdolDetail()
        {
            if (_loadDetailCard == null) return;

            if (PresentDetailCallback != null)
            {
                PresentDetailCallback(_nowCardId, _lastIndex);
            }
        }

        /// <summary>
        /// プレゼントの詳細を表示タイミングで呼び出されるコールバック
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <param name="index">プレゼントの通し番号</param>
        public delegate void PresentDetailFunc(int cardId, int index);
    }
}
