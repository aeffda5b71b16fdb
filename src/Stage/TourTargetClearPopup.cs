/*
 * Shows the clear conditions of a tour live as plates. Init sets the two labels. SetClearList
 * builds one plate per condition that has an entry in the live result achievement list, placing
 * each plate by index and passing it the condition type, value and text. It builds the plates only
 * once per instance.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

public class TourTargetClearPopup : MonoBehaviour
{
	private const int MASTER_STRING_TITLE = 138;
	private const int MASTER_STRING_WARNING = 83;

	public enum eRewardType
	{
		pointReward,
		audienceReward,
	}

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _clearTargetLabel;

	[SerializeField]
	private GameObject _clearListObject;

	[SerializeField]
	private GameObject _tourTargetClearPlate;

	[SerializeField]
	private GameObject _clearTargetObject;

	/// <summary>
	/// Set by the first SetClearList call, so later calls add no duplicate plates.
	/// </summary>
	private bool _setFlag;

	/// <summary>
	/// Y positions for plates 0 to 2, 84 units apart; a plate index must be below three.
	/// </summary>
	private float[] _platePosition = { 84.0f, 0, -84.0f };

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

		_titleLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_TITLE);
		_clearTargetLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_WARNING);
	}

	/// <summary>
	/// クリア条件のリストを表示
	/// </summary>
	/// <param name="tourDetailId">ツアー詳細ID</param>
	public void SetClearList(int tourDetailId, int restNotes, int allNotes)
	{
		if (!_setFlag)
		{
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.GetTourLiveDetailData(tourDetailId);

			// Number of conditions for this tour detail; it bounds the loop.
			int conditionNum = (int)tourLiveDetailData.conditionNum;
			List<string> conditionStringList = TourUtil.GetTourConditionStringList(tourDetailId, false);
			TempData.LiveResultTempData liveResultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// 達成条件数のプレートを生成
			for (int i = 0; i < conditionNum; i++)
			{
				// Conditions past the end of the achievement list get no plate.
				if (liveResultTempData._tourAchievementList.Count > i)
				{
					TempData.LiveResultTempData.TourLiveAchievementData achievementData = liveResultTempData._tourAchievementList[i];
					GameObject achievementObject = NGUITools.AddChild(_clearListObject, _tourTargetClearPlate);
					Vector3 achievementObjectPos = achievementObject.transform.localPosition;
					achievementObjectPos.y = _platePosition[i];
					achievementObject.transform.localPosition = achievementObjectPos;

					TourTargetClearPlate plate = achievementObject.GetComponent<TourTargetClearPlate>();
					int conditionType = tourLiveDetailData.GetConditionType(i);
					int conditionValue = tourLiveDetailData.GetConditionValue(i);
					// conditionStringList must have an entry for every index that reaches this
					// line; restNotes and allNotes go to each plate unchanged.
					plate.SetData(achievementData, conditionType, conditionValue, conditionStringList[i], restNotes, allNotes);
				}
			}
			// Set even when no plate was created.
			_setFlag = true;
		}
	}

	public GameObject GetClearTargetObject()
	{
		return _clearTargetObject;
	}
}
}
