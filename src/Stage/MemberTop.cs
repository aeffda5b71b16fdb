/*
 * Drives the top screen of the member section in a stage scene. Start queues card and atlas
 * bundles and begins the scene load, and FinishLoad loads UI atlases before handing off to
 * LoadAsync. LoadAsync downloads missing card textures and then calls InitView, which shows the
 * navigator character and any training campaign banner. The navigator's init callback starts the
 * load fade-out. The left view's in-animation callback plays the navigator voice, and the right
 * view's out-animation callback releases queued resources. Button handlers and the back key switch
 * to other views.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class MemberTop : MemberBase
	{
		[SerializeField]
		private GameObject _baseNaviChara;

		[SerializeField]
		private GameObject _naviCharaParent;

		[SerializeField]
		private ViewInOutAnime _viewRightIn;

		[SerializeField]
		private ViewInOutAnime _viewLeftIn;

		[SerializeField]
		private UISprite _trainingCampaignFrame;

		[SerializeField]
		private UILabel _trainingCampaignText;

		/// <summary>
		/// Holds the instance copied from _baseNaviChara; CreateNaviCharaPre fills it during
		/// LoadAsync, and it must exist before OnCompleteInAnimation or CreateNaviChara run.
		/// </summary>
		protected NaviChara _naviChara;
        private GameObject _objNaviChara;
		/// <summary>
		/// Filled in FinishLoad and passed to UIAtlasManager both to load and, in FinishLoadFadeIn,
		/// to unload.
		/// </summary>
		private List<string> _atlasList = new List<string>();

		private const StaticText.TextId NAVICHARA_COMMENT = StaticText.TextId.Idle0128;
		private const int _naviCharaVoiceType = 1;
		private const int _naviCharaVoiceIndex = 31;

		/// <summary>
		/// リソースロードリストに登録
		/// </summary>
		/// <param name="downloadManager"></param>
		/// <param name="workCardData"></param>
		static public void RegistCommonResourceList( MemberCardDownloadManager downloadManager, WorkCardData workCardData )
		{
			// Queues resources on the shared MemberResourceController and commits them with
			// RegistLoadResourceList at the end. The memberTemp branch below decides whether
			// cached member data is dropped first.
			MemberResourceController mrc = MemberResourceController.Instance;
			TempData.MemberTempData memberTemp = TempData.instance.memberTemp;

			//「他のページへの遷移した時にキャッシュをクリアしない」だったらスルーする
			if( memberTemp.dataFlag == false )
			{
				if( MemberResourceController.isInit() )
				{
					MemberResourceController.Instance.ReleaseLoadTemporaryList();
				}
                memberTemp.Reset();
			}
			//「isClear == false」状態時に、外から呼ばれた時用
			//isClearを強制して、次回遷移時にキャッシュがクリアされるようにする
			else
			{
				memberTemp.dataFlag = false;
			}

			if( downloadManager != null )
			{
				//作成したテクスチャデストロイ後の参照を削除する。
				if ( MemberTextureManager.instance != null ) {
					List<int> removeIdList = new List< int>();
					Dictionary< int, Texture2D> dic = MemberTextureManager.instance.textureDic;

					foreach( KeyValuePair< int, Texture2D> pair in dic ) {
						if( pair.Value == null ) {
							removeIdList.Add( pair.Key);
						}
					}

					for (int i = 0; i < removeIdList.Count; i++) {
						MemberTextureManager.instance.textureDic.Remove( removeIdList[ i]);
						TempData.instance.memberTemp.RemoveIndex( removeIdList[ i] );
					}
				}

				//使われていないカードテクスチャアンロード
				List<int> unloadIDs = new List<int>();
				// Each card ID is registered at most once. A card whose CalcIndex key is absent
				// from memberTemp's index list gets its small bundle queued; for example, card 123
				// gives "card_000123_sm.unity3d" through the D6 format.
				foreach(var loadedMember in workCardData.GetAllMemberKeyValuePairList() )
				{
					int cardID = ( int )loadedMember.Value.GetCardId() ;
					if( unloadIDs.Contains( cardID ) == false )//このカードIDについてまだ通知を行ってないなら
					{
						int index = 0;
						index = downloadManager.CalcIndex( cardID , 0 );

						if( memberTemp.CheckIndexList( index ) == false )
						{
							string resourceName = string.Format("card_{0:D6}_sm.unity3d" , cardID );
							mrc.AddLoadResourceList( resourceName , true );
							unloadIDs.Add( cardID );
						}

						//進化前が同じ場合もアンロードされるので、何のカードも進化前だった場合は、その分多めにアンロード立てておく。
						if( ( int )loadedMember.Value.GetEvolutionId() == 0 )
						{
							index = downloadManager.CalcIndex( ( int )loadedMember.Value.GetSeriesId() , 0 );
							if( memberTemp.CheckIndexList( index ) == false )
							{
								string resourceName = string.Format("card_{0:D6}_sm.unity3d" , cardID ) ;
								mrc.AddLoadResourceList( resourceName , true );
								unloadIDs.Add( cardID );
							}
						}
					}
				}
			}

			// These common bundles are queued on every call, whether or not downloadManager is
			// null.
			mrc.AddLoadResourceList( "atlas_cardiconcommon.unity3d" , true );
			mrc.AddLoadResourceList( "atlas_member.unity3d" , true );
			mrc.AddLoadResourceList( "card_default.unity3d" , true );
			mrc.AddLoadResourceList( "atlas_detail.unity3d" , true );
			mrc.RegistLoadResourceList();
		}

		void Start()
		{
			// The scene load begins only after the view animations are initialised, the resource
			// lists are registered and the navigator's resources are added.
			gameObject.AddComponent< MemberManager>();
			_viewRightIn.Init( false, true );
			_viewLeftIn.Init( false, true );
			RegistCommonResourceList( _downloadManager, _workCardData );
			NaviChara.AddLoadResourcesToSceneManager();
			TempData.instance.limitTemp.Reset();
			TempData.instance.trainingTemp.trainingMode = TempData.TrainingTempData.eTrainingMode.Idol;
			SceneManager.instance.StartLoad();
		}

		override public void FinishLoad()
		{
			_atlasList.Add( "Atlas/Member/Member" );
			_atlasList.Add( "Atlas/Detail/Detail" );
            _atlasList.Add( "Atlas/CardIconCommon/CardIconCommon" );

			UIAtlasManager.instance.LoadUIAtlasList( _atlasList, delegate()
					{
					// Turning the object off and on re-runs OnDisable and OnEnable on it and its
					// children once the atlases are available.
					gameObject.SetActive( false );
					gameObject.SetActive( true );
					LoadAsync();
					});

		}

		public void LoadAsync()
		{
			// The navigator is instantiated inactive here so that it already exists when InitView
			// activates it.
			CreateNaviCharaPre();
			gameObject.SetActive( false );
			gameObject.SetActive( true );

			TempData.MemberTempData memberTemp = TempData.instance.memberTemp;
			List<int> idList = new List<int>();
			if( _downloadManager != null )
			{
				foreach(var loadedMember in _workCardData.GetAllMemberKeyValuePairList() )
				{
					int cardID = ( int )loadedMember.Value.GetCardId() ;
					if( idList.Contains( cardID ) == false )
					{
						int index = 0;
						// Texture type 6 here must match the type passed to
						// SetDownloadAndLoadTextureList below. A card is downloaded only when its
						// key is not in memberTemp's index list, and InitView runs at once when
						// nothing needs downloading.
						index = _downloadManager.CalcIndex( cardID , 6 );

						if( memberTemp.CheckIndexList( index ) == false )
						{
							idList.Add( cardID );
						}
					}
				}
			}

			if( idList.Count > 0 )
			{
				_downloadManager.SetDownloadAndLoadTextureList( idList, delegate()
				{
					InitView();
				}, 6 );
			}
			else
			{
				InitView();
			}
		}

		override public void StartViewProcess()
		{
			// EventDelegate resolves the target method by its name string, so renaming
			// OnCompleteInAnimation would silently stop the navigator voice.
			EventDelegate callback = new EventDelegate( this, "OnCompleteInAnimation" );
			_viewLeftIn.SetInCallBack( callback );

			_viewRightIn.PlayInAnimation( true );
			_viewLeftIn.PlayInAnimation( true );
			SceneManager.instance.PlayHeaderSceneInAnimation();
		}

		private void OnCompleteInAnimation()
		{
             _objNaviChara.GetComponent<NaviChara>().PlaySound( NaviChara.eNaviChara.CHIHIRO );
		}

        private void CreateNaviCharaPre()
        {
            // SetParent keeps the world transform by default, so localScale is reset to one to
            // match the parent's scale.
            _objNaviChara = Instantiate( _baseNaviChara );
            _objNaviChara.transform.SetParent( _naviCharaParent.transform );
            _objNaviChara.transform.localScale = Vector3.one;
            _objNaviChara.SetActive( false );
        }

		private void CreateNaviChara()
		{
            _objNaviChara.SetActive( true );
			NaviChara naviChara = _objNaviChara.GetComponent<NaviChara>() ;
            // Set before Init so that the callback which starts the load fade-out is in place when
            // the navigator finishes initialising.
            naviChara.initCallback = delegate()
            {
                SceneManager.instance.StartLoadFadeOut();
            };
            naviChara.Init( false, false );
			// Voice type 1 and index 31 select the line played together with the Idle0128 text.
			naviChara.SetText( MasterDataManager.instance.GetStaticText( StaticText.TextId.Idle0128 ), _naviCharaVoiceType, _naviCharaVoiceIndex );
		}
		/// <summary>
		/// 表示をセットする
		/// </summary>
		override public void InitView()
		{
			// Bound by name, like the in-callback, so renaming FinishSceneOutAnime breaks resource
			// release when the right view finishes its out-animation.
			EventDelegate onInAnimationComplete = new EventDelegate( this , "FinishSceneOutAnime" );
			_viewRightIn.SetOutCallBack( onInAnimationComplete );

			List<int> idList = new List< int>();
			if( idList.Count > 0 ) {
				_downloadManager.SetDownloadAndLoadTextureList( idList, delegate() {
					CreateNaviChara();

				}, 7 );
			} else {
				CreateNaviChara();
			}


			// The banner is hidden first and shown again only if a matching campaign is active.
			_trainingCampaignFrame.gameObject.SetActive( false );
			MasterCampaign masterCampaing = MasterDataManager.instance.masterCampaign;

			// Every campaign type below END is checked. When more than one training campaign is
			// active, the later enum value overwrites the label text, and both success campaigns
			// show the same wording.
			for( int i = 0 ;i < (int)MasterCampaign.eCampaignType.END ;i++ )
			{
				MasterCampaign.Campaign camp = masterCampaing.GetActiveCampaignData( ( MasterCampaign.eCampaignType )i );

				if( camp != null )
				{
					if( i == (int)MasterCampaign.eCampaignType.TRAINLING_SUCCESS )
					{
						_trainingCampaignFrame.gameObject.SetActive( true );
						_trainingCampaignText.text = "大成功率アップ!";
						continue;
					}

					if( i == (int)MasterCampaign.eCampaignType.TRAINLING_SUCCESS_EXTRA )
					{
						_trainingCampaignFrame.gameObject.SetActive( true );
						_trainingCampaignText.text = "特技Lv上昇率アップ!";
						continue;
					}

					if( i == (int)MasterCampaign.eCampaignType.TRAINLING_DIFFICULT_SUCCESS )
					{//大成功率キャンペーンは一つしか使用しない
						_trainingCampaignFrame.gameObject.SetActive( true );
						_trainingCampaignText.text = "大成功率アップ!";
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Each handler only asks SceneManager to switch to the matching member view; the exit
		/// animations run through PrepareEndView.
		/// </summary>
		public void OnClickEditButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Edit );
		}

		public void OnClickTrainingButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Training );
		}

		public void OnClickEvolutionButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Evolution );
		}

		public void OnClickLimitButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Limit );
		}

		public void OnClickSellButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Sell );
		}

		public void OnClickListButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_List );
		}

		public void OnClickPotentialButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Potential );
		}

		public void OnClickCardStorageButton()
		{
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Member_Card_Storage );
		}

		override public void PrepareEndView()
		{
			// Starting the right view's out-animation is what later triggers FinishSceneOutAnime
			// through the callback set in InitView.
			_viewRightIn.PlayOutAnimation( true );
			_viewLeftIn.PlayOutAnimation( true );
			SceneManager.instance.PlayHeaderSceneOutAnimation();
		}

		override public void FinishLoadFadeIn()
		{
			// Unloads the atlases loaded in FinishLoad before the base fade-in handling runs.
			UIAtlasManager.instance.UnLoadUIAtlasList( _atlasList );
			base.FinishLoadFadeIn();
		}

		private  void FinishSceneOutAnime()
		{
            ReleaseUnloadResourceList();
		}

		override public void OnPushOsBackKey()
		{
			// The base handling runs first, then the cancel sound plays and the scene returns to
			// Home.
			base.OnPushOsBackKey();

			AudioManager.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );

			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Home );
		}
	}
}
