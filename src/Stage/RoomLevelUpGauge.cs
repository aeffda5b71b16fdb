/*
 * Shows one item's level-up progress as a fill gauge with a remaining-time label. Once progress
 * reaches 1, it swaps the gauge for a flash animation and enables a collider so it can be tapped.
 * Init must come before SetParam, because it creates the flash child and caches the label prefix.
 * SetDepth keeps the gauge and label above the frame.
 */
using UnityEngine;

namespace Stage
{
	//部屋内アイテムのレベルアップの進捗状態を管理
	public class RoomLevelUpGauge : MonoBehaviour
	{
		[SerializeField] private BoxCollider		_boxCollider;
		public BoxCollider boxCollider
		{
			get{return _boxCollider;}
		}

		//どのアイテムに対しての値か
		private int _itemIndex;
		public int itemIndex
		{
			get{return _itemIndex;}
		}

		//進捗表示
		[SerializeField] private GameObject			_baseGauge;
		public GameObject baseGauge
		{
			get{return _baseGauge;}
		}

		[SerializeField] private UISprite			_uiGauge;
		public UISprite uiGauge
		{
			get{return _uiGauge;}
		}
		
		[SerializeField]  private UISprite			_uiFrame;
		public UISprite uiFrame
		{
			get{return _uiFrame;}
		}
		
		[SerializeField] private UILabel			_uiLabel;
		public UILabel uiLabel
		{
			get{return _uiLabel;}
		}

		//サイズ演出
		private FlashOperateStage					_flashOperate;
		private int									_flashDepth;

		//コンパネレイヤー
		void OnEnable()
		{
			gameObject.layer = LayerMask.NameToLayer("Room");
		}

		private string _remain = string.Empty;
		public void Init(int itemIndex)
		{
			_itemIndex = itemIndex;
			_uiGauge.fillAmount = 0.0f;

			_baseGauge.SetActive(true);

			//パーティクル用にInsts
			if (_flashOperate == null)
			{
				// The flash child is created only on the first Init, and the callback manager is
				// run only then; later Init calls reuse the child.
				_flashOperate = NGUITools.AddChild(gameObject, 
					SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
						"Anime/Room/pf_fl_rom_iconLvup_00", true)as GameObject).AddComponent<FlashOperateStage>();
				RoomSingleton<RoomFlashCallbackManager>.instance.Run();
			}
			_flashOperate.SetFlash();
			_flashOperate.gameObject.SetActive(false);

			_remain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0071);
		}

		public void SetDepth(int depth)
		{
			_flashDepth = depth;
			_uiFrame.depth = depth;
			// The fill and label sit one step above the frame so they draw over it. The stored
			// depth is reused later as the flash sort offset.
			_uiGauge.depth = depth+1;
			_uiLabel.depth = depth+1;

			transform.localPosition = RoomUtil.DepthToPos(transform.localPosition, depth);
		}

		//パラメーター入力
		public void SetParam(float persent, int remainTime)
		{
			//演出の時は表示しない
			if (_flashOperate.gameObject.activeSelf)
			{
				// While the flash is showing, progress updates are ignored, so a finished gauge
				// stays finished until something hides the flash, as Init does.
				return;
			}

			if (persent < 1.0f)
			{
				_uiLabel.text = _remain + RoomUtil.PerseTime(remainTime);
				_uiGauge.fillAmount = persent;

				boxCollider.enabled = false;

				_baseGauge.SetActive(true);
				_flashOperate.gameObject.SetActive(false);
			}
			else
			{
				_uiGauge.fillAmount = 1.0f;
				boxCollider.enabled = true;

				_baseGauge.SetActive(false);
				_flashOperate.gameObject.SetActive(true);
				//演出
				if (_flashOperate.flRoot == null)
				{
					_flashOperate.SetFlash();
				}
				_flashOperate.sortOffset = _flashDepth;
				// Re-applies the Room layer to this object after the flash is shown.
				OnEnable();
				_flashOperate.flRootMotion.SetMotionPlay("in");
			}
		}
	}
}
