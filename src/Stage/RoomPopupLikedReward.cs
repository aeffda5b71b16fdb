/*
 * Fills the popup shown after the player's room receives likes, and returns the height the caller
 * should give that popup. SetData picks one of two layouts by checking whether the friend-point
 * total changed between the before and after values. It then sets the title and description, shows
 * or hides the friend-point display, moves the top, description and middle objects, and adds
 * warning lines. AddLabelWarning fills the preset labels in _labelWarnings one after another.
 * SetData never hides labels, so calling Init first hides any warnings left over from an earlier
 * showing.
 */
using UnityEngine;


namespace Stage
{
	public class RoomPopupLikedReward : MonoBehaviour
	{
		#region Constants
		private const int ADD_LIKE_POINT = 10;
		private const int MOVE_HEIGHT_ADD_FRIEND_POINT = 15;
		private const int MOVE_HEIGHT_LIKE_ONLY_Y = 45;
		private const int TOP_POS_ADD_FRIEND_POINT_TEXT1 = 10;
		private const int TOP_POS_ADD_FRIEND_POINT_TEXT2 = 22;
		private const int SUB_TEXT_POS_ADD_FRIEND_POINT_TEXT1 = 100;
		private const int SUB_TEXT_POS_ADD_FRIEND_POINT_TEXT2 = 105;
		/// <summary>
		/// Popup height SetData returns for the friend-point layout with one warning; the _TEXT2
		/// values are used when a second warning is added.
		/// </summary>
		private const int POPUP_HEIGHT_ADD_FRIEND_POINT_TEXT1 = 370;
		private const int POPUP_HEIGHT_ADD_FRIEND_POINT_TEXT2 = 390;
		private const int WARNING_OBJ_POS_X1 = 40;
		private const int WARNING_OBJ_POS_Y1 = -3;
		private const int WARNING_OBJ_POS_X2 = 26;
		private const int WARNING_OBJ_POS_Y2 = 7;
		/// <summary>
		/// Popup height SetData returns for the like-only layout, whatever isLimit is.
		/// </summary>
		private const int POPUP_HEIGHT_LIKE_ONLY = 350;
		#endregion

		#region Member variables

		#region UINode

		// 説明ラベル
		[SerializeField]
		private UILabel _labelSubText = null;

		// 友達ポイント
		[SerializeField]
		private UILabel _labelFriendPoint = null;

		//タイトル
		[SerializeField]
		private UILabel _labelTitle = null;

		//	注意書き
		[SerializeField]
		private UILabel[] _labelWarnings = null;

		//	ボタン、ラベル覆うオブジェクト
		[SerializeField]
		private GameObject _middleObject = null;

		//	ポップアップのトップオブジェクト
		[SerializeField]
		private GameObject _top = null;

		#endregion

		/// <summary>
		/// Index of the next unused entry in _labelWarnings; AddLabelWarning reads it and then
		/// advances it.
		/// </summary>
		private int _labelWarningCount = 0;
		#endregion

		#region Properties

		#endregion

		#region Contoller
		public void Init()
		{
			// Starts the next SetData at the first warning label and hides every label so no text
			// is left from a previous use.
			_labelWarningCount = 0;
			for(int i=0; i < _labelWarnings.Length; ++i)
			{
				_labelWarnings[i].gameObject.SetActive(false);
			}
		}

		// 初期設定
		public int SetData(int likedCount, int addPtCount, int beforeFriendPoint, int afterFriendPoint,bool isLimit = false)
		{	
			// Resets only the slot index; labels shown by an earlier call stay active unless Init
			// ran in between.
			_labelWarningCount = 0;
			
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Example: before 100, after 110 gives 10, so the friend-point branch runs; equal
			// values give 0 and the like-only branch runs. A negative difference also takes the
			// friend-point branch.
			int addFriendPoint = afterFriendPoint - beforeFriendPoint;
			
			//友達ポイントが増える場合
			if(addFriendPoint != 0)
			{
				_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0069);
				
				//説明文
				_labelSubText.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0003), likedCount);
				
