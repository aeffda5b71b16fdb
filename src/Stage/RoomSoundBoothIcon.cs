/*
 * Controls one clickable icon that plays a looped flash animation. Init stores the item index and,
 * the first time only, loads the animation prefab as a child; it leaves the animation hidden.
 * SetParam later reveals it and plays its "in" motion, and SetDepth moves the icon by a depth
 * value. OnEnable puts the object on the "Room" layer, and SetParam calls it again.
 */
using UnityEngine;

namespace Stage {

	///--------------------------------------------------------------------------------------------
	/// @brife ルーム_ルーム情報のボタンアイコン制御
	///--------------------------------------------------------------------------------------------
	public class RoomSoundBoothIcon : MonoBehaviour {
        [SerializeField] private BoxCollider _boxCollider; // アイコンのボックスコライダー

        /// <summary>
        /// Index of the item this icon belongs to, exposed through itemIndex.
        /// </summary>
        private int _itemIndex = 0;                        // アイテム番号
        private FlashOperateStage _flashOperate;           // フラッシュ再生用
        
		///--------------------------------------------------------------------------------------------
		/// @brief  ボックスコライダーのプロパティ
        /// @retval ボックスコライダー
		///--------------------------------------------------------------------------------------------
        public BoxCollider boxCollider {
            get{ return _boxCollider; }
        }

		///--------------------------------------------------------------------------------------------
		/// @brief  アイテム番号のプロパティ
        /// @retval アイテム番号
		///--------------------------------------------------------------------------------------------
        public int itemIndex {
            get{ return _itemIndex; }
        }

		///--------------------------------------------------------------------------------------------
        /// @brief  制御開始処理
		///--------------------------------------------------------------------------------------------
		private void OnEnable() {
			// タッチ以外を防ぐ
			gameObject.layer = LayerMask.NameToLayer("Room");
		}

		///--------------------------------------------------------------------------------------------
		/// @brief  生成処理
		/// @param  itemIndex       アイテム番号
		///--------------------------------------------------------------------------------------------
        public void Init(int itemIndex) {
            _itemIndex = itemIndex;
            // The prefab is loaded and attached only once; a repeated Init reuses it and just
            // changes the index.
            if(_flashOperate == null){
				_flashOperate = NGUITools.AddChild(
					gameObject,
					SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Room/pf_fl_rom_iconNew_00",true,false) as GameObject
				).AddComponent<FlashOperateStage>();

				// The callback manager is run only when its singleton exists, after the new flash
				// object has been added.
				if(RoomSingleton<RoomFlashCallbackManager>.instance != null){
					RoomSingleton<RoomFlashCallbackManager>.instance.Run();
				}
			}
			_flashOperate.SetFlash();
			// Init always leaves the animation hidden; SetParam is what shows it.
			_flashOperate.gameObject.SetActive(false);
        }

		///--------------------------------------------------------------------------------------------
		/// @brief  深度設定
		/// @param  depth           ルーム情報ポップアップ内の位置の深度
		///--------------------------------------------------------------------------------------------
        public void SetDepth(int depth) {
            // Does nothing before Init has created the flash object; otherwise both the sort
            // offset and the local position follow the depth.
            if(_flashOperate != null){
  		        _flashOperate.sortOffset = depth;
		        this.transform.localPosition = RoomUtil.DepthToPos(this.transform.localPosition,depth);                
            }
        }

		///--------------------------------------------------------------------------------------------
		/// @brief  パラメーター設定
		///--------------------------------------------------------------------------------------------
        public void SetParam() {
			// Already visible means SetParam has already run, so the "in" motion is not restarted.
			if(_flashOperate.gameObject.activeSelf){
				return;
			}
			_boxCollider.enabled = true;
            _flashOperate.gameObject.SetActive(true);
			if(_flashOperate.flRoot == null){
				_flashOperate.SetFlash();
			}
			// Calls OnEnable directly to put the object back on the "Room" layer.
			OnEnable();
            // flRootMotion is used after SetFlash has run for a missing flRoot, so the motion
            // exists when "in" starts.
            _flashOperate.flRootMotion.SetMotionPlay("in");
        }
	}
}
