/*
 * Receives one present by id and applies the server's result to the local present cache and user
 * data. SetParameter puts the id into the request params. After the base parse succeeds, Parse
 * matches each id in received_ids against a copy of the cache keyed by presentId, grants currency,
 * item and emblem rewards, and removes the received present from both the cache and an ordered
 * list copy. Cards from card_list are registered with their character, fans, stories and album
 * entry, as in PresentReceiveAllTask. After saving and lowering the present count, the callback
 * reports any denial, and the cache is rebuilt from the ordered list with keys starting at 0.
 */
using System;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
        public class PresentReceiveTask : BaseTask
        {
			/// <summary>
			/// Invoked with a title and a message when denied_type is non-empty; it is called
			/// without a null check.
			/// </summary>
			private Action<string, string>	CallbackDeniedType;
			/// <summary>
			/// Name of the present, appended to the message for a non-card denial.
			/// </summary>
			private string					_presentName;
            /// <summary>
            /// プレゼント受け取り処理クラス
            /// </summary>
			public PresentReceiveTask(Action<string, string> callback, string presentName) : base()
			{
				this.type				= ApiType.Type.PresentReceive;
				this.CallbackDeniedType = callback;
				this._presentName		= presentName;
			}

            /// <summary>
            /// プレゼント受け取りのパラメーター取得
            /// </summary>
            public void SetParameter(long present_id)
			{
				// Only the present id goes into the params; this request carries no filters.
				PresentReceiveParam param = new PresentReceiveParam();

				param.present_id = present_id;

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
				// On a base parse error, the cache and user data are left untouched and the error
				// code is returned.
				if( ret != Error.NONE )
				{
					return ret;
				}

				// dictionaryPresent is the live cache, dic is a copy keyed by presentId for
				// lookup, and tmpDic keeps the cache's order so the order survives removals.
				WorkPresentData													workPresentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
				Dictionary<long, WorkPresentData.PresentData>					dictionaryPresent		= workPresentData.dictionary;
                Dictionary<long, WorkPresentData.PresentData>                   dic                     = new Dictionary<long, WorkPresentData.PresentData>();
                List<WorkPresentData.PresentData>                               tmpDic                  = new List<WorkPresentData.PresentData>();

                //削除前に一度辞書の内容を控えておく
                foreach (var pair in dictionaryPresent)
                {
                    dic.Add(pair.Value.presentId, pair.Value);
                }
                // Reading dictionaryPresent[i] for i from 0 to Count-1 requires the cache keys to
                // be exactly 0..Count-1, the layout this method writes back at the end. A missing
                // key throws KeyNotFoundException.
                for(int i = 0; i < dictionaryPresent.Count; i++)
                {
                    tmpDic.Add(dictionaryPresent[i]);
                }
				// Cleared and refilled with what this call received; its count later lowers the
				// present number.
				List<WorkPresentData.PresentData>			getPresentList			= SingletonMonoBehaviour<WorkDataManager>.instance.presentData.getPresentList;
				getPresentList.Clear();

                //サーバー側から削除処理をしてきたのでここで削除しつつ報酬の処理を行う
                for (int i = 0; i < this.ResponseData["data"]["received_ids"].Count; i++)
                {
                    WorkPresentData.PresentData preset;
                    // Each received id is matched by presentId, never by cache key.
                    long presentID = this.ResponseData["data"]["received_ids"][i].ToLong();
                    if (!dic.TryGetValue(presentID, out preset))
                    {
                        //条件を満たしていないプレゼントかもしれないのでスルー
                        continue;
                    }
					
					//表示するプレゼント内容のリストへ入れておく
                    getPresentList.Add(preset);

                    //該当するプレゼント内容を検索していく
                    foreach (var pair in dictionaryPresent)
                    {
                        //プレゼントのリストから検索した報酬を削除する
                        if (pair.Value.presentId == presentID)
                        {
                            // The loop breaks right after Remove, so the foreach never advances
                            // over the changed dictionary.
                            dictionaryPresent.Remove(pair.Key);

                            //プレゼントの順番情報を再構築していく
                            for (int j = 0; j < tmpDic.Count; j++)
                            {
                                // Only the first tmpDic entry with this id is removed, and the
                                // rest keep their order; for example, [A,B,C] with B received
                                // becomes [A,C].
                                if (tmpDic[j].presentId == presentID)
                                {
                                    tmpDic.RemoveAt(j);
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    //一応表示するプレゼントの辞書から削除しておく
                    dic.Remove(presentID);

                    // Because dic.Remove ran above, an id repeated in received_ids finds nothing
                    // on its second pass and grants no second reward.
                    switch (preset.rewardType)
                    {
                        // マネー
                        case ApiDefine.PresentType.Money:
                            WorkUserData.UserData userDataMoney = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            // Numeric rewards are added onto the user data in place; for example,
                            // friend points 20 plus a rewardCount of 5 become 25.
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
                            // Fan rewards change nothing here; fans grow only through the
                            // card_list step.
                            break;
                        // エンブレム
                        case ApiDefine.PresentType.Emblem:
                            WorkUserData.UserData userEmblemData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                            // An emblem already owned keeps its stored level; only new ids are
                            // added.
                            if (!userEmblemData.haveEmblemDic.ContainsKey(preset.rewardId))
                            {
                                userEmblemData.haveEmblemDic.Add(preset.rewardId, preset.rewardLevel);
                            }
                            break;
                    }
				}

                WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                // Each card_list entry is registered under its serial id and filled from the
                // response, independently of received_ids.
                JsonData cardList = this.ResponseData["data"]["card_list"];
                for (int cardIndex = 0; cardIndex < cardList.Count; cardIndex++)
                {
                    JsonData cardValues = cardList[cardIndex];
                    int serialId = cardValues["serial_id"].ToInt();
                    // 追加していく
                    WorkCardData.CardData cardDataItem = workCardData.AddCardData(serialId);
                    cardDataItem.SetCardId(cardValues["card_id"].ToInt());
                    cardDataItem.exp = cardValues["exp"].ToInt();
                    cardDataItem.step = cardValues["step"].ToInt();
                    cardDataItem.love = cardValues["love"].ToInt();
                    cardDataItem.SetLiveSkillLevel(cardValues["skill_level"].ToInt());
                    // protect 1 sets the flag; any other value clears it.
                    if (cardValues["protect"].ToInt() == 1)
                        cardDataItem.isProtect = true;
                    else
                        cardDataItem.isProtect = false;

                    int charaId = cardDataItem.GetCharaId();
                    // マスタからデータを参照しキャラを追加、ファン数を取得
                    int gainFan = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(charaId, 0, true);

                    // プレイヤーに入手したファン数を足す
                    WorkUserData.UserData userDataFan = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                    // The fan gain returned by AddCharaData is added once for each card.
                    userDataFan.fan = userDataFan.fan + gainFan;

                    // キャラストーリー追加
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(charaId);
                    // カードストーリー追加
                    MasterCardData.CardData mCardItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardDataItem.GetCardId());
                    // Opens the story named by this card's master record.
                    int openStoryId = mCardItem.openStoryId;
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(openStoryId);

                    // アルバム追加
                    WorkAlbumData albumWorkData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
                    // An album entry is created only the first time a card id appears.
                    if (!albumWorkData.dictionary.ContainsKey(cardDataItem.GetCardId()))
                    {
                        WorkAlbumData.AlbumData album = new WorkAlbumData.AlbumData(cardDataItem.GetCardId(), false, 0);
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add(album.cardId, album);
                    }
                }
                //レスポンス取得後、IDの情報をディスク上に記憶
                Cute.Toolbox.SavedataManager.Save();

                // The present count drops by the number of matched presents; for example, 5
                // presents with 1 match become 4.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.SetPresentNumber((int)SingletonMonoBehaviour<WorkDataManager>.instance.presentData.presentNumber - getPresentList.Count);

				if( this.ResponseData["data"]["denied_type"].Count > 0 )
				{
					string title	= null;
					string message	= null;

					// Only the first denied type is checked. A card denial uses one title and
					// message pair; any other type uses another title and has _presentName
					// appended to its message.
					if( this.ResponseData["data"]["denied_type"][0].ToInt() == ApiDefine.PresentType.Card )
					{
						title   = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0050);
						message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0051);
					}
					else
					{
						title    = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0049);
						message  = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0043);
						message += this._presentName;
					}
					// The callback runs before the cache is rebuilt below.
					CallbackDeniedType.Invoke(title, message);
				}
                //削除し終わった後に辞書へ存在するプレゼントのリストをループで代入
                dictionaryPresent.Clear();
                // Rebuilding with keys 0..n-1 from tmpDic keeps the order and restores the layout
                // that the copy loop at the top of this method relies on; for example, with [A,C]
                // left, the cache becomes 0:A, 1:C.
                for (int i = 0; i < tmpDic.Count; i++)
                {
                    dictionaryPresent.Add(i, tmpDic[i]);
                }

				return ret;
			}
		}
}
