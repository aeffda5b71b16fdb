/*
 * Jewel gacha popup. The caller sets the cost and the current jewels before Start runs. Unlike the
 * ticket and friend popups, there is no type: Start decides whether jewels are short from these
 * two values alone and switches the labels accordingly.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップガチャジュエルクラス
	/// </summary>
	public class GachaSelectPopupGachaJewel : GachaSelectPopupGachaBase 
	{
		
		#region SerializeField

		/// <summary>
		/// デフォルトの表示の現在値用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNowJewel = null;

		/// <summary>
		/// 変化後現在値表示用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNextJewel = null;

		/// <summary>
		/// ジュエル不足
		/// </summary>
		[SerializeField]
		private UILabel _labelJewelOver = null;

		/// <summary>
		/// 変化表示用の矢印
		/// </summary>
		[SerializeField]
		private UISprite _spriteArrow = null;

		#endregion

		
		
		/// <summary>
		/// 使用ジュエル値
		/// </summary>
		private int _jewelValue = 0;

		/// <summary>
		/// ジュエル現在値
		/// </summary>
		private int _jewelValueNow = 0;

		
		
		/// <summary>
		/// コスト確認表示
		/// </summary>
		public void SetConfJewelValue(int jewelValue, int repeatValue)
		{
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0010);
			this.SetConf(string.Format(conf_text, jewelValue, repeatValue));

			// The stored cost is subtracted from the current value in Start.
			this._jewelValue = jewelValue;
		}

		/// <summary>
		/// ジュエル現在値
		/// </summary>
		public void SetConfJewelValueNow(int jewelValue)
		{
			// ジュエルの数だけなのでフォーマットしなくて平気
			this._labelNowJewel.text = jewelValue.ToString();

			// The current value set here is later compared against the cost in Start.
			this._jewelValueNow = jewelValue;
		}

		/// <summary>
		/// ジュエルの消費後を表示
		/// </summary>
		/// <param name="jewelValue"></param>
		private void SetConfJewelValueNext(int jewelValue)
		{
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0023);
			this._labelNextJewel.text = string.Format(conf_text, jewelValue);
		}


        
		private void Start()
		{
			// 結局変化後の値を出してマイナスだったら不足表示にするしかない
			int nextJewel = this._jewelValueNow - this._jewelValue;

			// 変化後足りないだったから変化後ラベルを非表示
			if(nextJewel < 0)
			{
				// ジュエル不足を表示
				this._labelJewelOver.transform.parent.gameObject.SetActive(true);

				// 現在値を表示
				string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0032);
				// In the shortage case, the plain number written by SetConfJewelValueNow is
				// replaced by the Gacha0032 template. For example, 100 jewels with a cost of 250
				// gives -150 and takes this branch, while a result of exactly 0 does not.
				this._labelNowJewel.text = string.Format(conf_text, _jewelValueNow);

				this._labelNextJewel.gameObject.SetActive(false); //変化後ラベルを非表示
				this._spriteArrow.gameObject.SetActive(false); // 変化矢印アイコンを非表示
			}
			// 足りてたら
			else
			{
				// With enough jewels, the shortage panel is hidden, and the after-use label and
				// arrow are shown.
				this._labelJewelOver.transform.parent.gameObject.SetActive(false);
				this._labelNextJewel.gameObject.SetActive(true);
				this._spriteArrow.gameObject.SetActive(true);
			}

			// This runs in both branches, so the after-use label also gets the negative value
			// while it is hidden.
			this.SetConfJewelValueNext(nextJewel);
		}
	}
}
