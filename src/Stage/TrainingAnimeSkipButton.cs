/*
 * Relays a click to the action field, which TrainingAnime assigns when "in" starts; clicks do
 * nothing while it is null.
 */
using UnityEngine;
using System;

namespace Stage
{
      public class TrainingAnimeSkipButton : MonoBehaviour
      {
            //--- Method ---
            void OnClick ()
            {
                  if ( action != null ) {
                        action();
                  }
            }

            //--- Field ---
            public Action action;
      }
}