				//友達ポイント
				SetUserFriendPoint(afterFriendPoint, addFriendPoint);
				// The friend-point label's parent holds that whole display; the like-only branch
				// hides the same parent.
				_labelFriendPoint.transform.parent.gameObject.SetActive(true);

				//位置の調整
				_top.transform.localPosition = new Vector3(0, TOP_POS_ADD_FRIEND_POINT_TEXT1, 0);
				_labelSubText.gameObject.transform.localPosition = new Vector3(0, SUB_TEXT_POS_ADD_FRIEND_POINT_TEXT1, 0);

				// Keeps the current x and replaces only y, so horizontal placement set in the
				// scene is preserved.
				_middleObject.transform.localPosition = new Vector3(_middleObject.transform.localPosition.x, MOVE_HEIGHT_ADD_FRIEND_POINT , 0);
				
				// Finds the child by its exact name "Warning"; renaming it in the prefab breaks
				// this lookup.
				GameObject warningObj = _middleObject.transform.FindChild("Warning").gameObject;
				warningObj.transform.localPosition = new Vector3(WARNING_OBJ_POS_X1, WARNING_OBJ_POS_Y1, 0);
				
				//	注意書き追加
				AddLabelWarning(masterDataManager.GetStaticText(StaticText.TextId.Room0104));
				
				// A second warning line needs more room: top goes from 10 to 22, the description
				// from 100 to 105, the warning block to (26, 7), and the height grows from 370 to
				// 390.
				if(isLimit)
				{
					AddLabelWarning(masterDataManager.GetStaticText(StaticText.TextId.Room0105));
					
					//	位置の調整
					_top.transform.localPosition = new Vector3(0, TOP_POS_ADD_FRIEND_POINT_TEXT2, 0);
					_labelSubText.gameObject.transform.localPosition = new Vector3(0, SUB_TEXT_POS_ADD_FRIEND_POINT_TEXT2, 0);
					
					warningObj.transform.localPosition = new Vector3(WARNING_OBJ_POS_X2, WARNING_OBJ_POS_Y2, 0);
				
					return POPUP_HEIGHT_ADD_FRIEND_POINT_TEXT2;
				}

				return POPUP_HEIGHT_ADD_FRIEND_POINT_TEXT1;
			}
			//いいねコメントのみ
			else
			{
				// The like-only layout always adds both warnings and ignores isLimit; it does not
				// move _top or the description label, so they keep whatever position they already
				// had.
				_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0001);

				//説明文
				_labelSubText.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0106), likedCount);
				_labelFriendPoint.transform.parent.gameObject.SetActive(false);
				
				_middleObject.transform.localPosition = new Vector3(_middleObject.transform.localPosition.x, MOVE_HEIGHT_LIKE_ONLY_Y, 0);
				
				//	注意書き追加
				AddLabelWarning(masterDataManager.GetStaticText(StaticText.TextId.Room0104));
				AddLabelWarning(masterDataManager.GetStaticText(StaticText.TextId.Room0105));

				return POPUP_HEIGHT_LIKE_ONLY;
			}
		}
		
		//	ユーザーの友達ポイントをセットする
		private void SetUserFriendPoint(int afterFriendPoint,int addFriendPoint)
		{
			// Passes the new total as the first format argument and the amount gained as the
			// second.
			_labelFriendPoint.text = string.Format(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0005),
				afterFriendPoint,
				addFriendPoint 
			);
		}

		//	注意書きラベルを追加する
		private void AddLabelWarning(string text)
		{
			// Needs _labelWarnings to hold at least as many labels as one SetData adds, which is
			// two in either branch.
			UILabel labelWarning = _labelWarnings[_labelWarningCount];
			labelWarning.text = text;
			labelWarning.gameObject.SetActive(true);
				
			++_labelWarningCount;
		}

		#endregion; // Contoller

	}
}
