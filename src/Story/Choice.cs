/*
 * Adds a choice button built from the first argument and the second argument parsed as an integer,
 * then registers a touch handler. It never completes the command itself.
 */
using UnityEngine;

namespace Story
{
    namespace Command
    {
        public class Choice : Base
        {
            public Choice()
            {

            }


            public override void ExecCommand()
            {
                Manager.Instance.AddChoiceButton(_args[0], int.Parse(_args[1]));

                Manager.Instance.SetTouchDelegate(OnTouchDelegate);

            }



            public override bool OnTouchDelegate()
            {
                return true;
            }
        }

    } //end namespace command

} //end namespace story
