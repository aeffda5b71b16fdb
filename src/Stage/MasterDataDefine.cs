namespace Stage
{
    public class MasterDataDefine
    {
        /// <summary>
        /// Kinds of live result, numbered as the result type they are read from
        /// (TempData.LiveResultTempData.eResultType).
        /// </summary>
        public enum LiveType
        {
            ATAPON = (int)TempData.LiveResultTempData.eResultType.Atapon,
            MEDLEY = (int)TempData.LiveResultTempData.eResultType.Medley,
        }
    }
}
