namespace Stage
{
    public class CardDataManager
    {
        /// <summary>
        /// Which card image to load: the normal card or the full (evolved) one.
        /// </summary>
        public enum CardImageType
        {
            Normal,
            Full,
        }
    }
}
