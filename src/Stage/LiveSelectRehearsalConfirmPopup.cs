/*
 * Asks the player to confirm a rehearsal, showing the rehearsal ticket count now and after one is
 * used. Awake instantiates the popup prefab, wires OK and Cancel, moves the contents under it and
 * hides it. Start then fills the six labels from static texts through a local helper that applies
 * one pending format argument. Show(true) opens the popup and stores the OK callback, Cancel
 * closes it, and OK only runs that callback, leaving closing to the caller.
 */
using UnityEngine;

namespace Stage
{
    public class LiveSelectRehearsalConfirmPopup : MonoBehaviour
    {
        private const StaticText.TextId STATIC_TEXT_CAPTION = StaticText.TextId.LiveSelect0103;
        private const StaticText.TextId STATIC_TEXT_CONTENT = StaticText.TextId.LiveSelect0104;
        private const StaticText.TextId STATIC_TEXT_CAUTION_1 = StaticText.TextId.LiveSelect0106;
        private const StaticText.TextId STATIC_TEXT_CAUTION_2 = StaticText.TextId.LiveSelect0105;
        private const StaticText.TextId STATIC_TEXT_CANCEL = StaticText.TextId.LiveSelect0108;
        private const StaticText.TextId STATIC_TEXT_CONFIRM = StaticText.TextId.LiveSelect0107;
        private const StaticText.TextId STATIC_FORMAT_AFTER_TICKET = StaticText.TextId.LiveSelect0109;

        /////////////////////////////////////////////
        // エディタで セットするデータ
        // 位置に影響するため要注意 
        private const float POPUP_HEIGHT = 390.0f;
        [SerializeField] private GameObject _objContents;
        [SerializeField] private GameObject _prefabPopup;

        /////////////////////////////////////////////
        // エディタで参照をセットする項目 
        // 位置に影響や表記順の指定となるので 順序の変更に要注意 
        public enum eLabel
        {
            Caption = 0, 
            Content, 
            BeforTicket, 
            AfterTicket, 
            Caution_1, 
            Caution_2, 
            Max, 
        }
        /// <summary>
        /// One label per eLabel value, six in all, indexed by the enum; an empty slot is skipped
        /// when filling.
        /// </summary>
        [SerializeField] private UILabel[] _arrLabel = new UILabel[(int)eLabel.Max];

        /////////////////////////////////////////////
        // 実行時に使用するデータ
        private Popup _popup;               // ポップアップ 
        private System.Action _fnCallbackOK;// OKの場合のコールバック 

        /// <summary>
        /// This is the negation of IsCanClose on the popup, and it needs Awake to have created
        /// _popup.
        /// </summary>
        public bool isClosed{ get{ return !_popup.IsCanClose(); } }


        private void Awake()
        {
            GameObject objPopup = NGUITools.AddChild(this.gameObject, _prefabPopup);
            _popup = objPopup.GetComponent<Popup>();
            _popup.height = POPUP_HEIGHT;
            _popup.buttonType = Popup.eButtonType.OK_CANCEL;
            // The SECOND button is OK and the FIRST is Cancel. Both handlers are bound by name, so
            // OnClickOK and OnClickCancel must keep these names.
            _popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, new EventDelegate(this, "OnClickOK"));
            _popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, new EventDelegate(this, "OnClickCancel"));
            _popup.AddChild(_objContents.gameObject);

            // Hidden until Show(true) opens it.
            _popup.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Shared with the helper: a caller sets it just before a call, and the helper consumes
            // it and always clears it, even when the label slot is empty.
            string arg = string.Empty;
            System.Action<LiveSelectRehearsalConfirmPopup.eLabel, string> fnSet = (LiveSelectRehearsalConfirmPopup.eLabel label, string textString) => 
            {
                UILabel uiLabel = _arrLabel[(int)label];
                if(uiLabel != null)
                {
                    // With no argument, the text is used as is. With an argument, an empty text
                    // shows the argument alone; otherwise the text is treated as a format string
                    // and the argument fills it. For example, with 5 tickets BeforTicket gets "5"
                    // from an empty text, and AfterTicket fills its format with "4".
                    if(string.IsNullOrEmpty(arg)) 
                    {
                        uiLabel.text = textString;
                    }
                    else
                    {
                        if(string.IsNullOrEmpty(textString)) 
                        {
                            uiLabel.text = arg;
                        }
                        else 
                        {
                            uiLabel.text = string.Format(textString, arg);
                        }
                    }
                }

                // 引数は同じ値を再利用できないため クリア
                arg = string.Empty;
            };

            MasterDataManager masterDataMgr = SingletonMonoBehaviour<MasterDataManager>.instance;

            // タイトル 
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.Caption, masterDataMgr.GetStaticText(STATIC_TEXT_CAPTION));                        

            // 内容
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.Content, masterDataMgr.GetStaticText(STATIC_TEXT_CONTENT));                        

            // 配布チケット数
            int currentTicketNum = (int)WorkDataUtil.GetRehearsalTicketCount();
            arg = currentTicketNum.ToString();                              // この段階では配布前なので現在の件数 
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.BeforTicket, string.Empty);                                          
            int backTicketNum = currentTicketNum - 1;                   // 配布後なので -1 
            arg = backTicketNum.ToString();                             // 引数をセットする 
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.AfterTicket, masterDataMgr.GetStaticText(STATIC_FORMAT_AFTER_TICKET));              
            
            // 注意書き 
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.Caution_1, masterDataMgr.GetStaticText(STATIC_TEXT_CAUTION_1));                        
            fnSet(LiveSelectRehearsalConfirmPopup.eLabel.Caution_2, masterDataMgr.GetStaticText(STATIC_TEXT_CAUTION_2));                        
        }

        /// <summary>
        /// Opening replaces the stored OK callback, even with null, while closing leaves it as it
        /// was. Nothing happens before Awake has created _popup.
        /// </summary>
        public void Show(bool bSwitch, System.Action fnCallback = null)
        {
            // ポップアップ 
            if(_popup != null)
            {
                if(bSwitch)
                {
                    _popup.Open();
                    _fnCallbackOK = fnCallback;
                }
                else
                {
                    _popup.Close();
                }
            }
        }

        /// <summary>
        /// Does not close the popup; the callback or the caller must call Show(false).
        /// </summary>
        public void OnClickOK()
        {
            // OKをおした場合のコールバック
            if(_fnCallbackOK != null)
            {
                _fnCallbackOK();
            }
        }

        public void OnClickCancel()
        {
            // Cancel closes the popup without running the OK callback.
            Show(false, null);
        }

    }
}
