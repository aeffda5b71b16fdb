/*
 * Free gacha popup. On Start it fills the explanation with both placeholders set to 1 and shows or
 * hides the idle-over label's parent based on type. type has to be set before Start runs.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップガチャ無料クラス
	/// </summary>
	public class GachaSelectPopupGachaFree : GachaSelectPopupGachaBase 
	{
		#region SelrializeField

		/// <summary>
		/// 放置された時間現在値表示用ラベル
		/// </summary>
		[SerializeField]
		private UILabel _labelIdleOver = null;

		#endregion

		public enum eType
		{
			None,

			/// <summary>ガチャのを変化させる</summary>
			Gacha,

			/// <summary>フレンドの絆Overのを変化させる</summary>
			IdleOver,
		}

		private eType _type = eType.None;
		public eType type { get { return this._type; } set { this._type = value; } }


		private void Start()
		{
			// ※1で固定
			string conf_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0025);
			this.SetConf(string.Format(conf_text,1,1));

			// With type None, neither case matches, so the idle-over panel keeps its prefab state.
			switch(this.type)
			{
			case eType.IdleOver:
				this._labelIdleOver.transform.parent.gameObject.SetActive(true);
				break;
			case eType.Gacha:
				this._labelIdleOver.transform.parent.gameObject.SetActive(false);
				break;
			}
		}
	}
}
