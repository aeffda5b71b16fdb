/*
 * Fills and handles one row of the producer fan ranking list. Awake creates a card icon when none
 * is assigned, plus an emblem icon. Init connects the row to its scroll view and its parent
 * ranking and binds the tap handler. SetData then fills the row from one ranking entry. It decides
 * whether to show the player's own frame, whether to show the rank-up marker or the level, and
 * whether the rank appears as a sprite or as a number. A tap on the plate stores the ranking type
 * in shared temp data and opens the profile view for the stored user id. A press on the card icon
 * passes the row's index key up to the parent, so Init must run before the row can be used.
 */
using UnityEngine;

namespace Stage
{
    public class ProducerFanRankingPlate : MonoBehaviour
    {

        /// <summary>
        /// The {0:00} format pads the user rank to two digits, so rank 5 gives
        /// "icon_user_rank_05_02".
        /// </summary>
        protected const string USER_ICON_NAME = "icon_user_rank_{0:00}_02";
	
		// ランク数
		private const int RANK_IMAGE_NUM = 10;
		// 順位名
		protected const string RANK_ICON_NAME = "icon_rank_{0:00}";
		// 順位の付加文言
		private const int INDEX_TXT_RANK_ADD = 16;

        // アイコン親
        [SerializeField]
        private GameObject _parentCardIcon;
        // アイコン
        [SerializeField]
        protected CardIcon _cardIcon;
        // アイコンPrefab
        [SerializeField]
        private GameObject _prefabCardIcon;

        // プロデューサーランクスプライト
        [SerializeField]
        private UISprite _spriteProducerRank;
        // 名前
        [SerializeField]
        private UILabel _labelName;
        // プロデューサーLv
        [SerializeField]
        private UILabel _labelProducerLv;
        // ファン数
        [SerializeField]
        private UILabel _labelFanNum;
        // 高順位
        [SerializeField]
        private UISprite _spriteHighRank;
        // 下位順位
        [SerializeField]
        private UILabel _labelLowRank;
        // 順位の付加文言
        [SerializeField]
        private UILabel _labelRankAdd;
        // 本人
        [SerializeField]
        private GameObject _spriteMineFrame;
        // 順位UPオブジェクト
        [SerializeField]
        private GameObject _rankingNumUpObj;
        // レベルオブジェクト
        [SerializeField]
        private GameObject _levelObj;
        // スクロール
        [SerializeField]
        private UIDragScrollView _dragScrollView;
        // プロフィール画面へシフトできるボタン
		[SerializeField]
		private StageButton2D _plateButton;
        // エンブレム親
		[SerializeField]
		private GameObject _parentEmblemIcon;
        // エンブレムPrefab
		[SerializeField]
		private GameObject _prefabEmblemIcon;
		private EmblemIcon _emblemIcon;
        // 親のクラス
        private ProducerFanRanking _producerFanRanking;
        // ユーザーID
        protected int _userId;

        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {   
            //　アイコン生成
            if( _cardIcon == null)
            {
                // This runs only when no icon was assigned in the inspector. The new icon is reset
                // to a plain display state, and its texture is cleared until SetData supplies card
                // data.
                GameObject objCardIcon = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
                _cardIcon = objCardIcon.GetComponent<CardIcon>();		
                _cardIcon.SetProtectFlag(false);
    			_cardIcon.SetRibbonType(0);
    			_cardIcon.SetCardFrame(1);
    			_cardIcon.SetCardStatus(0);
    			_cardIcon.HideStarRankIcon();
    			_cardIcon.SetCircleClear();
    			_cardIcon.SetSoloIcon(0);
    			_cardIcon.SetTexture(null);
            }
            
            // エンブレム
            CreateEmblem();
        }

        // 初期化
        public void Init(UIScrollView scrollView, ProducerFanRanking producerFanRanking)        
        {
            // スクロールViewセット
            _dragScrollView.scrollView = scrollView;
            // プロデューサーファンランキング
            _producerFanRanking = producerFanRanking;
            // イベント登録
			var onClickDelegate = new EventDelegate(this, "OnTapPlate");
			// EventDelegate finds OnTapPlate by its name string, so renaming that method breaks
			// the binding without a compile error.
			_plateButton.onClick.Add(onClickDelegate);
			
    		// 文言
    		_labelRankAdd.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_RANK_ADD);
		}
		
