/*
 * Fetches the ids of the lives the player can select and passes each one to
 * WorkLiveData.AddLiveData. The request carries no parameters; Parse reads the normal list and
 * then the sp list when it is present.
 */
using LitJson;

namespace Stage
{
    public class LiveListTask : BaseTask
    {
        public LiveListTask()
        {
            this.type = ApiType.Type.LiveList;
        }

        /// <summary>
        /// The request sends no fields, so there is nothing to set.
        /// </summary>
        public void SetParameter()
        {
        }

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != 1)
            {
                return result;
            }

            WorkLiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;
            JsonData normalList = this.ResponseData["data"]["normal"];

            for (int i = 0; i < normalList.Count; i++)
            {
                liveData.AddLiveData(normalList[i].ToInt());
            }

            // sp is optional and read only when present. Nothing is removed from liveData before
            // these ids are added.
            if (this.ResponseData["data"].Keys.Contains("sp"))
            {
                JsonData spList = this.ResponseData["data"]["sp"];

                for (int j = 0; j < spList.Count; j++)
                {
                    liveData.AddLiveData(spList[j].ToInt());
                }
            }

            return result;
        }
    }
}
