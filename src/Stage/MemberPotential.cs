using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイドルポテンシャル
	/// The view of StageSceneDefine.eViewId.Member_Potential (prefab MemberPotentialPanel): a plate
	/// for each listed idol, the four potential plates of the chosen idol, and the raise confirmation that
	/// sends MemberPotentialUpTask and then plays the potential animation.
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
				_potentialPlates[i].SetEnabledPlusButton(allLevel < canRelease && _potentialPlates[i].GetAllReleaseLevel() < 10);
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

		// guess: the growth-condition items of the raised levels are not counted here; none is sent
		MemberPotentialUseItemInfo[] GetUseItemInfo()
		{
			return new MemberPotentialUseItemInfo[0];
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
