/*
 * A popup whose Init fills its inspector-assigned title and detail labels with two static texts
 * from the master data; the labels stay unset until Init is called.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupVisitRandomConfirm : MonoBehaviour
	{
		[SerializeField]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelDetail;

		private MasterDataManager _masterDataManager;
		public RoomPopupVisitRandomConfirm()
			: base()
		{

		}

		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0116);
			_labelDetail.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0117);
		}

    }
}
