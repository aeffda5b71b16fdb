/*
 * Sends a story start request for one story id. When the response's data is not empty, the
 * present_count it holds is stored in story temp data and added to the present total.
 */
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class StoryStartTask : BaseTask
    {
        public class StoryStartTaskParam : BaseParam
        {
            public int story_id;
        }
        public StoryStartTask()
            : base()
        {
            type = ApiType.Type.StoryStart;
        }
        public void SetParameter(int storyId)
        {

            StoryStartTaskParam param = new StoryStartTaskParam();
            param.story_id = storyId;
            this.Params = param;
        }
        protected override int Parse()
        {

            int ErrorCheck = base.Parse();
            if (ErrorCheck != 1) { return ErrorCheck; }

            JsonData data = this.ResponseData["data"];
            // An empty data object means no present was given; a non-empty one must contain
            // present_count.
            if (data.Count != 0)
            {
                //プレゼント付与
                int count = data["present_count"].ToInt();
                // Kept in temp data as well as being added to the present total below.
                SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = count;
                var presentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
                presentData.AddPresentNumber(count);
            }

            return ErrorCheck;
        }

    }
}
