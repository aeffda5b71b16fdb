/*
 * Acts as the content of the emblem detail popup, holding its own EmblemDetail instance created in
 * Awake under _parentEmblemDetail plus a description label. ChangeEmblem forwards the emblem to
 * that inner EmblemDetail and picks the description text, and OnClickCloseButton is the close
 * handler that EmblemDetail binds to the frame.
 */
using UnityEngine;

namespace Stage
{
    public class EmblemDetailPopup : PopupLabelOnly {

        [SerializeField] private UILabel _emblemDescriptionLabel;
        [SerializeField] private GameObject _prefabEmblemDetail;
        [SerializeField] private GameObject _parentEmblemDetail;

        private GameObject _emblemDetailObject = null;
        private EmblemDetail _emblemDetail = null;

        // Use this for initialization
        void Awake () {
            CreateEmblemDetail();
    	}

        public void ChangeEmblem(int emblem_id, bool is_usable,int rank = 0,bool selfFlag = false)
        {
            MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
            MasterEmblem.Emblem emblem = masterEmblem.Get(emblem_id);

            if (emblem == null)
            {
                emblem_id = EmblemDefine.DEFAULT_EMBLEM_ID;
                emblem = masterEmblem.Get(emblem_id);
            }

            if (_emblemDetail != null)
            {
                _emblemDetail.ChangeEmblem(emblem_id, is_usable,rank,selfFlag);
            }

            // The Emblem0012 static text is the default description. It is kept unless the emblem
            // is marked isDispInfo or the user can use it, and usability is checked on the id
            // after any fallback to the default.
            string description = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Emblem0012);
            WorkUserData wud = SingletonMonoBehaviour<WorkDataManager>.instance.userData;
            bool getFlag = wud.userData.isUsableEmblem(emblem_id);
            if(emblem != null)
            {
                // 取得済みのエンブレムか、完成後に情報を開示するか
    			if (emblem.isDispInfo || getFlag)
    			{
    				description = (string)emblem.description;
    			}
            }
            SetDescription(description);
        }

        public void SetDescription(string description_text)
        {
            if(_emblemDescriptionLabel == null)
            {
                return;
            }
            _emblemDescriptionLabel.text = description_text;
            NGUISurpport.SetTextFormat(_emblemDescriptionLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Normal);
        }

        public void OnClickCloseButton(Popup popup)
        {
            // All callbacks are removed from the frame before it is closed.
            popup.RemoveAllCallbackFunc();
            popup.Close();
        }

        private void CreateEmblemDetail()
        {
            if (_prefabEmblemDetail == null)
            {
                return;
            }

            _emblemDetailObject = GameObject.Instantiate(_prefabEmblemDetail);
            _emblemDetail = _emblemDetailObject.GetComponent<EmblemDetail>();
    		// The inner detail switches to white name text and is placed under _parentEmblemDetail
    		// with zero position and unit scale.
    		_emblemDetail.nameFontColor = TextDefine.eFontColor.White;
            _emblemDetailObject.transform.SetParent(_parentEmblemDetail.transform);
            _emblemDetailObject.transform.localPosition = Vector3.zero;
            _emblemDetailObject.transform.localScale = Vector3.one;
        }
    }
}
