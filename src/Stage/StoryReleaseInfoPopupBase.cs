/*
 * Shared base for the story release popups. SetupReleaseInfo stores the detail id and a setup
 * callback that subclasses run when they are ready. The jacket helpers collect asset bundle names
 * that are not loaded yet, register them with StoryResourceController and download them as a group
 * before calling back, or call back at once when nothing is missing. The tab helpers mark which of
 * the requirement and reward tabs is selected and forward tab clicks to a callback set from
 * outside.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	public class StoryReleaseInfoPopupBase : MonoBehaviour
	{
		[SerializeField]
		protected StageButton2D _switchRequirButton;			// 「開放条件」切り替えボタン
		[SerializeField]
		protected UILabel _switchRequirLabel;				// 「開放条件」切り替えボタンのラベル
		[SerializeField]
		protected StageButton2D _switchRewardButton;			// 「報酬」切り替えボタン
		[SerializeField]
		protected UILabel _switchRewardLabel;				// 「報酬」切り替えボタンのラベル

		[SerializeField]
		protected GameObject _popupHeader;                  // ポップヘッダー情報

		/// <summary>
		/// Set through callbackSwithButtonSelect; without it the tab clicks do nothing.
		/// </summary>
		protected Action<ReleaseInfoPopupType> _callbackSwithButtonSelect;// 切替ボタン押下時のコールバック

		protected int _detailId;

		protected Action _setupCallback;

		/// <summary>
		/// Bundle names for the current download; cleared at the start of each collection and
		/// exposed by downloadJaket as the same list object.
		/// </summary>
		protected List<string>	_downloadJacket = new List<string>();

		/// <summary>
		/// Reference height of the popup content that SetupContentHeight measures against.
		/// </summary>
		protected float _defaultHeight = 520.0f;
	
		public Action<ReleaseInfoPopupType> callbackSwithButtonSelect
		{
			set
			{
				_callbackSwithButtonSelect = value;
			}
		}

		public int		detailId
		{
			get{ return _detailId; }
		}

		public List<string>	downloadJaket
		{
			get{ return _downloadJacket; }
		}

		public float defaultHeight
		{
			get { return _defaultHeight; }
		}

		void Start()
		{

		}


		/// <summary> コンテンツの高さに対する座標補正 </summary>
		public virtual void SetupContentHeight(float newHeight)
		{
			// The header moves down by half the height difference: newHeight 350 gives (520 - 350)
			// / 2 = 85 and header y -85, while taller content moves it up. x and z are set to 0.
			float subHeight = (this._defaultHeight - newHeight) / 2;
			Vector3 pos = Vector3.zero;
			
			// オフセット調整
			pos.y -= subHeight;
			
			this._popupHeader.transform.localPosition = pos;
		}


		/// <summary>
		/// リリース条件の情報設定
		/// </summary>
		public virtual void SetupReleaseInfo(int detailId, Action setupCallback = null)
		{
			// Only stores the values; subclasses decide when _setupCallback runs.
			this._detailId = detailId;
			this._setupCallback = setupCallback;
		}


		/// <summary>
		/// ジャケットの非同期読み込み処理
		/// </summary>
		protected void DownloadRequirJacketAssetBundle(int detailId, Action callback)
		{
			// Each call starts from an empty list.
			if (_downloadJacket.Count > 0)
			{
				_downloadJacket.Clear();
			}

			//必要ジャケットのアセットバンドル名を取得
			WorkStoryData.StoryDetailData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[detailId];
			// The jacket comes from the live named as the story's opening condition; both
			// dictionary lookups throw if the id is missing.
			int liveId = (int)storyData.data.openLiveId;

			WorkLiveData.LiveData live = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[liveId];
			// Jacket id 12 becomes jacket_0012.unity3d (four digits, zero padded).
			string filename = string.Format("jacket_{0:D4}.unity3d", live.GetJacketId());
			// Only bundles that are not loaded yet are listed and registered.
			if (StoryResourceController.Instance.ContainsLoadedAssetBundle(filename) == false)
			{
				_downloadJacket.Add(filename);

				// AssetBundle企画を追加
				StoryResourceController.Instance.AddAssetBundle(filename);
			}

			//ダウンロードしていない場合、Jacketのダウンロード
			DownloadJacketAssetBundle(callback);
		}


		/// <summary>
		/// ジャケットの非同期読み込み処理
		/// </summary>
		protected void DownloadRewardJacketAssetBundle(int detailId, Action callback)
		{
			if (_downloadJacket.Count > 0)
			{
				_downloadJacket.Clear();
			}

			//必要ジャケットのアセットバンドル名を取得
			WorkStoryData.StoryDetailData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[detailId];
			// Each reward maps to one icon bundle: live rewards to the live's jacket, items to a
			// five-digit item bundle, and friend points, money and both jewel kinds to fixed item
			// bundles; other reward types add nothing.
			int rewardLength = storyData.data.rewardData.Length;
			for (int i = 0; i < rewardLength; i++)
			{
				GameDefine.eRewardType type = (GameDefine.eRewardType)(int)storyData.data.rewardData[i].Type;
				switch(type)
				{
				case GameDefine.eRewardType.LiveData:
					WorkLiveData.LiveData live = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)storyData.data.rewardData[i].Id];
					string filename = string.Format("jacket_{0:D4}.unity3d", live.GetJacketId());
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(filename) == false)
					{
						_downloadJacket.Add(filename);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(filename);
					}
					break;
				case GameDefine.eRewardType.LiveDetail:
					// LiveDetail rewards hold a live detail id, so the live is resolved through
					// WorkDataUtil rather than the live dictionary.
					WorkLiveData.LiveData live2 = WorkDataUtil.GetWorkLiveDataFromLiveDetailId((int)storyData.data.rewardData[i].Id);
					string filename2 = string.Format("jacket_{0:D4}.unity3d", live2.GetJacketId());
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(filename2) == false)
					{
						_downloadJacket.Add(filename2);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(filename2);
					}
					break;
				case GameDefine.eRewardType.Item:
					// Item id 123 becomes item_00123_s.unity3d.
					string itemFileName = string.Format("item_{0:D5}_s.unity3d",storyData.data.rewardData[i].Id);
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(itemFileName) == false)
					{
						_downloadJacket.Add(itemFileName);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(itemFileName);
					}
					break;
				case GameDefine.eRewardType.FriendPoint:
					string pointFileName = "item_90011_s.unity3d";
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(pointFileName) == false)
					{
						_downloadJacket.Add(pointFileName);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(pointFileName);
					}
					break;
				case GameDefine.eRewardType.Money:
					string moneyFileName = "item_90001_s.unity3d";
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(moneyFileName) == false)
					{
						_downloadJacket.Add(moneyFileName);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(moneyFileName);
					}
					break;
				case GameDefine.eRewardType.ChargeJewel:
				// Paid and free jewels share the same icon bundle.
				case GameDefine.eRewardType.FreeJewel:
					string jewelFileName = "item_90021_s.unity3d";
					if (StoryResourceController.Instance.ContainsLoadedAssetBundle(jewelFileName) == false)
					{
						_downloadJacket.Add(jewelFileName);
						// AssetBundle企画を追加
						StoryResourceController.Instance.AddAssetBundle(jewelFileName);
					}
					break;
				}
			}

			//ダウンロードしていない場合、Jacketのダウンロード
			DownloadJacketAssetBundle(callback);
		}


		/// <summary>
		/// ジャケットの非同期読み込み処理
		/// </summary>
		private void DownloadJacketAssetBundle(Action callback)
		{
			// With nothing to fetch the callback runs synchronously; otherwise the download runs
			// as a coroutine on this popup, so the popup's GameObject must stay active until it
			// finishes.
			if (_downloadJacket.Count == 0)
			{
				callback();
			}
			else
			{
				base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_downloadJacket, callback));
			}
		}



		/// <summary>
		/// ボタン状態の切替
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetButtonType(ReleaseInfoPopupType type)
		{
			// The selected tab's button is disabled and shown white on the pink tab, the other is
			// enabled and black on the white tab; any other value changes nothing.
			switch(type)
			{
			case ReleaseInfoPopupType.Requir:
				_switchRequirButton.isEnabled = false;
				_switchRewardButton.isEnabled = true;
				NGUISurpport.SetTextFormat(_switchRequirLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White,TextDefine.eTextType.Pink_Tab);
				NGUISurpport.SetTextFormat(_switchRewardLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black,TextDefine.eTextType.White_Tab);
				break;
			case ReleaseInfoPopupType.Reward:
				_switchRequirButton.isEnabled = true;
				_switchRewardButton.isEnabled = false;
				NGUISurpport.SetTextFormat(_switchRequirLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black,TextDefine.eTextType.White_Tab);
				NGUISurpport.SetTextFormat(_switchRewardLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White,TextDefine.eTextType.Pink_Tab);
				break;
			}
		}

		/// <summary>
		/// 「解放条件」ボタンを押した場合
		/// </summary>
		public virtual void OnClickSwitchRequirButton()
		{
			 // Only forwards the request; the button states change when SetButtonType is called.
			 if (this._callbackSwithButtonSelect != null)
			{
				_callbackSwithButtonSelect(ReleaseInfoPopupType.Requir);
			}
		}
		
		/// <summary>
		/// 「報酬」ボタンを押した場合
		/// </summary>
		public virtual void OnClickSwitchRewardButton()
		{
			if (this._callbackSwithButtonSelect != null)
			{
				_callbackSwithButtonSelect(ReleaseInfoPopupType.Reward);
			}
		}
	}
}
