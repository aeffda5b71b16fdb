/*
 * Requests one page of a ranking and merges its entries into the shared ranking dictionary in
 * TempData, keyed by rank. SetParameter records the ranking type, the page and whether to clear
 * earlier results. Parse runs only when base.Parse succeeds. It clears the dictionary when asked,
 * tells the AtaponRanking page whether this was the last page, stores each in-range entry and
 * widens the page's held key range. It then copies the player's own point and score ranks into
 * WorkDataManager and asks the page to refresh the player's row when either rank changed.
 */
namespace Stage
{
    using LitJson;
    using System;
    using System.Runtime.CompilerServices;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class AtaponRankingTask : BaseTask
    {
        /// <summary>
        /// A full page holds this many entries; a shorter page marks the end of the list.
        /// </summary>
        private const int RANKING_MAX_NUM_OF_ONE_PAGE = 10;    // １ページに表示上限数

        /// <summary>
        /// Set by SetParameter and read in Parse; true empties the stored ranking before this page
        /// is merged.
        /// </summary>
        private bool _resetDictionary;
        /// <summary>
        /// Page object that receives the end-of-list flag, card ids and the held key range; its
        /// nowMin and nowMax also filter which ranks are stored.
        /// </summary>
        private AtaponRanking _ataponRankingPage;

        public AtaponRankingTask(AtaponRanking ataponRankingPage)
        {
            base.type = ApiType.Type.AtaponRanking;
            _ataponRankingPage = ataponRankingPage;
        }

        /// <summary>
        /// Builds the request body from the ranking type and page number, and keeps the reset flag
        /// for Parse.
        /// </summary>
        public void SetParameter(int ranking_type, int page, bool resetDictionary)
        {
            _resetDictionary = resetDictionary;

            AtaponRankingTaskParam param = new AtaponRankingTaskParam();
            param.ranking_type = ranking_type;
            param.page = page;

            Params = param;
        }

        /// <summary>
        /// 手動でWorkデータの更新
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            // Clearing happens before any entry is added, so a reset response replaces all held
            // ranks; nowDicKeyMax returns to 0 so the loop below can raise it again.
            if (_resetDictionary)
            {
                SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary.Clear();
                _ataponRankingPage.nowDicKeyMax = 0;
            }

            // ページの件数が最大数に達していれば、次のページがあると判定
            if (ResponseData["data"]["ranking_list"].Count < RANKING_MAX_NUM_OF_ONE_PAGE)
            {
                // Example: 7 entries is fewer than 10, so this is the last page; exactly 10
                // entries leaves more pages possible.
                _ataponRankingPage.SetIsEndPage(true);
            }
            else
            {
                _ataponRankingPage.SetIsEndPage(false);
            }

            JsonData rankingList = ResponseData["data"]["ranking_list"];
            for (int index = 0; index < rankingList.Count; index++)
            {
                JsonData data = rankingList[index];

                TempData.AtaponRankingTempData.RankingInfo rankingInfo;
                rankingInfo = new TempData.AtaponRankingTempData.RankingInfo();

                // Fields are read into a new RankingInfo before the rank filter below; the emblem
                // values are optional, and emblemId defaults to 0 when absent.
                rankingInfo.userId = data ["user_info"]["viewer_id"].ToInt();
                rankingInfo.userName = (string)data["user_info"]["name"];
                rankingInfo.userRank = data["user_info"]["producer_rank"].ToInt();
                rankingInfo.producerLv = data["user_info"]["level"].ToInt();
                rankingInfo.score = data["score"].ToInt();
                rankingInfo.ranking = data["rank"].ToInt();
                rankingInfo.emblemId = 0;
                if (data["user_info"].Keys.Contains("emblem_id"))
                {
                    rankingInfo.emblemId = data["user_info"]["emblem_id"].ToInt();
                }
                // Without emblem_ex_value, emblemRank keeps the value the new RankingInfo starts
                // with.
                if (data["user_info"].Keys.Contains("emblem_ex_value"))
                {
                    rankingInfo.emblemRank = data["user_info"]["emblem_ex_value"].ToInt();
                }

                rankingInfo.cardData = new WorkCardData.CardData();
                rankingInfo.cardData.SetCardId(data["leader_card_info"]["card_id"].ToInt()); 
                rankingInfo.cardData.exp = data["leader_card_info"]["exp"].ToInt(); 
                rankingInfo.cardData.step = data["leader_card_info"]["step"].ToInt(); 
                rankingInfo.cardData.love = data["leader_card_info"]["love"].ToInt(); 
                rankingInfo.cardData.SetLiveSkillLevel(data["leader_card_info"]["skill_level"].ToInt());
                NetworkUtil.SetPotentialWorkCardData(data, rankingInfo.cardData, 0);

                // Ranks outside the page's nowMin to nowMax window are dropped: they are not
                // stored, their card id is not added and the key range is not widened. Example:
                // with nowMin 11 and nowMax 20, rank 21 is skipped.
                if (rankingInfo.ranking < _ataponRankingPage.nowMin || rankingInfo.ranking > _ataponRankingPage.nowMax)
                {
                    continue;
                }

                // データを格納
                if (SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary.ContainsKey(rankingInfo.ranking))
                {
                    // The dictionary is keyed by rank, so a rank already held from an earlier
                    // fetch is overwritten with the newer entry rather than duplicated.
                    SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary[rankingInfo.ranking] = rankingInfo;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary.Add(rankingInfo.ranking, rankingInfo);
                }
                // The card id is recorded on the page for each stored entry, even when that entry
                // replaced an existing rank.
                _ataponRankingPage.AddCardId( data["leader_card_info"]["card_id"].ToInt() );

                // ランキングの保持してある番号の最大、最小を変更する
                if (rankingInfo.ranking < _ataponRankingPage.nowDicKeyMin)
                {
                    // nowDicKeyMin and nowDicKeyMax track the lowest and highest rank stored.
                    // Example: holding ranks 11 to 20 and storing 5 moves the minimum to 5.
                    _ataponRankingPage.nowDicKeyMin = rankingInfo.ranking;
                }

                if (rankingInfo.ranking > _ataponRankingPage.nowDicKeyMax)
                {
                    _ataponRankingPage.nowDicKeyMax = rankingInfo.ranking;
                }
            }

            WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
            var userData = ResponseData ["data"]["user_data"];

            // user_data may arrive as a JSON boolean instead of an object; then both ranks, and
            // below both event totals, are taken as 0.
            int pointRank = (userData.IsBoolean) ? 0 : userData["point_rank"].ToInt();
            int scoreRank = (userData.IsBoolean) ? 0 : userData["score_rank"].ToInt();
            bool isReload = false;

            // A change in either rank, compared with the value held before this response, triggers
            // a refresh of the player's own row once the new values are written.
            if (ataponUserData.pointRank != pointRank ||ataponUserData.scoreRank != scoreRank)
            {
                isReload = true;
            }
            ataponUserData.pointRank = pointRank;
            ataponUserData.scoreRank = scoreRank;
            ataponUserData.userEventPoint = (userData.IsBoolean) ? 0 : userData["user_event_point"].ToInt();
            ataponUserData.userEventScore = (userData.IsBoolean) ? 0 : userData["user_event_score"].ToInt();

            if (isReload)
            {
                // Called only after all four values are stored, so the refresh sees the new ranks.
                _ataponRankingPage.RefleshPlayerData();
                _ataponRankingPage.SetIsReloadMyRank(true);
            }
            
            return result;
        }
    }

    public class AtaponRankingTaskParam : BaseParam
    {
        public int ranking_type;  //ランキング種別
        public int page;     //ページ番号
    }
}
