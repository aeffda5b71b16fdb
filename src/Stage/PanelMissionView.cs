/*
 * Drives the panel mission screen. Start queues the character, panel animation, reward icon and
 * sound bundles for the selected campaign and creates the navigation character, whose init
 * callback starts the scene load. FinishLoad instantiates the panel, caution popup and reward
 * popup and sets up the title bar and work data. StartViewProcess plays the in-animations,
 * optionally shows a tutorial first, and then starts TaskProcess. TaskProcess pops queued tasks
 * one at a time and continues either at once or from animation, popup and network callbacks. Tabs
 * show raps 1 to 3, and the character's text and voice follow the tab or the all-complete state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Cute;


namespace Stage
{
	public class PanelMissionView : ViewBaseWithInOut
	{
		/// <summary>
		/// LEFT, CENTER and RIGHT stand for raps 1, 2 and 3 (SelectTab passes tab+1, TAB_CHANGE
		/// maps rap-1). TAB_MAX is the bound, and TAB_INVALID is the starting value so the first
		/// real SelectTab always runs.
		/// </summary>
		enum eTab
		{
			LEFT,
			CENTER,
			RIGHT,

			TAB_MAX,

			TAB_INVALID,
		}

		/// <summary>
		/// Voice type and indices passed to NaviChara.SetVoice. The Clear index is used once
		/// everything is complete; the 1st, 2nd and 3rd indices match the three tabs.
		/// </summary>
		const int _naviCharaVoiceType	= 3;
		const int _naviCharaVoiceIndexClear	= 9;
		const int _naviCharaVoiceIndex1st	= 10;
		const int _naviCharaVoiceIndex2nd	= 11;
		const int _naviCharaVoiceIndex3rd	= 12;

		[SerializeField]
		StageButton2D[] _tabButtons = null;

		[SerializeField]
		UIWidget _nodePanelMission = null;				/// ミッション
		// in/outアニメーション
		[SerializeField]
		ViewInOutAnime _viewRightIn = null;
		[SerializeField]
		ViewInOutAnime _viewLeftIn = null;
		[SerializeField]
		GameObject  _prefabMission = null;				/// パネルミッション
		PanelMission _panelMission = null;			/// パネルミッションクラス
		eTab curTab { get; set; }

		[SerializeField]
		GameObject _prefabRewardPopup = null;			/// 報酬ポップアップのプレハブ
		PanelMissionRewardPopup _rewardPopup = null;	/// 報酬ポップアップ

		[SerializeField]
		GameObject _prefabCautionPopup = null;			/// 注意ポップアップのプレハブ
		PanelMissionCaution _cautionPopup = null;		/// 注意ポップアップ
		[SerializeField]
		StageButton2D _btnCaution = null;				/// 注意ポップアップボタン

		/// <summary>
		/// Set only through SetUILock; while true, tab clicks and the caution button are ignored.
		/// </summary>
		bool _bTabLock = false;	/// タブ切替ロック

		// テクスチャマネージャ
		[SerializeField]
		GameObject _prefabTutorialTextureManager = null;
		TutorialTextureManager _tutorialTextureManager = null;

        [SerializeField]
        private GameObject _naviCharaParent = null;				/// ナビキャラ

        [SerializeField]
        private GameObject _baseNaviChara = null;				/// ナビキャライベースのプレハブ
		NaviChara _naviChara = null;

		/// <summary>
		/// Null until FinishLoad assigns it; TaskProcess depends on it.
		/// </summary>
		WorkPanelMissionData _workData = null;

		/// <summary>
		/// ポップアップがでているかどうか
		/// </summary>
		/// <returns></returns>
		bool IsPopupActive()
		{
			// A null popup or manager counts as closed. The tutorial counts toward this check, but
			// CloseAllPopup never closes it.
			bool bResult = false;
			bResult |= ( _cautionPopup ) ? _cautionPopup.IsActive() : false;
			bResult |= ( _rewardPopup ) ? _rewardPopup.IsActive(): false;
			bResult |= ( _tutorialTextureManager ) ? _tutorialTextureManager.IsOpen() : false;
			return bResult;		
		}

		/// <summary>
		/// ポップアップがでていたら全部閉じる
		/// </summary>
		void CloseAllPopup()
		{
			if( _rewardPopup ) _rewardPopup.Hide();
			if( _cautionPopup ) _cautionPopup.Hide();
		}

        void Start()
        {
			// Starting at TAB_INVALID makes curTab differ from every real tab, so the first
			// SelectTab is not skipped as a repeat.
			this.curTab = eTab.TAB_INVALID;

			// インアニメコンポ初期化
			this._viewRightIn.Init();
			this._viewLeftIn.Init();

			// ロードリスト作成
			// ナビキャライ 聖良キャラ
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( String.Format( "chara_{0:D3}_{1:D2}_base.unity3d", 2, 1 ) );

			// パネルパネル
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "anime_fl_pnl_panel_00.unity3d" );
			// パネルシート
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "anime_fl_pnl_seat_00.unity3d" );
			// パネルアンロック
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "anime_fl_pnl_unlock_00.unity3d" );


			// 報酬獲得時の画像をダウンロード
			Dictionary<string, int> dicChkDuplication = new Dictionary<string, int>();
			// Maps a reward type to its icon bundle name, for example Item id 123 to
			// "item_00123_s.unity3d". Unlisted types keep an empty path and queue nothing. The
			// dictionary keys ensure each bundle is queued once; the values are unused.
			Action<int, int> func = (int type, int id ) =>
			{
				string bundlePath = String.Empty;

				switch((GameDefine.eRewardType)type)
				{
				case GameDefine.eRewardType.FriendPoint:
					bundlePath = "item_90011_s.unity3d";
					break;
				case GameDefine.eRewardType.Money:
					bundlePath = "item_90001_s.unity3d";
					break;
				case GameDefine.eRewardType.FreeJewel:
					bundlePath = "item_90021_s.unity3d";
					break;
				case GameDefine.eRewardType.Item:
					bundlePath = String.Format( "item_{0:D5}_s.unity3d", id );
					break;
				case GameDefine.eRewardType.LiveData:
					// Live rewards use the jacket id from master live data, not the reward id.
					MasterLiveData.LiveData live = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[ id ];
					bundlePath = String.Format( "jacket_{0:D4}.unity3d", live.jacketId );
					break;
				case GameDefine.eRewardType.RoomItem:
					bundlePath = String.Format( "room_icon_{0:D6}.unity3d", id );
					break;
				}

				if( bundlePath.Length > 0 && !dicChkDuplication.ContainsKey( bundlePath ) ) 
				{
					dicChkDuplication.Add( bundlePath, 0 );
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( bundlePath );
				}
			};
			WorkPanelMissionData workData_PanelMission = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
            MasterPanelMissionDetail masterPanelDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterPanelMissionDetail;
            MasterPanelMissionCompReward masterPanelCompReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPanelMissionCompReward;
			// Keeps only the first completion reward row seen for each rap. A rap's mission
			// rewards are likewise queued only once, on that first row.
			HashSet<int> duplicationRaps = new HashSet<int>();
			// Rows arrive in ascending rap order for the campaign currently selected in work data.
			foreach (MasterPanelMissionCompReward.PanelMissionCompReward compReward in masterPanelCompReward.GetListWithCampaignIdOrderByRapAsc((int)workData_PanelMission.selectedCampaign))
			{
				int rap = (int)compReward.rap;
				if(!duplicationRaps.Contains(rap))
				{
					duplicationRaps.Add(rap);
					func((int)compReward.reward_type, (int)compReward.reward_1);

					foreach (MasterPanelMissionDetail.PanelMissionDetail missionDetail in masterPanelDetail.GetListWithCampaignIdAndRapOrderByDispOrderAsc((int)workData_PanelMission.selectedCampaign, rap))
					{
						func((int)missionDetail.reward_type_1, (int)missionDetail.reward_1);
					}
				}
			}

			// アソビールSEキューシート
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "s/se_training.acb" );

			// ナビキャライ
			CreateNaviChara();
        }

		/// <summary>
		/// リソースの読み込みが終了したら呼ばれる
		/// </summary>
		public override void FinishLoad()
		{
			// プレハブの作成
			GameObject missionObject = GameObject.Instantiate( this._prefabMission );
			if( missionObject != null )
			{
				// Passing false keeps the prefab's local position and scale under the new parent.
				missionObject.transform.SetParent( this._nodePanelMission.transform, false );
				this._panelMission = missionObject.GetComponent<PanelMission>();
			}

			GameObject cautionPopupObject = GameObject.Instantiate( this._prefabCautionPopup );
			if( cautionPopupObject )
			{
				cautionPopupObject.transform.SetParent( this.gameObject.transform, false );
				this._cautionPopup = cautionPopupObject.GetComponent<PanelMissionCaution>();
			}

			GameObject rewardPopupObeject = GameObject.Instantiate( this._prefabRewardPopup );
			if( rewardPopupObeject != null )
			{
				rewardPopupObeject.transform.SetParent( this.gameObject.transform, false );
				this._rewardPopup = rewardPopupObeject.GetComponent<PanelMissionRewardPopup>();
			}

			// ヘッダのセットアップ
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00001 ) );
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00002 ) );
			// ショートでセット
			SingletonMonoBehaviour<SceneManager>.instance.SetLengthType( TitleBar.eLengthType.Short );
			// ワークデータの取得
			this._workData = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;

			// SEキューシートをアドする
			SingletonMonoBehaviour<AudioManager>.instance.AddSePanelMissionCueSheet();
			// The base load finish comes last, after the panel and both popups exist and _workData
			// is set, since the view process that follows uses them.
			base.FinishLoad();
		}

		/// <summary>
		/// ビューの開始処理
		/// </summary>
		public override void StartViewProcess()
		{
			base.StartViewProcess();

            // OnCompleteInAnimation is bound by name, so renaming it requires changing this
            // string. It fires after the left in-animation.
            EventDelegate viewInEventDel = new EventDelegate(this, "OnCompleteInAnimation");
            _viewLeftIn.SetInCallBack(viewInEventDel);

			// ビュー自体のいん
			this._viewLeftIn.PlayInAnimation(true);

			// インアニメスタート
			this._viewRightIn.PlayInAnimation(true);

            // ミッション消化中画面のタイトルバーインアニメーション
            SceneManager.instance.PlayTitleBarSceneInAnimation();

			// チュートリアルパート開始
			if( !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.PanelMission ) )
			{
				// タブもセトリマ
				this.SelectTab( eTab.LEFT );

				// 最初のチュートリアルインスタンスをだす
				this._tutorialTextureManager = NGUITools.AddChild( this.gameObject,this._prefabTutorialTextureManager ).GetComponent<TutorialTextureManager>();
				// First-run path: the LEFT tab is selected and the tutorial is loaded and opened.
				// TaskProcess starts from the Open callback instead of immediately as in the else
				// branch.
				this._tutorialTextureManager.Create();
				this._tutorialTextureManager.Init( TutorialTextureView.TutorialId.OtherPanelMission );

				// 起動時に読み込み開始
				this._tutorialTextureManager.StartLoad( () =>{
					// 読み込み終わり通知
					this._tutorialTextureManager.FinishLoad();
					this._tutorialTextureManager.Open( () =>{
						this.TaskProcess();
					});
				});

				// 保存
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.PanelMission, true );
				// The finish flag is written and saved as soon as the tutorial starts, not when it
				// is closed.
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
			} else {
				// 一発目のタスク
				this.TaskProcess();
			}
		}

        private void OnCompleteInAnimation()
        {
            // 挨拶？
            this._naviChara.PlaySound( NaviChara.eNaviChara.CHIHIRO );
        }

		/// <summary>
		/// Cue sheet removal here pairs with AddSePanelMissionCueSheet in FinishLoad.
		/// </summary>
		protected override void EndView()
		{
			// ビュー自体のアウト
			this._viewLeftIn.PlayOutAnimation(true);
			// インアニメスタート
			this._viewRightIn.PlayOutAnimation(true);
			
			// SEキューシートをアドする
			SingletonMonoBehaviour<AudioManager>.instance.RemoveSePanelMissionCueSheet();
			
			base.EndView();
		}

		/// <summary>
		/// 戻るボタン
		/// </summary>
		public override void OnClickBackButton()
		{
			base.OnClickBackButton();

			// lockChangeView is set by SetUILock. While it is locked, the back button can only
			// close popups. Otherwise it closes any open popup, or leaves for Home with the cancel
			// sound when none is open.
			if( !this._panelMission.lockChangeView )
			{
				// 他のところでタスクが実行中だったらポップアップ消すだけ
				if( this.IsPopupActive() )
				{
					this.CloseAllPopup();	
				}else
				{
					// 戻るボタン音
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Cancel );
					
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Home, false );
				}
			}else{
				// ロックかかってたらポップアップ消すだけ
				if( this.IsPopupActive() )
				{
					this.CloseAllPopup();
				}	
			}
		}

		/// <summary>
		/// ナビキャライ生成
		/// </summary>
		private void CreateNaviChara()
		{
			// Called at the end of Start. The scene load of everything queued there begins through
			// initCallback, so new AddLoadResource calls in Start must stay before this call.
			GameObject naviCharaObj = GameObject.Instantiate ( this._baseNaviChara );
			naviCharaObj.transform.SetParent( this._naviCharaParent.gameObject.transform );

			this._naviChara = naviCharaObj.GetComponent<NaviChara>();
			this._naviChara.initCallback = SingletonMonoBehaviour<SceneManager>.instance.StartLoad;
			this._naviChara.Init(true);
			this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndex1st );
		}

		/// <summary>
		/// Consumes one task per call and chains by calling itself again: at once for lock, tab and
		/// all-complete tasks, and from callbacks for animations, popups and the network request.
		/// An empty queue ends the chain.
		/// </summary>
		void TaskProcess()
		{
			if(this._workData.isExistTask)
			{
				WorkPanelMissionData.Task task = _workData.PopTask ();
				switch(task.task)
				{
				case WorkPanelMissionData.Task.eTask.UI_LOCK:
					// UIロック タスクを進める
					this.SetUILock(true);
					this.TaskProcess();
					break;
				case WorkPanelMissionData.Task.eTask.UI_UNLOCK:
					// UIロック解除
					this.SetUILock(false);
					this.TaskProcess();
					break;
				case WorkPanelMissionData.Task.eTask.TAB_CHANGE:
					// タブ切り替え
					this.SelectTab( (PanelMissionView.eTab)((int)(eTab.LEFT) + ((int)task.rap-1)));
					this.TaskProcess();
					break;
				case WorkPanelMissionData.Task.eTask.PANEL_ANI:
					// アニメーション(報酬をセットするのも含める)
					WorkPanelMissionData.Mission mission = this._workData.GetMission((int)task.mission_id);
					if(mission != null)
					{
						// 報酬表示用に保持
						PanelMissionRewardPopup.Reward reward = new PanelMissionRewardPopup.Reward( (int)mission.detail.reward_type_1, (int)mission.detail.reward_1, (int)mission.detail.reward_num_1 );
						this._rewardPopup.AddReward( reward );
						// ステータスを完了に
						mission.state = WorkPanelMissionData.eState.DONE;
						// パネルアニメーション
						this._panelMission.PlayPanelAnime( (int)mission.detail.disp_order, (gameObject)=>{
							gameObject.SetActive(false);
							// The animated object is hidden and its parent's collider disabled, so
							// the finished panel no longer catches drags meant for the scroll
							// view.
							BoxCollider boxCollider = gameObject.transform.parent.GetComponent<BoxCollider>();
							if( boxCollider != null )
							{
								boxCollider.enabled = false;	// ドラッグスクロールビュー対策
							}
							this.TaskProcess();
						});
					}
					else
					{
						this.TaskProcess();
					}
					break;
				case WorkPanelMissionData.Task.eTask.SEAT_ANI:
					// シートアニメーション(報酬をセットするのも含める)
					WorkPanelMissionData.Rap rap = this._workData.GetRap((int)this._workData.selectedCampaign, (int)task.rap );
					if(rap != null)
					{
                        MasterPanelMissionCompReward masterPanelMissionCompReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPanelMissionCompReward;
                        MasterPanelMissionCompReward.PanelMissionCompReward panelMissionCompReward = masterPanelMissionCompReward.GetWithCampaignIdAndRap((int)this._workData.selectedCampaign, (int)rap.rap);

                        // 報酬表示用に保持
						PanelMissionRewardPopup.Reward reward = new PanelMissionRewardPopup.Reward((int)panelMissionCompReward.reward_type, (int)panelMissionCompReward.reward_1, (int)panelMissionCompReward.reward_num_1);
						// The rap completion reward comes from master data looked up by selected
						// campaign and rap, and the rap is marked DONE before the seat animation.
						this._rewardPopup.AddReward( reward );
						// ステータスを完了に
						rap.state = WorkPanelMissionData.eState.DONE;
						// 座席開放アニメーション
						this._panelMission.PlaySeatAnime(()=>{
							this.TaskProcess();
						});
					}
					else
					{
						this.TaskProcess();
					}
					break;
				case WorkPanelMissionData.Task.eTask.MISSION_REWARD_POPUP:

					// 報酬ポップアップ
					if( this._rewardPopup != null )
					{
						this._rewardPopup.caption = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00004 );
						// Mission reward popups show the warning and rap reward popups hide it. In
						// both cases, the close callback given to Show resumes the chain after OK
						// and any downloads.
						this._rewardPopup.SetWarining( true );	// 把握ミスを起こさせないため注意表記を出す
						this._rewardPopup.Show( () =>{
							this.TaskProcess();
						});
					}
					else
					{
						this.TaskProcess();
					}
					break;
				case WorkPanelMissionData.Task.eTask.RAP_REWARD_POPUP:

					// 報酬ポップアップ
					if( this._rewardPopup != null )
					{
						this._rewardPopup.caption = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00005 );
						this._rewardPopup.SetWarining( false );
						this._rewardPopup.Show( () =>{
							this.TaskProcess();
						});
					}
					else
					{
						this.TaskProcess();
					}
					break;
				case WorkPanelMissionData.Task.eTask.ALL_COMP:
					// キャンペーン全部解放されたら
					WorkPanelMissionData.Campaign campaign = this._workData.GetCampaign( (int)this._workData.selectedCampaign );
					// Marks the given rap DONE on the campaign, then switches the character to the
					// clear text and voice.
					campaign.SetCurrentRap( (int)task.rap, WorkPanelMissionData.eState.DONE ); 	// 何回やっても同じなので一応

					// ナビキャライセリフ
					this._naviChara.SetText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00006 ) );
					this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndexClear );
					this.TaskProcess();
					break;
				case WorkPanelMissionData.Task.eTask.REQ_NEXT:
					// 次のキャンペーン

					// タスク完了
					Action<Cute.NetworkTask.ResultCode> funcResultCB = (Cute.NetworkTask.ResultCode code) =>
					{
						// Success resumes the chain. On error or pass, the chain stops and only
						// the UI lock is released.
						this.TaskProcess();
					};
					
					// エラー
					Action<Cute.NetworkTask.ResultCode> funcErrorCB = (Cute.NetworkTask.ResultCode code) =>
					{
						this.SetUILock(false);
					};
					
					// 通過
					Action<int> funcPassCB = ( int code ) =>
					{
						this.SetUILock(false);
					};

					// 通信
					PanelMissionTask missionTask = new PanelMissionTask( (int)this._workData.selectedCampaign );
					// The request targets the selected campaign and runs as a coroutine on this
					// view.
					StartCoroutine( Toolbox.NetworkManager.Connect( missionTask, funcResultCB,funcErrorCB, funcPassCB ) );
					break;
				}
			}
		}

		/// <summary>
		/// タブスイッチ
		/// </summary>
		/// <param name="tab"></param>
		/// <param name="bSwitch"></param>
		void TabSwitch( eTab tab, bool bSwitch )
		{
			// 有効になったら選択状態に
			if( tab >= eTab.TAB_MAX ) return;
			
			// TAB_MAX and above return before this indexing, so the TAB_INVALID passed on the
			// first SelectTab touches no button.
			StageButton2D selfSelect = this._tabButtons[ (int)tab ];
			UILabel label = selfSelect.GetComponentInChildren<UILabel>();

			if( selfSelect != null && label != null )
    		{
                // The selected tab's button is disabled so it cannot be pressed again; its label
                // turns white with an eight-way outline. A deselected tab gets a black label with
                // no effect.
                selfSelect.isEnabled = !bSwitch;

                // フォントの色をかえる
                if (bSwitch ) {
                    // フォント色よく見えるようにする
                    label.color = Color.white;

                    // アウトラインを８方向になったらつける
                    label.effectColor = TextDefine.GetColorData( TextDefine.eFontColor.OutLine );
                    label.effectStyle = UILabel.Effect.Outline8;
    			} else {
                    // フォント戻す
                    label.color = TextDefine.GetColorData(TextDefine.eFontColor.Black);
    				label.effectStyle = UILabel.Effect.None;
    			}
    		}
		}

		/// <summary>
		/// タブ切り替え
		/// </summary>
		/// <param name="tab"></param>
		void SelectTab( eTab tab )
		{
			// すでにこのタブの時 or ありえない値の作合
			if( this.curTab == tab || tab >= eTab.TAB_MAX ) return;

			// The old tab is switched off before the new one is switched on and curTab updated.
			this.TabSwitch( this.curTab, false );
			this.TabSwitch( tab,true );

			curTab = tab;

			// The panel expects a 1-based rap: LEFT gives 1, RIGHT gives 3.
			int select = ((int)(this.curTab))+1;
			this._panelMission.UpdatePanel( select );

			// ナビキャライセリフを書き換える
			this.SetCharacterComment(tab);
		}

		/// <summary>
		/// ナビキャライのコメントを差し替える
		/// </summary>
		/// <param name="tap">Tap.</param>
		void SetCharacterComment( eTab tap )
		{
			// まず全コンプしているか確かめる
			WorkPanelMissionData data = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			WorkPanelMissionData.Campaign campaign = data.GetCampaign( (int)data.selectedCampaign );
			bool bAllComp = true;
			// Raps 1 to 3 of the selected campaign are checked. If any is not DONE, the text and
			// voice follow the tab instead of the clear ones.
			for( int i = 1; i <= 3; i++ )
			{
				if( campaign[i].state != WorkPanelMissionData.eState.DONE )
				{
					bAllComp = false;
					break;
				}
			}
			string comment = string.Empty;
			if( bAllComp )
			{
				// ナビキャライセリフ
				comment = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00006 );
				// ナビキャライぼいず差し替え
				this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndexClear );
			}
			else
			{
				switch(tap)
				{
				case eTab.LEFT:
					comment = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00007 );
					// ナビキャライぼいず差し替え
					this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndex1st );
					break;
				case eTab.CENTER:
					comment = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00008 );
					// ナビキャライぼいず差し替え
					this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndex2nd );
					break;
				case eTab.RIGHT:
					comment = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.PanelMission00009 );
					// ナビキャライぼいず差し替え
					this._naviChara.SetVoice( _naviCharaVoiceType, _naviCharaVoiceIndex3rd );
					break;
				}
			}
			this._naviChara.SetText( comment );
		}

		/// <summary>
		/// UIのロック
		/// </summary>
		void SetUILock( bool bLock )
		{
			// One switch for all input locks: the caution button, tab clicks, the panel's
			// lockChangeView (which gates the back button) and the footer.
			if( this._btnCaution != null )
			{
				this._btnCaution.SetState( (bLock) ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, true);
			}
			this._bTabLock = bLock;
			this._panelMission.lockChangeView = bLock;
			// フッダのロック
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( !bLock );
		}

		/// <summary>
		/// タブ押下
		/// </summary>
		/// <param name="obj"></param>
		public void OnClickTabButton( GameObject obj )
		{
			// ロックされていたら無視する
			if( this._bTabLock ) return;
			// Tabs are told apart by GameObject name, so renaming them in the prefab breaks this
			// mapping; unknown names are ignored.
			switch( obj.name )
			{
			case "tabLeft":
				this.SelectTab( eTab.LEFT );
				break;
			case "tabCenter":
				this.SelectTab( eTab.CENTER );
				break;
			case "tabRight":
				this.SelectTab( eTab.RIGHT );
				break;
			}
		}

		/// <summary>
		/// 注意事項ボタン押下
		/// </summary>
		public void OnClickCautionButton()
		{
			// Uses the same lock as the tabs, so the caution popup cannot open while a task chain
			// holds the UI.
			if( this._cautionPopup != null && !this._bTabLock )
			{
				this._cautionPopup.Show();
			}
		}
	}
}
