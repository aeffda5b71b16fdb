/*
 * Shows a title and an explanation in two serialized labels, and SetData overwrites both labels
 * each time it is called.
 */
namespace Stage
{
    public class LiveSelectPrpExplainPopup : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UILabel _titleText;
        [UnityEngine.SerializeField]
        private UILabel _explainText;
        
        public void SetData(string titleStr, string explainStr)
        {
            _titleText.text = titleStr;
            _explainText.text = explainStr;
        }
    }
}
