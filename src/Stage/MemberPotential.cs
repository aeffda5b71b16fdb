using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイドルポテンシャル
	/// The view of StageSceneDefine.eViewId.Member_Potential (prefab MemberPotentialPanel): a plate
	/// for each listed idol, the four potential plates of the chosen idol, the raise confirmation that
	/// sends MemberPotentialUpTask with the items the raise costs and then plays the potential animation,
	/// the chosen idol's potential information, and the reset confirmation that sends MemberPotentialInitTask.
	/// </summary>
	public class MemberPotential : ViewBase
	{
		/// <summary>
		/// Attribute filter. FilterType_Max shows every attribute; TempData.PotentialTempData
		/// starts at 3, which is this value.
		/// </summary>
		public enum eFilter_Type
		{
			Filter_Cute,
			Filter_Cool,
			Filter_Passion,
			FilterType_Max,
		}

		/// <summary>
		/// Voice and potential filters. Reset stores 0, the filter being off.
		/// </summary>
		public enum eFilterType_ActiveCharacter
		{
			FilterType_Disable,
			FilterType_Enable,
		}

		public enum eSearchType
		{
			IdolName,
			Status,
			Profile,
		}

		public enum eNameFilterType
		{
			Disable,
			Enable,
		}

		public enum ePotentialState
		{
			None,
		}

		[SerializeField]
		private GameObject _prefabIdolPlate;			// アイドル一覧のプレート
		[SerializeField]
		private GameObject _idolPlateParent;			// guess: the list's parent; the prefab's scroll view lays the plates out
		[SerializeField]
		private MemberPotentialPlate[] _potentialPlates = new MemberPotentialPlate[(int)GameDefine.ePotentialType.Max];	// ePotentialType order
		[SerializeField]
		private MemberPotentialPopupUpConfirm _popupUpConfirm;	// 解放確認
		[SerializeField]
		private MemberPotentialPopupInitConfirm _popupInitConfirm;	// 初期化確認
		[SerializeField]
		private MemberPotentialPopupInfo _popupInfo;	// ポテンシャル情報

		private List<MemberPotentialManager.MemberPotentialData> _potentialDataList;
		private MemberPotentialManager.MemberPotentialData _selectData;

		void Start()
		{
			// 表示するアイドルとアイコンをロード
			MemberPotentialManager.instance.SetLoadResource();
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		public override void FinishLoad()
		{
			base.FinishLoad();
			StartCoroutine(MemberPotentialManager.instance.LoadIconTexture(SetIdolPlateList));
		}

		/// <summary>
		/// A plate for each idol the manager holds; the idol chosen last (kept in TempData) is shown.
		/// </summary>
		public void SetIdolPlateList()
		{
			for (int i = 0; i < _potentialPlates.Length; i++)
			{
				_potentialPlates[i].Init((GameDefine.ePotentialType)i, OnChangeLevel, OnChangeLevel);
			}
			_popupUpConfirm.Init();
			_popupInitConfirm.Init();
			_popupInfo.Init();
			_potentialDataList = new List<MemberPotentialManager.MemberPotentialData>(MemberPotentialManager.instance.dictionary.Values);
			for (int i = 0; i < _potentialDataList.Count; i++)
			{
				MemberPotentialIdolPlate plate = NGUITools.AddChild(_idolPlateParent, _prefabIdolPlate).GetComponent<MemberPotentialIdolPlate>();
				plate.SetPlateData(_potentialDataList[i], i);
				plate.CallbackOnClick = OnClickIdolPlate;
			}
			if (_potentialDataList.Count > 0)
			{
				OnClickIdolPlate((int)SingletonMonoBehaviour<TempData>.instance.potentialTemp.selectedCharaIndex);
			}
		}

		public void OnClickIdolPlate(int index)
		{
			SingletonMonoBehaviour<TempData>.instance.potentialTemp.selectedCharaIndex = index;
			_selectData = _potentialDataList[index];
			_potentialPlates[(int)GameDefine.ePotentialType.Vocal].SetPotentialData((int)_selectData.potentialVocal, _selectData);
			_potentialPlates[(int)GameDefine.ePotentialType.Dance].SetPotentialData((int)_selectData.potentialDance, _selectData);
			_potentialPlates[(int)GameDefine.ePotentialType.Visual].SetPotentialData((int)_selectData.potentialVisual, _selectData);
			_potentialPlates[(int)GameDefine.ePotentialType.Life].SetPotentialData((int)_selectData.potentialLife, _selectData);
		}

		/// <summary>
		/// Plus stays on for a plate below level 10 while the chosen levels of all four plates are
		/// under the idol's releasable level.
		/// </summary>
		void OnChangeLevel(GameDefine.ePotentialType potentialType, int level)
		{
			int allLevel = 0;
			for (int i = 0; i < _potentialPlates.Length; i++)
			{
				allLevel += _potentialPlates[i].GetAllReleaseLevel();
			}
			int canRelease = (int)SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetCanReleasePotentialLevel((int)_selectData.charaId);
			for (int i = 0; i < _potentialPlates.Length; i++)
			{
				_potentialPlates[i].SetEnabledPlusButton(allLevel < canRelease && _potentialPlates[i].GetAllReleaseLevel() < MemberDefine.POTENTIAL_MAX_LEVEL);
			}
		}

		/// <summary>
		/// 解放ボタン: the confirmation shows the levels before and after.
		/// </summary>
		public void OnClickUpButton()
		{
			_popupUpConfirm.gameObject.SetActive(true);	// guess: the prefab's popup frame opens it
			_popupUpConfirm.SetData(_selectData, CreateAfterData(), GetUseItemInfo());
		}

		/// <summary>
		/// 解放確認の決定: sends the levels added on each plate.
		/// </summary>
		public void OnClickUpConfirmDecide()
		{
			_popupUpConfirm.gameObject.SetActive(false);

			TempData.PotentialTempData potentialTemp = SingletonMonoBehaviour<TempData>.instance.potentialTemp;
			potentialTemp.beforeMemberPotentialData = CopyData(_selectData);

			MemberPotentialUpTask task = new MemberPotentialUpTask();
			task.SetParameter((int)_selectData.charaId,
				_potentialPlates[(int)GameDefine.ePotentialType.Vocal].addLevel,
				_potentialPlates[(int)GameDefine.ePotentialType.Dance].addLevel,
				_potentialPlates[(int)GameDefine.ePotentialType.Visual].addLevel,
				_potentialPlates[(int)GameDefine.ePotentialType.Life].addLevel,
				GetUseItemInfo());
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
				(Cute.NetworkTask.ResultCode result) => { CallbackSuccessUp(); },
				(Cute.NetworkTask.ResultCode error) => { },
				(int errorCode) => { }));
		}

		/// <summary>
		/// The task wrote the new levels to the work data; the idol's record takes them, and the
		/// potential animation plays the before and after.
		/// </summary>
		void CallbackSuccessUp()
		{
			MemberPotentialManager.instance.UpdateCharacterData((int)_selectData.charaId);
			SingletonMonoBehaviour<TempData>.instance.potentialTemp.afterMemberPotentialData = CopyData(_selectData);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Potential_Anim, false);
		}

		/// <summary>
		/// 情報ボタン: the chosen idol's potential, fans and the fans the next level needs.
		/// </summary>
		public void OnClickInfoButton()
		{
			_popupInfo.gameObject.SetActive(true);	// guess: the prefab's popup frame opens it
			_popupInfo.SetData(_selectData);
		}

		/// <summary>
		/// 初期化ボタン: the reset confirmation.
		/// </summary>
		public void OnClickInitButton()
		{
			_popupInitConfirm.gameObject.SetActive(true);	// guess: the prefab's popup frame opens it
		}

		/// <summary>
		/// 初期化確認の決定: sends MemberPotentialInitTask; the reply sets the idol's levels to 0, which
		/// the idol's record, its plate and the four potential plates take.
		/// </summary>
		public void OnClickInitConfirmDecide()
		{
			_popupInitConfirm.gameObject.SetActive(false);

			int charaId = (int)_selectData.charaId;
			MemberPotentialInitTask task = new MemberPotentialInitTask();
			task.SetParameter(charaId);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
				(Cute.NetworkTask.ResultCode result) =>
				{
					MemberPotentialManager.instance.UpdateCharacterData(charaId);
					int index = (int)SingletonMonoBehaviour<TempData>.instance.potentialTemp.selectedCharaIndex;
					foreach (MemberPotentialIdolPlate plate in _idolPlateParent.GetComponentsInChildren<MemberPotentialIdolPlate>())
					{
						if (plate.chraId == charaId) plate.SetPlateData(_selectData, index);
					}
					OnClickIdolPlate(index);
				},
				(Cute.NetworkTask.ResultCode error) => { },
				(int errorCode) => { }));
		}

		/// <summary>
		/// The items the raise costs: each level the idol's total potential gains takes the items of
		/// its growth condition row, summed by item, with the number the user holds.
		/// </summary>
		MemberPotentialUseItemInfo[] GetUseItemInfo()
		{
			List<MemberPotentialUseItemInfo> items = new List<MemberPotentialUseItemInfo>();
			int beforeLevel = (int)_selectData.GetAllPotential();
			int afterLevel = (int)CreateAfterData().GetAllPotential();
			// guess: a row's level is the idol's total potential level (as in the fan condition) and its attribute the idol's
			foreach (MasterPotentialGrowthCondition.PotentialGrowthCondition row in SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialGrowthCondition.GetListWithAttributeOrderByPotentialLevelAsc((byte)(int)_selectData.attribute))
			{
				if (row.potentialLevel <= beforeLevel || row.potentialLevel > afterLevel) continue;
				AddUseItem(items, row.conditionId1, row.conditionValue1);
				AddUseItem(items, row.conditionId2, row.conditionValue2);
				AddUseItem(items, row.conditionId3, row.conditionValue3);
				AddUseItem(items, row.conditionId4, row.conditionValue4);
				AddUseItem(items, row.conditionId5, row.conditionValue5);
			}
			return items.ToArray();
		}

		// guess: every condition slot with an id is an item (the id) and its number (the value); an unused slot holds 0
		void AddUseItem(List<MemberPotentialUseItemInfo> items, int id, int number)
		{
			if (id == 0) return;
			MemberPotentialUseItemInfo item = items.Find(i => i.id == id);
			if (item != null)
			{
				item.number += number;
				return;
			}
			WorkItemData.ItemData own;
			SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.TryGetValue(id, out own);
			items.Add(new MemberPotentialUseItemInfo(id, number, own != null ? (int)own.num : 0));
		}

		MemberPotentialManager.MemberPotentialData CreateAfterData()
		{
			MemberPotentialManager.MemberPotentialData after = CopyData(_selectData);
			after.potentialVocal = _potentialPlates[(int)GameDefine.ePotentialType.Vocal].GetAllReleaseLevel();
			after.potentialDance = _potentialPlates[(int)GameDefine.ePotentialType.Dance].GetAllReleaseLevel();
			after.potentialVisual = _potentialPlates[(int)GameDefine.ePotentialType.Visual].GetAllReleaseLevel();
			after.potentialLife = _potentialPlates[(int)GameDefine.ePotentialType.Life].GetAllReleaseLevel();
			return after;
		}

		MemberPotentialManager.MemberPotentialData CopyData(MemberPotentialManager.MemberPotentialData data)
		{
			MemberPotentialManager.MemberPotentialData copy = new MemberPotentialManager.MemberPotentialData();
			copy.charaId = data.charaId;
			copy.name = data.name;
			copy.attribute = data.attribute;
			copy.pose = data.pose;
			copy.fan = data.fan;
			copy.potentialVocal = data.potentialVocal;
			copy.potentialDance = data.potentialDance;
			copy.potentialVisual = data.potentialVisual;
			copy.potentialLife = data.potentialLife;
			return copy;
		}
	}
}
