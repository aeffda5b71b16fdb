/*
 * Friend top screen with buttons that lead to the friend list, applying, approval, search and
 * comment screens, some with count badges. Start queues the common and friend atlas bundles and
 * the navigation character resources, prepares the tutorial if it is unfinished, and starts the
 * scene load. After loading, FinishLoad creates the navigation character, loads the friend atlas
 * and then calls the friend top API. The API's success callback fills the badges from
 * TempData.friendTopTemp and starts the fade out. The tutorial opens when the in animation ends,
 * and the OS back key is ignored while it is open.
 */
using System.Collections;
using UnityEngine;

namespace Stage
{

	public class FriendTop : ViewBaseWithInOut
	{
		// テキスト
		// ナビ発言
		const StaticText.TextId NAVICHARA_COMMENT = StaticText.TextId.Friend0056;
		// タイトルバー
		const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Friend0007;
		const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Friend0008;
		// エラーポップアップ
		const StaticText.TextId ERR_POPUP_TITLE = StaticText.TextId.Friend0068;
		const StaticText.TextId ERR_POPUP_EXPLAIN = StaticText.TextId.ServerError9999;

		/// <summary>
		/// Shown in a badge in place of the number whenever a count is above 99.
		/// </summary>
		const string NUMBER_OVER_HUNDRED = "99+";

		// ナビチャのボイスインデックス
		const int _naviCharaVoiceType = 1;
		const int _naviCharaVoiceIndex = 30;

		NaviChara		_naviCharaClass;

		// ナビチャキャラ切り替え用
		[SerializeField]
		UnityEngine.GameObject	_naviCharaParent;
		[SerializeField]
		UnityEngine.GameObject	_baseNaviChara;

		// 新しい友達の総数アイコン
		[SerializeField]
		UnityEngine.GameObject	_newFriendNumberIcon;
		[SerializeField]
		UILabel	_newFriendNumberLabel;

		// 承認待ちの総数アイコン
		[SerializeField]
		UnityEngine.GameObject	_approvalNumberIcon;
		[SerializeField]
		UILabel	_approvalNumberLabel;

		// コメントの数アイコン
		[SerializeField]
		UnityEngine.GameObject	_commentNumberIcon;
		[SerializeField]
		UILabel	_commentNumberLabel;

		// チュートリアルマネージャー
		[SerializeField]
		GameObject _tutorialManagerPrefab;
		TutorialTextureManager _tutorialManager;

		[SerializeField] protected UnityEngine.GameObject[]	_UISpritesObject;	// BG。外画面を表示させないため
		// 共通アトラス
		public UIAtlas _commonAtlas;
		// フレンドアトラス
		public UIAtlas _friendAtlas;

		// チュートリアル中かどうかのフラグ
		private bool _isTutorial = false;

		//=========================================================================
		// 内部処理
		//=========================================================================
		private void Start()
		{
			Init();
			// 「友達をさがす」から遷移してきた時はPOPUPを開いた状態にするため、POPUP戻りフラグをfalseにしておく。
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen = false;

			SetTitleBar();

			// Bundles added here are loaded by the StartLoad call at the end of Start, so every
			// AddLoadResource call must come before that call.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_friend.unity3d");

			NaviChara.AddLoadResourcesToSceneManager();

			// チュートリアルの表示判定
			if (IsTutorialView())
			{
				// The tutorial manager starts loading its textures here, during the scene load, so
				// OpenTutorial only has to finish the load and show it.
				InitTutorialManager();
			}

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		private void InitTutorialManager()
		{
			if (_tutorialManagerPrefab != null)
            {
				_tutorialManager = NGUITools.AddChild(this.gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
				_tutorialManager.Create();
				_tutorialManager.Init(TutorialTextureView.TutorialId.OtherColleagueTop);
				_tutorialManager.StartLoad();
			}
		}

		private void OpenTutorial()
		{
			if (_tutorialManager != null)
            {
				_tutorialManager.FinishLoad();
				_tutorialManager.Open(FinishTutorial);
				// The tutorial is recorded as finished and saved as soon as it opens, not when it
				// closes, so it will not show again even if the screen is left partway through.
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.Friend, true);
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
				// This stays true until FinishTutorial runs, and while it is true OnPushOsBackKey
				// does nothing.
				_isTutorial = true;
			}
		}

		/// <summary>
		/// チュートリアル表示が終了した時に呼ばれる。
		/// </summary>
		private void FinishTutorial()
		{
			_isTutorial = false;
		}

		protected bool IsTutorialView()
		{
			// True while the Friend tutorial is not marked finished in local data; it is checked
			// both in Start and in OnEndInAnimation.
			return !(bool)SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Friend);
		}

