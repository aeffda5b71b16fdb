/*
 * Friend point gacha popup. The caller sets the cost with SetConfFriendPointValue, the current
 * points with SetConfFriendPointValueNow, and type, all before Start runs. Start subtracts the
 * cost from the current points and switches which labels are visible based on type.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップガチャフレンドクラス
	/// </summary>
	public class GachaSelectPopupGachaFriend : GachaSelectPopupGachaBase 
	{
		#region SerializeField

		/// <summary>
		/// デフォルトの表示の現在値用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNow = null;

		/// <summary>
		/// フレンドの絆上限用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelFriendOver = null;

		/// <summary>
		/// フレンドの絆Over用
		/// </summary>
		[SerializeField]
		private UILabel _labelIdleOver = null;

		/// <summary>
		/// 変化後現在値表示用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelNextFriendPt = null;

		/// <summary>
		/// 変化表示用の矢印
		/// </summary>
		[SerializeField]
		private UISprite _spriteArrow = null;
		

		#endregion

		/// <summary>
		/// 使用絆ポイント値
		/// </summary>
		private int _friendPointValue = 0;

		/// <summary>
		/// 絆ポイント現在値
		/// </summary>
		private int _friendPointNow = 0;

		/// <summary>
		/// タイプ
		/// </summary>
		public enum eType
		{
			None,


			/// <summary>ガチャのを変化させる</summary>
			Gacha,

			/// <summary>フレンド残量がない時</summary>
			NotFrinendPoint,

			/// <summary>フレンドの絆Overのを変化させる</summary>
			IdleOver,
		}



		private eType _type = eType.None;
		public eType type { get { return this._type; } set { this._type = value; } }

		/// <summary>
		/// コスト確認表示
		/// </summary>
		public void SetConfFriendPointValue(int friendPtValue, int repeatValue)
		{
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0024);
			this.SetConf(string.Format(conf_text, friendPtValue, repeatValue));

			// The stored cost is read in Start to work out the value after use.
			this._friendPointValue = friendPtValue;
		}

        /// <summary>
        /// フレンドの絆の現在値
        /// </summary>
        public void SetConfFriendPointValueNow(int value)
        {
			string conf_text	= MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0015);
            this._labelNow.text = string.Format(conf_text, value);

			// The stored current value is read in Start, both for the value after use and for the
			// rewrite in the shortage case.
			this._friendPointNow = value;
        }

		/// <summary>
		/// 絆ポイントの消費後の値を表示
		/// </summary>
		private void SetConfFriendPtValueNext(int friendPtNextValue)
		{
			string conf_text	= MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0058);
			this._labelNextFriendPt.text = string.Format(conf_text, friendPtNextValue);
		}


		private void Start()
		{
			// next can be negative and is only shown in the Gacha case. For example, 200 current
			// with a cost of 50 gives 150.
			int next = this._friendPointNow - this._friendPointValue;
			switch(this.type)
			{
			  
			// The shortage case hides the arrow and the after-use label, shows the shortage label,
			// and rewrites the current value with the same Gacha0015 template that
			// SetConfFriendPointValueNow uses.
			case eType.NotFrinendPoint:
				_labelIdleOver.transform.parent.gameObject.SetActive(false); // 放置上限変更ラベルをOff

				this._labelNextFriendPt.transform.parent.gameObject.SetActive(false); // フレンドの絆 変更後ラベルを非表示
				this._spriteArrow.gameObject.SetActive(false); // 変化矢印アイコンを非表示
				this._labelFriendOver.transform.parent.gameObject.SetActive(true); // フレンドの絆 絆不足を表示

                // 現在値を表示
				string conf_text	= MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0015);
				this._labelNow.text = string.Format(conf_text, this._friendPointNow);
				break;

			  
			// IdleOver hides the shortage label, the after-use label and the arrow, and leaves
			// _labelNow as the setter last wrote it.
			case eType.IdleOver:
				_labelIdleOver.transform.parent.gameObject.SetActive(true);
				this._labelFriendOver.transform.parent.gameObject.SetActive(false); // フレンドの絆 絆不足を非表示
				this._labelNextFriendPt.transform.parent.gameObject.SetActive(false); // フレンドの絆 変更後ラベルを非表示
				this._spriteArrow.gameObject.SetActive(false); // 変化矢印アイコンを非表示
				break;

			  
			// The Gacha case does not change the visibility of the arrow or the after-use label;
			// they stay as the prefab set them. Type None changes nothing.
			case eType.Gacha:
				this._labelIdleOver.transform.parent.gameObject.SetActive(false); // 放置上限変更ラベルをOff
				this._labelFriendOver.transform.parent.gameObject.SetActive(false); // フレンドの絆 絆不足を非表示
				this.SetConfFriendPtValueNext(next); // フレンドの絆 変更後の値を表示
				break;
			}

		}
	}
}
