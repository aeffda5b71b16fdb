/*
 * Shows the detail popup for one dress and who can wear it. SetDressData loads the large detail
 * image and rebuilds the wearable area from the dress's target master entry. Listed characters get
 * a grid of named idol plates; if no characters are listed, a dress for all three attributes gets
 * a single fixed label, and one for only some attributes gets a grid of attribute plates. Each
 * rebuild destroys the old plates first, repositions the grids and enables scrolling only when a
 * grid holds enough plates. OnEnable puts the scroll view back at its fixed starting position and
 * clip offset.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using System.Collections.Generic;
	using UnityEngine;

	public class DressShopDressDetailPopup : MonoBehaviour
	{
		//--------------------------------------------------
		// member
		//--------------------------------------------------
		private const float DEFAULT_SCROLLVIEW_PISITION_Y = -24f;			//!< デフォルト時のスクロールビューの位置
		private const float DEFAULT_SCROLLVIEW_OFFSET_Y = -32f;				//!< デフォルト時のスクロールビューのずれ量
		/// <summary>
		/// The attribute grid scrolls only with 2 or 3 plates, while the idol grid scrolls with any
		/// plate at all.
		/// </summary>
		private const int WEARABLE_ATTRIBUTE_LIST_SCROLLBAR_THRESHOLD = 1;	//!< スクロールバーを表示する着用可能アイドルのタイプリストの閾値
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";			//!< 属性アイコンファイル名

		[SerializeField]
		private UILabel _labelTitle;                         //!< タイトルラベル
		[SerializeField]
		private UITexture _texDress;                         //!< ドレスのテクスチャー
		[SerializeField]
		private UILabel _labelIdolType;                      //!< アイドルのタイプラベル
		[SerializeField]
		private UIGrid _wearableIdolGrid;                    //!< 着用可能アイドルのグリッドオブジェクト
		[SerializeField]
		private UIGrid _wearableAttributeGrid;               //!< 着用可能アイドルのタイプリストのグリッドオブジェクト
		[SerializeField]
		private GameObject _prfbWearableIdolPlate;           //!< 着用可能アイドルプレート
		[SerializeField]
		private GameObject _prfbWearableAttributePlate;      //!< 着用可能アイドルタイププレート
		[SerializeField]
		private UIScrollView _scrollView;                    //!< スクロールビュー
		[SerializeField]
		private UIScrollBar _scrollBar;                      //!< スクロールバー

		private WorkDressData.DressData _dressData;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		//固定ラベル用
		private readonly Vector3 IDOL_TYPE_LABEL_POSITION_X_ALL = new Vector3(-395f, -331f, 0f);

		//--------------------------------------------------
		// property
		//--------------------------------------------------
		public WorkDressData.DressData dressData
		{
			get { return _dressData; }
		}

		//--------------------------------------------------
		// public method
		//--------------------------------------------------

		private void Start()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// The title does not depend on the dress, so it is set once here.
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop008);
		}

		private void OnEnable()
		{
			// Runs each time the popup is shown, so a scroll left over from the previous dress
			// does not carry over.
			ResetPosition();
		}

		public void SetDressData(WorkDressData.DressData dressData)
		{
			// Start may not have run yet when the popup is filled right away.
			if (_workDataManager == null)
			{
				_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			}
			if (_masterDataManager == null)
			{
				_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			}

			_dressData = dressData;
			SetDressTexture((int)_dressData.GetDressId());
			SetWearableIdolInfo();
		}

		/// <summary>
		/// 着用可能アイドル情報設定
		/// </summary>
		private void SetWearableIdolInfo()
		{
			// Old plates are removed and all three areas hidden first, so at most one of them is
			// switched back on below.
			ClearWearableGrid();
			_labelIdolType.gameObject.SetActive(false);
			_wearableIdolGrid.gameObject.SetActive(false);
			_wearableAttributeGrid.gameObject.SetActive(false);

			//対象ドレスの対象キャラを検索。
			MasterDressTarget.DressTarget targetData = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressTarget.dictionary[(int)dressData.GetDressId()];
			//対象キャラがいなかったら何もしない。（有り得ないケースではあるが念のため）
			if (targetData == null)
			{
				// Leaves all three areas hidden and skips the scroll update below.
				return;
			}
			//対象キャラが１人でも該当すれば、
			if (targetData.targetCharacterList.Count > 0)
			{
				//着用可能アイドルのグリッド情報を出す。
				_wearableIdolGrid.gameObject.SetActive(true);
				// Listed characters take priority: when any are present, the attribute flags are
				// not checked at all.
				CreateWarableIdolGrid();
			}
			//対象属性が３属性全部だったら、
			else if (DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cute)
					 && DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cool)
					 && DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Passion))
			{
				//着用可能アイドルの属性ラベルを変更する。
				_labelIdolType.gameObject.SetActive(true);
				_labelIdolType.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop024);
				// In the all-types case the label is moved to a fixed position instead of building
				// a grid.
				_labelIdolType.transform.localPosition = IDOL_TYPE_LABEL_POSITION_X_ALL;
			}
			//３属性の内１つでも属性が該当すれば、
			else if (DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cute)
					 || DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cool)
					 || DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Passion))
			{
				//着用可能アイドルの属性グリッド情報を出す。
				_wearableAttributeGrid.gameObject.SetActive(true);
				// Reached only when one or two of the three attributes match.
				CreateWarableAttributelGrid();
			}

			// スクロール表示制御
			_scrollView.gameObject.SetActive(false);
			// Turning the object off and on re-runs the OnDisable and OnEnable handlers of its
			// components before the grids are laid out again.
			_scrollView.gameObject.SetActive(true);
			_wearableIdolGrid.Reposition();
			_wearableAttributeGrid.Reposition();
			_scrollView.ResetPosition();
			_scrollView.UpdatePosition();
			// Example: an idol grid with one plate enables scrolling; an attribute grid with one
			// plate stays fixed, with two it scrolls. In the label-only case both grids are
			// inactive, so scrolling is turned off.
			if ( (_wearableIdolGrid.gameObject.activeSelf && _wearableIdolGrid.GetChildList().Count > 0) ||
				(_wearableAttributeGrid.gameObject.activeSelf && _wearableAttributeGrid.GetChildList().Count > WEARABLE_ATTRIBUTE_LIST_SCROLLBAR_THRESHOLD) )
			{
				_scrollView.enabled = true;
				_scrollBar.foregroundWidget.enabled = true;
				_scrollBar.backgroundWidget.enabled = true;
			}
			else {
				_scrollView.enabled = false;
				_scrollBar.foregroundWidget.enabled = false;
				_scrollBar.backgroundWidget.enabled = false;
			}
			// Set every time; whether the bar is drawn depends on the widget flags set just above.
			_scrollView.showScrollBars = UIScrollView.ShowCondition.Always;
		}

		/// <summary>
		/// 対象アイドル情報作成
		/// 
		/// 該当ドレスのidolIdから、アイドル情報を取るドレスが着れる情報
		/// </summary>
		private void CreateWarableIdolGrid()
		{

			//情報と同じサイズ分プレートを作る。
			MasterDressTarget.DressTarget targetData = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressTarget.dictionary[(int)dressData.GetDressId()];
			// One plate per listed character, in list order; each plate object is named after its
			// character ID.
			for (int i = 0; i < targetData.targetCharacterList.Count; i++)
			{

				GameObject wearableIdolPlateObject = NGUITools.AddChild(_wearableIdolGrid.gameObject, _prfbWearableIdolPlate);
				DressShopWearableIdolPlate wearableIdolPlate = wearableIdolPlateObject.GetComponent<DressShopWearableIdolPlate>();

				int characterId = (int)targetData.targetCharacterList[i];
				MasterCharaData charaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
				// The display name comes from the character master, looked up by the same ID used
				// for the icon.
				string charaName = (string)charaData.Get(characterId).name;

				wearableIdolPlate.SetIdolIcon(characterId);
				wearableIdolPlate.SetIdolName(charaName);
				wearableIdolPlateObject.name = characterId.ToString();
			}
		}

		/// <summary>
		/// 対象属性作成（全て含まれてない時、全ての属性の時はここを通らない）
		///  
		/// 該当ドレスのidolIdから、ユニットの属性情報を取ってくる、
		/// １～３個の情報が該当の属性を着れる情報。
		/// </summary>
		private void CreateWarableAttributelGrid()
		{
			// The target entry is looked up again by dress ID rather than passed in from the
			// caller.
			MasterDressTarget.DressTarget targetData = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressTarget.dictionary[(int)dressData.GetDressId()];

			//着れる属性にパッションが含まれていたら、
			if (DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Passion))
			{
				//属性プレートを作る。
				this.AddWarableAttributelGrid(GameDefine.eAttributeType.Passion);
			}

			//着れる属性にクールが含まれていたら、
			if (DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cool))
			{
				//属性プレートを作る。
				this.AddWarableAttributelGrid(GameDefine.eAttributeType.Cool);
			}

			//着れる属性にキュートが含まれていたら、
			if (DressUtil.IsTargetAttribute((int)targetData.targetCharaType, GameDefine.eAttributeType.Cute))
			{
				//属性プレートを作る。
				this.AddWarableAttributelGrid(GameDefine.eAttributeType.Cute);
			}
		}

		/// <summary>
		/// 着れる属性を作る。
		/// </summary>
		private void AddWarableAttributelGrid(GameDefine.eAttributeType attribute)
		{
			GameObject wearableAttributePlateObject = NGUITools.AddChild(_wearableAttributeGrid.gameObject, _prfbWearableAttributePlate);
			DressShopWearableAttributePlate wearableAttributePlateScript = wearableAttributePlateObject.GetComponent<DressShopWearableAttributePlate>();

			wearableAttributePlateScript.SetAttributeIcon(attribute);
			wearableAttributePlateScript.SetAttributeName(attribute);

			// The grid is laid out again after each plate is added.
			_wearableAttributeGrid.Reposition();
		}
		/// <summary>
		/// プレート情報の初期化
		/// </summary>
		public void ClearWearableGrid()
		{
			// 着用アイドルプレートの初期化
			List<Transform> childs = _wearableIdolGrid.GetChildList();
			// Removes every idol plate left over from the previous dress.
			for (int i = 0; i < childs.Count; i++)
			{
				//NGUIの特性で一時的に消うようだが、同一フレームで再度取得されるようなので、スクロール用プレートID付与処理が被らないように消す。
				childs[i].gameObject.transform.parent = null;
				Destroy(childs[i].gameObject);
			}
			childs.Clear();
			// NGUIのドレスグリッドは更新処理用に配置
			_wearableIdolGrid.Reposition();

			// 着用属性プレートの初期化
			childs = _wearableAttributeGrid.GetChildList();
			// Same removal for the attribute plates.
			for (int i = 0; i < childs.Count; i++)
			{
				//NGUIの特性で一時的に消うようだが、同一フレームで再度取得されるようなので、スクロール用プレートID付与処理が被らないように消す。
				childs[i].gameObject.transform.parent = null;
				Destroy(childs[i].gameObject);
			}
			childs.Clear();
			// NGUIのドレスグリッドは更新処理用に配置
			_wearableAttributeGrid.Reposition();

			// Scroll position is reset once both grids are empty.
			_scrollView.ResetPosition();
			_scrollView.UpdatePosition();
		}

		private void SetDressTexture(int dressId)
		{
			// Uses the detail image rather than the icon, e.g. ID 123 gives
			// "DressShop/0000123/detail_0000123", matching
			// DressShopDefine.DRESS_ASSET_DETAIL_PATH.
			string assetPath = string.Format("DressShop/{0:0000000}/detail_{0:0000000}", dressId);
			_texDress.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath);
		}

		/// <summary>
		/// カードプレートのポジションのリセット
		/// </summary>
		public void ResetPosition()
		{
			_wearableIdolGrid.Reposition();
			_wearableAttributeGrid.Reposition();
			_scrollView.ResetPosition();

			// The transform is set after ResetPosition, with the panel's clip offset set to match,
			// so the view starts at y -24 with a -32 clip offset.
			this._scrollView.transform.localPosition = new Vector3(0, DEFAULT_SCROLLVIEW_PISITION_Y, 0);
			UIPanel panel = _scrollView.GetComponent<UIPanel>();
			// Without a UIPanel only the transform is moved.
			if (panel != null)
			{
				panel.clipOffset = new Vector2(0, DEFAULT_SCROLLVIEW_OFFSET_Y);
			}
		}
	}
}
