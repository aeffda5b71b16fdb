/*
 * Init fills the title and explanation labels with entries 37 and 38 of the EventCommon
 * master-string category. It reads them from the MasterDataManager singleton at call time.
 */
namespace Stage
{
using UnityEngine;

public class StampDefaultPopup : MonoBehaviour {
	private const int MASTER_STRING_TITLE = 37;
	private const int MASTER_STRING_EXPLAIN = 38;

	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _explainLabel;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init() {
		MasterString masterString = MasterDataManager.instance.masterString;
		this._titleLabel.text = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_TITLE);

		this._explainLabel.text = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_EXPLAIN);
	}
}
}
