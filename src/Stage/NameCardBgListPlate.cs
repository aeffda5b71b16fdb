namespace Stage
{
	/// <summary>
	/// 撮影背景一覧の一マス.
	/// </summary>
	public class NameCardBgListPlate : UnityEngine.MonoBehaviour 
	{
		[UnityEngine.SerializeField]
		private UITexture _thumbnailTexture;

		[UnityEngine.SerializeField]
		private UILabel _nameLabel;

		[UnityEngine.SerializeField]
		private UILabel _setButtonLabel;

		[UnityEngine.SerializeField]
		private StageButton2D _setButton;
		
		[UnityEngine.SerializeField]
		private UIDragScrollView _dragScrollView;

		private int _bgId;

		private MasterDataManager _masterDataManager;

		private bool _isInit = false;

		public int bgId
		{
			get { return this._bgId; }
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// Makes repeated calls harmless; the master data reference and button text are set
			// only once.
			if( this._isInit )
			{
				return;
			}

			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._setButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0125);

			this._isInit = true;
		}

		/// <summary>
		/// 撮影背景データを設定する.
		/// </summary>
		/// <param name="bgId">撮影背景ID.</param>
		public void SetBgData(int bgId)
		{
			// Must follow Init, which sets the master data manager used here.
			MasterNamecardBg.NamecardBg namecardBg = this._masterDataManager.masterNamecardBg.Get(bgId);

			// When the data is missing, the plate keeps its previous name, texture
			// and bgId unchanged.
			if( namecardBg == null )
			{
				return;
			}

			if( this._thumbnailTexture == null || SingletonMonoBehaviour<NameCardBgDownloadManager>.IsInstanceEmpty() )
			{
				return;
			}

			// The small thumbnail must already be loaded through the background download manager;
			// otherwise null is returned and the texture is cleared.
			UnityEngine.Texture2D thumbnailTexture = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTexture(bgId, NameCardDefine.IconSize.S);

			if( thumbnailTexture == null )
			{
				this._nameLabel.text = namecardBg.name;
				this._thumbnailTexture.mainTexture = null;
				this._bgId = bgId;
				return;
			}

			this._nameLabel.text = namecardBg.name;
			this._thumbnailTexture.mainTexture = thumbnailTexture;
			// bgId is stored together with the name.
			this._bgId = bgId;
		}

		/// <summary>
		/// 撮り方設定ボタンのコールバックを設定する.
		/// </summary>
		/// <param name="eventDelegate"></param>
		public void SetButtonCallback(EventDelegate eventDelegate)
		{
			if( this._setButton == null )
			{
				return;
			}

			// Callbacks are appended, so calling this repeatedly on a reused plate makes one click
			// fire every one of them.
			this._setButton.onClick.Add(eventDelegate);
		}

		/// <summary>
		/// スクロールビューの設定.
		/// </summary>
		/// <param name="scrollView">スクロールビュー</param>
		public void SetScrollView(UIScrollView scrollView)
		{
			if( this._dragScrollView == null )
			{
				return;
			}

			this._dragScrollView.scrollView = scrollView;
		}
	}
}
