/*
 * Shows the money after a sale, blue if it went up and white otherwise. It shows the over-limit
 * label when before plus added money is more than after, which is the case when the amount was
 * capped.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupSellResult : MonoBehaviour
	{
		#region inspector
		[SerializeField] private UILabel _moneyLabel;
		[SerializeField] private UILabel _overLavel;
		#endregion

		public void SetMoneyText(int afterMoney,int beforeMoney,int addMoney)
		{
			if(afterMoney > beforeMoney)
			{
				// The [RRGGBB]...[-] tags are NGUI label color markup.
				_moneyLabel.text = string.Format("[3DA1FE]{0}[-]",afterMoney.ToString());
			}
			else
			{
				_moneyLabel.text = string.Format("[FFFFFF]{0}[-]",afterMoney.ToString());
			}
			
			// 上限を超えていれば、テキストを表示する
			if(beforeMoney+addMoney > afterMoney)
			{
				_overLavel.gameObject.SetActive(true);
			}
			else
			{
				_overLavel.gameObject.SetActive(false);
			}
			
		}
	}
}
