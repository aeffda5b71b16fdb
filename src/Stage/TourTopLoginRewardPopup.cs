/*
 * Shows the initial tour reward. Init creates a card icon under the reward icon and hides it.
 * SetTexture stores the texture to show. SetDataInitialReward fills in the title and the reward
 * text and then shows the stored texture. Call Init first and SetTexture before
 * SetDataInitialReward; otherwise the icon gets a null texture.
 */
namespace Stage
{
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

public class TourTopLoginRewardPopup : MonoBehaviour
{
	public enum eRewardType
	{
		pointReward,
		audienceReward,
	}

	private const int TITLE_TEXT_INDEX = 100;

	[SerializeField]
	private UILabel _nextPointLabel;

	[SerializeField]
	private UITexture _rewardIcon;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	protected GameObject _prefabCardIcon;
	private CardIcon _cardIcon;

	[SerializeField]
	private UILabel _title;

	/// <summary>
	/// Held from SetTexture until SetDataInitialReward assigns it.
	/// </summary>
	private Texture2D _texture;

	private MasterTourPointReward.TourPointReward _pointRewardData;
	private MasterTourAudienceReward.TourAudienceReward _attendanceRewardData;

	//初期化
	public void Init()
	{
		GameObject icon = NGUITools.AddChild(_rewardIcon.gameObject, _prefabCardIcon);
		_cardIcon = icon.GetComponent<CardIcon>();
		_cardIcon.SetActiveAll(false);
	}

	/// <summary>
	/// テクスチャをセットしておく
	/// </summary>
	/// <param name="texture">テクスチャ</param>
	public void SetTexture(Texture2D texture)
	{
		_texture = texture;
	}

	public void SetDataInitialReward()
	{
		WorkTourUserData workTourData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData;
		_title.gameObject.SetActive(true);
		_nextPointLabel.gameObject.SetActive(false);
		_rewardIcon.gameObject.SetActive(true);
		_nameLabel.gameObject.SetActive(true);

		_title.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, TITLE_TEXT_INDEX);

		// Clears the textures and hides the card icon, so only the stored texture appears.
		_rewardIcon.mainTexture = null;
		_cardIcon.SetTexture(null);
		_cardIcon.SetActiveAll(false);
		
		MasterItemData itemdata = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
		// The static text plus the item's add text forms one format string.
		string rewardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0039) + itemdata.GetAddTextData(workTourData.tourUserData.eventItemId);
		// Argument 0 is the item name and argument 1 is the initial reward count.
		_nameLabel.text = string.Format(rewardText, itemdata.Get(workTourData.tourUserData.eventItemId).name, workTourData.tourUserData.eventInitialRewardItemNum);
		_rewardIcon.mainTexture = _texture;
	}
}
}
