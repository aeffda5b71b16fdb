/*
 * Holds references to the icons, name label, thumbnail and layout widgets of one result plate,
 * with no behavior of its own.
 */
using UnityEngine;

namespace Stage
{
    public class GetPresentResultPlate : MonoBehaviour
    {
        public UISprite _typeIcon;
        public UISprite _rarelityIcon;
        public UILabel _presentName;
        public UI2DSprite _thumbIcon;
        public UITable _table;
        public UIGrid _grid;
    }
}
