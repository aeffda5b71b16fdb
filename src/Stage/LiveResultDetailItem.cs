/*
 * Fills one result-detail row with an item's name, description and small icon. Init sets the label
 * formats, and SetItemData looks up the item and icon by the same adjusted id.
 */
namespace Stage
{
	/// <summary>
	/// リザルト詳細アイテム
	/// </summary>
	public class LiveResultDetailItem : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// 名前
		/// </summary>
		[UnityEngine.SerializeField]
		private UILabel _titleText = null;
		/// <summary>
		/// 説明
		/// </summary>
		[UnityEngine.SerializeField]
		private UILabel _explainText = null;
		/// <summary>
		/// テクスチャ
		/// </summary>
		[UnityEngine.SerializeField]
		private UITexture _iconTexture = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			NGUISurpport.SetTextFormat(_titleText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.White, TextDefine.eTextType.Normal);
			NGUISurpport.SetTextFormat(_explainText, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Black_Frame_Explain);
		}
		/// <summary>
		/// アイテム情報セット
		/// </summary>
		/// <param name="itemId"></param>
		public void SetItemData(int itemId)
		{
			// The caller's id is replaced by the value CheckItemId returns, and every later lookup
			// uses it.
			itemId = StageUtil.CheckItemId(itemId);
			MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[itemId];
			_titleText.text = itemData.name;
			_explainText.text = itemData.comment;
			// The small item icon comes from the result download manager, keyed by the same
			// adjusted id as the text.
			_iconTexture.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureById(LiveResultDownloadManager.eTextureType.Item_Icon_S, itemId);
		}
	}
}
