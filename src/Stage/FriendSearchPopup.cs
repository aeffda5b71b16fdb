/*
 * Lets the user search for a friend by id. Start shows the user's own id and limits the friend-id
 * input to integers on a number pad. The owner attaches search handlers through
 * SetCallBackFuncSearchButton, and ClearFriendId empties the typed id afterwards.
 */
using UnityEngine;

namespace Stage
{
	// フレンド検索ポップアップクラス
	public class FriendSearchPopup : MonoBehaviour 
	{
		[SerializeField]
		UILabel					_userId;
	
		[SerializeField]
		StageButton2D			_searchButton;

		public UIInput			_friendIdInput;

		/// <summary>
		/// 初期化
		/// </summary>
		void Start() 
		{
			// インプットにユーザーIDを数字だけというのを追加
			if(_friendIdInput != null)
			{
				_friendIdInput.keyboardType = UIInput.KeyboardType.NumberPad;
				_friendIdInput.validation	= UIInput.Validation.Integer;
			}

			// 自分のユーザーIDを設定
			SetUserId( (int)WorkDataManager.instance.userData.userData.userId );
		}

		/// <summary>
		/// 検索ボタンのコールバック設定
		/// </summary>
		/// <param name="callBackDelegate">コールバックデリゲート</param>
		public void SetCallBackFuncSearchButton(EventDelegate callBackDelegate)
		{
			_searchButton.onClick.Add(callBackDelegate);
		}

		public void SetUserId(int userId)
		{
			_userId.text = userId.ToString();
		}

		public void ClearFriendId()
		{
			_friendIdInput.value = null;
		}
	}
}
