using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Member training base.
	/// メンバー育成のベース.
	/// </summary>
	public class MemberTrainingBase : ViewBase {
		//変数など==========================================
		[SerializeField]
		private GameObject	CardList;		//!< メンバー育成カード一覧.
		/// <summary>
		/// each column of the card number.
		/// カードの列数.
		/// </summary>
		[SerializeField]
		private int _xNum = 0;
		/// <summary>
		/// カード一覧のアタッチ先.
		/// </summary>
		[SerializeField]
		private GameObject _frameList;
		/// <summary>
		/// right in anime.
		/// 右イン演出.
		/// </summary>
		[SerializeField]
		private ViewInOutAnime	_viewRightIn;
		/// <summary>
		///To get the script of Card list frame.
		///カードリストのフレームのスクリプト取得用.
		/// </summary>
		private MemberCardListLong	_memberCardList;
		/// <summary>
		/// カードリストロングフレームのスクリプトのプロパティ.
		/// </summary>
		public MemberCardListLong	memberCardList {
			get {
				return	_memberCardList;
			}
		}
		/// <summary>
		/// カードリスト.
		/// </summary>
		private GameObject _cardList;
		//==============================
		/// <summary>
		/// 画面右に入る演出を取得.
		/// </summary>
		/// <returns>The view right anime.</returns>
		public ViewInOutAnime GetViewRightAnime(){
			return _viewRightIn;
		}
		
		public void CreateBaseCardList(MemberCardDownloadManager manager)
		{
			// Parenting, then zeroing local position and resetting scale to one, keeps the list
			// laid out inside the frame whatever transform the prefab or parent carries.
			_cardList = MonoBehaviour	.Instantiate(CardList);
			_cardList	.transform	.parent				= _frameList.transform;
			_cardList	.transform	.localPosition		= Vector3.zero;
			_cardList	.transform	.localScale			= Vector3.one;
			_memberCardList								= _cardList	.GetComponent<MemberCardListLong>();
			// The list manager's list type and reset settings must be in place before the list is
			// built, since CreateCardDataList runs right after them.
			MemberSingleton<MemberListManager>	.instance.listType = 3;
			MemberSingleton<MemberListManager>	.instance.SetResetSetting();
			_memberCardList								.SetCardDownLoadManager(manager);
			// _xNum is the column count set in the inspector; at its default of 0 the list gets no
			// columns.
			_memberCardList								.CreateCardDataList(_xNum, 0);
			_memberCardList								.clickFlag = true;
		}
		/// <summary>
		/// カードリストロングフレームのスクリプトを返却.
		/// </summary>
		/// <returns>The frame script.</returns>
		public MemberCardListLong FrameScript(){
			return _memberCardList;
		}

		/// <summary>
		/// レッスンの対象 (TempData.TrainingTempData.eTrainingMode)
		/// </summary>
		public enum eTrainingMode
		{
			Idol = 0,
			Trainer = 1,
		}
	}
}
