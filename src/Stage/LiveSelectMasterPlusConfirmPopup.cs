/*
 * Fills the labels of a confirmation popup about spending one master plus ticket. The title, the
 * two explanations and the attention note come from the LiveCommon master string category, and the
 * ticket count is shown before and after one ticket is used. Init reads the current count once, so
 * it must be called again to refresh the numbers.
 */
using System;
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// スタートアップ - マスターPLUS解放確認ポップアップクラス
	/// </summary>
	public class LiveSelectMasterPlusConfirmPopup : MonoBehaviour
	{
		private const Int32		INDEX_STR_TITLE			= 7;
		private const Int32		INDEX_STR_EXPLAIN_1		= 8;
		private const Int32		INDEX_STR_EXPLAIN_2		= 9;
		private const Int32		INDEX_STR_AFTER_TICKET	= 10;
		private const Int32		INDEX_STR_ATTENTION		= 11;

		[SerializeField] UILabel _titleText;				// 上部テキスト
		[SerializeField] UILabel _explainText1;				// 説明文① ※一番上
		[SerializeField] UILabel _explainText2;				// 説明文②
		[SerializeField] UILabel _beforeItemText;			// チケット消費前の個数
		[SerializeField] UILabel _afterItemText;			// チケット消費後の個数
		[SerializeField]
		private UILabel _attentionText;			// 注意文
		
		//==================================================
		// Publicメソッド
		//==================================================
		
		/// <summary> 初期化 </summary>
		public void Init()
		{
			MasterString musicString	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_titleText.text				= musicString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_TITLE );
			// The first explanation's format string receives 1, the number of tickets this action
			// subtracts below.
			_explainText1.text			= string.Format( musicString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_EXPLAIN_1 ), 1 );
			_explainText2.text			= musicString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_EXPLAIN_2 );
			
			Int32 nowTicket				= (Int32)WorkDataUtil.GetMasterPlusTicketCount();
			// One ticket is subtracted for the after count; with 3 tickets the labels read 3 and
			// 2.
			Int32 afterTicket			= nowTicket - 1;
			
			// The after count is clamped so that a count of 0 shows 0 afterward instead of -1.
			if (afterTicket < 0) 
			{
				afterTicket = 0;
			}
			
			_beforeItemText.text		= nowTicket.ToString();
			// Unlike the before count, the after count is wrapped in a LiveCommon format string.
			_afterItemText.text			= string.Format(musicString.GetText(MasterString.eCategory.LiveCommon, INDEX_STR_AFTER_TICKET), afterTicket);
			_attentionText.text			= musicString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_ATTENTION );
		}
	}
}