		//----------------------------------------------------------------------------
		// フレンドトップ画面の情報取得
		private IEnumerator StartFriendTopApi()
		{
			FriendTopTask task = new FriendTopTask();
			task.SetParameter();
			// There are three callbacks: success fills the badges, failure does nothing, and the
			// int result-code callback shows an error popup and returns to Home.
			yield return StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(task
				, (Cute.NetworkTask.ResultCode result) => { CallbackSuccessFriendTopApi(result); }
				, (Cute.NetworkTask.ResultCode result) => { CallbackFailureFriendTopApi(result); }
				, (int code) => { CallbackResultFriendTopApi(code); })
			);
		}
		private void CallbackSuccessFriendTopApi(Cute.NetworkTask.ResultCode result)
		{
			// Each of the three counts is handled the same way: 0 or less hides the badge, 1 to 99
			// shows the number, and above 99 shows 99+. For example, 42 shows "42" and 150 shows
			// "99+".
			if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount > 0)
			{
				_newFriendNumberIcon.SetActive(true);
				// 99を超えた場合は99+と表示する
				if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount > 99)
				{
					_newFriendNumberLabel.text = NUMBER_OVER_HUNDRED;
				}
				else
				{
					_newFriendNumberLabel.text = SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount.ToString();
				}
			}
			else
			{
				_newFriendNumberIcon.SetActive(false);
			}

			if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount > 0)
			{
				_approvalNumberIcon.SetActive(true);
				// 99を超えた場合は99+と表示する
				if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount > 99)
				{
					_approvalNumberLabel.text = NUMBER_OVER_HUNDRED;
				}
				else
				{
					_approvalNumberLabel.text = SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount.ToString();
				}
			}
			else
			{
				_approvalNumberIcon.SetActive(false);
			}

			if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount > 0)
			{
				_commentNumberIcon.SetActive(true);
				// 99を超えた場合は99+と表示する
				if (SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount > 99)
				{
					_commentNumberLabel.text = NUMBER_OVER_HUNDRED;
				}
				else
				{
					_commentNumberLabel.text = SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount.ToString();
				}
			}
			else
			{
				_commentNumberIcon.SetActive(false);
			}

			// The load fade out is started only here, on success; the error path goes to Home
			// instead.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut ();
		}
		private void CallbackFailureFriendTopApi(Cute.NetworkTask.ResultCode error)
		{
		}
		private void CallbackResultFriendTopApi(int code)
		{
			// Uses the same text ids as ERR_POPUP_TITLE and ERR_POPUP_EXPLAIN whatever the code
			// is, and the callback passed here changes the view to Home.
			string _title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0068);
			string _explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9999);
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
				_title,
				_explain,
				Popup.eButtonType.CLOSE,
				2500,
				10500,
				() => 
				{
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
				},
				null,
				true
			);
		}

		//----------------------------------------------------------------------------
		/// <summary>
		/// 画面が切り替わるときのアニメーション完了後に呼び出される処理
		/// </summary>
		public override void FinishLoad()
		{
			// The navigation character is created before the friend atlas finishes loading;
			// OnEndInAnimation later uses it for its voice.
			CreateNaviChara();

			// アトラスの読み込み
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Friend/Friend", () =>
			{
				// Deactivating and reactivating this object reruns OnDisable and OnEnable on its
				// components once the atlas has loaded, before the API call starts.
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				InitFriendTop();
			});
		}

		public override void FinishLoadFadeIn()
		{
			// Unloads the friend atlas that FinishLoad loaded, once the fade in ends.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Friend/Friend");
			base.FinishLoadFadeIn();
		}

		//----------------------------------------------------------------------------
		/// <summary>
		/// 画面の初期化を開始します。
		/// オーバーライドして使用します。
		/// </summary>
		public override void StartViewProcess()
		{
			base.StartViewProcess();
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
		}

		public override void OnEndInAnimation()
		{
			// 画面遷移完了時に行いたい処理。
			base.OnEndInAnimation();

			// _naviCharaClass is set in CreateNaviChara, which FinishLoad calls, so this depends
			// on FinishLoad having run first.
			_naviCharaClass.PlaySound(NaviChara.eNaviChara.CHIHIRO);

			if (IsTutorialView())
            {
				OpenTutorial();
			}
		}

		protected override void EndView()
        {
			// このビューを終了する時の処理
			base.EndView();
			// Destroys the EmblemDownloadManager singleton component when leaving this screen.
			MonoBehaviour.Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
		}

		//----------------------------------------------------------------------------
		private void InitFriendTop()
		{
			StartCoroutine(StartFriendTopApi());
		}

		//----------------------------------------------------------------------------
		private void SetTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_TITLE));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_EXPLAIN));
		}

		//----------------------------------------------------------------------------
		/// <summary>
		/// ナビチャを作成する
		/// </summary>
		public void CreateNaviChara()
		{
			UnityEngine.GameObject _tmpGameObject = UnityEngine.Object.Instantiate(_baseNaviChara);
			// SetParent without a second argument keeps the instance's world position.
			_tmpGameObject.transform.SetParent(_naviCharaParent.transform);
			_naviCharaClass = _tmpGameObject.GetComponent<NaviChara>();
			_naviCharaClass.Init(false, false);
			_naviCharaClass.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(NAVICHARA_COMMENT), _naviCharaVoiceType, _naviCharaVoiceIndex);
		}
		//----------------------------------------------------------------------------

		public void OnPushFriendListButton()
		{
			// Each navigation button changes the view first and then plays the title bar out
			// animation; the back button does these two steps in the opposite order.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_List, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		public void OnPushApllyingListButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Applying_List, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		public void OnPushApprovalListButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Approval_List, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		public void OnPushSearchButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Search, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		public void OnPushCommentButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Comment_List, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		public override void OnClickBackButton()
		{
			// Ignored while _isViewChange is set, so a repeated tap does not start a second view
			// change.
			if (_isViewChange)
			{
				return;
			}

    		SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Home, false );
		}

		//----------------------------------------------------------------------------
		/// <summary>
		/// デバイスの「戻る」（Androidのみ）がタップされた時呼び出される処理
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (_isViewChange)
			{
				return;
			}

			// The OS back key is also ignored while the tutorial is open; otherwise it plays the
			// cancel sound and then reuses OnClickBackButton.
			if (_isTutorial)
            {
				return;
            }

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
			OnClickBackButton();
			base.OnPushOsBackKey();
		}
	}
}
