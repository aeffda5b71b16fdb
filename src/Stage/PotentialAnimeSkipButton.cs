/*
 * Relays a click to the action field set by its owner; clicks do nothing while action is null.
 */
using UnityEngine;
using System;

namespace Stage
{
      public class PotentialAnimeSkipButton : MonoBehaviour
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
