using UnityEngine;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
    /// <summary>
    /// アナウンスアニメーションパネルクラス.
    /// </summary>
    public class AnnounceAnimPanel : AnnounceAnimBase
    {
    }
}
