/*
 * A component on a placed room item that runs a short pop-scale animation and owns the item's
 * polygon hit area. Init resets it, CreateCollider builds the collider from master collision data,
 * UpdateCollider and AlignCollider refresh or mirror it, and PointInCollider answers hit tests
 * while the component is active. StartScalAnimation reads the facing from the sign of the x scale.
 * Update then drives the scale along a curve for 0.2 seconds and snaps it to exactly 1, keeping
 * that facing.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	public class RoomItemScale : MonoBehaviour
	{
		public enum FlagType
		{
			Animation,	//	スケールアニメーション.
			
			Max,
		}
		float _animationTime;
		Vector3 _size;
		
		BitArray _flag = new BitArray((int)FlagType.Max);
		/// <summary>
		/// The facing used by the scale animation; Left goes with a negative x scale.
		/// </summary>
		RoomDefine.DirType _dirType = RoomDefine.DirType.Left;

		int _itemIndex;
		RoomItemCollider _itemCollider;

		public int itemIndex
		{
			get { return _itemIndex; }
		}

		public RoomDefine.DirType dirType
		{
			get { return _dirType; }
		}

		void Update()
		{
			//	アニメーション.
			if(_flag.Get((int)FlagType.Animation))
			{
				_animationTime += Time.deltaTime;
				// After 0.2 s the scale is set to exactly 1 with the facing's sign, and the flag
				// is cleared. The animation therefore ends on a clean value whatever the curve's
				// last sample was.
				if(0.2f < _animationTime)
				{
					switch(_dirType)
					{
					case RoomDefine.DirType.Left:
					{
						_size.x = -1.0f;
						_size.y =  1.0f;
					}break;
					case RoomDefine.DirType.Right:
					{
						_size.x =  1.0f;
						_size.y =  1.0f;
					}break;
					}
					this.transform.localScale = _size;
					_flag.Set((int)FlagType.Animation, false);
				}
				else
				{
					switch(_dirType)
					{
					case RoomDefine.DirType.Left:
					{
						// Both axes follow the same curve value at the elapsed time, and x is
						// negated for Left so the item keeps facing that way.
						_size.x = -Constants.Linear( ref RoomDefine.ANIMECURVE_ITEM_SCAL, _animationTime );
						_size.y =  Constants.Linear( ref RoomDefine.ANIMECURVE_ITEM_SCAL, _animationTime );
					}break;
					case RoomDefine.DirType.Right:
					{
						_size.x =  Constants.Linear( ref RoomDefine.ANIMECURVE_ITEM_SCAL, _animationTime );
						_size.y =  Constants.Linear( ref RoomDefine.ANIMECURVE_ITEM_SCAL, _animationTime );
					}break;
					}
					this.transform.localScale = _size;
				}
			}
		}

		public void Init(int ItemIndex)
		{
			this.gameObject.SetActive(true);

			_flag.SetAll(false);
			_animationTime = 0.0f;
			// Init resets neither the transform's scale nor _dirType; StartScalAnimation sets the
			// facing later.
			_size = Vector3.one;
			_itemIndex = ItemIndex;
		}

		public bool IsFlag(FlagType flagType)
		{
			return _flag.Get((int)flagType);
		}

		public void CreateCollider(int itemID, int itemLevel)
		{
			MasterRoomItemCollision masterCollider = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemCollision;
			MasterRoomItem.RoomItem masterItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemID);
			MasterRoomItemCollision.Record masterColliderRecord = masterCollider.GetRecord((int)masterItem.id, itemLevel);
			int colliderLevel = itemLevel;
			//	No Data.
			while(masterColliderRecord == null && 0 < colliderLevel)
			{
				// If the level has no record, lower levels are tried down to 0. For example, level
				// 3 with a record only at level 1 tries 3, 2, then 1. If no level has a record, no
				// collider is made, and ColliderOn, ColliderOff and PointInCollider then do
				// nothing or return false.
				masterColliderRecord = masterCollider.GetRecord((int)masterItem.id, --colliderLevel);
			}
			
			if(masterColliderRecord != null)
			{
				_itemCollider = new RoomItemCollider();
				_itemCollider.Create(this.gameObject, masterColliderRecord.points);
			}
		}
		
		public void UpdateCollider(int itemID, int itemLevel)
		{
			MasterRoomItemCollision masterCollider = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemCollision;
			MasterRoomItem.RoomItem masterItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemID);
			// Unlike CreateCollider, only the exact level is looked up, and with no record the
			// collider is left as it is. CreateCollider must have made _itemCollider first.
			MasterRoomItemCollision.Record masterColliderRecord = masterCollider.GetRecord((int)masterItem.id, itemLevel);
			if(masterColliderRecord != null)
			{
				_itemCollider.Update(this.gameObject, masterColliderRecord.points);
				// Update resets the points and offset from the unscaled data, then NagativeScale
				// mirrors both by the current x scale.
				_itemCollider.NagativeScale(this.gameObject.transform.localPosition, masterColliderRecord.points);
			}
		}

		public void AlignCollider(int itemID, int itemLevel)
		{
			MasterRoomItemCollision masterCollider = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemCollision;
			MasterRoomItem.RoomItem masterItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemID);
			MasterRoomItemCollision.Record masterColliderRecord = null;
			int colliderLevel = itemLevel;
			//	No Data.
			while(masterColliderRecord == null && 0 < colliderLevel)
			{
				// Post-decrement makes the search start at itemLevel and stop at 1. Level 0 is
				// never looked up here, so itemLevel 0 finds nothing.
				masterColliderRecord = masterCollider.GetRecord((int)masterItem.id, colliderLevel--);
			}
			
			if(masterColliderRecord != null)
			{
				_itemCollider.NagativeScale(this.gameObject.transform.localPosition, masterColliderRecord.points);
			}
		}

		public bool PointInCollider(Vector2 pt)
		{
			// Inactive or disabled items never report a hit.
			if(this.isActiveAndEnabled == true)
			{
				return (_itemCollider != null) ? _itemCollider.PointInCollider(pt) : false;
			}
			return false;
		}

		public void StartScalAnimation()
		{
			_animationTime = 0.0f;
			// A negative x scale means the item faces left, and that facing is kept for the whole
			// animation.
			if(this.transform.localScale.x < 0)
			{
				_dirType = RoomDefine.DirType.Left;
			}
			else
			{
				_dirType = RoomDefine.DirType.Right;
			}
			_flag.Set((int)FlagType.Animation, true);
		}

		public void ColliderOn()
		{
			if(_itemCollider != null)
			{
				_itemCollider.PolygonColiiderActivate(true);
			}
		}

		public void ColliderOff()
		{
			if(_itemCollider != null)
			{
				_itemCollider.PolygonColiiderActivate(false);
			}
		}
	}
}
