/*
 * Holds references to the title and comment labels of a popup, with no behavior of its own.
 */
using UnityEngine;

namespace Stage
{
    public class GetAllItemPopupDialog : MonoBehaviour
    {
        public UILabel _labelTitle;
        public UILabel _labelComment;
    }
}
