/*
 * Sets up the confirmation popup for a myset action: clearing, saving, overwriting, loading stored
 * items back, or warning that items cannot all be stored. GetPopupHeight adds the header and
 * footer heights to the heights of the sections that type shows. SetObject uses that total to
 * center the layout: it starts a cursor at minus the header height, adds half the total, and steps
 * down through the title, thumbnail, store count, description and warning, placing each. It also
 * fills the texts from master data, shows or hides each part, and starts asynchronous thumbnail
 * loads or captures. The optional callback runs when the current-room thumbnail is ready. The
 * thumbnail helpers switch each frame between the texture and a question-mark placeholder.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupMysetConfirm : MonoBehaviour
	{
		/// <summary>
		/// CONFIRM_MAX has no case in either switch: it gets only the header and footer height, and
		/// SetObject sets no content for it.
		/// </summary>
		public enum eConfirmType
		{
			CONFIRM_CLEAR,											//	全て削除
			CONFIRM_SAVE,											//	セットを記録する
			CONFIRM_OVER_WRITHE,									//	上書き確認
			CONFIRM_LOAD,											//	あずけたものを取り出して飾る
			CONFIRM_STORE_OVER,										//	しまい切れない
			CONFIRM_MAX
		};
		
		#region constant

		/// <summary>
		/// Layout sizes in the popup's local units; GetPopupHeight and SetObject must step by the
		/// same amounts, or the content will not be centered.
		/// </summary>
		private const float POPUP_SPACE_H_16 = 16;
		private const float POPUP_SPACE_H_32 = 32;
		private const float POPUP_THUMBNAIL_H = 100;
		private const float POPUP_STORENUM_H = 28;
		private const float POPUP_LABEL_LINE_H = 20;

		private const float POPUP_HEADER_H = 66;
		private const float POPUP_FOOTER_H = 114;
		private const float POPUP_TITLE_LABEL_HALF_H = 12;

		private const float POPUP_WARNING_ICON_X_LOAD = -176;
		private const float POPUP_WARNING_ICON_X_OVERFLOW = -168;

		private const float POPUP_THUMBNAIL_SINGLE_POS_X = -24;
		private const float POPUP_THUMBNAIL_DOUBLE_POS_X = 102;

		//	ラベルの文字色
		private const string LABEL_COLOR_RED =  "[D33D98]";
		private const string LABEL_COLOR_BLUE =  "[3DA1FF]";
		private const string LABEL_COLOR_END =  "[-]";

		#endregion

		#region _member

		#region UINode

		//	ラベルタイトル
		[SerializeField]
		private UILabel	_labelTitle = null;

		//	ラベル説明
		[SerializeField]
		private UILabel	_labelDescription = null;

		//	ラベル注意
		[SerializeField]
		private UILabel	_labelWarning = null;

		//	ラベルハウス数
		[SerializeField]
		private UILabel	_labelStoreNum = null;

		//	ラベルハウス数（アフター）
		[SerializeField]
		private UILabel	_labelStoreNumAfter = null;

		//	選択中ルーム	サムネイル
		[SerializeField]
		private UITexture _thumnailNowRoom = null;

		//	選択中ルーム	サムネイルフレーム
		[SerializeField]
		private GameObject _objectThumbnailNowFrame = null;

		//	選択中ルーム	？
		[SerializeField]
		private GameObject _objectQuestionNow = null;

		//	上書き確認	サムネイル
		[SerializeField]
		private UITexture _thumnailOldRoom = null;

		//	上書き確認	サムネイルフレーム
		[SerializeField]
		private GameObject _objectThumbnailOldFrame = null;

		//	上書き確認	 ？
		[SerializeField]
		private GameObject _objectQuestionOld = null;

		//	タイトルオブジェクト
		[SerializeField]
		private GameObject _titleObject = null;

		//	サムネイルオブジェクト
		[SerializeField]
		private GameObject _thumunailObject = null;

		//	預かり項目数オブジェクト
		[SerializeField]
		private GameObject _storeNumObject = null;

		//	注意アイコン（！）
		[SerializeField]
		private GameObject _warningIcon = null;

		#endregion

		#endregion
		
		#region Properties

		#endregion
		
		#region Contoller
		
		//	ポップアップの種類から、ポップアップの高さを取得
		public float GetPopupHeight(eConfirmType type)
		{
			//	ヘッダー、フッター
			float height = POPUP_HEADER_H + POPUP_FOOTER_H;

			// Totals, including header 66 and footer 114: CLEAR 416, SAVE and OVER_WRITHE 436,
			// LOAD 536, STORE_OVER 384.
			switch(type)
			{
				//	消去確認
				case eConfirmType.CONFIRM_CLEAR:
					height += POPUP_SPACE_H_32;		//	アゲサゲ
					height += POPUP_THUMBNAIL_H;	//	サムネイル
					height += POPUP_SPACE_H_32;		//	説明

					// The description heights 40, 60 and 80 are written as literals, so they do
					// not follow POPUP_LABEL_LINE_H; SetObject repeats 80 for the LOAD and
					// STORE_OVER steps.
					height += 40;					//	説明	1行分の高さ
					height += POPUP_SPACE_H_32;
					break;

				//	セットを記録する確認
				case eConfirmType.CONFIRM_SAVE:
				case eConfirmType.CONFIRM_OVER_WRITHE:
					height += POPUP_SPACE_H_32;		//	アゲサゲ
					height += POPUP_THUMBNAIL_H;	//	サムネイル
					height += POPUP_SPACE_H_32;		//	説明

					height += 60;					//	説明	2行分の高さ
					height += POPUP_SPACE_H_32;
					break;

				//	あずけをだす確認
				case eConfirmType.CONFIRM_LOAD:
					height += POPUP_SPACE_H_32;		//	アゲサゲ
					height += POPUP_THUMBNAIL_H;	//	サムネイル
					height += POPUP_SPACE_H_16;

					height += POPUP_STORENUM_H;		//	しまっている個数
					height += POPUP_SPACE_H_32;

					height += 80;					//	説明	2行分の高さ
					height += POPUP_SPACE_H_16;
					
					height += POPUP_LABEL_LINE_H;	//	注意	1行分の高さ
					height += POPUP_SPACE_H_32;
					break;

				//	しまい切れない確認
				case eConfirmType.CONFIRM_STORE_OVER:
					height += POPUP_SPACE_H_32;		//	アゲサゲ

					height += 80;					//	説明	2行分の高さ
					height += POPUP_SPACE_H_32;
					
					height += POPUP_STORENUM_H;		//	しまっている個数
					height += POPUP_SPACE_H_32;
					break;
			}

			return height;
		}

		//	初期設定
		public void SetObject(eConfirmType type, int mysetId, System.Action callback = null,int beforeStore = 0,int afterStore = 0, bool isStoreLimit = false)
		{
			// The height is used here only to center the content vertically; the caller sizes the
			// popup by calling GetPopupHeight itself.
			float height = GetPopupHeight(type);
			
			//	ヘッダー、フッターを抜いた高さから、表示し始める縦位置を決める
			float pos = -POPUP_HEADER_H;

			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
			
			//	セットデータ
			MySetData mysetData = null;
			// mysetData stays null for an unknown id, and the CLEAR, SAVE, OVER_WRITHE and LOAD
			// cases then read mysetName from it, so those types need an id that is present in
			// mySetData. STORE_OVER does not read it.
			if(RoomSingleton<RoomDataManager>.instance.mySetData.ContainsKey(mysetId))
			{
				mysetData = RoomSingleton<RoomDataManager>.instance.mySetData[mysetId];
			}
			
			//	サムネイル
			RoomMysetThumbnailManager mysetThumbnailManager = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;
			// The saved time goes to the thumbnail loader together with the id; 0 is passed when
			// there is no set data.
			long nowTime = (mysetData != null) ? mysetData.saveTime : 0;
			
			switch(type)
			{
				//	消去確認
				case eConfirmType.CONFIRM_CLEAR:
					//	本文
					_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0196);
					_labelDescription.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0197), mysetData.mysetName);
					
					//	各オブジェクトの表示
					_storeNumObject.SetActive(false);						//	しまい数
					_labelWarning.gameObject.SetActive(false);				//	注意
					_labelDescription.gameObject.SetActive(true);			//	説明
					
					_thumunailObject.SetActive(true);						//	サムネイル
					_objectThumbnailOldFrame.gameObject.SetActive(false);
					
					//	サムネイルのセット(セットにある全データ消去の処理のために、現在配置中のやつ)
					SetActiveThumbnail(false);
					// Loads the saved thumbnail for the set. When it finishes, the texture is
					// shown only on SUCCESS, otherwise the question mark is shown; the callback
					// then runs in either case.
					mysetThumbnailManager.AddLoadAsync(_thumnailNowRoom, mysetId, nowTime, (loadTexture, error) =>
					{
						_thumnailNowRoom.mainTexture = loadTexture;
						SetActiveThumbnail(error == RoomTextureIO.eErrorType.SUCCESS);
						
						if(callback != null)
						{
							callback();
						}
					});

					//	高さの調整
					pos += height / 2;
					// Trace for CLEAR, height 416: pos = -66 + 208 = 142, title y = 142 + 16 + 12
					// = 170, thumbnail at 110, description at 110 - 132 = -22.
					_titleObject.transform.localPosition			= SetLocalPosY(_titleObject.transform.localPosition, pos + POPUP_SPACE_H_16+POPUP_TITLE_LABEL_HALF_H);
					pos -= POPUP_SPACE_H_32;
					_thumunailObject.transform.localPosition		= SetLocalPosY(_thumunailObject.transform.localPosition, pos);
					pos -= POPUP_THUMBNAIL_H + POPUP_SPACE_H_32;	//	サムネイル + スペース
					_labelDescription.transform.localPosition		= SetLocalPosY(_labelDescription.transform.localPosition, pos);

					//	新記録
					_objectThumbnailNowFrame.transform.localPosition = SetLocalPosX(_objectThumbnailNowFrame.transform.localPosition, POPUP_THUMBNAIL_SINGLE_POS_X);
					break;

				//	セットを記録しますか？
				case eConfirmType.CONFIRM_SAVE:
				case eConfirmType.CONFIRM_OVER_WRITHE:
					//	本文
					if(type == eConfirmType.CONFIRM_SAVE)
					{
						_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0192);
						_labelDescription.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0193), mysetData.mysetName);
					}
					else
					{
						_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0202);
						_labelDescription.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0203), mysetData.mysetName);
					}

					//	各オブジェクトの表示
					_storeNumObject.SetActive(false);						//	しまい数
					_labelWarning.gameObject.SetActive(false);				//	注意
					_thumunailObject.SetActive(true);						//	サムネイル
					
					//	サムネイルのセット
					SetActiveThumbnail(false);
					// Captures the room as it is now placed instead of loading the saved image;
					// the callback fires when that capture is set.
					SetThumnailToNowRoom(mysetId, callback);
					
					//	旧データ（保存前の物
					SetActiveOldThumbnail(false);
					if(type == eConfirmType.CONFIRM_OVER_WRITHE)
					{
						mysetThumbnailManager.AddLoadAsync(_thumnailOldRoom, mysetId, nowTime, (loadTexture, error) =>
						{
							// A null texture leaves the question mark in place. A texture that
							// arrives with an error is assigned, but SetActiveOldThumbnail still
							// hides it.
							if(loadTexture != null)
							{
								_thumnailOldRoom.mainTexture = loadTexture;
								_thumnailOldRoom.gameObject.SetActive(true);
								SetActiveOldThumbnail(error == RoomTextureIO.eErrorType.SUCCESS);
							}
						});
					}
					
					_labelDescription.gameObject.SetActive(true);			//	説明
					
					//	高さの調整
					pos += height / 2;
					_titleObject.transform.localPosition			= SetLocalPosY(_titleObject.transform.localPosition, pos + POPUP_SPACE_H_16+POPUP_TITLE_LABEL_HALF_H);
					pos -= POPUP_SPACE_H_32;
					_thumunailObject.transform.localPosition		= SetLocalPosY(_thumunailObject.transform.localPosition, pos);
					pos -= POPUP_THUMBNAIL_H + POPUP_SPACE_H_32;	//	サムネイル + スペース
					_labelDescription.transform.localPosition		= SetLocalPosY(_labelDescription.transform.localPosition, pos);
					
					//	新記録
					_objectThumbnailNowFrame.transform.localPosition = SetLocalPosX(_objectThumbnailNowFrame.transform.localPosition, POPUP_THUMBNAIL_DOUBLE_POS_X);
					break;
				
				//	あずけたアイテムを取り出して飾りますか？
				case eConfirmType.CONFIRM_LOAD:
					//	本文
					_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0186);
					_labelDescription.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0187), mysetData.mysetName);
					_labelWarning.text = masterDataManager.GetStaticText(StaticText.TextId.Room0188);
					_labelStoreNum.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0201), beforeStore, roomDataManager.storeHouseItemMax);
					
					// The before count is plain, and the after count is wrapped in the blue tags;
					// the limit comes from storeHouseItemMax in both labels.
					_labelStoreNumAfter.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0201),
						LABEL_COLOR_BLUE + afterStore.ToString() + LABEL_COLOR_END,
					roomDataManager.storeHouseItemMax);
					
					
					//	各オブジェクトの表示
					_storeNumObject.SetActive(true);						//	しまい数
					_thumunailObject.SetActive(true);						//	サムネイル
					_labelDescription.gameObject.SetActive(true);			//	説明
					_labelWarning.gameObject.SetActive(true);			//	注意

					_thumunailObject.gameObject.SetActive(true);
					_objectThumbnailOldFrame.SetActive(false);
					
					SetActiveThumbnail(false);
					SetThumnailToNowRoom(mysetId, callback);
					
					//	高さの調整
					pos += height / 2;
					_titleObject.transform.localPosition			= SetLocalPosY(_titleObject.transform.localPosition, pos + POPUP_SPACE_H_16+POPUP_TITLE_LABEL_HALF_H);
					pos -= POPUP_SPACE_H_32;
					_thumunailObject.transform.localPosition		= SetLocalPosY(_thumunailObject.transform.localPosition, pos);
					// Trace for LOAD, height 536: pos = -66 + 268 = 202, title 230, thumbnail 170,
					// store count 170 - 116 = 54, description 54 - 60 = -6, warning -6 - 96 =
					// -102.
					pos -= POPUP_THUMBNAIL_H;

					pos -= POPUP_SPACE_H_16;

					_storeNumObject.transform.localPosition			= SetLocalPosY(_storeNumObject.transform.localPosition, pos);
					pos -= POPUP_STORENUM_H + POPUP_SPACE_H_32;

					_labelDescription.transform.localPosition		= SetLocalPosY(_labelDescription.transform.localPosition, pos);

					pos -= 80 + POPUP_SPACE_H_16;							// 行の長さ2行 + スペース
					_labelWarning.transform.localPosition			= SetLocalPosY(_labelWarning.transform.localPosition, pos);

					// The icon's x differs between the LOAD and STORE_OVER warning layouts; only x
					// changes, and y follows the label's parent.
					_warningIcon.transform.localPosition			= SetLocalPosX(_warningIcon.transform.localPosition, POPUP_WARNING_ICON_X_LOAD);

					_objectThumbnailNowFrame.transform.localPosition = SetLocalPosX(_objectThumbnailNowFrame.transform.localPosition, POPUP_THUMBNAIL_SINGLE_POS_X);
					break;

				//	しまいきれない確認
				case eConfirmType.CONFIRM_STORE_OVER:
					//	本文
					_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0178);
					// isStoreLimit only chooses which warning text is shown; the layout stays the
					// same.
					if(isStoreLimit)
					{
						_labelWarning.text = masterDataManager.GetStaticText(StaticText.TextId.Room1829);
					}else {
						_labelWarning.text = masterDataManager.GetStaticText(StaticText.TextId.Room1802);
					}
					_labelStoreNum.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0201), beforeStore, roomDataManager.storeHouseItemMax);

					_labelStoreNumAfter.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Room0201),
						LABEL_COLOR_RED + afterStore.ToString() + LABEL_COLOR_END,
						roomDataManager.storeHouseItemMax);
					
					//	各オブジェクトの表示
					_labelWarning.gameObject.SetActive(true);				//	注意
					_storeNumObject.SetActive(true);						//	しまい数
					// STORE_OVER shows no thumbnail or description, so no thumbnail load starts
					// and the callback is never invoked for this type.
					_thumunailObject.SetActive(false);						//	サムネイル
					_labelDescription.gameObject.SetActive(false);			//	説明
					
					//	高さの調整
					pos += height / 2;
					_titleObject.transform.localPosition			= SetLocalPosY(_titleObject.transform.localPosition, pos + POPUP_SPACE_H_16+POPUP_TITLE_LABEL_HALF_H);
					pos -= POPUP_SPACE_H_32;
					// Trace for STORE_OVER, height 384: pos = -66 + 192 = 126, title 154, warning
					// 94, store count 94 - 112 = -18.
					_labelWarning.transform.localPosition			= SetLocalPosY(_labelWarning.transform.localPosition, pos);

					pos -= 80 + POPUP_SPACE_H_32;							// 行の長さ2行 + スペース
					_storeNumObject.transform.localPosition			= SetLocalPosY(_storeNumObject.transform.localPosition, pos);

					_warningIcon.transform.localPosition			= SetLocalPosX(_warningIcon.transform.localPosition, POPUP_WARNING_ICON_X_OVERFLOW);
					break;
			}
		}

		//	ローカルポジションのX 指定された場所にしてセットを返す
		private Vector3 SetLocalPosX(Vector3 localPos, float pos)
		{
			// Vector3 is a struct, so this edits the caller's copy; the result has to be assigned
			// back to localPosition to take effect.
			localPos.x = pos;
			
			return localPos;
		}
		private Vector3 SetLocalPosY(Vector3 localPos, float pos)
		{
			localPos.y = pos;
			
			return localPos;
		}

		//	今配置してるとこのサムネイルを撮る
		private void SetThumnailToNowRoom(int mysetId, System.Action callback = null)
		{
			RoomMysetThumbnailManager mysetThumbnailManager = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;

			// Hidden until the capture finishes; SetActiveThumbnail then shows either the texture
			// or the question mark.
			_thumnailNowRoom.gameObject.SetActive(false);

			// Two asynchronous steps: the create step makes the capture, then the set step
			// delivers the texture. Only errorSet decides what is shown; the create step's error
			// is not read.
			mysetThumbnailManager.AddCaptureCreateAsync(mysetId, (RoomTextureIO.eErrorType error) => {
				mysetThumbnailManager.AddCaptureSetAsync(mysetId, (texture,errorSet) => {
					_thumnailNowRoom.mainTexture = texture;
					SetActiveThumbnail(errorSet == RoomTextureIO.eErrorType.SUCCESS);
					
					if(callback != null)
					{
						callback();
					}
				});
			});
		}

		//	？表示切り替え
		private void SetActiveThumbnail(bool isThumbnail)
		{
			// The frame is always shown; the question mark and the texture are switched so that
			// exactly one of them is visible.
			_objectThumbnailNowFrame.gameObject.SetActive(true);
			_objectQuestionNow.SetActive(!isThumbnail);
			
			_thumnailNowRoom.gameObject.SetActive(isThumbnail);
		}

		//	？表示切り替え
		private void SetActiveOldThumbnail(bool isThumbnail)
		{
			// Same switching as SetActiveThumbnail, applied to the old-room frame used by the
			// overwrite confirmation.
			_objectThumbnailOldFrame.gameObject.SetActive(true);
			_objectQuestionOld.SetActive(!isThumbnail);
			
			_thumnailOldRoom.gameObject.SetActive(isThumbnail);
		}

		#endregion; // Contoller
	}
}
