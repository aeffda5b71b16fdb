using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Unlocks an exchange story for its cost. On success the cost item's count is set to what the
    /// server returns and the story is opened.
    /// </summary>
    public class StoryReleaseEventStoryTask : BaseTask
    {
        public class StoryReleaseEventStoryTaskParam : BaseParam
        {
            public int story_exchange_id;
            public int cost_id;
            public int cost_num;
        }

        private int _exchangeId;
        private int _costId;

        public StoryReleaseEventStoryTask()
            : base()
        {
            type = ApiType.Type.StoryReleaseEventStory;
        }
        public void SetParameter(int exchangeId, int costId, int costNum)
        {
            _exchangeId = exchangeId;
            _costId = costId;

            StoryReleaseEventStoryTaskParam param = new StoryReleaseEventStoryTaskParam();
            param.story_exchange_id = exchangeId;
            param.cost_id = costId;
            param.cost_num = costNum;
            this.Params = param;
        }
        protected override int Parse()
        {

            int ErrorCheck = base.Parse();
            if (ErrorCheck != 1) { return ErrorCheck; }

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            JsonData data = this.ResponseData["data"];
            // cost_num is the count left after the exchange and replaces the local one.
            if (data.Keys.Contains("cost_num") && workDataManager.itemData.dictionary.ContainsKey(_costId))
            {
                workDataManager.itemData.dictionary[_costId].num = data["cost_num"].ToInt();
            }

            // The exchange data is kept by story detail id, so the story is found by the exchange id.
            foreach (MasterStoryExchangeData.StoryExchangeData exchangeData in SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.dictionary.Values)
            {
                if ((int)exchangeData.id == _exchangeId)
                {
                    workDataManager.storyData.OpenStory((int)exchangeData.storyDetailId);
                    break;
                }
            }

            return ErrorCheck;
        }

    }
}
