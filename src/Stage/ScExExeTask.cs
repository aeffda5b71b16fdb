/*
 * Sends a premium scout exchange request with the owned count and the scout id, then applies the
 * response to shared work and temp data. Parse clears the gacha result list and adds each
 * exchanged card as a result. For each exchanged card it also registers the character, the
 * memorial and opening stories and the album entry. Cards in card_list are added to the owned
 * cards and registered in the same way. Parse then opens listed stories, updates the cost item of
 * the scout id stored by SetParameter and adds the present count, so SetParameter must run before
 * Parse.
 */
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    //プレミアムスカウトを使用するタスク
    public class ScExExeTask : BaseTask
    {
        public ScExExeTask()
            : base()
        {
            this.type = ApiType.Type.ScEx;
        }
        /// <summary>
        /// Scout id kept from SetParameter so that Parse can find the cost item; a value of 0 or
        /// less skips the cost update.
        /// </summary>
        private int _scId;
        public void SetParameter(int ownNum, int premiumScId)
        {

            ScExExeTaskParam param = new ScExExeTaskParam();
            param.own_num = ownNum;
            param.premium_sc_id = premiumScId;
            _scId = premiumScId;
            this.Params = param;
        }
        protected override int Parse()
        {

            //---- リスポンスをパースする
            int ErrorCheck = base.Parse();
            // Any result other than 1 returns before gachaTemp is cleared, so earlier results stay
            // in place.
            if (ErrorCheck != 1) { return ErrorCheck; }
            MasterDataManager md = SingletonMonoBehaviour<MasterDataManager>.instance;
            WorkDataManager wm = SingletonMonoBehaviour<WorkDataManager>.instance;
            TempData tm = SingletonMonoBehaviour<TempData>.instance;

            // Cleared before filling so that the result list holds only this response's rewards.
            tm.gachaTemp.Clear();

            JsonData datas = this.ResponseData["data"];
            // Stays 0 when present_count is absent, so the AddPresentNumber call at the end then
            // adds 0.
            int presentCount = 0;
            if (datas.Keys.Contains("present_count")) 
            {
                presentCount = datas["present_count"].ToInt();
            }

            if (datas.Keys.Contains("exchange_result")) 
            {
                JsonData exchangeData = datas["exchange_result"];
                for (int i = 0; i < exchangeData.Count; i++ ) 
                {
                    JsonData data = exchangeData[i];
                    int rewardId = data["reward_id"].ToInt();
                    int isNew = data["is_new"].ToInt();
                    int exp = data["exp"].ToInt();
                    int step = data["step"].ToInt();
                    int skillLv = data["skill_level"].ToInt();
                    int messageId = 0;
                    // is_present is optional; a positive value later selects icon 1.
                    if (data.Keys.Contains("is_present")) {
                        messageId = data["is_present"].ToInt();
                    }

                    GachaGetDataBase tmpGetData = null;
                    // The result entry is built from response values only, while master data is
                    // read separately below.
                    tmpGetData = new GachaGetCardData(rewardId, isNew, exp, skillLv, step);

                    var cardData = md.masterCardData.GetData(rewardId);
                    int charaId = (int)cardData.charaId;
                    // AddCharaData returns a count that is added to the fan total, and save data
                    // is written once per exchanged card.
                    int cnt = wm.charaData.AddCharaData(charaId, 0, true);
                    WorkUserData.UserData userData = wm.userData.userData;
                    userData.fan = (int)userData.fan + cnt;
                    Cute.Toolbox.SavedataManager.Save();

                    wm.storyData.AddFirstMemorialStory(charaId);

                    cardData = md.masterCardData.GetData(rewardId);
                    int openStoryId = (int)cardData.openStoryId;
                    wm.storyData.OpenStory(openStoryId);

                    var albumData = wm.albumData;
                    // An album entry is added only for a card id not already present, so repeated
                    // cards keep a single entry.
                    if (!albumData.dictionary.ContainsKey(rewardId))
                    {
                        WorkAlbumData.AlbumData tmpAlbum = new WorkAlbumData.AlbumData( rewardId, false, 0 );
                        wm.albumData.dictionary.Add((int)tmpAlbum.cardId, tmpAlbum);
                    }
                    tm.gachaTemp.Add(tmpGetData);

                    int iconNo = 0;
                    if (messageId > 0)
                    {
                        iconNo = 1;
                    }
                    // Written on every iteration, so the value left is from the last exchanged
                    // entry: 1 if its is_present was positive, otherwise 0.
                    tm.gachaSelectTemp.messageId = iconNo;
                }
            }

            if (datas.Keys.Contains("card_list")) 
            {
                JsonData cardList = datas["card_list"];
                for (int i = 0; i < cardList.Count; i++) {
                    JsonData data = cardList[i];
                    int serialId = data["serial_id"].ToInt();
                    int cardId = data["card_id"].ToInt();
                    int exp = data["exp"].ToInt();
                    int step = data["step"].ToInt();
                    int love = data["love"].ToInt();
                    int skillLv = data["skill_level"].ToInt();
                    int isProtect = data["protect"].ToInt();

                    // Each card_list entry becomes an owned card keyed by serial_id, with id, exp,
                    // step, love, skill level and protect flag copied from the response.
                    var card = wm.cardData.AddCardData(serialId);
                    card.SetCardId(cardId);
                    card.exp = exp;
                    card.step = step;
                    card.love = love;
                    card.SetLiveSkillLevel(skillLv);
                    // Any non-zero protect value marks the card as protected.
                    card.isProtect = (isProtect == 0) ? false : true;

                    //キャラクター情報追加
                    int charaId = (int)card.GetCharaId();
                    int cnt = wm.charaData.AddCharaData(charaId, 0, true);
                    WorkUserData.UserData userData = wm.userData.userData;
                    userData.fan = (int)userData.fan + cnt;
                    Cute.Toolbox.SavedataManager.Save();

                    wm.storyData.AddFirstMemorialStory(charaId);

                    // The opening story id comes from the master entry for the card's id.
                    int openStoryId = (int)md.masterCardData.dictionary[(int)card.GetCardId()].openStoryId;
                    wm.storyData.OpenStory(openStoryId);

                    var albumData = wm.albumData;
                    if (!albumData.dictionary.ContainsKey((int)card.GetCardId()))
                    {
                        WorkAlbumData.AlbumData tmp = new WorkAlbumData.AlbumData((int)card.GetCardId(), false, 0);
                        wm.albumData.dictionary.Add((int)tmp.cardId, tmp);
                    }
                }
            }

            if (datas.Keys.Contains("story_list")) {
                JsonData storyList = datas["story_list"];
                for (int i = 0; i < storyList.Count; i++) {
                    JsonData d = storyList[i];
                    // Each story_list entry holds an array of story ids; each id is added with a
                    // value of 0 and then opened.
                    JsonData storyIdList = d["story_id"];
                    for (int j = 0; j < storyIdList.Count; j++)
                    {
                        int storyId = storyIdList[j].ToInt();
                        wm.storyData.AddStoryDetailData(storyId, 0);
                        wm.storyData.OpenStory(storyId);
                    }
                }
            }

            //クリエ数を更新
            if (datas.Keys.Contains("after_cost_num"))
            {
                int num = datas["after_cost_num"].ToInt();

                // after_cost_num is the remaining cost count, and it is applied only when
                // SetParameter stored a positive scout id.
                if (_scId > 0)
                {
                    var scData = md.masterPremiumScList.Get(_scId);
                    // Reset first so that it stays 0 unless the cost is an item that is still in
                    // stock.
                    tm.gachaSelectTemp.lastTimeScTId = 0;
                    // Only the Item cost type is handled; any other type leaves item data
                    // unchanged.
                    switch ((GameDefine.eRewardType)(int)scData.costType)
                    {
                        case GameDefine.eRewardType.Item:
                            wm.itemData.Set((int)scData.costId, num, 0L);
                            // When num drops below 1, the item is removed from item data and from
                            // scIdList, and its shop banner is hidden if GetScShopId returns a
                            // non-negative shop id.
                            if (num < 1)
                            {
                                //クリエ数が0以下の場合リストから削除する。
                                WorkItemData itemData = wm.itemData;
                                if (itemData.dictionary.ContainsKey((int)scData.costId))
                                {
                                    itemData.dictionary.Remove((int)scData.costId);
                                    tm.gachaSelectTemp.scIdList.Remove((int)scData.costId);
                                }
                                int shopId = wm.scData.GetScShopId((int)scData.costId);
                                if (shopId > -1)
                                {
                                    tm.jewelShopTempData.AddIsShopBannerDisplay(shopId, false);
                                }

                            }
                            else
                            {
                                // When items remain, the cost item id is remembered as
                                // lastTimeScTId.
                                tm.gachaSelectTemp.lastTimeScTId = (int)scData.costId;
                            }
                            break;
                    }
                }
            }

            var presentData = wm.presentData;
            // Adds the count read from present_count.
            presentData.AddPresentNumber(presentCount);

            return ErrorCheck;
        }
    }

    /// <summary>
    /// Request body for the scout exchange; own_num and premium_sc_id are sent exactly as passed to
    /// SetParameter.
    /// </summary>
    public class ScExExeTaskParam : BaseParam
    {
        public int own_num;
        public int premium_sc_id;
    }
}
