/*
 * Fills the popup shown after a like. SetData chooses one of three layouts from the friend point
 * change and the likeOver flag, then returns the popup height that layout needs. Init queues the
 * friend point icon for download and puts it on the texture when loading finishes. SetData sets
 * the title, sub text, point total, warning line and several local positions to match the chosen
 * layout.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class RoomPopupLikeReward : MonoBehaviour
	{
		const string	FRIEND_POINT_ICON = "Item/item_99999_s";
		const int	ID_FRIEND_POINT = 99999;
		const int	MOVE_HEIGHT_LIKE_ONLY_X = -11;
		const int	MOVE_HEIGHT_LIKE_ONLY_Y = 48;
		const int	MOVE_HEIGHT_ADD_FRIEND_POINT = -28;
		/// <summary>
		/// Points a like is expected to award; SetData treats a before-to-after gain of exactly
		/// this amount as the plain award layout.
		/// </summary>
		const int	LIKE_POINT = 10;
		const int	LIKE_ADD_POINT = 10;

		/// <summary>
		/// Heights returned by SetData: 310 when likeOver hides the points, 350 for a plain award,
		/// and 400 when a warning line is added.
		/// </summary>
		const int	POPUP_HEIGHT_LIKE_ONLY = 310;
		const int	POPUP_HEIGHT_ADD_FRIEND_POINT = 350;
		const int	POPUP_HEIGHT_ADD_FRIEND_POINT_WARNING = 400;
	
		[SerializeField]
		UILabel					_labelSubText;
		[SerializeField]
		UILabel					_labelFriendPoint;
		[SerializeField]
		UITexture				_textureFriendPoint;
		[SerializeField]
		UILabel					_labelTitle;
		[SerializeField]
		UILabel					_labelWarning;
		[SerializeField]
		GameObject				_top;
		[SerializeField]
		GameObject				_center;
		
		//****************************************************************
		// 初期化
		//****************************************************************
		public void Init()
		{
			// フレンドポイントの初期化
			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.AddDownLoadResource(
				RoomResourceDownloadManager.eDownloadType.ITEM,
				ID_FRIEND_POINT,
				1);

			// ダウンロードコール
			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.LoadExec(new Action(SetTextureFriendPoint));

			// 警告文テキスト
			_labelWarning.gameObject.SetActive(false);

		}

		//****************************************************************
		// データセット
		//****************************************************************
		public int SetData(int beforeFriendPoint, int afterFriendPoint, int addFriendPoint, bool likeOver )
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			// The gain picks the layout. For example, 100 to 110 gives the plain award (350) even
			// if likeOver is set; 100 to 105 without likeOver adds the Room0107 warning (400); 100
			// to 105 with likeOver hides the points row (310).
			int	intervalFriendPoint = afterFriendPoint - beforeFriendPoint;
			if (intervalFriendPoint == LIKE_POINT)
			{
				// 現在のフレンドポイント
				_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0069);

				// いいねで加算なのでその値セット
				SetSubText( LIKE_POINT);

				// ユーザーのフレンドポイント
				SetUserFriendPoint( addFriendPoint, afterFriendPoint);

				// アイコンON
				_textureFriendPoint.gameObject.SetActive(true);

				// 警告文なし
				_labelWarning.gameObject.SetActive(false);

				// 位置戻す
				_labelWarning.transform.parent.localPosition = Vector3.zero;

				// ポップアップの大きさ指定
				return POPUP_HEIGHT_ADD_FRIEND_POINT;

			}
			else
			{
				// Partial or no gain without likeOver: the award text is still shown, plus the
				// warning, and the warning, top and center blocks move to fit the taller popup.
				if( !likeOver)
				{
					// 現在のフレンドポイント
					_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0069);

					// いいねで加算なのでその値セット
					SetSubText( LIKE_POINT);

					// ユーザーのフレンドポイント
					SetUserFriendPoint( addFriendPoint, afterFriendPoint);

					// 警告テキスト
					AddWarningText( masterDataManager.GetStaticText(StaticText.TextId.Room0107));

					// アイコンON
					_textureFriendPoint.gameObject.SetActive(true);

					// 警告文ON
					_labelWarning.transform.parent.localPosition = new Vector3(0, MOVE_HEIGHT_ADD_FRIEND_POINT, 0);

					// 位置
					_top.transform.localPosition = TOP_POS_ADD_FRIEND_POINT_WARNING;

					// 位置
					_center.transform.localPosition = CENTER_POS_ADD_FRIEND_POINT_WARNING;

					return POPUP_HEIGHT_ADD_FRIEND_POINT_WARNING;
				}
				else
				{
					// アイコンOFF
					_textureFriendPoint.gameObject.SetActive(false);

					// ユーザーのフレンドポイント
					_labelFriendPoint.transform.parent.gameObject.SetActive(false);

					// 上限に達したので取得できなかったメッセージ
					_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0001);

					// サブテキスト
					_labelSubText.text = masterDataManager.GetStaticText(StaticText.TextId.Room0109);

					// 警告文ON
					_labelWarning.gameObject.SetActive(true);

					// 警告文ON
					_labelWarning.transform.parent.localPosition = new Vector3(MOVE_HEIGHT_LIKE_ONLY_X, MOVE_HEIGHT_LIKE_ONLY_Y, 0);

					// 位置戻す
					_labelSubText.transform.localPosition = LABEL_INFO_TEXT_TEXTURE_DISABLE_POS;

					// 位置
					_top.transform.localPosition = TOP_POS_LIKE_ONLY;

					// 警告テキスト
					AddWarningText( masterDataManager.GetStaticText(StaticText.TextId.Room0108));

					// ポップアップの大きさ指定
					return POPUP_HEIGHT_LIKE_ONLY;
				}
			}
		}
		
		//****************************************************************
		// 定数
		//****************************************************************
		static readonly Vector3 LABEL_INFO_TEXT_TEXTURE_ENABLE_POS		= new Vector3(-129.0f, 68.0f);
		/// <summary>
		/// Local positions for the layouts; the sub text sits at x -129 beside the icon, or at x
		/// -65 when the icon is hidden.
		/// </summary>
		static readonly Vector3 LABEL_INFO_TEXT_TEXTURE_DISABLE_POS	= new Vector3(-65.0f, 68.0f, 0.0f);
		static readonly Vector3 TOP_POS_LIKE_ONLY						= new Vector3(0.0f, -15.0f, 0.0f);
		static readonly Vector3 TOP_POS_ADD_FRIEND_POINT_WARNING		= new Vector3(0.0f, 28.0f, 0.0f);
		static readonly Vector3 CENTER_POS_ADD_FRIEND_POINT_WARNING	= new Vector3(0.0f, 19.0f, 0.0f);
		
		void SetSubText(int getFriendPoint)
		{
			// Moves the sub text back beside the icon, since the likeOver layout shifts it, and
			// fills the Room0070 template with LIKE_POINT.
			_labelSubText.transform.localPosition = LABEL_INFO_TEXT_TEXTURE_ENABLE_POS;
			_labelSubText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0070), LIKE_POINT);
		}

		//****************************************************************
		// ユーザーフレンドポイント
		//****************************************************************
		void SetUserFriendPoint(int addFriendPoint, int afterFriendPoint)
		{
			// ユーザーのフレンドポイント
			_labelFriendPoint.transform.parent.gameObject.SetActive(true);
			// Re-shows the points row that the likeOver layout hides, and passes afterFriendPoint
			// then addFriendPoint as the format arguments.
			_labelFriendPoint.text = string.Format(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0005),
				afterFriendPoint,
				addFriendPoint);
		}

		//****************************************************************
		// フレンドポイントテクスチャセット
		//****************************************************************
		void SetTextureFriendPoint()
		{
			// Runs as the LoadExec callback, after the download queued in Init has finished.
			Texture2D textureIcon = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(FRIEND_POINT_ICON, true, false);
			_textureFriendPoint.mainTexture = textureIcon;
			// MakePixelPerfect sets the texture's native size, which calcTextureSize then adjusts
			// for each dimension.
			_textureFriendPoint.MakePixelPerfect();
			_textureFriendPoint.width = ResourcesManager.calcTextureSize(_textureFriendPoint.width);
			_textureFriendPoint.height = ResourcesManager.calcTextureSize(_textureFriendPoint.height);
			// Tint set to white so the texture shows its own colours.
			_textureFriendPoint.color = Color.white;
		}

		//****************************************************************
		// 警告文
		//****************************************************************
		void AddWarningText(string text)
		{
			// Activates the warning label as well as setting its text.
			_labelWarning.gameObject.SetActive(true);
			_labelWarning.text = text;
		}
	}
}
