/*
 * Shows a sound booth icon on a floor item in the player's own room, unless the local room save
 * data says all music has already been viewed. CreateObject builds only that icon, and the depth
 * and transform overrides touch only the icon. The icon starts hidden while the item has no serial
 * ID or position (-1). StartSetupAnimation shows it and sets it up. DeleteSoundBoothIcon destroys
 * it and clears the field, after which every check and toggle does nothing.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// The depth and transform overrides below handle only the icon.
	/// </summary>
	public class RoomItemFloorSoundBooth : RoomItemFloor
	{
		private RoomSoundBoothIcon _soundBoothIcon = null;

		/** コンストラクタ */
		public RoomItemFloorSoundBooth(){}

		/** タイプ */
		public override RoomItemBase.eType type { get { return RoomItemBase.eType.FloorSoundBooth; } }

		protected override void CreateObject()
		{
			// Outside the own room no icon is made, so _soundBoothIcon stays null.
			if (!IsMineRoom()) {
				return;
			}

			CreateSoundBoothIcon();

		}

		private void CreateSoundBoothIcon()
		{
			//全曲解放で表示しない.
			SingletonMonoBehaviour<LocalData>.instance.roomSaveData.Load();
			// The save data is loaded again just before the all-music check, so the check uses the
			// stored state.
			if( SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsAlreadyLookedAllMusic() )
			{
				return;
			}

			// The icon is created through RoomUtil.AddChildGetComponent under itemRootObj from the
			// prefab path, then initialised with this item's index.
			_soundBoothIcon = RoomUtil.AddChildGetComponent<RoomSoundBoothIcon>(itemRootObj, "Prefabs/Room/Parts/RoomSoundBoothIcon");
			_soundBoothIcon.Init(itemIndex);
			// If either the serial ID or the position is -1, the icon stays hidden and SetParam is
			// skipped until the setup animation starts.
			if (serialID == -1 || workItemData._posNo == -1) {
				_soundBoothIcon.gameObject.SetActive(false);
			} else {
				_soundBoothIcon.gameObject.SetActive(true);
				_soundBoothIcon.SetParam();
			}

		}

		public override void SetObjectSortDepth(int depth)
		{
			if (_soundBoothIcon == null) { return; }
			_soundBoothIcon.SetDepth( depth );
		}

		public override void StartSetupAnimation()
		{
			base.StartSetupAnimation ();
			if (_soundBoothIcon != null) { 
				_soundBoothIcon.gameObject.SetActive (true);
				_soundBoothIcon.SetParam ();
			}
		}


		// オブジェクトトランスフォーム更新.
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			if (_soundBoothIcon == null) { return; }
			_soundBoothIcon.transform.localScale		= scale;
			_soundBoothIcon.transform.localPosition	= pos;
		}


		public void DeleteSoundBoothIcon()
		{
			_soundBoothIcon.gameObject.SetActive(false);
			// Unity's Destroy takes effect at the end of the frame, so the icon is deactivated
			// first to hide it at once.
			UnityEngine.Object.Destroy(_soundBoothIcon.gameObject);
			// Clearing the reference makes IsSoundBoothIcon return false and the other methods
			// skip the icon afterwards.
			_soundBoothIcon = null;
		}

		// サウンドブースアイコンチェック.
		public bool IsSoundBoothIcon()
		{
			if( _soundBoothIcon == null )
			{
				return( false );
			}
			return( _soundBoothIcon.gameObject.activeSelf );
		}

		// サウンドブースアイコン有効設定.
		public void SetSoundBoothIconEnable( bool enable )
		{
			if( _soundBoothIcon == null )
			{
				return;
			}
			_soundBoothIcon.gameObject.SetActive( enable );
		}
	}
}
