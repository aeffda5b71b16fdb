/*
 * Builds and handles the party matching execution request. SetParameter copies the saved start
 * token and current step into Params, and must run before sending. Parse, on result code 1,
 * advances the persisted step to PartyMatchingExec.
 */
namespace Stage
{
  public class PartyMatchingExecTask : BaseTask
  {
    public PartyMatchingExecTask()
    {
      this.type = ApiType.Type.PartyMatchingExec;
    }

    public void SetParameter()
    {
      PartyMatchingExecTaskParam taskParam = new PartyMatchingExecTaskParam();
      LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      taskParam.client_state = (int) livePlayData.step;
      taskParam.live_start_token = (int) livePlayData.liveStartToken;
      this.Params = taskParam;
    }

    protected override int Parse()
    {
      int num = base.Parse();
      if (num != 1)
        return num;
      LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      livePlayData.step = LocalData.LivePlayData.eStep.PartyMatchingExec;
      livePlayData.Save();
      // The local data manager may be absent; its copy of the step is updated only when it exists,
      // otherwise only the LocalData copy advances.
      if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
      {
        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
        localLiveData.step = LocalData.LivePlayData.eStep.PartyMatchingExec;
        localLiveData.Save();
      }
      return num;
    }
  }
}
