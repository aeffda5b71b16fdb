/*
 * Fills the login bonus popup with a title, a thumbnail and one or two text lines, and moves the
 * top and center blocks between single- and double-line layouts. Every text setter first applies
 * the single layout, which clears and hides the second line. SetCampaignGetItemText then switches
 * to the double layout only when a second line is given.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// ログインボーナスの情報を表示するポップアップクラス
	/// </summary>
	public class LoginBonusPopup : MonoBehaviour
	{
		// ジュエル獲得時の文言
		private const StaticText.TextId GET_JEWEL_TEXT = StaticText.TextId.LoginBonus0008;

		// リソース読み込み時のパス設定
		private const string JEWEL_TEX_STR = "Item/item_90021_s";
		/// <summary>
		/// Bundle name that pairs with the JEWEL_TEX_STR texture path.
		/// </summary>
		private const string LOAD_JEWEL_TEX_STR = "item_90021_s.unity3d";

		// private変数 ============================================
		[SerializeField]	private GameObject _top;
		[SerializeField]	private GameObject _center;
		[SerializeField]	private UILabel _title;
		[SerializeField]	private UITexture _thumbnail;
		[SerializeField]	private UILabel _text;
		[SerializeField]	private UILabel _text2;
		/// <summary>
		/// The double layout raises the top block by 25 (-37 to -12) and the center block by 25.8
		/// (63 to 88.8).
		/// </summary>
		private static Vector3 TOP_POSITION_SINGLE = new Vector3((float)6.0, (float)-37.0);
		private static Vector3 TOP_POSITION_DOUBLE = new Vector3((float)6.0, (float)-12.0);
		private static Vector3 CENTER_POSITION_SINGLE = new Vector3((float)0.0, (float)63.0);
		private static Vector3 CENTER_POSITION_DOUBLE = new Vector3((float)0.0, (float)88.8);
		
		/// <summary>
		/// ログインボーナス　キャンペーンのタイトルを設定。
		/// </summary>
		/// <param name="title">ダイアログの上部に表示するタイトルの文字列</param>
		public void SetTitleText(string title)
		{
			this._title.text = title;
		}
		
		/// <summary>
		/// ジュエル獲得の文言をセット。
		/// </summary>
		/// <param name="jewelNum">報酬のジュエルの数</param>
		public void SetGetJewelNumText(int jewelNum)
		{
			// 文言にjewelNumの数値を埋め込んで取得
			string txt = null;
			// The static text is used as a format string, so its {0} receives jewelNum; 50 fills
			// in as "50".
			txt = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(GET_JEWEL_TEXT), jewelNum);
			this._text.text = txt;
			
			// テキスト行間が1行の場合、下部のウィンドウを低く位置調整
			this.SetPopupPos(false);
		}
		
		/// <summary>
		/// ダイアログ内のイメージをセット
		/// </summary>
		/// <param name="itemPath">配信物のサムネイルのパス</param>
		public void SetCampaignItemThumbnail(string itemPath)
		{
			// テクスチャを指定した配信物のパスで読み込む
			this._thumbnail.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(itemPath, true, false);
		}
		
		/// <summary>
		/// ダイアログ内のテキスト設定
		/// </summary>
		/// <param name="txt1">上段 設定するテキストの文字列１</param>
		/// <param name="txt2">下段 設定するテキストの文字列 or Null</param>
		public void SetCampaignGetItemText(string txt1, string txt2=null)
		{
			// Applying the single layout first also clears any second line left from an earlier
			// call.
			this._text.text = txt1;

			// テキスト行間が1行の場合、下部のウィンドウを低く位置調整
			this.SetPopupPos(false);
			
			// 下段のテキストが指定されている場合のみ2段表示
			if(txt2!=null){

				// Set after SetPopupPos(false) has nulled it, and before the double layout shows
				// it.
				this._text2.text = txt2;

				// テキスト行間が2行以上の場合、下部のウィンドウを高く位置調整
				this.SetPopupPos(true);
			}
		}

		
		/// <summary>
		/// テキストの行数が少ない場合、下部のウィンドウを低く、同時にテキストも下げる
		/// </summary>
		/// <param name="multiFlg">表示するテキストの行数 true/2行  false/1行</param>
		private void SetPopupPos(bool multiFlg)
		{
			// true shows the second label in the raised layout; false hides it and clears its
			// text.
			if(multiFlg)
			{
				// テキスト行間が2行以上の場合
				this._top.transform.localPosition = TOP_POSITION_DOUBLE;
				this._center.transform.localPosition = CENTER_POSITION_DOUBLE;
				this._text2.gameObject.SetActive(true);
			}
			else
			{
				// テキスト行間が1行の場合
				this._top.transform.localPosition = TOP_POSITION_SINGLE;
				this._center.transform.localPosition = CENTER_POSITION_SINGLE;
				// 2段目のテキストをクリア
				this._text2.text = null;
				// Hidden so an empty second line takes no space.
				this._text2.gameObject.SetActive(false);
			}
		}
	}
}
