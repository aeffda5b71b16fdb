/*
 * Runs the present list screen as a view. Start queues atlas bundles, adds the list prefab under
 * _parentContents, and hands it the serialized list type and this view. CallbackPresentListInit
 * starts the scene load. FinishLoad then loads two UI atlases and completes the base load half a
 * second after they finish. The back button returns to Home or Present_Get depending on the list
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Stage
{
    /// <summary>
    /// プレゼント一覧　起動シーン
    /// </summary>
    public class BootPresentList : ViewBaseWithPopupManage
	{
		[SerializeField]
		private GameObject _prefabPresentList = null;
		[SerializeField]
		private PresentList.PresentListType _presentListType;
        [SerializeField]
        private GameObject _parentContents = null;

        // 一枚ビューの中にこれらをつめこんだ。
        [SerializeField]
        GameObject _presentList = null;
		PresentList _presentListClass;

		/// <summary>
		/// One-shot OS back key handler. AddDelegate replaces any earlier one, and OnPushOsBackKey
		/// clears it after running it, so the following press falls through to the base handling.
		/// </summary>
		EventDelegate _backkeyDele = null;

        private void Start()
        {
            Init();

            //IOSのOut of memoryを回避するため追加
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_commonnew.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_present.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_member.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_detail.unity3d");

            // The list is created only after Init and the resource queueing. EndView and
            // OnPushOsBackKey rely on _presentList and _presentListClass being set here.
            _presentList = NGUITools.AddChild(_parentContents, _prefabPresentList);

			_presentListClass = _presentList.GetComponent<PresentList>();
			_presentListClass._presentListType = this._presentListType;
			_presentListClass.Init(this);
		}

        public void CallbackPresentListInit()
        {
			SceneManager.instance.StartLoad();
        }

        // ロードが終了したら呼ばれる
        public override void FinishLoad()
        {
			// 使用するアトラス画像も読み込む　IOSのOut of memoryを回避する
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( new List<string> { "Atlas/Present/Present", "Atlas/CardIconCommon/CardIconCommon" },
                () =>
				{
					this.gameObject.SetActive(false);	// アトラスマテリアルの差し替えが効かない？のでtrue->false->trueで再表示してアトラウマテリアルの切り替えが分からせる
					this.gameObject.SetActive(true);

					_presentListClass.ResetPlateScrollView();

					// 使用するアトラス画像の読み込みが終わってから、一呼吸おいて終了させる IOSのOut of memoryを回避する
					this.Invoke("DelayFinishLoad", 0.5f);
                });
		}

		protected override void EndView()
		{
			// テクスチャプールクリア
			_presentList.GetComponent<TexturePool>().RemoveAllAsset();
			
			base.EndView();
		}

		public override void FinishLoadFadeIn()
		{
			// Runs after the fade-in, once the screen is shown. It releases the two atlases loaded
			// in FinishLoad together with the Member and Detail atlases.
			UIAtlasManager.instance.UnLoadUIAtlasList( new List<string> { "Atlas/Present/Present", "Atlas/CardIconCommon/CardIconCommon", "Atlas/Member/Member", "Atlas/Detail/Detail" } );
			
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// Reached only by name through Invoke in FinishLoad, so renaming it means changing that
		/// string too. It calls the base FinishLoad that the override bypasses.
		/// </summary>
		private void DelayFinishLoad()
		{
			base.FinishLoad();
		}

		public void AddDelegate(EventDelegate dele)
		{
			this._backkeyDele = dele;
		}
		public void DelDelegate()
		{
			this._backkeyDele = null;
		}

        //戻るボタン
        public override void OnClickBackButton()
        {
            base.OnClickBackButton();

			// PRESENT_BOX goes back to Home; every other list type goes to Present_Get.
			if(this._presentListType == PresentList.PresentListType.PRESENT_BOX)
			{
				ChangeView(StageSceneDefine.eViewId.Home);
			}
			else
			{
				ChangeView(StageSceneDefine.eViewId.Present_Get);
			}
        }
		public override void OnPushOsBackKey()
		{
			//２重に行われないように暫定対応。
			if(!_presentListClass.isActive)
			{
				return;
			}

			// A registered handler takes the press in place of the base back handling, plays the
			// cancel sound and is then cleared.
			if(this._backkeyDele != null)
			{
				this._backkeyDele.Execute();
				// キャンセル音を鳴らす SE_STG_CANCEL_1
				SoundDefine.eSeId id = SoundDefine.eSeId.Cancel_1;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( id );
				DelDelegate();
			}
			else
			{
				base.OnPushOsBackKey();
			}
		}
    }
}
