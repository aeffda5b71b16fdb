/*
 * Runs the pause dialog of a live. Init builds it once: it clones a popup frame, attaches the
 * pause and confirm panels, fills their texts by play mode and binds the two popup buttons.
 * SetPose shows the pause panel. Each button handler acts on the current status: it closes the
 * popup with a follow-up (resume, swap panel, change view), ends an MV directly, or starts the
 * interrupt or medley encore-skip network call. A successful reply closes the popup and ends the
 * live scene. _pushedButton blocks further presses from one handled press until the next
 * OpenPosePopup, and ForceClose cancels everything.
 */
using System.Collections;
using UnityEngine;

namespace Stage
{
	public class Pose : MonoBehaviour
	{
		/// <summary>
		/// Which panel is showing; PushLeftButton and PushRightButton branch on it.
		/// </summary>
		public enum ePoseStatus
		{
			posePopup = 0,
			confirmPopup,
		}
		
		/// <summary>
		/// Sort order given to the cloned popup in Init.
		/// </summary>
		private const int POPUP_SORT_ORDER = 1000;
		private const int POSE_POPUP_HEIGHT = 310;
		private const int CONFIRM_POPUP_HEIGHT = 310;
		/// <summary>
		/// Used for the confirm panel only during a non-rehearsal medley encore.
		/// </summary>
		private const int ENCORE_CONFIRM_POPUP_HEIGHT = 330;
		private const float ENCORE_CONFIRM_POPUP_POS_OFFSET = -5f;
		private const Popup.eButtonType POSE_POPUP_BUTTON_TYPE = Popup.eButtonType.INTERRUPT_BACK;
		private const Popup.eButtonType POSE_POPUP_MV_BUTTON_TYPE = Popup.eButtonType.SUSPEND_BACK;
		private const Popup.eButtonType POSE_POPUP_PARTY_BUTTON_TYPE = Popup.eButtonType.RETURN;
		private const Popup.eButtonType CONFIRM_POPUP_BUTTON_TYPE = Popup.eButtonType.RETIRE_NO;
		/// <summary>
		/// {0:D2} pads the value to two digits.
		/// </summary>
		private const string STR_DIFFICULTY_IMAGENAME = "icon_ribbon_difficulty_{0:D2}_3";	// 難易度アイコン.
		/// <summary>
		/// Row numbers in the EventMedley category of MasterString, read in Init and SetMusicTitle.
		/// </summary>
		private const int INDEX_STR_ENCORE_SKIP_EXPLAIN = 55;
		private const int INDEX_STR_ENCORE_SKIP_TITLE = 56;
		private const int INDEX_STR_ENCORE_SKIP_ATTENTION_1 = 62;
		private const int INDEX_STR_ENCORE_SKIP_ATTENTION_2 = 63;
		private const int INDEX_STR_MEDLEY_CUTE_TITLE = 57;
		private const int INDEX_STR_MEDLEY_COOL_TITLE = 58;
		private const int INDEX_STR_MEDLEY_PASSION_TITLE = 59;
		private const int INDEX_STR_MEDLEY_ALL_TITLE = 60;
		
		/// <summary>
		/// Makes Init run once, and keeps OnPushBackButton and ForceClose idle before it has run.
		/// </summary>
		private bool _isInit;
		/// <summary>
		/// True from panel set-up until Resume or ForceClose; ForceClose acts only while it is set.
		/// </summary>
		private bool _isOpen;
		
		/// <summary>
		/// Invoked by Resume, which runs after the popup closes from the pause panel's left button.
		/// </summary>
		private System.Action _resumeCallback;

		/// <summary>
		/// The clone made in Init; null until then, which is why the back-button and force-close
		/// paths check _isInit.
		/// </summary>
		private Popup _popupClass;

		private ePoseStatus _status;
		public ePoseStatus status { get { return _status;} set{ _status = value;} }
		
		/// <summary>
		/// Template that Init clones; the template itself is not shown.
		/// </summary>
		[SerializeField]
		private GameObject _popupTitleS;     // 中央ポップアップ.

		[SerializeField]
		private GameObject _posePopup;     // 中央ポップアップ.
		[SerializeField]
		private UILabel _posePopupTitleText;     // タイトル.
		[SerializeField]
		private UISprite _posePopupIconSprite;     // アイコン.
		[SerializeField]
		private UILabel _musicTitleText;     // 楽曲名.
		[SerializeField]
		private UILabel _musicDifficultyText;    // 難易度.
		
