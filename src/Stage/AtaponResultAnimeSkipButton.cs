/*
 * On click, runs the action last assigned by the result animation; does nothing while it is unset.
 */
using System;
using UnityEngine;

namespace Stage
{
    public class AtaponResultAnimeSkipButton : MonoBehaviour
    {
        public Action action;

        private void OnClick()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
