/*
 * Shows a two-stage dialog on the live-select screen for a live left unfinished in saved play
 * data, driven by the error state in TempData.liveTemp and the play record in LocalData.livePlay.
 * Open or OpenEndPopup activates the object, Init builds the Popup once, and SetRestartPopup fills
 * the first stage and slides it in through the OpenPopup coroutine. Button presses branch on
 * _status and _popupType: they move between the two stages, close with flags set in liveTemp, or
 * start one of the network coroutines. Those coroutines set _isConnecting, which makes both
 * buttons ignore input. Their success handlers clear temp and local data, then close the popup
 * into OnFinishClose, which notifies the caller.
 */
using Cute;
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using static Cute.Toolbox;
	using System;
	using System.Collections;
	using UnityEngine;

	public class LiveSelectSendLogPopup : MonoBehaviour
	{
		public LiveSelectSendLogPopup()
		{
		}

		/// <summary>
		/// Lets outside code read or force the current stage; setting it changes how the next
		/// button press is routed without redrawing anything.
		/// </summary>
		public LiveSelectSendLogPopup.eSendLogStatus status
		{
			get
			{
				return this._status;
			}
			set
			{
				this._status = value;
			}
		}

		/// <summary>
		/// The body runs only once per component because _isInit is never cleared, so later opens
		/// reuse the same Popup and any per-open layout must be reset in SetRestartPopup rather
		/// than here.
		/// </summary>
		public void Init()
		{
			if (this._isInit)
			{
				return;
			}
			this._isInit = true;
			this._isConnecting = false;
			this._isConnectSuccess = false;
			this._status = LiveSelectSendLogPopup.eSendLogStatus.RestartPopup;
			// The prefab copy is parented under this object; scale is reset afterwards because
			// SetParent with one argument keeps the world transform, which can leave a non-unit
			// local scale.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._popupPreTitle);
			gameObject.transform.SetParent(base.gameObject.transform);
			gameObject.transform.localScale = Vector3.one;
			this._popupClass = gameObject.GetComponent<Popup>();
			// The content is attached first and its local position read afterwards, so
			// _popupInitPos is the base that every later -35 or +15 offset is applied to; the
			// offsets don't add up across reopenings.
			this._popupClass.AddChild(this._confirmPopup, 0f, 0f);
			this._popupInitPos = this._confirmPopup.transform.localPosition;
			this.SetRestartText();
			// EventDelegate binds by method name, so renaming PushLeftButton or PushRightButton
			// requires changing these strings. The same holds for the coroutine names passed to
			// StartCoroutine below.
			EventDelegate leftButtonCallback = new EventDelegate(this, "PushLeftButton");
			EventDelegate rightButtonCallback = new EventDelegate(this, "PushRightButton");
			this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, leftButtonCallback);
			this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, rightButtonCallback);
		}

		/// <summary>
		/// Runs as the Popup's after-close callback. It always clears the rehearsal flag. After a
		/// successful end send it first shows an OK popup that calls _closePopupCallback from both
		/// of its buttons. Otherwise it calls the callback at once. Either way this object is then
		/// deactivated.
		/// </summary>
		public void OnFinishClose()
		{
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
			if (this._isConnectSuccess)
			{
				string popupTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0079);
				string popupMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0080);
				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(popupTitle, popupMessage, Popup.eButtonType.OK, this._closePopupCallback, this._closePopupCallback, true, false);
			}
			else if (this._closePopupCallback != null)
			{
				this._closePopupCallback();
			}
			base.gameObject.SetActive(false);
		}

		/// <summary>
		/// A null callback keeps the one stored by an earlier open instead of clearing it.
		/// _popupType is not touched here, so it stays Start on a fresh component and stays End
		/// once OpenEndPopup has set it.
		/// </summary>
		public void Open(Action callback = null)
		{
			if (callback != null)
			{
				this._closePopupCallback = callback;
			}
			base.gameObject.SetActive(true);
			this.Init();
			this.SetRestartPopup();
		}

		public void OpenEndPopup(Action callback = null)
		{
			this._popupType = LiveSelectSendLogPopup.ePopupType.End;
			this.Open(callback);
		}

		/// <summary>
		/// On the restart stage, a non-rehearsal press closes and then builds the confirm stage. A
		/// rehearsal press with the Start type clears the error state, sets the discard flag and
		/// closes into OnFinishClose. A rehearsal press with the End type does nothing. On the
		/// confirm stage the press returns to the restart stage.
		/// </summary>
		private void PushLeftButton()
		{
			if (this._isConnecting)
			{
				return;
			}
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (this._status != LiveSelectSendLogPopup.eSendLogStatus.RestartPopup)
			{
				if (this._status == LiveSelectSendLogPopup.eSendLogStatus.ConfirmPopup)
				{
					// The next stage is built in the after-close callback, so the single Popup
					// instance finishes closing before it is refilled and reopened.
					this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.SetRestartPopup));
					this._popupClass.Close();
				}
			}
			else if (liveTemp._isRehearsal)
			{
				if (this._popupType == LiveSelectSendLogPopup.ePopupType.Start)
				{
					liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
					liveTemp._sendDiscardStartFlag = true;
					this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
					this._popupClass.Close();
				}
			}
			else
			{
				this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.SetConfirmPopup));
				this._popupClass.Close();
			}
		}

		/// <summary>
		/// On the confirm stage this is the discard path. On the restart stage the Start type
		/// closes with the error state prepared for the caller, and the End type sends the end
		/// request that matches the saved error state.
		/// </summary>
		private void PushRightButton()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (this._isConnecting)
			{
				return;
			}
			if (this._status != LiveSelectSendLogPopup.eSendLogStatus.RestartPopup)
			{
				if (this._status == LiveSelectSendLogPopup.eSendLogStatus.ConfirmPopup)
				{
					if (this._popupType == LiveSelectSendLogPopup.ePopupType.Start)
					{
						// For the six party error states an existing SocketIOManager is
						// dismantled: its disconnect callbacks are removed and party single mode
						// is cleared before the manager is destroyed.
						if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyNodeReset || liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyMatchingExec || liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyPlayingCheck || liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyResult || liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyEndCheck || liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyRedisNoData)
						{
							if (!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
							{
								SingletonMonoBehaviour<SocketIOManager>.instance.RemoveAllDisconnectResponseCallback();
								liveTemp._isPartySingleMode = false;
								NetworkManager.DestroySocketIOManager();
							}
						}
						// Both error states are reset and _sendDiscardStartFlag is raised before
						// closing, so whatever runs after OnFinishClose sees a discarded start
						// with no pending error.
						liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
						liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
						liveTemp._sendDiscardStartFlag = true;
						this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
						this._popupClass.Close();
					}
					else
					{
						// For the End type the popup stays open while SendDestructionEndTask runs;
						// only its success handler closes it.
						liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
						liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
						base.StartCoroutine("SendDestructionEndTask");
					}
				}
			}
			else if (this._popupType == LiveSelectSendLogPopup.ePopupType.Start)
			{
				// Medley, tour and PinyaRandomLot states pass through unchanged, and party states
				// first copy saved play data into liveTemp. Any other state is replaced by
				// RehearsalStart or Start according to _isRehearsal. For example, None outside
				// rehearsal becomes Start.
				switch (liveTemp._liveErrorApiState)
				{
				case LiveDefine.eLiveErrorApiState.MedleyNext:
				case LiveDefine.eLiveErrorApiState.MedleyStart:
				case LiveDefine.eLiveErrorApiState.MedleySetUnit:
				case LiveDefine.eLiveErrorApiState.MedleyBreak:
				case LiveDefine.eLiveErrorApiState.MedleyEnd:
				case LiveDefine.eLiveErrorApiState.MedleyLiveLot:
				case LiveDefine.eLiveErrorApiState.TourStart:
				case LiveDefine.eLiveErrorApiState.TourBreak:
				case LiveDefine.eLiveErrorApiState.TourEnd:
				case LiveDefine.eLiveErrorApiState.PinyaRandomLot:
					break;
				case LiveDefine.eLiveErrorApiState.PartyNodeReset:
				case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
				case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
				case LiveDefine.eLiveErrorApiState.PartyResult:
				case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				case LiveDefine.eLiveErrorApiState.PartyRedisNoData:
					this.SetPartyTempDataByLocalData();
					break;
				default:
					if (liveTemp._isRehearsal)
					{
						liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.RehearsalStart;
					}
					else
					{
						liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.Start;
					}
					break;
				}
				this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
				this._popupClass.Close();
			}
			else
			{
				// Picks the end request from the saved error state; everything not listed,
				// including None, goes to the plain live end request. PartyEnd copies saved play
				// data into liveTemp before sending.
				LiveDefine.eLiveErrorApiState liveErrorApiState = liveTemp._liveErrorApiState;
				switch (liveErrorApiState)
				{
				case LiveDefine.eLiveErrorApiState.MedleyEnd:
					base.StartCoroutine("SendLiveMedleyEndTask");
					break;
				case LiveDefine.eLiveErrorApiState.PartyEnd:
					this.SetPartyTempDataByLocalData();
					base.StartCoroutine("SendLivePartyEndTask");
					break;
				case LiveDefine.eLiveErrorApiState.TourEnd:
					base.StartCoroutine("SendLiveTourEndTask");
					break;
				default:
					base.StartCoroutine("SendLiveEndTask");
					break;
				}
			}
		}

		/// <summary>
		/// Reactivates the popup object and its mask, and resets height 350, the YES_NO buttons and
		/// the base position before SetRestartText. That order lets SetRestartText shrink and shift
		/// the layout without inheriting the confirm stage's 380 height or +15 offset.
		/// </summary>
		private void SetRestartPopup()
		{
			this._popupClass.gameObject.SetActive(true);
			this._popupClass.SetMaskActive(true);
			this._status = LiveSelectSendLogPopup.eSendLogStatus.RestartPopup;
			this._popupClass.height = 350f;
			this._popupClass.buttonType = Popup.eButtonType.YES_NO;
			this._confirmPopup.transform.localPosition = this._popupInitPos;
			this.SetRestartText();
			base.StartCoroutine("OpenPopup");
		}

		/// <summary>
		/// The End type always gets the same title and explanation. The Start type chooses first by
		/// error state, then by liveTemp and livePlay. The compact layout (height 280, 35 units
		/// lower) is used for the medley, tour and party states and for most saved plays with
		/// playMusicTime above zero. PinyaRandomLot and untimed plays keep the height 350 base.
		/// </summary>
		private void SetRestartText()
		{
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (this._popupType == LiveSelectSendLogPopup.ePopupType.Start)
			{
				LiveDefine.eLiveErrorApiState liveErrorApiState = liveTemp._liveErrorApiState;
				switch (liveErrorApiState)
				{
				case LiveDefine.eLiveErrorApiState.MedleyNext:
				case LiveDefine.eLiveErrorApiState.MedleyStart:
				case LiveDefine.eLiveErrorApiState.MedleySetUnit:
				case LiveDefine.eLiveErrorApiState.MedleyBreak:
				case LiveDefine.eLiveErrorApiState.MedleyEnd:
				case LiveDefine.eLiveErrorApiState.TourStart:
				case LiveDefine.eLiveErrorApiState.TourBreak:
				case LiveDefine.eLiveErrorApiState.TourEnd:
				{
					Vector3 popupPosition = this._popupInitPos;
					popupPosition.y += -35f;
					this._confirmPopup.transform.localPosition = popupPosition;
					this._popupClass.height = 280f;
					this._confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0090);
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0088);
					break;
				}
				case LiveDefine.eLiveErrorApiState.PartyNodeReset:
				case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
				case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
				case LiveDefine.eLiveErrorApiState.PartyResult:
				case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				case LiveDefine.eLiveErrorApiState.PartyRedisNoData:
				{
					Vector3 popupPosition = this._popupInitPos;
					popupPosition.y += -35f;
					this._confirmPopup.transform.localPosition = popupPosition;
					this._popupClass.height = 280f;
					this._confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0090);
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0088);
					break;
				}
				case LiveDefine.eLiveErrorApiState.PinyaRandomLot:
				{
					this._confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0154);
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0044);
					break;
				}
				default:
					// life is unsigned, so this tests for exactly zero. For example, playMusicTime
					// 12.5, isSuccessContinue true, life 0 and no rehearsal take this branch. The
					// same play with life 5 and an eventType other than 1 falls to the
					// playMusicTime branch with non-rehearsal texts.
					if (livePlay.playMusicTime > 0.0 && livePlay.isSuccessContinue && livePlay.life <= 0u && !liveTemp._isRehearsal)
					{
						Vector3 popupPosition = this._popupInitPos;
						popupPosition.y += -35f;
						this._confirmPopup.transform.localPosition = popupPosition;
						this._popupClass.height = 280f;
						this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0043);
						this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0091);
					}
					else if ((int)livePlay.eventType == 1)
					{
						// Inside this branch each text id is swapped for its rehearsal variant
						// when _isRehearsal is set. Only a positive playMusicTime switches to the
						// compact layout.
						this._confirmPopupTitleText.text = instance.GetStaticText((!liveTemp._isRehearsal) ? StaticText.TextId.LiveSelect0100 : StaticText.TextId.LiveSelect0165);
						if (livePlay.playMusicTime > 0.0)
						{
							Vector3 popupPosition = this._popupInitPos;
							popupPosition.y += -35f;
							this._confirmPopup.transform.localPosition = popupPosition;
							this._popupClass.height = 280f;
							this._confirmPopupExplainText.text = instance.GetStaticText((!liveTemp._isRehearsal) ? StaticText.TextId.LiveSelect0150 : StaticText.TextId.LiveSelect0167);
						}
						else
						{
							this._confirmPopupExplainText.text = instance.GetStaticText((!liveTemp._isRehearsal) ? StaticText.TextId.LiveSelect0140 : StaticText.TextId.LiveSelect0166);
						}
					}
					else if (livePlay.playMusicTime > 0.0)
					{
						Vector3 popupPosition = this._popupInitPos;
						popupPosition.y += -35f;
						this._confirmPopup.transform.localPosition = popupPosition;
						this._popupClass.height = 280f;
						if (liveTemp._isRehearsal)
						{
							this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0114);
							this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0116);
						}
						else
						{
							this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0043);
							this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0092);
						}
					}
					else if (liveTemp._isRehearsal)
					{
						this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0114);
						this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0115);
					}
					else
					{
						this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0043);
						this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0044);
					}
					break;
				}
			}
			else
			{
				this._confirmPopupTitleText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0076);
				this._confirmPopupExplainText.text = instance.GetStaticText(StaticText.TextId.LiveSelect0077);
			}
		}

		/// <summary>
		/// Second stage with YES_NO_WHITE_STAR buttons. For the Start type it uses height 380 and
		/// sits 15 units above the base, and only the explanation is replaced except for
		/// PinyaRandomLot. The title therefore stays as SetRestartText left it. For the End type
		/// the height returns to 350 and the position is left as the restart stage set it.
		/// </summary>
		private void SetConfirmPopup()
		{
			this._popupClass.gameObject.SetActive(true);
			this._popupClass.SetMaskActive(true);
			this._status = LiveSelectSendLogPopup.eSendLogStatus.ConfirmPopup;
			this._popupClass.buttonType = Popup.eButtonType.YES_NO_WHITE_STAR;
			if (this._popupType == LiveSelectSendLogPopup.ePopupType.Start)
			{
				this._popupClass.height = 380f;
				Vector3 popupPosition = this._popupInitPos;
				popupPosition.y += 15f;
				this._confirmPopup.transform.localPosition = popupPosition;
				LiveDefine.eLiveErrorApiState liveErrorApiState = SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState;
				switch (liveErrorApiState)
				{
				case LiveDefine.eLiveErrorApiState.MedleyNext:
				case LiveDefine.eLiveErrorApiState.MedleyStart:
				case LiveDefine.eLiveErrorApiState.MedleySetUnit:
				case LiveDefine.eLiveErrorApiState.MedleyBreak:
				case LiveDefine.eLiveErrorApiState.MedleyEnd:
				case LiveDefine.eLiveErrorApiState.TourStart:
				case LiveDefine.eLiveErrorApiState.TourBreak:
				case LiveDefine.eLiveErrorApiState.TourEnd:
				case LiveDefine.eLiveErrorApiState.PartyNodeReset:
				case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
				case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
				case LiveDefine.eLiveErrorApiState.PartyResult:
				case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				case LiveDefine.eLiveErrorApiState.PartyRedisNoData:
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0089);
					break;
				case LiveDefine.eLiveErrorApiState.PinyaRandomLot:
					this._confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0154);
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0046);
					break;
				default:
					if ((int)SingletonMonoBehaviour<LocalData>.instance.livePlay.eventType == 1)
					{
						this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0084);
					}
					else
					{
						this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0046);
					}
					break;
				}
			}
			else
			{
				this._popupClass.height = 350f;
				this._confirmPopupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0081);
				if ((int)SingletonMonoBehaviour<LocalData>.instance.livePlay.eventType == 1)
				{
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0084);
				}
				else
				{
					this._confirmPopupExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0078);
				}
			}
			base.StartCoroutine("OpenPopup");
		}

		/// <summary>
		/// Places the popup at LiveDefine.outOfMonitor for one frame, then moves it to the origin
		/// and opens it.
		/// </summary>
		private IEnumerator OpenPopup()
		{
			this._popupClass.SetPosition(LiveDefine.outOfMonitor);
			yield return null;
			this._popupClass.SetPosition(Vector3.zero);
			this._popupClass.Open();
			yield break;
		}

		/// <summary>
		/// _isConnecting is raised before the request and blocks both buttons. The live end and
		/// party end requests pass OnEndLiveSendTaskError as the integer error handler. The medley,
		/// tour and discard requests pass null there, so that handler's reset path is not reached
		/// from them.
		/// </summary>
		private IEnumerator SendLiveEndTask()
		{
			this._isConnecting = true;
			LiveEndTask task = new LiveEndTask();
			task.SetParameter();
			yield return base.StartCoroutine(NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndLiveEndTaskSuccess), new Action<NetworkTask.ResultCode>(this.OnEndLiveSendTaskDefaultError), new Action<int>(this.OnEndLiveSendTaskError)));
			yield break;
		}

		private IEnumerator SendLiveMedleyEndTask()
		{
			this._isConnecting = true;
			// The saved medley play is copied into liveTemp before the task is created and given
			// its parameters.
			this.SetMedleyTempDataByLocalData();
			MedleyEndTask task = new MedleyEndTask();
			task.SetParameter(SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyRetireFlag, true);
			yield return base.StartCoroutine(NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndLiveMedleyEndTaskSuccess), new Action<NetworkTask.ResultCode>(this.OnEndLiveSendTaskDefaultError), null));
			yield break;
		}

		private IEnumerator SendLivePartyEndTask()
		{
			this._isConnecting = true;
			PartyEndTask task = new PartyEndTask();
			task.SetParameter();
			yield return base.StartCoroutine(NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndLivePartyEndTaskSuccess), new Action<NetworkTask.ResultCode>(this.OnEndLiveSendTaskDefaultError), new Action<int>(this.OnEndLiveSendTaskError)));
			yield break;
		}

		private IEnumerator SendLiveTourEndTask()
		{
			this._isConnecting = true;
			this.SetTourTempDataByLocalData();
			TourEndTask task = new TourEndTask();
			task.SetParameter(true);
			yield return base.StartCoroutine(NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndLiveTourEndTaskSuccess), new Action<NetworkTask.ResultCode>(this.OnEndLiveSendTaskDefaultError), null));
			yield break;
		}

		private IEnumerator SendDestructionEndTask()
		{
			this._isConnecting = true;
			LiveDiscardEndTask task = new LiveDiscardEndTask();
			task.SetParameter();
			yield return base.StartCoroutine(NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndDestructionEndTaskSuccess), new Action<NetworkTask.ResultCode>(this.OnEndLiveSendTaskDefaultError), null));
			yield break;
		}

		private void OnEndLiveSendTaskDefaultError(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Only error 11004 is handled here. The popup is closed and a TITLE-button error popup is
		/// shown. Its callback resets livePlay, and also the local live data when a
		/// LocalDataManager exists, before a software reset.
		/// </summary>
		private void OnEndLiveSendTaskError(int error)
		{
			if (error == 11004)
			{
				string popupTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
				string popupMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0104);
				this._popupClass.Close();
				Action okCallback = delegate()
				{
					LocalData instance = SingletonMonoBehaviour<LocalData>.instance;
					instance.livePlay.Reset();
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}
					ISoftwareReset.SoftwareReset();
				};
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(popupTitle, popupMessage, Popup.eButtonType.TITLE, null, okCallback, true);
			}
		}

		/// <summary>
		/// Shared last step for every end request. If the NonUpdate state is set, it is reset to
		/// None and the method returns with the popup still open. Otherwise the method clears
		/// _isConnecting, marks success so OnFinishClose shows the success popup, and closes.
		/// </summary>
		private void OnEndLiveEndTaskSuccess(NetworkTask.ResultCode error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			this._isConnecting = false;
			this._isConnectSuccess = true;
			this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			this._popupClass.Close();
		}

		/// <summary>
		/// The same NonUpdate check runs before the medley data is cleared. Because the state is
		/// set to None before the shared handler is called, that handler always goes on to close
		/// the popup.
		/// </summary>
		private void OnEndLiveMedleyEndTaskSuccess(NetworkTask.ResultCode error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData.Reset();
			}
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
			liveTemp._liveId = 0;
			liveTemp._liveDetailId = 0;
			liveTemp.InitScore();
			liveTemp.MedleyDataClear();
			this.OnEndLiveEndTaskSuccess(error);
		}

		/// <summary>
		/// Party play data is reset in livePlay, and in the local live data when the manager
		/// exists, before each store's general Reset, and the party part of liveTemp is cleared.
		/// </summary>
		private void OnEndLivePartyEndTaskSuccess(NetworkTask.ResultCode error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetPartyPlayData(false);
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.ResetPartyPlayData(false);
				localLiveData.Reset();
			}
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
			liveTemp._liveId = 0;
			liveTemp._liveDetailId = 0;
			liveTemp.InitScore();
			liveTemp.PartyDataClear();
			this.OnEndLiveEndTaskSuccess(error);
		}

		/// <summary>
		/// Unlike the medley and party handlers, only livePlay is reset here; the LocalDataManager
		/// store is left as it is.
		/// </summary>
		private void OnEndLiveTourEndTaskSuccess(NetworkTask.ResultCode error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			livePlay.ResetTourPlayData(false);
			livePlay.Reset();
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
			liveTemp._liveId = 0;
			liveTemp._liveDetailId = 0;
			liveTemp.InitScore();
			liveTemp.TourDataClear();
			this.OnEndLiveEndTaskSuccess(error);
		}

		/// <summary>
		/// There is no NonUpdate check, and _isConnectSuccess is not set, so OnFinishClose skips
		/// the success popup and calls the callback directly.
		/// </summary>
		private void OnEndDestructionEndTaskSuccess(NetworkTask.ResultCode error)
		{
			this._isConnecting = false;
			this._popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			this._popupClass.Close();
		}

		/// <summary>
		/// Ignored until the first open has run Init. While the popup is active, back acts as the
		/// left button: it moves from the restart stage to the confirm stage outside rehearsal, and
		/// from the confirm stage back to restart.
		/// </summary>
		public void OnPushBackButton()
		{
			if (!this._isInit)
			{
				return;
			}
			if (this._popupClass.IsActive())
			{
				this.PushLeftButton();
			}
		}

		/// <summary>
		/// The saved medley play is copied into liveTemp, which is marked as audience and set to
		/// medley mode. The id list is cleared first, so repeated calls leave exactly the three
		/// saved detail ids. Difficulty is mapped through LiveDefine.INT_TO_LIVE_DEFFICULTY using
		/// the saved value as the index.
		/// </summary>
		private void SetMedleyTempDataByLocalData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isAudience = true;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
			liveTemp._liveId = livePlay.liveId;
			liveTemp._liveDetailId = livePlay.liveDetailId;
			liveTemp._medleyLiveDetailIdList.Clear();
			liveTemp._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId1);
			liveTemp._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId2);
			liveTemp._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId3);
			liveTemp._miss = livePlay.miss;
			liveTemp._bad = livePlay.bad;
			liveTemp._nice = livePlay.nice;
			liveTemp._great = livePlay.great;
			liveTemp._perfect = livePlay.perfect;
			liveTemp._life = livePlay.life;
			liveTemp._lifeMax = livePlay.lifeMax;
			liveTemp._hakoyure = livePlay.hakoyure;
			liveTemp._hakoyureValue = livePlay.hakoyureValue;
			liveTemp._medleyMaxCombo = livePlay.medleyMaxCombo;
			liveTemp._tention = livePlay.tention;
			liveTemp._score = livePlay.score;
			liveTemp._combo = livePlay.combo;
			liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)livePlay.selectDifficulty];
			liveTemp._medleyTotalNotes = livePlay.medleyTotalNotes;
			liveTemp._medleySRankScore = livePlay.medleySRankScore;
			liveTemp._medleyMaxHakoyure = livePlay.medleyMaxHakoyure;
			liveTemp._medleyType = livePlay.medleyType;
			liveTemp._medleyVocalBonusPercent = livePlay.medleyVocalBonusPercent;
			liveTemp._medleyDanceBonusPercent = livePlay.medleyDanceBonusPercent;
			liveTemp._medleyVisualBonusPercent = livePlay.medleyVisualBonusPercent;
		}

		/// <summary>
		/// Mode, ids and difficulty are always copied. Judgement counts, life, score and combo are
		/// copied only for PartyResult, PartyEndCheck, or PartyRedisNoData when nodeStep is
		/// PartyLiveResultSend. For PartyEnd, sent from the End flow, only the ids and difficulty
		/// change.
		/// </summary>
		private void SetPartyTempDataByLocalData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isAudience = true;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.multi_party;
			liveTemp._liveDetailId = livePlay.liveDetailId;
			liveTemp._liveId = livePlay.liveId;
			liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)livePlay.selectDifficulty];
			LiveDefine.eLiveErrorApiState liveErrorApiState = liveTemp._liveErrorApiState;
			if (liveErrorApiState != LiveDefine.eLiveErrorApiState.PartyResult)
			{
				if (liveErrorApiState != LiveDefine.eLiveErrorApiState.PartyEndCheck)
				{
					if (liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyRedisNoData)
					{
						if (livePlay.nodeStep == LocalData.LivePlayData.eNodeStep.PartyLiveResultSend)
						{
							liveTemp._miss = livePlay.miss;
							liveTemp._bad = livePlay.bad;
							liveTemp._nice = livePlay.nice;
							liveTemp._great = livePlay.great;
							liveTemp._perfect = livePlay.perfect;
							liveTemp._life = livePlay.life;
							liveTemp._lifeMax = livePlay.lifeMax;
							liveTemp._score = livePlay.score;
							liveTemp._combo = livePlay.combo;
						}
					}
				}
				else
				{
					liveTemp._miss = livePlay.miss;
					liveTemp._bad = livePlay.bad;
					liveTemp._nice = livePlay.nice;
					liveTemp._great = livePlay.great;
					liveTemp._perfect = livePlay.perfect;
					liveTemp._life = livePlay.life;
					liveTemp._lifeMax = livePlay.lifeMax;
					liveTemp._score = livePlay.score;
					liveTemp._combo = livePlay.combo;
				}
			}
			else
			{
				liveTemp._miss = livePlay.miss;
				liveTemp._bad = livePlay.bad;
				liveTemp._nice = livePlay.nice;
				liveTemp._great = livePlay.great;
				liveTemp._perfect = livePlay.perfect;
				liveTemp._life = livePlay.life;
				liveTemp._lifeMax = livePlay.lifeMax;
				liveTemp._score = livePlay.score;
				liveTemp._combo = livePlay.combo;
			}
		}

		/// <summary>
		/// Tour copying sets the audience flag, the tour detail id and the play counts, but leaves
		/// _playMode and _lifeMax untouched.
		/// </summary>
		private void SetTourTempDataByLocalData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			liveTemp._isAudience = true;
			liveTemp._tourDetailId = livePlay.tourLiveDetailId;
			liveTemp._miss = livePlay.miss;
			liveTemp._bad = livePlay.bad;
			liveTemp._nice = livePlay.nice;
			liveTemp._great = livePlay.great;
			liveTemp._perfect = livePlay.perfect;
			liveTemp._life = livePlay.life;
			liveTemp._score = livePlay.score;
			liveTemp._combo = livePlay.combo;
		}

		/// <summary>
		/// The layout methods write the heights as literals, so editing these constants does not
		/// change the popup size.
		/// </summary>
		private const int RESTART_POPUP_HEIGHT = 350;

		private const int CONFIRM_POPUP_HEIGHT = 380;

		private const int EVENT_RESTART_POPUP_HEIGHT = 280;

		private const Popup.eButtonType RESTART_POPUP_BUTTON_TYPE = Popup.eButtonType.YES_NO;

		private const Popup.eButtonType CONFIRM_POPUP_BUTTON_TYPE = Popup.eButtonType.YES_NO_WHITE_STAR;

		/// <summary>
		/// The text methods pass literal ids to GetStaticText rather than these constants, so
		/// changing one here does not change the displayed text.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_RESTART_TITLE = StaticText.TextId.LiveSelect0043;

		private const StaticText.TextId STATIC_TEXT_RESTART_EXPLAIN = StaticText.TextId.LiveSelect0044;

		private const StaticText.TextId STATIC_TEXT_CONFIRM_EXPLAIN = StaticText.TextId.LiveSelect0046;

		private const StaticText.TextId STATIC_TEXT_EVENT_RESTART_EXPLAIN = StaticText.TextId.LiveSelect0088;

		private const StaticText.TextId STATIC_TEXT_EVENT_RESTART_TITLE = StaticText.TextId.LiveSelect0090;

		private const StaticText.TextId STATIC_TEXT_EVENT_CONFIRM_EXPLAIN = StaticText.TextId.LiveSelect0089;

		private const StaticText.TextId STATIC_TEXT_RESTART_PLAY_EXPLAIN = StaticText.TextId.LiveSelect0092;

		private const StaticText.TextId STATIC_TEXT_EVENT_RESTART_PLAY_EXPLAIN = StaticText.TextId.LiveSelect0093;

		private const StaticText.TextId STATIC_TEXT_GAMEOVER_RESTART_PLAY_EXPLAIN = StaticText.TextId.LiveSelect0091;

		private const StaticText.TextId STATIC_TEXT_END_SEND_TITLE = StaticText.TextId.LiveSelect0076;

		private const StaticText.TextId STATIC_TEXT_END_SEND_EXPLAIN = StaticText.TextId.LiveSelect0077;

		private const StaticText.TextId STATIC_TEXT_END_CONFIRM_TITLE = StaticText.TextId.LiveSelect0081;

		private const StaticText.TextId STATIC_TEXT_END_CONFIRM_EXPLAIN = StaticText.TextId.LiveSelect0078;

		private const StaticText.TextId STATIC_TEXT_SUCCESS_TITLE = StaticText.TextId.LiveSelect0079;

		private const StaticText.TextId STATIC_TEXT_SUCCESS_EXPLAIN = StaticText.TextId.LiveSelect0080;

		private const StaticText.TextId STATIC_TEXT_RESTART_EVENT_EXPLAIN = StaticText.TextId.LiveSelect0083;

		private const StaticText.TextId STATIC_TEXT_END_EVENT_CONFIRM_EXPLAIN = StaticText.TextId.LiveSelect0084;

		private const StaticText.TextId STATIC_TEXT_CONFIRM_EVENT_EXPLAIN = StaticText.TextId.LiveSelect0085;

		private const StaticText.TextId STATIC_TEXT_REHEARSAL_RESTART_TITLE = StaticText.TextId.LiveSelect0114;

		private const StaticText.TextId STATIC_TEXT_REHEARSAL_RESTART_EXPLAIN = StaticText.TextId.LiveSelect0115;

		private const StaticText.TextId STATIC_TEXT_REHEARSAL_RESTART_PLAY_EXPLAIN = StaticText.TextId.LiveSelect0116;

		private const StaticText.TextId STATIC_TEXT_PINYA_RANDOM_CONTINUE_TITLE = StaticText.TextId.LiveSelect0154;

		private bool _isInit;

		/// <summary>
		/// Set only by Open with a non-null argument and kept across later opens; called from
		/// OnFinishClose either directly or through the success popup.
		/// </summary>
		private Action _closePopupCallback;

		[SerializeField]
		private GameObject _popupPreTitle;

		private Popup _popupClass;

		/// <summary>
		/// Base local position of the content, captured in Init; every stage layout starts from
		/// this value.
		/// </summary>
		private Vector3 _popupInitPos;

		[SerializeField]
		private GameObject _confirmPopup;

		[SerializeField]
		private UILabel _confirmPopupTitleText;

		[SerializeField]
		private UILabel _confirmPopupExplainText;

		/// <summary>
		/// Defaults to Start; only OpenEndPopup changes it, and nothing sets it back.
		/// </summary>
		private LiveSelectSendLogPopup.ePopupType _popupType;

		/// <summary>
		/// Raised by each request coroutine; only the success handlers that reach their closing
		/// step lower it.
		/// </summary>
		private bool _isConnecting;

		/// <summary>
		/// Set by the shared end success handler and read by OnFinishClose to choose between the
		/// success popup and a direct callback.
		/// </summary>
		private bool _isConnectSuccess;

		private LiveSelectSendLogPopup.eSendLogStatus _status;

		/// <summary>
		/// Start drives the restart-or-discard flow for an interrupted start; End drives resending
		/// the end result.
		/// </summary>
		public enum ePopupType
		{
			Start,
			End
		}

		/// <summary>
		/// Which of the two stages is showing; both button handlers branch on it first.
		/// </summary>
		public enum eSendLogStatus
		{
			RestartPopup,
			ConfirmPopup
		}
	}
}