		[SerializeField]
		private GameObject _confirmPopup;   // 確認ポップアップ.
		[SerializeField]
		private UILabel _confirmPopupTitleText;     // 確認タイトル.
		[SerializeField]
		private UILabel _confirmPopupExplainText;   // 確認説明文言.
		[SerializeField]
		private GameObject _attentionObject;     // 注意文言オブジェクト.
		[SerializeField]
		private UISprite _attentionIcon; // 注意文言アイコン.
		[SerializeField]
		private UILabel _attentionExplainText1;     // 注意文言1行目.
		[SerializeField]
		private UILabel _attentionExplainText2;     // 注意文言2行目.
		
		/// <summary>
		/// Set after a handled press and cleared only when OpenPosePopup opens a panel. This stops
		/// double presses during close animations and network calls.
		/// </summary>
		private bool _pushedButton;
		
		public void Init()
		{
			// Later SetPose calls reuse the popup built the first time.
			if (_isInit)
			{
				return;	
			}
			_isInit = true;
			_isOpen = false;

			_status = ePoseStatus.posePopup;

			// ポップアップを張る
			GameObject popupTitleS = GameObject.Instantiate(_popupTitleS);
			// After reparenting, the scale is reset to one so the clone is sized in this object's
			// space.
			popupTitleS.transform.SetParent(this.gameObject.transform);
			popupTitleS.transform.localScale = Vector3.one;
			_popupClass = popupTitleS.GetComponent<Popup>();
			// Starts at the pause height; SetConfirmPopup may change it and SetPosePopup restores
			// it.
			_popupClass.height = POSE_POPUP_HEIGHT;
			// Both panels live under the same popup; SetPosePopup and SetConfirmPopup toggle which
			// one is active.
			_popupClass.AddChild(_posePopup, 0f, 0f);
			_popupClass.AddChild(_confirmPopup, 0f, 0f);

			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			_posePopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0001);
			Vector3 iconPos = _posePopupIconSprite.transform.localPosition;
			// Shifts the icon left by half the title label's width: a width of 400 moves it 200
			// units.
			iconPos.x -= _musicTitleText.width * 0.5f;
			_posePopupIconSprite.transform.localPosition = iconPos;
			// These four modes show the selected difficulty, MV shows a fixed text, and any other
			// mode hides the label.
			if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.normal
				|| liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party
				|| liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
				|| liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
			{
				// The difficulty enum is cast to int and used as an index into the text id table.
				_musicDifficultyText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LiveDefine.STATIC_STR_LIVE_DIFFICULTY[(int) liveTempData._selectDifficulty]);
			}
			else if (liveTempData.isMV == true)
			{
					_musicDifficultyText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0058);
			}
			else
			{
				_musicDifficultyText.gameObject.SetActive(false);
			}

			// メドレーアンコール時
			if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
			    && liveTempData._medleyStep == UI.EventMedleySelect.MedleyStepType.Encore
			    && liveTempData._isRehearsal == false)
			{
				// The attention lines appear only for a non-rehearsal medley encore, where
				// confirming skips the encore.
				_attentionObject.SetActive(true);

				MasterString masterText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				// テキスト設定.
				_confirmPopupTitleText.text = masterText.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_SKIP_TITLE);
				_confirmPopupExplainText.text = masterText.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_SKIP_EXPLAIN);
				_attentionExplainText1.text = masterText.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_SKIP_ATTENTION_1);
				_attentionExplainText2.text = masterText.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_SKIP_ATTENTION_2);

				// アイコンの位置変更.
				Vector3 iconPosition = _attentionIcon.transform.localPosition;
				// Same half-width shift as the title icon, based on the first attention line.
				iconPosition.x -= _attentionExplainText1.width * 0.5f;
				_attentionIcon.transform.localPosition = iconPosition;

				// 確認ポップアップ位置修正.
				Vector3 confirmPopupPosition = _confirmPopup.transform.localPosition;
				// Moves the confirm panel up 15 units, paired with the taller encore height set in
				// SetConfirmPopup.
				confirmPopupPosition.y += 15f;
				_confirmPopup.transform.localPosition = confirmPopupPosition;
			}
			else
			{
				// Standard confirm texts for every other case.
				_confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0006);
				_confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0007);
			}

			// Callback登録
			EventDelegate leftButtonCallback = new EventDelegate(this, "PushLeftButton");
			// The handlers are bound by method name, so renaming PushLeftButton or PushRightButton
			// breaks the binding. FIRST gets the left handler and SECOND the right.
			EventDelegate rightButtonCallback = new EventDelegate(this, "PushRightButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, leftButtonCallback);
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, rightButtonCallback);
			// Applied once, when the popup is built.
			_popupClass.SetSortOrder(POPUP_SORT_ORDER);
		}

		/// <summary>
		/// 楽曲名称を設定.
		/// </summary>
		/// <param name="musicName"></param>
		public void SetMusicTitle(string musicName)
		{
			// Read each call, so the current medley step is used.
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// メドレーの場合は演目表示に変更.
			if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
			    && liveTempData._medleyStep != UI.EventMedleySelect.MedleyStepType.Encore
			    && liveTempData._isRehearsal == false)
			{
				// For a non-rehearsal medley before the encore, the label shows the programme by
				// medley type instead of the song name; any type other than CUTE, COOL or PASSION
				// uses the ALL text.
				string titleText = string.Empty;

				switch (liveTempData._medleyType)
				{
					case UI.EventMedleySelect.MedleyType.CUTE:
						titleText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_CUTE_TITLE);
						break;
						
					case UI.EventMedleySelect.MedleyType.COOL:
						titleText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_COOL_TITLE);
						break;
						
					case UI.EventMedleySelect.MedleyType.PASSION:
						titleText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_PASSION_TITLE);
						break;
						
					default:
						titleText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_ALL_TITLE);
						break;
				}

				// The step enum is cast to int and written into the {0} placeholder of the master
				// text.
				_musicTitleText.text = string.Format(titleText, (int)liveTempData._medleyStep);
			}
			else
			{
				// Every other case shows the given name unchanged.
				_musicTitleText.text = musicName;
			}
		}
		
		public void Resume()
		{
			// The callback runs before this object is deactivated.
			_isOpen = false;

			if (_resumeCallback != null)
			{
				_resumeCallback();			
			}
			gameObject.SetActive(false);
		}
		
		public void SetPose()
		{
			// Activated before Init; Init returns at once after the first call, so SetPose can be
			// called again.
			gameObject.SetActive(true);
			Init();
			SetPosePopup();
		}
		
		public void SetResumeCallback(System.Action callbackFunc)
		{
			_resumeCallback = callbackFunc;
		}
		
		/// <summary>
		/// Back-button presses also arrive here, through OnPushBackButton.
		/// </summary>
		private void PushLeftButton()
		{
			if (_pushedButton)
			{
				return;
			}
			
			// Ignored while the popup reports it cannot close yet.
			if (!_popupClass.IsCanClose())
			{
				return;
			}
			
			if (_status == ePoseStatus.posePopup)
			{
				// From the pause panel, closing leads to Resume.
				_popupClass.SetCallbackFuncAfterClosingPopup(Resume);
				_popupClass.Close();
			}
			else if (_status == ePoseStatus.confirmPopup)
			{
				// From the confirm panel, closing goes back to the pause panel.
				_popupClass.SetCallbackFuncAfterClosingPopup(SetPosePopup);
				_popupClass.Close();
			}
			// Set whichever branch ran, so nothing is handled until the next OpenPosePopup.
			_pushedButton = true;
		}
		
		/// <summary>
		/// Unlike the left button, there is no IsCanClose check here.
		/// </summary>
		private void PushRightButton()
		{
			if (_pushedButton)
			{
				return;
			}
			if (_status == ePoseStatus.posePopup)
			{
				TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// An MV ends straight away without a network call, after clearing local play data.
				if (liveTempData.isMV)
				{
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();					
					if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}
					// Returns to the view the MV was started from, otherwise to Live_Select.
					if(liveTempData.isReturnEventView())
					{
						// MV終了
						SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(liveTempData._returnView);
						// MV始めた画面へ戻る
					}
					else
					{
						SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Live_Select);
					}
				}
				else if (liveTempData._isRehearsal == true)
				{
					// For a rehearsal, tour data and local play data are reset here, and
					// StartLiveInterruptApi resets them again before connecting.
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
					{
						SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData(false);
					}
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();					
					if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}
					StartCoroutine(StartLiveInterruptApi());
				}
				else
				{
					// A normal pause first swaps to the confirm panel, after the close finishes.
					_popupClass.SetCallbackFuncAfterClosingPopup(SetConfirmPopup);
					_popupClass.Close();					
				}
			}
			else if (_status == ePoseStatus.confirmPopup)
			{
				TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

				// メドレーアンコール
				if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
				    && liveTempData._medleyStep == UI.EventMedleySelect.MedleyStepType.Encore
				    && liveTempData._isRehearsal == false)
				{
					// ライブ用スコア初期化.
					liveTempData.InitScore();

					// API通信.
					StartCoroutine(StartEncoreLiveSkipApi());
				}
				else
				{
					// Confirmed outside the encore case: interrupt the live through the API.
					StartCoroutine(StartLiveInterruptApi());
				}
			}
			// Blocks presses until a panel is opened again or the API reply closes the popup.
			_pushedButton = true;
		}

		/// <summary>
		/// ポーズポップアップ表示.
		/// </summary>
		private void SetPosePopup()
		{
			// The mask shows at once, but the popup object stays hidden until OpenPosePopup runs a
			// frame later.
			_popupClass.gameObject.SetActive(true);
			_popupClass.SetMaskActive(true);
			_popupClass.SetPopupObjectActive(false);
			_status = ePoseStatus.posePopup;
			_posePopup.SetActive(true);
			_confirmPopup.SetActive(false);
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTempData.isMV)
			{
				// The button set depends on the mode: MV, multi_party, or everything else.
				_popupClass.buttonType = Popup.eButtonType.SUSPEND_BACK;
			}
			else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
			{
				_popupClass.buttonType = Popup.eButtonType.RETURN;
			}
			else
			{
				_popupClass.buttonType = Popup.eButtonType.INTERRUPT_BACK;
			}
			// ポップアップの高さを元に戻す.
			_popupClass.height = POSE_POPUP_HEIGHT;

			_isOpen = true;
			// Started by name, because StopCoroutine with a string in ForceClose only stops
			// coroutines started this way.
			StartCoroutine("OpenPosePopup");
		}
		
		/// <summary>
		/// ポーズ確認ポップアップ表示.
		/// </summary>
		private void SetConfirmPopup()
		{
			_popupClass.gameObject.SetActive(true);
			_popupClass.SetMaskActive(true);
			_popupClass.SetPopupObjectActive(false);
			_status = ePoseStatus.confirmPopup;
			_posePopup.SetActive(false);
			_confirmPopup.SetActive(true);

			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// メドレーアンコール時はポップアップの高さを拡張.
			if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
			    && liveTempData._medleyStep == UI.EventMedleySelect.MedleyStepType.Encore
			    && liveTempData._isRehearsal == false)
			{
				// The encore confirm uses the taller height to fit the attention lines.
				_popupClass.height = ENCORE_CONFIRM_POPUP_HEIGHT;
			}
			else
			{
				_popupClass.height = CONFIRM_POPUP_HEIGHT;
			}

			// Both confirm cases use the same button set.
			_popupClass.buttonType = Popup.eButtonType.RETIRE_NO;
			_isOpen = true;
			StartCoroutine("OpenPosePopup");
		}
		
		private IEnumerator OpenPosePopup()
		{
			// Waits one frame before showing and opening the popup.
			yield return null;
			_popupClass.SetPopupObjectActive(true);
			_popupClass.Open();
			// Presses become possible again only after Open has been called.
			_pushedButton = false;
		}

		/// <summary>
		/// ライブ中断API.
		/// </summary>
		private IEnumerator StartLiveInterruptApi()
		{
			// Local and tour play data are reset before the request is sent, whatever its result.
			LiveInterruptTask liveInterruptTask = new LiveInterruptTask();
			liveInterruptTask.SetParameter();

			//イベントツアー中ならツアーステージデータ初期化
			if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
			{
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData(false);
			}
			//ローカルのライブステージデータ初期化
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();					
			if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.Reset();
			}

			// The same callback handles success and failure; it acts only on OK.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(liveInterruptTask, CallbackLiveInterruptApi, CallbackLiveInterruptApi));
		}

		/// <summary>
		/// メドレーアンコールスキップAPI.
		/// </summary>
		private IEnumerator StartEncoreLiveSkipApi()
		{
			MedleyEndTask medleyEndTask = new MedleyEndTask();
			// The parameters are passed as given here; their meaning lies in MedleyEndTask.
			medleyEndTask.SetParameter(true, false);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(medleyEndTask, CallbackEncoreLiveSkipApi, CallbackEncoreLiveSkipApi));
		}

		/// <summary>
		/// ライブ中断API成功.
		/// </summary>
		private void CallbackLiveInterruptApi(Cute.NetworkTask.ResultCode error)
		{
			// Only OK closes the popup and changes view. Any other code does nothing here, and
			// _pushedButton stays set.
			switch (error)
			{
				case Cute.NetworkTask.ResultCode.OK:	// 0
					_popupClass.SetCallbackFuncAfterClosingPopup(ChangeView);
					_popupClass.Close();			
					break;

				// エラー.
				default:
					break;				
			}
		}

		/// <summary>
		/// アンコールスキップAPI.
		/// </summary>
		private void CallbackEncoreLiveSkipApi(Cute.NetworkTask.ResultCode error)
		{
			switch (error)
			{
				// 成功.
				case Cute.NetworkTask.ResultCode.OK:	// 0
					// In the NonUpdate state, the state is cleared and the popup stays open;
					// otherwise the state is cleared and the popup closes into ChangeEndView.
					TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
					// すでにアップデート済.
					if (liveTempData._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
					{
						liveTempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
						break;
					}

					liveTempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

					_popupClass.SetCallbackFuncAfterClosingPopup(ChangeEndView);
					_popupClass.Close();			
					break;

				default:
					break;				
			}
		}

		private void ChangeView()
		{
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Medley goes to Medley_Top and restores the pre-select mode and ids only when
			// returning to the event view. Tour goes to Tour_Top and always restores them. Both
			// clear the event return data, and any other mode goes to Live_Select.
			switch (liveTempData._playMode)
			{
			case TempData.LiveTempData.eLivePlayMode.medley:

				// EndLiveScene is called before the saved values below are restored.
				SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Medley_Top);

				// メドレーイベントから開始してなければ、検索結果等への戻り情報をクリアしておく
				if (liveTempData.isReturnEventView() == true)
				{
					// Puts the saved pre-select values back and then zeroes them.
					liveTempData._playMode = liveTempData._preSelectPlayMode;
					liveTempData._liveId = liveTempData._preSelectLiveId;
					liveTempData._liveDetailId = liveTempData._preSelectLiveDetailId;
					liveTempData._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
					liveTempData._preSelectLiveId = 0;
					liveTempData._preSelectLiveDetailId = 0;
				}
				liveTempData.EventReturnDataClear();
				break;
				
			case TempData.LiveTempData.eLivePlayMode.tour:

				SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Tour_Top);

				// トップから選曲と移行しているので、検索結果等への戻り情報をクリアしておく
				liveTempData._playMode = liveTempData._preSelectPlayMode;
				liveTempData._liveId = liveTempData._preSelectLiveId;
				liveTempData._liveDetailId = liveTempData._preSelectLiveDetailId;
				liveTempData._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
				liveTempData._preSelectLiveId = 0;
				liveTempData._preSelectLiveDetailId = 0;
				liveTempData.EventReturnDataClear();
				break;
				
			default:
				 SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Live_Select);
				break;
			}
		}

		private void ChangeEndView()
		{
			// Clears local play data before showing the result evaluation view.
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();					

			if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.Reset();
			}

			SingletonMonoBehaviour<LiveController>.instance.EndLiveScene(StageSceneDefine.eViewId.Live_Result_Evaluation);
		}

		public void OnPushBackButton()
		{
			// Ignored until Init has built the popup.
			if (!_isInit) {
				return;
			}
			
			// Only while the popup is active: plays the cancel sound and acts as the left button.
			if (_popupClass.IsActive())
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				PushLeftButton();
			}
		}
		
		public void ForceClose()
		{
			// Does nothing before Init.
			if (!_isInit) {
				return;
			}
			
			// Acts only while a panel is open. It stops a pending open and removes the popup's
			// callbacks so no follow-up runs. _pushedButton is then set, so presses stay ignored
			// until the next open.
			if (_isOpen)
			{
				StopCoroutine("OpenPosePopup");
				_popupClass.RemoveAllCallbackFunc();
				_popupClass.ForceClose();
				_isOpen = false;
				_pushedButton = true;
			}
		}
	}
}
