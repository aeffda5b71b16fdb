/*
 * A story command that adds only an empty constructor, so all behaviour comes from Base.
 */
using UnityEngine;

namespace Story
{
    namespace Command
    {
        public class Log : Base
        {
            public Log()
            {

            }
        }
    }
}
