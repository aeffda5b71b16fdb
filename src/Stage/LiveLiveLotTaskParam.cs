/*
 * Request fields for the random live draw, set by LiveLiveLotTask.SetParameter.
 */
namespace Stage
{
    public class LiveLiveLotTaskParam : BaseParam
    {
        public int difficulty;
        public int type;
        public int live_start_token;
        public int event_atapon_stamina_multiple;
    }
}
