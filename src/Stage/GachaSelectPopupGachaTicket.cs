/*
 * Ticket gacha popup. The caller sets the cost, the current count and type before Start runs.
 * Start subtracts the cost from the current count and switches which labels are visible based on
 * type. Whether tickets are short comes from type, not from the computed value.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップガチャチケットクラス
	/// </summary>
	public class GachaSelectPopupGachaTicket : GachaSelectPopupGachaBase 
	{
		#region SerializeField

		/// <summary>
		/// デフォルトの表示の現在値用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNow = null;

		/// <summary>
		/// チケット不足
		/// </summary>
		[SerializeField]
		private UILabel _labelTicketOver = null;

		/// <summary>
		/// 変化後現在値表示用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNextTicket = null;

		/// <summary>
		/// 変化表示用の矢印
		/// </summary>
		[SerializeField]
		private UISprite _spriteArrow = null;

		#endregion
		
		/// <summary>
		/// 使用チケット値
		/// </summary>
		private int _ticketValue = 0;

		/// <summary>
		/// チケット現在値
		/// </summary>
		private int _ticketNow = 0;

		/// <summary>
		/// タイプ
		/// </summary>
		public enum eType
		{
			None,

			/// <summary>ガチャ/複数ガチャのを変化させる</summary>
			Gacha,

			/// <summary>チケット残量がない時</summary>
			NotTicket,
		}



		private eType _type = eType.None;
		public eType type { get { return this._type; } set { this._type = value; } }


		/// <summary>
		/// コスト確認表示
		/// </summary>
		public void SetConfTicketValue(int ticketValue, int repeatValue)
		{
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0031);
			this.SetConf(string.Format(conf_text, ticketValue, repeatValue));

			// The stored cost is subtracted from the current count in Start.
			this._ticketValue = ticketValue;
		}

        /// <summary>
        /// チケット
        /// </summary>
        public void SetConfTicketValueNow(int value)
        {
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0014);
            this._labelNow.text = string.Format(conf_text, value);

			// The stored count is read again in Start, both for the after-use value and for the
			// shortage rewrite.
			this._ticketNow = value;
        }

		/// <summary>
		/// チケットの消費後を表示
		/// </summary>
		private void SetConfTicketValueNext(int ticketValue)
		{
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0057);
			this._labelNextTicket.text = string.Format(conf_text, ticketValue);
		}

		//---

        private void Start()
        {
			// 変化後の値
			int next = this._ticketNow - this._ticketValue;

			// next is not checked here. With type Gacha, 5 tickets and a cost of 10 show -5 as the
			// after-use value.
			switch(this.type)
			{
			// The shortage case shows the shortage label, hides the after-use panel and the arrow,
			// and rewrites the current count with the same Gacha0014 template the setter uses.
			case eType.NotTicket:
				this._labelTicketOver.transform.parent.gameObject.SetActive(true);
				this._labelNextTicket.transform.parent.gameObject.SetActive(false); //変化後ラベルを非表示
				this._spriteArrow.gameObject.SetActive(false); // 変化矢印アイコンを非表示

                // 現在値を表示
                string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0014);
				this._labelNow.text = string.Format(conf_text, this._ticketNow);
				break;
			// The Gacha case leaves the arrow and the after-use panel as the prefab set them. Type
			// None changes nothing.
			case eType.Gacha:
				this._labelTicketOver.transform.parent.gameObject.SetActive(false);
				this.SetConfTicketValueNext(next);
				break;
			}
			
        }
	}
}
