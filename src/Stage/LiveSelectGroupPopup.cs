/*
 * Shows a popup with tabs for master-plus groups A to C and their song jackets laid out two per
 * row. The first Init reads the current term, or term 1 outside any term, and records its group as
 * the open group. It then builds the tabs, whose callbacks call PushSwitchButton, and shows that
 * group. Later Init calls return to the open group's tab. SetJacket sizes and shows the rows and
 * queues downloads for uncached jackets. When the download finishes, FinishDownLoad loads and
 * caches the textures, fills the rows and clears the input mask.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class LiveSelectGroupPopup : MonoBehaviour
	{
		#region Define

		private const int INDEX_STR_TITLE = 3;
		private const int INDEX_STR_PERIOD_TITLE = 4;
		private const int INDEX_STR_PERIOD_NOT_PLAYABLE = 6;
		private const int INDEX_STR_MUSIC_LIST = 5;

		/// <summary>
		/// Row numbers in the LiveCommon string category for each group's tab label.
		/// </summary>
		private readonly Dictionary<LiveDefine.eMasterPlusGroup, int> _groupTextIndex = new Dictionary<LiveDefine.eMasterPlusGroup, int>()
		{
			{ LiveDefine.eMasterPlusGroup.Group_A , 12 },
			{ LiveDefine.eMasterPlusGroup.Group_B , 13 },
			{ LiveDefine.eMasterPlusGroup.Group_C , 14 },
		};

		private const string JACKET_NAME = "Jacket/{0}/jacket_{0}_s";
		/// <summary>
		/// Vertical step between cloned jacket rows; row n is moved by n times -105 on y.
		/// </summary>
		private float JACKET_HEIGHT_OFFSET = -105f;

		#endregion Define

		#region Field

		[SerializeField] private GameObject _maskCollider;

		[SerializeField] private UILabel _popupTitle;
		[SerializeField] private SwitchButton _switchButton;
		[SerializeField] private UILabel _periodTitleText;
		[SerializeField] private UILabel _periodText;
		[SerializeField] private GameObject _notPlayableObject;
		[SerializeField] private UILabel _notPlayableText;
		[SerializeField] private UILabel _musicListTitleText;
		[SerializeField] private UIScrollView _scrollView;

		[SerializeField] private LiveSelectGroupJacket _jacket;
		[SerializeField] private Transform _jacketParentTransform;

		private bool _isInit;
		private LiveDefine.eMasterPlusGroup _selectGroup;
		/// <summary>
		/// _nowOpenGroup is the group of the current term; _selectGroup is the tab being viewed,
		/// and only the open group shows its period instead of the not-playable notice.
		/// </summary>
		private LiveDefine.eMasterPlusGroup _nowOpenGroup;
		private Dictionary<int, Texture2D> _jacketTextureDic;
		private Dictionary<LiveDefine.eMasterPlusGroup, List<MasterLiveData.LiveData>> _masterPlusGroupDic;

		private List<LiveSelectGroupJacket> _jacketList = new List<LiveSelectGroupJacket>();

		#endregion Field

		#region Public Method

		public void Init()
		{
			// Groups are numbered from one and tabs from zero, so a group's value minus oldNumber
			// gives its tab index, with Group_A on tab 0.
			int oldNumber = 1;

			if (_isInit)
			{
				// On reopening, if the viewed tab is already the open group only the scroll is
				// reset; otherwise the tab switches back and the jackets are rebuilt.
				if (_selectGroup == _nowOpenGroup)
				{
					ResetScrollView();
				}
				else
				{
					_switchButton.activeIndex = (int)_nowOpenGroup - oldNumber;
					PushSwitchButton(_nowOpenGroup);
				}
			}
			else
			{
				MasterMasterPlusTerm.MasterPlusTerm masterPlusTerm = SingletonMonoBehaviour<MasterDataManager>.instance.masterMasterPlusTerm.GetNowMasterPlusTerm();
				if (masterPlusTerm == null)
					masterPlusTerm = SingletonMonoBehaviour<MasterDataManager>.instance.masterMasterPlusTerm.Get(1); // 期間外は表示用にMasterPlusTerm 1(1〜8)を使用する

				_maskCollider.SetActive(true);

				// setText
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_popupTitle.text = masterString.GetText(MasterString.eCategory.LiveCommon , INDEX_STR_TITLE);
				_periodTitleText.text = masterString.GetText(MasterString.eCategory.LiveCommon , INDEX_STR_PERIOD_TITLE);
				_notPlayableText.text = masterString.GetText(MasterString.eCategory.LiveCommon , INDEX_STR_PERIOD_NOT_PLAYABLE);
				_musicListTitleText.text = masterString.GetText(MasterString.eCategory.LiveCommon , INDEX_STR_MUSIC_LIST);

				// term 有効期限 "month/day~month/day"
				_periodText.text = TimeUtil.ToUserTimeTerm(masterPlusTerm.start_date , masterPlusTerm.end_date);

				// Viewed and open group both start as the term's group, so the period text shows
				// first.
				_selectGroup = (LiveDefine.eMasterPlusGroup)((int)masterPlusTerm.master_plus_group);
				_nowOpenGroup = _selectGroup;
				_masterPlusGroupDic = MasterDataUtil.GetMasterPlusGroupDic();
				_jacketTextureDic = new Dictionary<int, Texture2D>();

				// tabbutton
				_switchButton.Init();
				_switchButton.defaultActiveIndex = ((int)masterPlusTerm.master_plus_group - oldNumber);
				string _groupATabText = masterString.GetText(MasterString.eCategory.LiveCommon , _groupTextIndex[LiveDefine.eMasterPlusGroup.Group_A]);
				string _groupBTabText = masterString.GetText(MasterString.eCategory.LiveCommon , _groupTextIndex[LiveDefine.eMasterPlusGroup.Group_B]);
				string _groupCTabText = masterString.GetText(MasterString.eCategory.LiveCommon , _groupTextIndex[LiveDefine.eMasterPlusGroup.Group_C]);
				_switchButton.SetText(1 - oldNumber , _groupATabText);
				_switchButton.SetText(2 - oldNumber , _groupBTabText);
				_switchButton.SetText(3 - oldNumber , _groupCTabText);
				// Each tab gets an EventDelegate that calls PushSwitchButton by name with its
				// group as the argument.
				EventDelegate _tabACostEvent			= new EventDelegate(this , "PushSwitchButton");
				_tabACostEvent.parameters[0].value		= LiveDefine.eMasterPlusGroup.Group_A;
				_switchButton.SetCallbackFunc(1 - oldNumber , _tabACostEvent);
				EventDelegate _tabBCostEvent			= new EventDelegate(this , "PushSwitchButton");
				_tabBCostEvent.parameters[0].value		= LiveDefine.eMasterPlusGroup.Group_B;
				_switchButton.SetCallbackFunc(2 - oldNumber , _tabBCostEvent);
				EventDelegate _tabCCostEvent			= new EventDelegate(this , "PushSwitchButton");
				_tabCCostEvent.parameters[0].value		= LiveDefine.eMasterPlusGroup.Group_C;
				_switchButton.SetCallbackFunc(3 - oldNumber , _tabCCostEvent);

				// The serialized jacket is the first row and also the template that CreateJacket
				// clones.
				_jacketList = new List<LiveSelectGroupJacket> { _jacket };
				SetJacket();
				_isInit = true;
			}
		}

		private void PushSwitchButton(LiveDefine.eMasterPlusGroup groupId)
		{
			_selectGroup = groupId;

			// The term period is shown only for the open group; any other tab shows the
			// not-playable notice.
			if (_nowOpenGroup == groupId)
			{
				_periodText.gameObject.SetActive(true);
				_notPlayableObject.SetActive(false);
			}
			else
			{
				_periodText.gameObject.SetActive(false);
				_notPlayableObject.SetActive(true);
			}

			SetJacket();
		}

		#endregion Public Method

		#region Private Method

		public void ResetScrollView()
		{
			_scrollView.ResetPosition();
		}

		private void SetJacket()
		{
			if (!_masterPlusGroupDic.ContainsKey(_selectGroup))
				return; // 表示中のグループにデータが無いなら何もしない(タブを選択させないはずだけど一応)

			// The mask collider stays on from here until FinishDownLoad.
			_maskCollider.SetActive(true);

			// Two songs fit in each row, rounding up: 7 songs need 4 rows.
			int needJacket = (_masterPlusGroupDic[_selectGroup].Count + 1) / 2;

			// New rows are created only when more are needed; extra rows are hidden instead of
			// destroyed so they can be reused.
			for (int i = _jacketList.Count; i < needJacket; i++)
				CreateJacket(i);

			for (int i = 0; i < _jacketList.Count; i++)
			{
				if (i < needJacket)
				{
					// Jacket display is turned off until FinishDownLoad fills in fresh textures,
					// so the previous group's images are not shown.
					_jacketList[i].SetJacketEnable(false);

					if (!_jacketList[i].gameObject.activeSelf)
						_jacketList[i].gameObject.SetActive(true);

					if (!_jacketList[i].rightJacketObject.activeSelf)
						_jacketList[i].rightJacketObject.SetActive(true);
				}
				else
				{
					if (_jacketList[i].gameObject.activeSelf)
						_jacketList[i].gameObject.SetActive(false);
				}
			}

			// 奇数の場合は右側はdisableにする
			if (_masterPlusGroupDic[_selectGroup].Count % 2 == 1)
				_jacketList[needJacket - 1].rightJacketObject.SetActive(false);

			List<MasterLiveData.LiveData> groupList = _masterPlusGroupDic[_selectGroup];

			// dlcテーブル更新
			for (int i = 0; i < groupList.Count; i++)
			{
				// Only jackets not yet in _jacketTextureDic are queued, so switching back to a tab
				// downloads nothing again.
				if (!_jacketTextureDic.ContainsKey((int)groupList[i].jacketId))
				{
					string file		 = string.Format("jacket_{0:D4}.unity3d", groupList[i].jacketId);
					SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(file, false);
				}
			}
			
			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishDownLoad, false);

			ResetScrollView();
		}

		private void FinishDownLoad()
		{
			// Uses _selectGroup as it is when the download finishes to decide which songs to show.
			List<MasterLiveData.LiveData> groupList = _masterPlusGroupDic[_selectGroup];

			for (int i = 0; i < groupList.Count; i++)
			{
				int jacketId = (int)groupList[i].jacketId;
				Texture2D texture = null;

				// A texture is loaded from resources once per jacket id and then taken from the
				// cache.
				if (!_jacketTextureDic.ContainsKey(jacketId))
				{
					texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(JACKET_NAME, jacketId), true) as Texture2D;
					_jacketTextureDic.Add(jacketId, texture);
				}
				else
				{
					texture = _jacketTextureDic[jacketId];
				}

				// Song i goes to row i / 2: even indices fill the left slot and odd ones the
				// right, so song 5 goes to the right slot of row 2.
				int jacketIndex = i / 2;
				_jacketList[jacketIndex].SetJacketEnable(true);
				bool isLeftJacket = (i % 2 == 0);
				if (isLeftJacket)
					_jacketList[jacketIndex].SetLeftJacketData(groupList[i], texture);
				else
					_jacketList[jacketIndex].SetRightJacketData(groupList[i], texture);
			}

			_maskCollider.SetActive(false);
		}

		private void CreateJacket(int count)
		{
			// The clone comes from the first row's object, is put under _jacketParentTransform,
			// and is then moved down by its row index times JACKET_HEIGHT_OFFSET; row 3 moves by
			// -315.
			GameObject jacketObj = GameObject.Instantiate(_jacket.gameObject);
			LiveSelectGroupJacket jacket = jacketObj.GetComponent<LiveSelectGroupJacket>();

			GameObjectUtility.SetTransformParent(jacketObj, _jacketParentTransform);

			Transform newTransform = jacketObj.transform;
			Vector3 localPos = newTransform.localPosition;
			localPos.y += JACKET_HEIGHT_OFFSET * count;
			newTransform.localPosition = localPos;

			_jacketList.Add(jacket);
		}

		#endregion Private Method
	}
}
