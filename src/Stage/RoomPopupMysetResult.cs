/*
 * Builds the result popup for loading, saving or deleting a myset slot, or for reporting an error.
 * GetPopupHeight adds up a height from the result type and the warning type. Init uses that height
 * to place the title, thumbnail frame and description from the top edge downward, and fills the
 * labels from static text. For the load and save types it also starts asynchronous thumbnail work;
 * when that work finishes, SetActiveThumbnail shows either the texture or a question mark, and
 * then the optional callback runs. The delete and error types never call the callback.
 */
using Cute;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Stage
{
	public class RoomPopupMysetResult : MonoBehaviour
	{
		/// <summary>
		/// Chooses which texts, layout offsets and thumbnail path Init uses; GetPopupHeight gives
		/// LOAD and SAVE the same height, and DELETE the same height as both error types.
		/// </summary>
		public enum eMysetResultType
		{
			RESULT_LOAD = 0,
			RESULT_LOAD_WARNING = 1,
			RESULT_SAVE = 2,
			RESULT_DELETE = 3,
			RESULT_ERROR = 4,
			RESULT_ERROR_ITEM_MAX = 5
		}

		/// <summary>
		/// Read only for RESULT_LOAD_WARNING; NONE adds no extra height and leaves the warning
		/// label text and sprites untouched.
		/// </summary>
		public enum eMysetWarningType
		{
			RESULT_WARNING_NOT_FOUND,
			RESULT_WARNING_NOT_PUT,
			RESULT_WARNING_BOTH,
			NONE
		}

		private const float POPUP_SPACE_H_16 = 16f;

		private const float POPUP_SPACE_H_32 = 32f;

		private const float POPUP_THUMBNAIL_H = 100f;

		private const float POPUP_LABEL_LINE_H = 20f;

		private const float POPUP_TITLE_HALF_H = 18f;

		private const float POPUP_FOOTER_SPACE = 114f;

		/// <summary>
		/// Init puts the first exclamation sprite at -236 when the not-found text leads the warning
		/// (NOT_FOUND or BOTH), and at -198 when the not-put text is shown alone.
		/// </summary>
		private const float POPUP_EXCLAMATION_1_POS_X = -236f;

		private const float POPUP_EXCLAMATION_2_POS_X = -198f;

		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private GameObject _objectTitle;

		[SerializeField]
		private UILabel _labelDescription;

		[SerializeField]
		private UILabel _labelWarning;

		[SerializeField]
		private UITexture _textureThumbnail;

		[SerializeField]
		private GameObject _objectThumbnailFrame;

		[SerializeField]
		private GameObject _objectQuestion;

		[SerializeField]
		private UISprite _spiriteExclamation_1;

		[SerializeField]
		private UISprite _spiriteExclamation_2;

		/// <summary>
		/// Starts from 182 and adds each section of the layout. LOAD and SAVE come to 386.
		/// LOAD_WARNING comes to 402 with NONE, 442 with NOT_FOUND or NOT_PUT, and 502 with BOTH.
		/// DELETE and both error types come to 314. A type outside the enum returns just 182.
		/// </summary>
		public float GetPopupHeight(RoomPopupMysetResult.eMysetResultType type, [Optional, DefaultParameterValue(RoomPopupMysetResult.eMysetWarningType.NONE)] RoomPopupMysetResult.eMysetWarningType warningType)
		{
			float num = 182f;
			switch (type)
			{
			case RoomPopupMysetResult.eMysetResultType.RESULT_LOAD:
				num += 100f;
				num += 32f;
				num += 40f;
				num += 32f;
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_LOAD_WARNING:
				num += 100f;
				num += 32f;
				num += 40f;
				num += 16f;
				num += 32f;
				// Only this case reads warningType; NONE matches no case and adds nothing.
				switch (warningType)
				{
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_FOUND:
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_PUT:
					num += 40f;
					break;
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_BOTH:
					num += 100f;
					break;
				}
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_SAVE:
				num += 100f;
				num += 32f;
				num += 40f;
				num += 32f;
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_DELETE:
				num += 16f;
				num += 32f;
				num += 20f;
				num += 64f;
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR:
			case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR_ITEM_MAX:
				num += 16f;
				num += 32f;
				num += 20f;
				num += 64f;
				break;
			}
			return num;
		}

		/// <summary>
		/// Positions are measured down from popupHeight / 2. For LOAD (height 386), y is 193, so
		/// the title goes at 159, the thumbnail frame at 125 and the description at -7.
		/// </summary>
		public void Init(RoomPopupMysetResult.eMysetResultType type, int mysetId, [Optional, DefaultParameterValue(null)] Action callback, [Optional, DefaultParameterValue(RoomPopupMysetResult.eMysetWarningType.NONE)] RoomPopupMysetResult.eMysetWarningType warningType)
		{
			float popupHeight = this.GetPopupHeight(type, warningType);
			float y = 0f;
			string text = string.Empty;
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			GameObject gameObject = this._labelDescription.gameObject;
			RoomMysetThumbnailManager mysetThumbnailManager = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;
			// The slot name is looked up only for a positive id; zero or a negative id leaves an
			// empty name, which the format strings then insert.
			if (0 < mysetId)
			{
				text = RoomSingleton<RoomDataManager>.instance.mySetData[mysetId].mysetName;
			}
			switch (type)
			{
			case RoomPopupMysetResult.eMysetResultType.RESULT_LOAD:
				this._labelWarning.gameObject.SetActive(false);
				this._labelTitle.text = instance.GetStaticText(StaticText.TextId.Room0189);
				this._labelDescription.text = string.Format(instance.GetStaticText(StaticText.TextId.Room0190), text);
				// The frame and question mark start hidden; SetActiveThumbnail reveals the right
				// one once the capture completes.
				this._objectThumbnailFrame.SetActive(false);
				this._objectQuestion.SetActive(false);
				y = popupHeight / 2f;
				y -= 34f;
				this._objectTitle.transform.localPosition = this.SetLocalPosY(this._objectTitle.transform.localPosition, y);
				y -= 34f;
				this._objectThumbnailFrame.gameObject.transform.localPosition = this.SetLocalPosY(this._objectThumbnailFrame.gameObject.transform.localPosition, y);
				y -= 132f;
				gameObject.transform.localPosition = this.SetLocalPosY(gameObject.transform.localPosition, y);
				// Creates the capture first and only then sets it on the texture. The create
				// step's error is ignored, and only errorSet decides between texture and question
				// mark.
				mysetThumbnailManager.AddCaptureCreateAsync(mysetId, delegate(RoomTextureIO.eErrorType error)
				{
					mysetThumbnailManager.AddCaptureSetAsync(mysetId, delegate(Texture2D texture, RoomTextureIO.eErrorType errorSet)
					{
						this._textureThumbnail.mainTexture = texture;
						this.SetActiveThumbnail(errorSet == RoomTextureIO.eErrorType.SUCCESS);
						if (callback != null)
						{
							callback();
						}
					});
				});
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_LOAD_WARNING:
				this._labelWarning.gameObject.SetActive(true);
				switch (warningType)
				{
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_FOUND:
					this._labelWarning.text = instance.GetStaticText(StaticText.TextId.Room0191);
					this._spiriteExclamation_2.gameObject.SetActive(false);
					this._spiriteExclamation_1.transform.localPosition = this.SetLocalPosX(this._spiriteExclamation_1.transform.localPosition, -236f);
					break;
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_PUT:
					this._labelWarning.text = instance.GetStaticText(StaticText.TextId.Room0215);
					this._spiriteExclamation_2.gameObject.SetActive(false);
					this._spiriteExclamation_1.transform.localPosition = this.SetLocalPosX(this._spiriteExclamation_1.transform.localPosition, -198f);
					break;
				case RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_BOTH:
					this._spiriteExclamation_2.gameObject.SetActive(true);
					// BOTH joins the two warning texts with a blank line between them and turns on
					// the second exclamation sprite, which the single warnings hide.
					this._labelWarning.text = instance.GetStaticText(StaticText.TextId.Room0191) + "\n\n" + instance.GetStaticText(StaticText.TextId.Room0215);
					this._spiriteExclamation_1.transform.localPosition = this.SetLocalPosX(this._spiriteExclamation_1.transform.localPosition, -236f);
					break;
				}
				this._labelTitle.text = instance.GetStaticText(StaticText.TextId.Room0189);
				this._labelDescription.text = string.Format(instance.GetStaticText(StaticText.TextId.Room0190), text);
				this._objectThumbnailFrame.gameObject.SetActive(false);
				y = popupHeight / 2f;
				y -= 34f;
				this._objectTitle.transform.localPosition = this.SetLocalPosY(this._objectTitle.transform.localPosition, y);
				y -= 34f;
				this._objectThumbnailFrame.gameObject.transform.localPosition = this.SetLocalPosY(this._objectThumbnailFrame.gameObject.transform.localPosition, y);
				y -= 132f;
				gameObject.transform.localPosition = this.SetLocalPosY(gameObject.transform.localPosition, y);
				mysetThumbnailManager.AddCaptureCreateAsync(mysetId, delegate(RoomTextureIO.eErrorType error)
				{
					mysetThumbnailManager.AddCaptureSetAsync(mysetId, delegate(Texture2D texture, RoomTextureIO.eErrorType errorSet)
					{
						this._textureThumbnail.mainTexture = texture;
						this.SetActiveThumbnail(errorSet == RoomTextureIO.eErrorType.SUCCESS);
						if (callback != null)
						{
							callback();
						}
					});
				});
				break;
			case RoomPopupMysetResult.eMysetResultType.RESULT_SAVE:
			{
				// Unlike the load cases, SAVE indexes mySetData without checking the id, and
				// passes the slot's saveTime to AddLoadAsync together with the target texture.
				long saveTime = RoomSingleton<RoomDataManager>.instance.mySetData[mysetId].saveTime;
				this._labelWarning.gameObject.SetActive(false);
				this._labelTitle.text = instance.GetStaticText(StaticText.TextId.Room0194);
				this._labelDescription.text = string.Format(instance.GetStaticText(StaticText.TextId.Room0195), text);
				this._objectThumbnailFrame.gameObject.SetActive(false);
				y = popupHeight / 2f;
				y -= 34f;
				this._objectTitle.transform.localPosition = this.SetLocalPosY(this._objectTitle.transform.localPosition, y);
				y -= 34f;
				this._objectThumbnailFrame.gameObject.transform.localPosition = this.SetLocalPosY(this._objectThumbnailFrame.gameObject.transform.localPosition, y);
				y -= 132f;
				gameObject.transform.localPosition = this.SetLocalPosY(gameObject.transform.localPosition, y);
				mysetThumbnailManager.AddLoadAsync(this._textureThumbnail, mysetId, saveTime, delegate(Texture2D loadTexture, RoomTextureIO.eErrorType error)
				{
					// A null texture leaves the previous mainTexture in place, while visibility
					// still follows the error value.
					if (loadTexture != null)
					{
						this._textureThumbnail.mainTexture = loadTexture;
					}
					this.SetActiveThumbnail(error == RoomTextureIO.eErrorType.SUCCESS);
					if (callback != null)
					{
						callback();
					}
				});
				break;
			}
			// There is no thumbnail here. With height 314 the title sits at 123 and the
			// description 82 below it, at 41.
			case RoomPopupMysetResult.eMysetResultType.RESULT_DELETE:
				this._objectThumbnailFrame.gameObject.SetActive(false);
				this._labelWarning.gameObject.SetActive(false);
				this._labelTitle.text = instance.GetStaticText(StaticText.TextId.Room0198);
				this._labelDescription.text = string.Format(instance.GetStaticText(StaticText.TextId.Room0199), text);
				y = popupHeight / 2f;
				y -= 34f;
				this._objectTitle.transform.localPosition = this.SetLocalPosY(this._objectTitle.transform.localPosition, y);
				y -= 82f;
				gameObject.transform.localPosition = this.SetLocalPosY(gameObject.transform.localPosition, y);
				break;
			// Both error types share one title and differ only in the description. With height 314
			// the description lands at 123 - 66 = 57.
			case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR:
			case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR_ITEM_MAX:
				this._objectThumbnailFrame.gameObject.SetActive(false);
				this._labelWarning.gameObject.SetActive(false);
				this._labelTitle.text = instance.GetStaticText(StaticText.TextId.Room0208);
				switch (type)
				{
				case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR:
					this._labelDescription.text = instance.GetStaticText(StaticText.TextId.Room0209);
					break;
				case RoomPopupMysetResult.eMysetResultType.RESULT_ERROR_ITEM_MAX:
					this._labelDescription.text = instance.GetStaticText(StaticText.TextId.Room0214);
					break;
				}
				y = popupHeight / 2f;
				y -= 34f;
				this._objectTitle.transform.localPosition = this.SetLocalPosY(this._objectTitle.transform.localPosition, y);
				y -= 66f;
				gameObject.transform.localPosition = this.SetLocalPosY(gameObject.transform.localPosition, y);
				break;
			}
		}

		/// <summary>
		/// Vector3 is a struct, so this changes and returns a copy; the caller must assign the
		/// result back to transform.localPosition.
		/// </summary>
		private Vector3 SetLocalPosX(Vector3 localPos, float pos)
		{
			localPos.x = pos;
			return localPos;
		}

		private Vector3 SetLocalPosY(Vector3 localPos, float pos)
		{
			localPos.y = pos;
			return localPos;
		}

		/// <summary>
		/// The frame is always turned on, and exactly one of the question mark or the texture is
		/// visible.
		/// </summary>
		private void SetActiveThumbnail(bool isThumbnail)
		{
			this._objectThumbnailFrame.gameObject.SetActive(true);
			this._objectQuestion.SetActive(!isThumbnail);
			this._textureThumbnail.gameObject.SetActive(isThumbnail);
		}
	}
}
