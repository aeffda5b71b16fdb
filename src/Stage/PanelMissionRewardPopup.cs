/*
 * Wraps a Popup prefab, created in Awake around _contents and kept hidden, that lists rewards in a
 * wrap scroll list. Callers add rewards with AddReward; live rewards also queue a sound file and a
 * score file for download. Show picks a layout from _adjust by reward count, registers the close
 * callback and fills the list once the popup has opened. OnClickOK first downloads any queued
 * files while blocking further clicks. It then clears both lists, empties the scroll view and
 * closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// パネルミッション報酬ポップアップ
/// </summary>
namespace Stage
{
	public class PanelMissionRewardPopup : MonoBehaviour 
	{
		/// <summary>
		/// Immutable triple; type holds a GameDefine.eRewardType value stored as int.
		/// </summary>
		public class Reward
		{
			public Reward(int type, int id, int count)
			{
				this.type = type;
				this.id = id;
				this.count = count;
			}

			public int type { get; private set; }
			public int id { get; private set; }
			public int count { get; private set; }
		}

		[StructLayout (LayoutKind.Sequential,Size = 1)]
		public struct sAdjust
		{
			public float contentYPos { get; set; }		/// 中身のポジション
			public float contentHeight { get; set; }	/// 中身の高さ
			public float warninngYPos { get; set; }		/// 注意表記の場所
			public float scrollViewYPos { get; set; }	/// スクロールビューのY場所
		}

		[SerializeField]
		GameObject _prefabPopup = null;
		Popup _popup = null;

		[SerializeField]
		GameObject _contents = null;

		[SerializeField]
		UILabel _lbCatpion = null;					/// キャプション
		public string caption { set { if( _lbCatpion != null ) { _lbCatpion.text = value; } } }

		[SerializeField]
		UIWidget _wgtWarning = null;				/// 注視表記ウィジェット

		[SerializeField]
		WrapScrollManager _wrapScrollManager = null;

		[SerializeField]
		UIScrollView _scrollView = null;			/// スクロールビュー

		public static float POPUP_HEIGHT = 532.0f;	/// ポップアップの高さ(最大値)
		/// <summary>
		/// Indexed by reward count minus one, clamped to the last entry. One reward gives height
		/// 360, two give 465, and three or more give the full 532.
		/// </summary>
		PanelMissionRewardPopup.sAdjust[] _adjust = new PanelMissionRewardPopup.sAdjust[]	/// 真ん中が一番短く、最大で後は２通り
		{
			new PanelMissionRewardPopup.sAdjust(){contentYPos = -78.0f, contentHeight = 360.0f, warninngYPos = 60.0f, scrollViewYPos = 90.0f,},
			new PanelMissionRewardPopup.sAdjust(){contentYPos = -25.0f, contentHeight = 465.0f, warninngYPos = -40.0f, scrollViewYPos = 90.0f,},
			new PanelMissionRewardPopup.sAdjust(){contentYPos = 0.0f, contentHeight = 532.0f, warninngYPos = -115.0f, scrollViewYPos = 86.0f,},
		};

		/// <summary>
		/// True while queued downloads run, so repeated OK presses are ignored until the download
		/// callback resets it.
		/// </summary>
		bool _bLockClose = false;					/// クローズボタンロック

		List<string> _lstDownload = new List<string>();			/// ダウンロードリスト
		List<Reward> _lstReward = new List<Reward>();			/// 報酬リスト

		/// <summary>
		/// After the first build, later builds only recreate the scroll view with the current
		/// reward count instead of calling CreateList again.
		/// </summary>
		bool bCreated = false;

		void Awake ()
		{
			// ポップアップのクローンをだして保持
			GameObject obj = NGUITools.AddChild( this.gameObject, _prefabPopup );
			this._popup = obj.GetComponent<Popup>();
			// Starts at the maximum height; Show overwrites it with the chosen layout's
			// contentHeight.
			this._popup.height = POPUP_HEIGHT;

			// ポップアップがらみをセットアップ
			this._popup.buttonType = Popup.eButtonType.OK;
			this._popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, new EventDelegate( this, "OnClickOK" ) );
			this._popup.AddChild( this._contents.gameObject );

			// The popup stays inactive until Show calls Open.
			this._popup.gameObject.SetActive( false );
		}

		/// <summary>
		/// 報酬追加
		/// </summary>
		/// <param name="reward">Reward.</param>
		public void AddReward(Reward reward)
		{
			this._lstReward.Add( reward );

			// 楽曲を詳しく見る判定
			switch( (GameDefine.eRewardType)reward.type )
			{
			// Only these two live reward types queue downloads; every other type is just stored
			// for display.
			case GameDefine.eRewardType.LiveDetail:
			case GameDefine.eRewardType.LiveData:
				// ダウンロードリスト
				MasterLiveData.LiveData live = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[ reward.id ];
				// Worked example: musicDataId 12 gives "l/song_0012.acb", and reward id 5 gives
				// "musicscores_m005.bdb".
				this._lstDownload.Add( string.Format("l/song_{0:D4}.acb", live.musicDataId ) );
				this._lstDownload.Add( string.Format("musicscores_m{0:D3}.bdb", reward.id ) );
				break;
			}
		}

		/// <summary>
		/// 報酬リストビルダー
		/// </summary>
		void BuildReward()
		{
			if(this.bCreated ){
				this._wrapScrollManager.RecreateScrollView(this._lstReward.Count, true);
				return;
			}

			// リストのリスト段数を設定
			this._wrapScrollManager.CreateList( this._lstReward.Count, null, (GameObject gameObject, int idx)=>{
				
				// プレートのデータをセット
				Reward reward = this._lstReward[idx];
				// idx indexes _lstReward for the plate being filled; a plate without a
				// PanelMissionReward component is left unchanged.
				PanelMissionReward pmr = gameObject.GetComponent<PanelMissionReward>();
				if( pmr != null ) pmr.SetContent( reward.type, reward.id, reward.count );

			});
			this.bCreated = true;
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="closeCallback">Close callback.</param>
		public void Show(Popup.CallbackFuncWithoutParams closeCallback)
		{
			// Replaces only the local y position, keeping x and z.
			Action<GameObject, float> fnAdjustYPos = (GameObject obj, float factor) => 
			{
				Vector3 pos = obj.transform.localPosition;
				pos = new Vector3( pos.x, factor, pos.z );
				obj.transform.localPosition = pos;
			};

			if(_popup != null )
			{
				// オフセット
				int idx = _lstReward.Count - 1;
				// Worked example: 5 rewards give idx 4, which is clamped to 2, the last layout.
				idx = ( idx >= _adjust.Length ) ? _adjust.Length-1: idx;
				PanelMissionRewardPopup.sAdjust adjust = _adjust[idx];
				 
				_popup.height = adjust.contentHeight;
				fnAdjustYPos( _contents, adjust.contentYPos );
				fnAdjustYPos( this._wgtWarning.gameObject, adjust.warninngYPos );

				// This callback runs when the popup closes, which happens in OnClickOK after
				// downloads finish and the list is cleared.
				this._popup.SetCallbackFuncAfterClosingPopup(closeCallback);

				// オープン後に下のリスト作成
				_popup.SetCallbackFuncAfterOpningPopup( () =>{
					
					// 報酬セット
					BuildReward();

					// スクロールビュー
					fnAdjustYPos( this._scrollView.gameObject, adjust.scrollViewYPos );

				});
				// The reward list is built and the scroll view moved only after opening completes,
				// in the callback registered just above.
				_popup.Open();
			}
		}

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            if (_popup)
            {
                _popup.Close();
            }
        }

        /// <summary>
        /// ポップアップウィジェットコンポーネントの有効判定のみ
        /// </summary>
        /// <returns></returns>
        public bool IsActive()
        {
            if (_popup)
            {
                return _popup.IsActive();
            }

            return false;
        }

		/// <summary>
		/// 決定
		/// </summary>
		public void OnClickOK()
		{
			if( this._bLockClose ) return;

			// Shared finish step, run either directly or when the download group completes. The
			// lock is released before the lists are cleared.
			Action fncDownloadCB = () =>
			{
				this._bLockClose = false;

				// 報酬クリア
				this._lstReward.Clear();
				this._lstDownload.Clear();

				// フリック等をまだしていなければクリアしていないプレートがあるので残す
				this._wrapScrollManager.RecreateScrollView( 0,true, () =>
				{
                    // Closing waits until the scroll view has been emptied, and it triggers the
                    // close callback given to Show.
                    this._popup.Close();

				},false );
			};

			if(_popup != null )
			{
				// Downloads run in a coroutine owned by this component and call fncDownloadCB when
				// done. Nothing at all happens if _popup is null.
				if( this._lstDownload.Count > 0 )
				{
					// ロック
					this._bLockClose = true;

					// ダウンロードをリスト化して終わったらポップアップを消す
					StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( this._lstDownload, fncDownloadCB, true, false ) );
				}
				else
				{
					// ダウンロードが無かったらすぐ消す
					fncDownloadCB.Invoke();
				}
			}
		}

		/// <summary>
		/// 注意表記のウィジェットをスイッチ
		/// </summary>
		/// <param name="bSwitch">If set to <c>true</c> b switch.</param>
		public void SetWarining( bool bSwitch ){
			// Only toggles visibility; its position is set in Show from the layout table.
			if( this._wgtWarning != null ){
				this._wgtWarning.gameObject.SetActive( bSwitch );
			}
		}
	}
}
