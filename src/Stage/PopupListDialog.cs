/*
 * Single-choice list popup. Awake sets up the shared Popup: 472 height, one DECIDE button wired to
 * ClosePopup, and self-destroy once closing ends. Init builds one toggle plate per entry under the
 * scroll grid, binds each to OnSelectPlate with its toggle and index, and opens the popup. The
 * last selected index is passed to the caller's callback when the decide button closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class PopupListDialog : MonoBehaviour {

        // コールバック関数.
        private Action<int> Callback;


        // オブジェクトの参照
        [SerializeField]
        private GameObject _prefabPopupListDialogPlate;

        [SerializeField]
        private GameObject _gridScrollView;

        [SerializeField]
        private UIScrollView _scrolView;

        /// <summary>
        /// An int field starts at 0, so pressing decide without choosing anything reports index 0.
        /// </summary>
        private int _selectIndex;

        // --------------------------------------------------------------------

        // Unityのライフサイクル
        private void Awake() {

            // Popupの共通情報を初期化.
            Popup popup = GetComponent<Popup>();
            popup.height = 472f;

            // ボタンのタイプを設定する
            popup.buttonType = Popup.eButtonType.DECIDE;

            // フレームのボタンにメソッドコールバックを設定する。
            EventDelegate visibleBoxCloseButtonEvent = new EventDelegate(this, "ClosePopup");
            popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, visibleBoxCloseButtonEvent);

            // ポップアップが閉じ切った後に処理をフックして、ポップアップを削除する。
            popup.SetCallbackFuncAfterClosingPopup(KillPopup);
        }


        /// <summary>
        /// Relies on Awake having set up the Popup. A null callback is allowed, and ClosePopup then
        /// just closes.
        /// </summary>
        public void Init(List<AlbumFilterPopupDialog.ProfileSelect> selectStrList, Action<int> callback) {

            Callback = callback;

            for (int i = 0 ; i < selectStrList.Count ; i++) {
                // プレハブからオブジェクトを作成する.
                GameObject newObject = NGUITools.AddChild(_gridScrollView, _prefabPopupListDialogPlate);

                // ドラッガブルなスクロールに対応させる
                newObject.GetComponent<UIDragScrollView>().scrollView = _scrolView;

                // 文字列を設定する
                newObject.transform.GetComponentInChildren<UILabel>().text = selectStrList[i]._name;

                // change関数の返し値に選んだボタンのUIToggleを入れる
                EventDelegate snsShareEvent = new EventDelegate(this, "OnSelectPlate");
                // The parameter slots follow OnSelectPlate's signature in order: slot 0 is the
                // plate's UIToggle and slot 1 is its list index.
                snsShareEvent.parameters[0].value = newObject.GetComponent<UIToggle>();

                // change関数の返し値にindex番号を入れる
                snsShareEvent.parameters[1].value = i;

                // UIToggleコンポーネントのイベントに追加する。
                newObject.GetComponent<UIToggle>().onChange.Add(snsShareEvent);
            }

            // ダイアログ開く
            GetComponent<Popup>().Open();

            return;
        }

        //-----------------------
        //　Popupで選んだ項目を記録する
        private void  OnSelectPlate(UIToggle toggle, int selectIndex) {
            // 選択された
            if (toggle.value) {
                // A selected plate's label turns pink, its index is recorded and a sound plays. A
                // deselected plate only goes back to white, so _selectIndex keeps the last
                // selection.
                toggle.transform.GetComponentInChildren<UILabel>().color = new Color32(0xd3, 0x3d, 0x98, 0xff);

                _selectIndex = selectIndex;
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
            }
            // 選択を解除されたら
            else {
                toggle.transform.GetComponentInChildren<UILabel>().color = Color.white;
            }
        }

        // --------------------------------------------------------------------

        // core
        private void ClosePopup() {
            // The callback runs before Close, with the index recorded most recently.
            if (Callback != null) {
                Callback(_selectIndex);
            }

            // ダイアログ閉じる
            GetComponent<Popup>().Close();

            return;
        }


        // private
        private void KillPopup() {
            // Runs after the close animation, so the popup's GameObject is destroyed only once
            // closing ends.
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

    }

}
