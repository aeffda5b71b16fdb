/*
 * Maps stamp numbers 0 to 5 to the integer values of the pattern enum below.
 */
using System.Collections.Generic;

namespace Stage
{
    public class StampDefine
    {
        public static readonly Dictionary<int, int> _stampDataList = new Dictionary<int, int> 
        { 
            {0,(int)eStampPattern.None},{1,(int)eStampPattern.Card1},{2,(int)eStampPattern.Card2},{3,(int)eStampPattern.Card3},
            {4,(int)eStampPattern.Card4},
            {5,(int)eStampPattern.Card5}
        };

        /// <summary>
        /// Implicit values run 0 to 5, so each key equals its mapped value.
        /// </summary>
        public enum eStampPattern
        {
            None,
            Card1, 
            Card2, 
            Card3,
            Card4,
            Card5
        }
    }
}
