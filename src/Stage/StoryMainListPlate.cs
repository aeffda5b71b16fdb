/*
 * Main story list plate with two modes. SetTensStoryData makes a group plate whose push reports
 * its index and title through _callbackSelect. SetOneStoryData makes a single story plate showing
 * title, subtitle or release conditions, whose push sets up temp story data and then calls the
 * plate callback. Update fills the thumbnail from the parent view while it is still missing.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Stage
{
	public class StoryMainListPlate : StoryListPlateBase
	{
		[SerializeField] private UISprite _lineSprite;
		/// <summary>
		/// Group index in group mode, -1 for a single story plate.
		/// </summary>
		private int _tensIndex;
		private StoryMainSelect _parentView;
		/// <summary>
		/// Title Y used in single story mode; group mode moves the title to 0 because there is no
		/// subtitle.
		/// </summary>
		private float	_titleLavelDefaultPosY = 35.5f;

		#region property
		public StoryMainSelect parentView
		{
			set 
			{
				this._parentView = value;
			}
		}
		#endregion property

		private void Start()
		{
			ResourcesManager.ResizeUISpriteSliced(this._frameSprite);
		}

		private void Update()
		{
			// Retried every frame until a texture is returned, only while a dialog id and a parent
			// view are set.
			if (this._selectedId > 0 && this._storyImage.mainTexture == null && this._parentView != null)
			{
                this._storyImage.mainTexture = this._parentView.GetThumbnailTexture(this._selectedId);
            }
		}

		// 十の位データをセット
		public void SetTensStoryData(int index, WorkStoryData.StoryDetailData newestDetail, string title, CallBackSelect callback, Texture2D thumbnailTexture = null)
		{
            this._tensIndex = index;
			// タイトル位置を調整する
			Vector3	localPos = this._titleLabel.transform.localPosition;
			// The title is centered, and the line and subtitle are hidden.
			localPos.y = 0;
			this._titleLabel.transform.localPosition = localPos;
            this._titleLabel.text = title;
			this._lineSprite.enabled = false;
			this._descriptionLabel.enabled = false;
            // The group plate uses its newest story's dialog id for the thumbnail and shows NEW if
            // that story is OPEN.
            this._selectedId = (int)newestDetail.data.dialogId;
            this._supporter.SetButtonEnabled(true);

			this._storyImage.mainTexture = thumbnailTexture;

			// 十の位ではデータ決定イベントはなし。
			this._descriptionLabel.color = Color.black;
            this._supporter.SetNewIconVisible(newestDetail.status == StoryDefine.STATUS.OPEN);
            // A set _callbackSelect makes OnPushStoryPlate take the group path first.
            this._callbackSelect = callback;
		}

		// １つ分のデータをセット
        public void SetOneStoryData(WorkStoryData.StoryDetailData storyDetail, CallbackPlateSelect callbackPlateSelect, Texture2D thumbnailTexture = null)
        {
			// Reset so a reused plate does not keep group-mode state.
			this._tensIndex = -1;
			SetAnnounceVisible(false);

			// データがID=0だった、ここではユーザーデータが不正
			if(storyDetail.id == 0)
			{
				SetAnnounceVisible(true);
				this._storyDetailId = -1;
				return;
			}

            this._callbackPlateSelect = callbackPlateSelect;

			// タイトル位置を調整する
			Vector3	localPos = this._titleLabel.transform.localPosition;
			localPos.y = this._titleLavelDefaultPosY;
			this._titleLabel.transform.localPosition = localPos;

			this._titleLabel.text = storyDetail.data.title;
			this._lineSprite.enabled = true;
			this._descriptionLabel.text = storyDetail.data.subTitle;
			this._descriptionLabel.enabled = true;
            this._selectedId = (int)storyDetail.data.dialogId;
            this._storyDetailId = storyDetail.id;

            // Shared by the OPEN and FINISH cases, which differ only in the NEW icon.
            Action setPlate = () =>
            {
                this._supporter.SetButtonEnabled(true);
                this._storyImage.mainTexture = thumbnailTexture;
                this._descriptionLabel.color = Color.black;
            };

            switch(storyDetail.status)
                {
                    case StoryDefine.STATUS.OPEN:
                        this._supporter.SetNewIconVisible(true);
                        setPlate();
                        break;
                    case StoryDefine.STATUS.FINISH:
                        this._supporter.SetNewIconVisible(false);
                        setPlate();
                        break;
                    // Any other status is locked: the button is disabled with the Decide_1 sound,
                    // and the subtitle is replaced by the release conditions.
                    default:
                        // サムネイルを設定
                        this._storyImage.mainTexture = thumbnailTexture;
                        this._supporter.defaultDisableSeId = SoundDefine.eSeId.Decide_1;
                        this._supporter.SetButtonEnabled(false);
                        this._supporter.SetNewIconVisible(false);
                        //解禁条件
                        this._descriptionLabel.color = Color.white;
						// The NGUI color tag renders the condition text black, while the label
						// tint is white.
						this._descriptionLabel.text = "[000000]"+CreateReleaseRequierString(ref storyDetail);
                        break;
                }
			// Cleared so a push takes the plate callback path; base.SetData below stores that
			// callback again.
			this._callbackSelect = null;
			// 共通処理
			base.SetData(storyDetail, callbackPlateSelect);
        }

		/// <summary>
		/// Pushes are ignored while the button is disabled or the view is changing. A group plate
		/// reports its index and title; a single plate first sets up temp story data for
		/// Story_Select_MainCommu and then calls the plate callback.
		/// </summary>
		public override void OnPushStoryPlate()
		{
			if (this._button.state == UIButtonColor.State.Disabled)
			{
				return;
			}

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;

			// 画面遷移中はコールバック処理をキャンセルする
			if(tempData.storyTemp.isStoryChangingView)
			{
				return;
			}

			if(this._callbackSelect != null)
			{
				this._callbackSelect(this._tensIndex, this._titleLabel.text);
				return;
			}

			if(this._callbackPlateSelect != null)
			{
				Story.Manager.Instance.SetupTempStoryData(this._storyDetailId, StageSceneDefine.eViewId.Story_Select_MainCommu);

				this._callbackPlateSelect(this);
			}
		}
	}
}
