/*
 * Fills a card detail popup for the gacha selection screen. SetInfoData writes the title and
 * ticket labels, and CreateObj places a single GachaScIdolDetail under the scroll view.
 * SetScIdolData loads the card's large and petit illustrations and hands them to that detail,
 * notifying the owning GachaSelect2 through a callback. Init and CreateObj must run before
 * SetScIdolData, because it uses both references.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class GachaSelectPopupScDetail : MonoBehaviour
	{
		[SerializeField]
		private UILabel _title;

		[SerializeField]
		private UILabel _ticketNumLabel;

		[SerializeField]
		private UILabel _myTicketNumLabel;

		[SerializeField]
		private GameObject _prefabMemberIdolDetail;

		[SerializeField]
		private UIScrollView _scrollView;

		private MasterDataManager _masterDataManager;

		private GachaScIdolDetail _popupScIdolDetail;

		private GachaSelect2 _gachaSelect;

		/// <summary>
		/// Guards CreateObj so that repeated calls keep the same detail object.
		/// </summary>
		private bool _isInit;

		public void Init(GachaSelect2 gachaSelect)
		{
			this._gachaSelect = gachaSelect;
		}

		public void SetInfoData(int ticketNum)
		{
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._title.text = this._masterDataManager.GetStaticText(StaticText.TextId.Gacha0103);
			this._ticketNumLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Gacha0090);
			// ticketNum fills the {0} slot of the formatted text.
			this._myTicketNumLabel.text = string.Format(this._masterDataManager.GetStaticText(StaticText.TextId.Gacha0112), ticketNum);
		}

		public void CreateObj()
		{
			if (this._isInit)
			{
				return;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabMemberIdolDetail);
			GachaScIdolDetail component = gameObject.GetComponent<GachaScIdolDetail>();
			// Parents the detail to the scroll view at zero position and unit scale, whatever the
			// prefab's own transform is.
			component.transform.parent = this._scrollView.gameObject.transform;
			component.transform.localPosition = Vector3.zero;
			component.transform.localScale = Vector3.one;
			this._popupScIdolDetail = component;
			this._popupScIdolDetail.CreateDetailFrame(null);
			this._isInit = true;
		}

		public void SetScIdolData(MasterCardData.CardData cardData)
		{
			// {0:D6} pads the id to six digits, so id 1234 gives "Card/001234/card/card_001234_l".
			string path = string.Format("Card/{0:D6}/card/card_{0:D6}_l", cardData.id);
			Texture2D cardIllust = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
			path = string.Format("Card/{0:D6}/petit/petit_{0:D6}", cardData.id);
			Texture2D petiIllust = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
			this.FinishDownloadCardInfo(cardData, cardIllust, petiIllust);
		}

		private void FinishDownloadCardInfo(MasterCardData.CardData cardData, Texture2D card, Texture2D peti)
		{
			// The right panel stays hidden until OnFinishOpenCardInfo shows it again.
			this._popupScIdolDetail.VisibleRightPanel(false);
			this._popupScIdolDetail.SetMasterCardData(cardData, delegate
			{
				this._gachaSelect.FinishDownLoadCardInfo();
			}, card, true, false, peti, 0);
		}

		public void OnFinishOpenCardInfo()
		{
			this._popupScIdolDetail.VisibleRightPanel(true);
			// Resetting brings the scroll view back to its start position once the full detail is
			// visible.
			this._scrollView.ResetPosition();
		}

		public void StopPlayVoice()
		{
			this._popupScIdolDetail.StopVoice();
		}
	}
}
