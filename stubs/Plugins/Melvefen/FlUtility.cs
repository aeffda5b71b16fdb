// Stand-in for the flash-animation runtime's FlUtility: finds animation objects by name.
using UnityEngine;

namespace MELVEFEN.Main.Utility
{
    public static class FlUtility
    {
        // See FlRoot.FindUI for how path and fullMatch are matched.
        public static T FindUI<T>(FlRoot root, GameObject parent, string path, bool fullMatch = false) where T : FlBase
        {
            return root == null ? null : root.FindUI<T>(parent, path, fullMatch);
        }

        public static GameObject Find(GameObject parent, string path, bool fullMatch)
        {
            return FlRoot.FindObject(parent, path, fullMatch);
        }
    }
}
