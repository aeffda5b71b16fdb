/*
 * Holds one reward entry: a card icon created under a thumbnail object, plus a name label. Init
 * must run before the other members because it creates the icon and looks up the thumbnail's
 * texture component. After that, callers either fill the icon through SetCardIcon or use the
 * iconTexture property directly, and set the text with SetRewardItemName.
 */
using UnityEngine;

namespace Stage
{
public class MissionDetailRewardContent : MonoBehaviour {

	//========================================
	[SerializeField]	GameObject		_thumbIcon;
	[SerializeField]	UILabel			_rewardItemNameLabel;
	//-----------------------

	[SerializeField]	GameObject		_prefCardIcon;

	//-----------------------
	CardIcon	_cardIcon;
	/// <summary>
	/// Stays null until Init runs.
	/// </summary>
	public CardIcon cardIcon { get { return _cardIcon;  } }
	//-----------------------
	UITexture	_iconTexture;
	public UITexture iconTexture { get { return _iconTexture; } }

	//=============================
	//初期化
	//=============================
	public void Init()
	{
		GameObject resultObject = NGUITools.AddChild(_thumbIcon.gameObject, _prefCardIcon);
		_cardIcon = resultObject.GetComponent<CardIcon>();
		//アクティブを切っておく
		_cardIcon.SetActiveAll(false);

		// The texture sits on the same object the icon is parented to. It is null if that object
		// has no UITexture.
		_iconTexture = _thumbIcon.GetComponent<UITexture>();
	}

	//=============================
	//カードアイコン設定
	//=============================
	public void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
	{
		// Applies the same fixed frame, ribbon and status settings as the popup's card slots, with
		// level and star step supplied by the caller.
		_cardIcon.cardId = (int)cardData.id;

		_cardIcon.SetActiveAll(false);

		//プロテクトチェック
		_cardIcon.SetProtectFlag(false);

		//cardData
		_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");

		//リボン
		_cardIcon.SetRibbonType(0);

		//枠
		_cardIcon.SetCardFrame(1);
		
		//カード右のステータスアイコン
		_cardIcon.SetCardStatus(0);

		// 丸のクリアマークを付与
		_cardIcon.SetCircleClear();

		//Lv
		_cardIcon.SetStatusLabel(cardLevel);

		//星
		_cardIcon.SetStarRank(cardStep, CardIcon.eCardFrameSize.SIZE_XS);
	}

	//=============================
	//報酬名設定
	//=============================
	public void SetRewardItemName(string s)
	{
		_rewardItemNameLabel.text = s;
	}

}

}
