/*
 * Builds a scrollable single-choice list inside a Popup and returns the chosen index through a
 * callback. Awake sets up the Popup with one decide button wired to ClosePopup, and destroys the
 * object after closing. Init then creates one toggle plate per entry, binds each to OnSelectPlate
 * with its position, and opens the popup. Toggling records the index and recolours the label, and
 * the decide button hands the last recorded index to the callback before closing.
 */
namespace Stage{
    using UnityEngine;

    public class GalleryPopupListDialog : MonoBehaviour {
        private System.Action<int> Callback;

        [SerializeField] private GameObject _prefabPopupListDialogPlate = null;
        [SerializeField] private GameObject _gridScrollView;
        [SerializeField] private UIScrollView _scrolView;

        /// <summary>
        /// Last index whose toggle turned on. It stays 0 when nothing is picked, so pressing decide
        /// without choosing reports index 0.
        /// </summary>
        private int _selectIndex;
        
        private void Awake(){
            Popup popup = GetComponent<Popup>();
            popup.height = 472;
            popup.buttonType = Popup.eButtonType.DECIDE;
            // EventDelegate finds ClosePopup by its name, so renaming that method silently unbinds
            // the button.
            EventDelegate eventDelegate = new EventDelegate(this, "ClosePopup");
            popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate);
            popup.SetCallbackFuncAfterClosingPopup(this.KillPopup);
        }

        /// <summary>
        /// Must run after Awake, because it opens the Popup that Awake configured. Calling it again
        /// adds a second set of plates to the same grid.
        /// </summary>
        public void Init(System.Collections.Generic.List<GalleryFilterPopupDialog.ProfileSelect> selectStrList, System.Action<int> callback){
            Callback = callback;
            for (int i = 0; i < selectStrList.Count; i++)
            {
                GameObject addPopupListDialogPlate = NGUITools.AddChild(_gridScrollView, _prefabPopupListDialogPlate);
                addPopupListDialogPlate.GetComponent<UIDragScrollView>().scrollView = _scrolView;
                addPopupListDialogPlate.transform.GetComponentInChildren<UILabel>().text = selectStrList[i]._name;
                EventDelegate eventDelegate = new EventDelegate(this, "OnSelectPlate");
                // The two parameter slots map in order to OnSelectPlate's toggle and index, so
                // each plate reports itself and its own position, e.g. the third entry reports 2.
                eventDelegate.parameters[0].value = addPopupListDialogPlate.GetComponent<UIToggle>();
                eventDelegate.parameters[1].value = i;
                addPopupListDialogPlate.GetComponent<UIToggle>().onChange.Add(eventDelegate);
            }
            this.GetComponent<Popup>().Open();
            return;
        }

        private void OnSelectPlate(UIToggle toggle, int selectIndex)
        {
            // onChange fires for both turning on and turning off. Only turning on stores the index
            // and plays the enter sound; turning off just returns the label to white.
            if (toggle.value)
            {
                //文字を濃色にする
                toggle.transform.GetComponentInChildren<UILabel>().color = new Color32((byte)211,(byte)61,(byte)152,(byte)255);
                _selectIndex = selectIndex;

                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
            }else
            {
                //文字を色を薄くする
                toggle.transform.GetComponentInChildren<UILabel>().color = Color.white;
            }
        }

        private void ClosePopup(){//OKボタン押下時のコールバック
            if (Callback != null)
            {
                Callback(_selectIndex);
            }
            // The callback runs before Close, so it sees the selection while the dialog still
            // exists.
            this.GetComponent<Popup>().Close();
        }
        
        /// <summary>
        /// Called through the Popup's after-closing callback set in Awake, so the object is
        /// destroyed only once closing has finished.
        /// </summary>
        private void KillPopup()
        {
            Destroy(gameObject);
        }

    }
}
