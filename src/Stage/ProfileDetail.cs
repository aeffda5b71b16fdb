/*
 * Loads and shows the profile detail view for the card id held in TempData.profileDetailTemp.
 * Start queues asset bundles and voice sounds on SceneManager and starts the load. FinishLoad then
 * applies them: a card background for legend-or-higher rarity, or otherwise a character texture
 * over an office or live room background. StartViewProcess plays the profile voice and unlocks
 * input, and _buttonOnOff then lets the tap or back key return to Profile_Top once.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// プロフィールシーンの詳細
	/// </summary>
	public class ProfileDetail : ViewBase
	{
		[SerializeField] private UITexture _chara; // キャラクター
		private bool _buttonOnOff = false;	// プロフ詳細を閉じれるか

		/// <summary>
		/// awake
		/// </summary>
		private void Awake()
		{
		}

		/// <summary>
		/// start
		/// </summary>
		private void Start()
		{
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");

			// カードID取得
			int cardId = (int)SingletonMonoBehaviour<TempData>.instance.profileDetailTemp.cardId;
			// Rarity, charaId, pose and seriesId from this record decide which bundles are queued
			// below; FinishLoad reads the same record and branches the same way, so both methods
			// have to change together.
			MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			// ロードするリソース設定
			if( masterCardData.rarity >= MasterCardData.RARITY.LEGEND )
			{
				// Example: cardId 123 gives card_bg_000123.unity3d.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", cardId));	// プロフィール画面の背景
			}
			else
			{
				// Example: charaId 5 and pose 2 give chara_005_02_base.unity3d, the same numbers
				// FinishLoad uses for the Chara/005/normal/chara_005_02_base texture path.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", masterCardData.charaId, masterCardData.pose));
				// A card whose id equals its seriesId gets bg 1002, the office; the same id ==
				// seriesId test picks Office or LiveRoom in FinishLoad.
				if( masterCardData.id == masterCardData.seriesId )
				{
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 1002));	// 初期カードは事務所
				}
				else
				{
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 1003));	// シリーズカードはLR
				}
			}
				
			// Both sound files are queued only for cards IsVoice accepts, and StartViewProcess
			// applies the same test before playing the voice.
			if( masterCardComments.IsVoice(cardId) )
			{
				// 空ボイス用
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(string.Format("v/card_{0:D6}.acb", cardId));
				// プロフィール時専用
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(string.Format("v/chara_{0:D3}.acb", masterCardData.charaId));
			}

			// Called after every Add call, once the whole resource list is queued.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		/// <summary>
		/// ロード終わり
		/// </summary>
		public override void FinishLoad()
		{
			// カードID取得
			int cardId = (int)SingletonMonoBehaviour<TempData>.instance.profileDetailTemp.cardId;
			MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);

			if( masterCardData.rarity >= MasterCardData.RARITY.LEGEND )
			{
				// レジェンドカードならカード背景
				string path = string.Format("Card/{0:D6}/bg/bg_{1:D6}", masterCardData.id, masterCardData.id);
				SingletonMonoBehaviour<SceneManager>.instance.SetBg(path);

				// キャラ立ち絵は非表示
				_chara.gameObject.SetActive(false);
			}
			else
			{
				// キャラクター立ち絵の設定
				string charaPath = string.Format("Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base", masterCardData.charaId, masterCardData.charaId, masterCardData.pose);
				Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(charaPath, true);
				_chara.mainTexture = texture;
				// Widget width and height are derived from the loaded texture's own size through
				// calcTextureSize, not taken from the scene.
				_chara.width = ResourcesManager.calcTextureSize(texture.width);
				_chara.height = ResourcesManager.calcTextureSize(texture.height);
				_chara.gameObject.SetActive(true);

				// シリーズの初期じゃなければLR、初期なら事務所
				if( masterCardData.id != masterCardData.seriesId )
				{
					SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.LiveRoom);   // 背景LR
				}
				else
				{
					SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.Office);		// 背景事務所
				}
			}

			// Called last, after the background and character are set.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/// <summary>
		/// ビュー処理開始
		/// </summary>
		public override void StartViewProcess()
		{
			int cardId = (int)SingletonMonoBehaviour<TempData>.instance.profileDetailTemp.cardId;
			MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			// カードボイス
			if( masterCardComments.IsVoice(cardId) )
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(cardId, SoundDefine.eCardVoiceCueId.Profile, false);
			}

			// Input is accepted only from here on, so taps or back key presses during loading do
			// nothing.
			_buttonOnOff = true;
		}

		/// <summary>
		/// ビュー終了準備
		/// </summary>
		public override void PrepareEndView()
		{
			// ヘッダーアニメーションの終了
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();

			// The header out animation is started before the base end-view handling runs.
			base.PrepareEndView();
		}

		/// <summary>
		/// 画面タッチでプロフィールトップへ
		/// </summary>
		private void OnClick()
		{
			if( _buttonOnOff )
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
				// Cleared after ChangeView so a second tap or back key during the transition does
				// nothing.
				_buttonOnOff = false;
			}
		}

		/// <summary>
		/// OSのバックキー
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if(_buttonOnOff)
			{
				// 親クラスの処理で効果音
				base.OnPushOsBackKey();
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
				_buttonOnOff = false;
			}
		}
	}
}
