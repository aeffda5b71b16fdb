/*
 * Shows friend comment messages in a scrolling list, newest first. GetList hides the friend count
 * and runs a comment-list network task whose success callback calls InitFriend. InitScrollView
 * copies the message and friend lists from TempData, builds the plates, then sorts the messages
 * and schedules the load fade-out. Each plate is cached under its GameObject so PlateSetData can
 * fill it with a message and the friend who sent it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
	public class FriendListComment : FriendListBase
	{
		private const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Friend0017;

		private const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Friend0018;
		
		private Dictionary<GameObject, FriendCommentPlate> _commentPlate = new Dictionary<GameObject, FriendCommentPlate>();

		private List<TempData.FriendMessageTempData> _tempFriendMessageData;

		public override void StartViewProcess()
		{
			base.StartViewProcess();

			// Clears the stored comment count each time this view starts, after the base start
			// process has run.
			SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount = (ObscuredInt)0;
		}
		
		protected override void GetList()
		{
			SetFriendCountVisible(false);
			StartCoroutine(StartFriendCommentlListApi());
		}

		private IEnumerator StartFriendCommentlListApi()
		{
			FriendCommentListTask task = new FriendCommentListTask();
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendCommentlListApi, CallbackFailureFriendCommentlListApi, CallbackResultFriendCommentlListApi));
		}

		private void CallbackSuccessFriendCommentlListApi(Cute.NetworkTask.ResultCode result)
		{
			InitFriend();
		}

		private void CallbackFailureFriendCommentlListApi(Cute.NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Result-code errors open a popup whose close handler switches back to the friend top
		/// view.
		/// </summary>
		private void CallbackResultFriendCommentlListApi(int code)
		{
			base._popupManager.OpenErrorResultPopup(code, delegate
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false);
			});
		}
		
		protected void SetFriendMessageData()
		{
			// Both lists are copied, so sorting here reorders only this view's list and leaves the
			// TempData lists unchanged.
			_tempFriendMessageData = new List<TempData.FriendMessageTempData>(SingletonMonoBehaviour<TempData>.instance.friendMessageTempList);
			_tempFriendDataList = new List<TempData.FriendTempData>(SingletonMonoBehaviour<TempData>.instance.friendTempList);
		}

		protected override void SetTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0017));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0018));
		}
		
		protected override int GetFriendNumber()
		{
			return _tempFriendDataList.Count;
		}

		protected override void CreatePopup()
		{
			CreateCommentPopup();
			CreateCommentPopupError();
			CreateCommentPopupBlankError();
			CreatePopupLabelOnlyS();
			CreateIdleDetailPopup();
		}
		
		protected override void InitScrollView()
		{
			SetFriendMessageData();

			_scrollManager.CreateList(_tempFriendMessageData.Count, InitPlate, PlateSetData);
			if (_tempFriendMessageData.Count <= 0)
			{
				_labelNoFrien.enabled = true;
			}
			else
			{
				_labelNoFrien.enabled = false;
			}
			
			SortFriendList(eSortType.NONE);

			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
		}
		
		protected override void SortFriendList(eSortType sortType = eSortType.NONE)
		{
			// The guard uses the friend count, not the message count, so with no friends the
			// messages keep their copied order.
			if (GetFriendNumber() <= 0)
			{
				return;
			}

			// Subtracting a from b puts later createTime first: if a is 10:00:00 and b is
			// 10:05:00, the result is 300, so b comes before a. Truncating to int makes times
			// under a second apart compare equal.
			_tempFriendMessageData.Sort((TempData.FriendMessageTempData a, TempData.FriendMessageTempData b) => (int) (b.createTime - a.createTime).TotalSeconds);

			_scrollManager.ResetPlatePosition();
		}

		protected override void InitPlate(GameObject clone)
		{
			FriendCommentPlate clonePlat = clone.GetComponent<FriendCommentPlate>();
			clonePlat.Init(_scrollManager.GetScrollView(), this);

			// The plate is bound as the delegate's first parameter, so the handler learns which
			// plate was pressed.
			EventDelegate buttonDelegate = new EventDelegate(this, "OnPushCommentButton");
			buttonDelegate.parameters[0].value = clonePlat;
			clonePlat.SetCallBackFuncForCommentButton(buttonDelegate);

			EventDelegate tapDelegate = new EventDelegate(this, "OnTapPlate");
			tapDelegate.parameters[0].value = clonePlat;
			clonePlat.SetCallbackFuncForTapPlate(tapDelegate);

			// Dictionary.Add throws if the same GameObject is initialized twice.
			_commentPlate.Add(clone, clonePlat);
		}
		
		protected override void PlateSetData(GameObject plateObj, int dataIndex)
		{
			_commentPlate[plateObj].SetMessageData(_tempFriendMessageData[dataIndex]);

			// A linear search matches the message's sendId to a friend's viewer_id. The first
			// match fills the plate and passes its index, and with no match the plate keeps only
			// the message data.
			for(int i = 0; i < _tempFriendDataList.Count; i++)
			{
				if ((int)_tempFriendMessageData[dataIndex].sendId == (int)_tempFriendDataList[i].viewer_id)
				{
					_commentPlate[plateObj].SetData(_tempFriendDataList[i], eSortType.NONE, i);
					return;
				}
			}
		}
	}
}
