/*
 * Places a room icon that owns a lazily created animation child. Init creates the child once and
 * keeps it hidden. SetParam shows it, enables the collider and plays its in motion once. SetDepth
 * does nothing before Init and sets both the sort offset and the position from one depth.
 */
using UnityEngine;

namespace Stage
{
	public class GallerySoundBoothIcon : MonoBehaviour
	{
		[SerializeField] private BoxCollider _boxCollider;
		
		private int _itemIndex;
		private FlashOperateStage _flashOperate;
		
		public BoxCollider boxCollider
		{
			get { return _boxCollider; }
		}
		
		public int itemIndex
		{
			get { return _itemIndex; }
		}
		
		private void OnEnable()
		{
			// Moves the object to the Room layer each time it is enabled; SetParam also calls this
			// directly.
			gameObject.layer = LayerMask.NameToLayer("Room");
		}
		
		public void Init(int itemIndex)
		{
			_itemIndex = itemIndex;
			
			if (_flashOperate == null)
			{
				_flashOperate = NGUITools.AddChild(gameObject, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
											"Anime/Room/pf_fl_rom_iconNew_00" , true ) as GameObject).AddComponent<FlashOperateStage>();
			}
			
			_flashOperate.SetFlash();
			_flashOperate.gameObject.SetActive(false);
		}
		
		public void SetDepth(int depth)
		{
			if (_flashOperate != null)
			{
				_flashOperate.sortOffset = depth;
				transform.localPosition = RoomUtil.DepthToPos(transform.localPosition, depth);
			}
		}
		
		public void SetParam()
		{
			// Already shown, so it returns early and the in motion is not restarted; this must
			// follow Init, which creates the child.
			if (_flashOperate.gameObject.activeSelf)
			{
				return;
			}
			
			_boxCollider.enabled = true;
			_flashOperate.gameObject.SetActive(true);
			
			if (_flashOperate.flRoot == null)
			{
				_flashOperate.SetFlash();
			}
			
			OnEnable();
			_flashOperate.flRootMotion.SetMotionPlay("in");
		}
	}
}