		// データのセット
		public void SetData( int indexKey, ProducerFanRanking.eProducerRankingType rankingType, TempData.ProducerFanRankingTempData.RankingInfo rankingInfo )
		{
		    // The id is kept for OnTapPlate, which passes it to the profile temp data.
		    this._userId = rankingInfo.userId;
		    // ランキングの種類を判別
		    if( rankingType == ProducerFanRanking.eProducerRankingType.NowSeasonRanking)
		    {
		        // 自分の情報
		        TempData.ProducerFanRankingTempData producer = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
				// The player's own row is found by comparing ranking positions, not user ids. In
				// the current season, the row whose ranking equals myNowFanRank gets the frame.
				if( rankingInfo.ranking == producer.myNowFanRank )
				{
				    _spriteMineFrame.SetActive(true);
					// ランキングアイコンの表示切替
					if( producer.myPreFanRank > 0 && producer.myNowFanRank < producer.myPreFanRank )
					{
						// The rank-up marker replaces the level only when a previous rank is known
						// (above 0) and the current rank is a smaller number. For example,
						// previous 12 and now 5 shows the marker, while a previous rank of 0 shows
						// the level.
						_rankingNumUpObj.SetActive(true);
						_levelObj.SetActive(false);
					}
					else
					{
						_rankingNumUpObj.SetActive(false);
						_levelObj.SetActive(true);
					}
				}
				else
				{
					// Every branch sets each of the three objects explicitly, so nothing from an
					// earlier SetData call carries over into this row.
					_rankingNumUpObj.SetActive(false);
					_levelObj.SetActive(true);
					_spriteMineFrame.SetActive(false);
				}
		    }
		    else
		    {
		        // ランキングアイコンの表示切替
				_rankingNumUpObj.SetActive(false);
				// The previous-season list never shows the rank-up marker, and it matches the
				// player's own row against myPreFanRank instead of myNowFanRank.
				_levelObj.SetActive(true);
		        // 自分の情報
		        TempData.ProducerFanRankingTempData producer = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
				if( rankingInfo.ranking == producer.myPreFanRank )
				{
				    _spriteMineFrame.SetActive(true);
				}
				else
				{
					_spriteMineFrame.SetActive(false);
				}
		    }

            //　カードのテクスチャを登録
            _cardIcon.SetCardData(rankingInfo.cardData, "Card/{0:000000}/card/card_{0:000000}_s");
            // The press callback and serialId both carry indexKey, so CallBackOnPressIcon can
            // report which row was pressed.
            _cardIcon.CallbackOnPress = CallBackOnPressIcon;
            _cardIcon.serialId = indexKey;

			// ユーザーランク
			NGUISurpport.ChangeSprite(_spriteProducerRank, string.Format(USER_ICON_NAME, rankingInfo.userRank), true);
			// 名前
			_labelName.text = rankingInfo.userName;
			// プロデューサーLv
			_labelProducerLv.text = rankingInfo.producerLv.ToString();
			// ファン数
			_labelFanNum.text = rankingInfo.fanNum.ToString();

			// 順位
			if(rankingInfo.ranking <= RANK_IMAGE_NUM)
			{
				// Ranks 1 to RANK_IMAGE_NUM (10) use a sprite, so rank 3 uses "icon_rank_03". The
				// number label and its suffix are hidden.
				_spriteHighRank.gameObject.SetActive(true);
				_labelLowRank.gameObject.SetActive(false);
				_labelRankAdd.gameObject.SetActive(false);
				NGUISurpport.ChangeSprite(_spriteHighRank, string.Format(RANK_ICON_NAME, rankingInfo.ranking), true);
			}
			else
			{
				// Ranks above 10 show a plain number together with the suffix text that Init
				// loaded.
				_spriteHighRank.gameObject.SetActive(false);
				_labelLowRank.gameObject.SetActive(true);
				_labelRankAdd.gameObject.SetActive(true);
				_labelLowRank.text = rankingInfo.ranking.ToString();
			}
			
            ChangeEmblem(rankingInfo.emblemId, rankingInfo.emblemRank);
		}

        // プレートをタッチした
		public virtual void OnTapPlate()
		{
            // ランキングの種類保存
            TempData.ProducerFanRankingTempData producer = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
            // The ranking type is stored in shared temp data before the view changes away from
            // this screen.
            producer.saveRankingType = _producerFanRanking.producerRankingType;
            // プロフィール専用のテンプデータを使用
            SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(), this._userId);
			// ヘッダーのフェードアウト
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
			// 遷移
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top);
		}

        // エンブレム
        public void ChangeEmblem(int emblemId, int emblemRank)
		{
            // エンブレムが未生成の場合
			if(_emblemIcon == null)
			{
				// ChangeEmblem may run before Awake has created the emblem. CreateEmblem returns
				// early when one exists, so both paths together still create only one icon.
				CreateEmblem();
			}
			_emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
		}

        // =============================================
        // カードのコールバック
        protected void CallBackOnPressIcon(int cardIndex, int serialId)
        {
            // The serialId here is the indexKey that SetData assigned to the card icon.
            _producerFanRanking.OnPressIdleIcon(serialId);
        }

		// エンブレムを生成する
		protected void CreateEmblem()
		{
			// エンブレム情報がある
			if(_emblemIcon != null)
			{
				return;
			}
			_emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
		}
    }   
}
