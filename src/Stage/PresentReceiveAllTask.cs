/*
 * Receives every matching present in one request and mirrors the server's result into local work
 * data. SetParameter stores the filters as the request params. After the base parse succeeds,
 * Parse looks up each id in received_ids among the cached presents, collects the matches in
 * presentData.getPresentList, and adds currency, item and emblem rewards to the user data. Cards
 * arrive separately in card_list, and each card also registers its character, fan gain, stories
 * and album entry. Finally the save data is written, the present count is lowered, the callback
 * reports any denied reward types, and the cached present dictionary is emptied.
 */
using System;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
        public class PresentReceiveAllTask : BaseTask
        {
            /// <summary>
            /// Called with a title and a message when the response lists denied reward types. It is
            /// invoked without a null check, so it must be set for such responses.
            /// </summary>
            private Action<string, string> CallbackDeniedType;

            /// <summary>
            /// プレゼント全受け取り処理クラス
            /// </summary>
            /// <param name="callback">コールバック</param>
            public PresentReceiveAllTask(Action<string, string> callback) : base()
            {
                // Selects the receive-all API and keeps the callback for use in Parse.
                this.type = ApiType.Type.PresentReceiveAll;
                this.CallbackDeniedType = callback;
            }

            /// <summary>
            /// プレゼント全受け取りのパラメーター取得
            /// </summary>
            /// <param name="time_filter">期間指定</param>
            /// <param name="type_filter">報酬種別指定</param>
            /// <param name="attr_info">属性指定</param>
            /// <param name="rare_info">レア度指定</param>
            /// <param name="desc_flag">受け取り順序指定(0:降順、1:昇順)</param>
            public void SetParameter(int time_filter, int type_filter, int attr_info, int rare_info, int desc_flag)
            {
                // The filters are stored in a PresentLoadParam, which is assigned to Params for
                // the request.
                PresentLoadParam param = new PresentLoadParam();
                param.time_filter = time_filter;
                param.type_filter = type_filter;
                param.attr_info = attr_info;
                param.rare_info = rare_info;
                param.desc_flag = desc_flag;
                this.Params = param;
            }

            /// <summary>
            /// レスポンス解析
            /// </summary>
            /// <returns>結果</returns>
            protected override int Parse()
            {
                //buffer
                int ret = base.Parse();
                // On a base parse error, no local data changes and the error code is returned as
                // is.
                if (ret != Error.NONE)
                {
                    return ret;
                }

                // The cached dictionary's own keys are not used for lookup. It is re-keyed by
                // presentId so that the server's ids can be matched.
                Dictionary<long, WorkPresentData.PresentData> dictionaryPresent = SingletonMonoBehaviour<WorkDataManager>.instance.presentData.dictionary;
                Dictionary<long, WorkPresentData.PresentData> dic = new Dictionary<long, WorkPresentData.PresentData>();
                foreach (KeyValuePair<long, WorkPresentData.PresentData> pair in dictionaryPresent)
                {
                    // Add throws ArgumentException if two cached presents share a presentId.
                    dic.Add(pair.Value.presentId, pair.Value);
                }
                // getPresentList is shared state: it is cleared here and refilled with the
                // presents matched by this call, and its count later lowers the present number.
                List<WorkPresentData.PresentData> getPresentList = SingletonMonoBehaviour<WorkDataManager>.instance.presentData.getPresentList;
                getPresentList.Clear();

                for (int i = 0; i < this.ResponseData["data"]["received_ids"].Count; i++)
                {
                    WorkPresentData.PresentData preset;
                    // Ids with no cached entry are skipped, so they grant no reward and do not
                    // count toward the present number reduction.
                    if (!dic.TryGetValue(this.ResponseData["data"]["received_ids"][i].ToLong(), out preset))
                    {
                        continue;
                    }
                    getPresentList.Add(preset);

                    // Numeric rewards are added onto the user data in place; for example, money
                    // 500 with a rewardCount of 100 becomes 600.
                    switch (preset.rewardType)
                    {
                        // マネー
                        case ApiDefine.PresentType.Money:
                            WorkUserData.UserData userDataMoney = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            userDataMoney.money = userDataMoney.money + preset.rewardCount;
                            break;
                        // フレンドポイント
                        case ApiDefine.PresentType.FriendPoint:
                            WorkUserData.UserData userDataFriendPoint = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            userDataFriendPoint.friendPoint = userDataFriendPoint.friendPoint + preset.rewardCount;
                            break;
                        // 無償ジュエル
                        case ApiDefine.PresentType.JewelFree:
                            WorkUserData.UserData userDataJewelFree = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            userDataJewelFree.jewelFree = userDataJewelFree.jewelFree + preset.rewardCount;
                            break;
                        // 有償ジュエル
                        case ApiDefine.PresentType.JewelPurchase:
                            WorkUserData.UserData userDataJemelPurchase = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            userDataJemelPurchase.jewelPurchase = userDataJemelPurchase.jewelPurchase + preset.rewardCount;
                            break;
                        // アイテム
                        case ApiDefine.PresentType.Item:
                            SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Add(preset.rewardId, preset.rewardCount);
                            break;
                        // カード
                        case ApiDefine.PresentType.Card:
                            // Card rewards are applied from card_list after this loop, not here.
                            break;
                        // 所持ファン数
                        case ApiDefine.PresentType.Fan:
                            // Fan rewards change nothing in this loop; the fan total grows only in
                            // the card_list step below.
                            break;
                        // エンブレム
                        case ApiDefine.PresentType.Emblem:
                            WorkUserData.UserData userEmblemData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            // An emblem already owned keeps its stored level; only new emblem ids
                            // are added, with the reward's level.
                            if (!userEmblemData.haveEmblemDic.ContainsKey(preset.rewardId))
                            {
                                userEmblemData.haveEmblemDic.Add(preset.rewardId, preset.rewardLevel);
                            }
                            break;
                    }
                }

                WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                // card_list carries each granted card's full state and is applied independently of
                // the received_ids loop.
                JsonData cardList = this.ResponseData["data"]["card_list"];
                for (int cardIndex = 0; cardIndex < cardList.Count; cardIndex++)
                {
                    JsonData cardValues = cardList[cardIndex];
                    // Each card is registered under its serial id through AddCardData, and its
                    // fields are then filled from the response.
                    int serialId = cardValues["serial_id"].ToInt();
                    // 追加していく
                    WorkCardData.CardData cardDataItem = workCardData.AddCardData(serialId);
                    cardDataItem.SetCardId(cardValues["card_id"].ToInt());
                    cardDataItem.exp = cardValues["exp"].ToInt();
                    cardDataItem.step = cardValues["step"].ToInt();
                    cardDataItem.love = cardValues["love"].ToInt();
                    cardDataItem.SetLiveSkillLevel(cardValues["skill_level"].ToInt());
                    // protect 1 marks the card as protected; any other value, including 0, clears
                    // the flag.
                    if (cardValues["protect"].ToInt() == 1)
                        cardDataItem.isProtect = true;
                    else
                        cardDataItem.isProtect = false;

                    int charaId = cardDataItem.GetCharaId();
                    // マスタからデータを参照しキャラを追加、ファン数を取得
                    int gainFan = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(charaId, 0, true);

                    // プレイヤーに入手したファン数を足す
                    WorkUserData.UserData userDataFan = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                    // The fan gain returned by AddCharaData is added once for each card in
                    // card_list.
                    userDataFan.fan = userDataFan.fan + gainFan;

                    // キャラストーリー追加
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(charaId);
                    // カードストーリー追加
                    MasterCardData.CardData mCardItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardDataItem.GetCardId());
                    // Opens the story named by this card's master record as its openStoryId.
                    int openStoryId = mCardItem.openStoryId;
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(openStoryId);

                    // アルバム追加
                    WorkAlbumData albumWorkData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
                    // An album entry is created only the first time a card id appears, so a repeat
                    // card leaves the existing entry untouched.
                    if (!albumWorkData.dictionary.ContainsKey(cardDataItem.GetCardId()))
                    {
                        WorkAlbumData.AlbumData album = new WorkAlbumData.AlbumData(cardDataItem.GetCardId(), false, 0);
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add(album.cardId, album);
                    }
                }

                //レスポンス取得後、IDの情報をディスク上に記憶
                Cute.Toolbox.SavedataManager.Save();

                // The present count drops by the number of matched presents; for example, 12
                // presents with 3 matched ids become 9. The stored number is cast to int before
                // the subtraction.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.SetPresentNumber((int)SingletonMonoBehaviour<WorkDataManager>.instance.presentData.presentNumber - getPresentList.Count);

                // The callback fires only when denied_type is non-empty; only its size is checked
                // here, not its contents.
                if (this.ResponseData["data"]["denied_type"].Count > 0)
                {
                    string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0049);
                    string message = null;

                    // The message depends on whether anything was received alongside the denial:
                    // one text when received_ids is non-empty, another when nothing was received.
                    if (this.ResponseData["data"]["received_ids"].Count > 0)
                    {
                        message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0031);
                    }
                    else
                    {
                        message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0055);
                    }

                    CallbackDeniedType.Invoke(title, message);
                }
                // The cached present dictionary is emptied after every successful parse, whether
                // or not each entry was in received_ids.
                dictionaryPresent.Clear();

                // ret is still Error.NONE at this point.
                return ret;
            }
        }
}
