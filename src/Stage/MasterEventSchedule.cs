namespace Stage
{
    public class MasterEventSchedule
    {
        public enum EventTypeId
        {
            MEDLEY = (int)EventDefine.eEventType.Medley,
        }
    }
}
