/*
 * Builds and drives one visual layer of a room item, made of Spine animations or sprites, as a
 * single instance or a pair. Create loads the prefab once or twice under the parent and records
 * the layout in _parts. ChangeObjectBase or ChangeObjectFront then load the item's art for a level
 * and hook Spine events. SetPos places the instances, and SetActive(DirType) shows the one
 * matching the facing. Most methods switch on _parts and act on each instance in the list that
 * exists, so Spine-only calls do nothing on a sprite layer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Stage
{
	public class RoomItemObjectBase
	{
		/// <summary>
		/// Bit positions in _flag; Max is the number of bits.
		/// </summary>
		enum eFlag
		{
			Spine = 0,
			Reverse,
			Max,
		}
		/// <summary>
		/// Spine and Sprite hold one instance, and the LR variants hold two. None stays in _parts
		/// until Create runs.
		/// </summary>
		public enum eParts
		{
			None = 0,
			Spine,
			SpineLR,
			Sprite,
			SpriteLR,
			MAXl,
		}
		eParts _parts;
		public eParts parts
		{
			get { return _parts; }
		}

		/// <summary>
		/// Records whether Create chose Spine and whether it built a pair. Both bits are false
		/// until then.
		/// </summary>
		BitArray _flag = new BitArray((int)eFlag.Max);
		List<SpineAnimation> _spine;
		List<SpriteHandle> _sprite;
		/// <summary>
		/// Set only for Spine layers, and passed on when a Spine "se" event plays a sound.
		/// </summary>
		int _seLoadNo;
		
		//--------------------------------------------------------------------------------------------------------------
		public RoomItemObjectBase(){}

		/// <summary>
		/// Only one of _spine and _sprite is allocated; the other stays null. Each instance is a
		/// child of parent made from a separate load of the same prefab.
		/// </summary>
		public void Create(GameObject parent, bool isSpine, bool isReverse, int seLoadNo)
		{
			if(isSpine)
			{
				_spine = new List<SpineAnimation>();
				_flag.Set((int)eFlag.Spine, true);

				if(isReverse)
				{
					_flag.Set((int)eFlag.Reverse, true);
					_parts = eParts.SpineLR;
					_spine.Add( NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSpine", false, false ) as GameObject ).GetComponent< SpineAnimation >() );
					_spine.Add( NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSpine", false, false ) as GameObject ).GetComponent< SpineAnimation >() );
				}
				else
				{
					_parts = eParts.Spine;
					_spine.Add( NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSpine", false, false ) as GameObject ).GetComponent< SpineAnimation >() );
				}

				_seLoadNo = seLoadNo;
			}
			else
			{
				_sprite = new List<SpriteHandle>();
				if(isReverse)
				{
					_flag.Set((int)eFlag.Reverse, true);
					_parts = eParts.SpriteLR;
					_sprite.Add(NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSprite", false, false) as GameObject ).GetComponent< SpriteHandle >() );
					_sprite.Add(NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSprite", false, false) as GameObject ).GetComponent< SpriteHandle >() );

				}
				else
				{
					_parts = eParts.Sprite;
					_sprite.Add( NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Room/Map/RoomItemBaseSprite", false, false) as GameObject ).GetComponent< SpriteHandle >() );

				}
			}
		}

		public void ChangeObjectBase(int itemId, int itemLevel)
		{
			// Art is loaded by the id of the record that RoomUtil returns, not by itemId directly.
			MasterRoomItem.RoomItem  masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemId);
			switch(_parts)
			{
			case eParts.Spine:
			{
				// Each Spine instance is re-initialized before its new art is applied.
				_spine[0].Init(null);
				_spine[0].ChangeSpriteItemBase(masterRoomItem.id, itemLevel);
			}break;
				
			case eParts.SpineLR:
			{
				_spine[0].Init(null);
				_spine[0].ChangeSpriteItemBaseRight(masterRoomItem.id, itemLevel);
				_spine[1].Init(null);
				_spine[1].ChangeSpriteItemBaseLeft(masterRoomItem.id, itemLevel);
				
			}break;
				
			case eParts.Sprite:
			{
				_sprite[0].Init();
				_sprite[0].ChangeMaterial(masterRoomItem.id, itemLevel);
			}break;
				
			case eParts.SpriteLR:
			{
				_sprite[0].Init();
				_sprite[0].ChangeMaterialRight(masterRoomItem.id, itemLevel);
				_sprite[1].Init();
				_sprite[1].ChangeMaterialLeft(masterRoomItem.id, itemLevel);
			}break;
			}

			// Events are hooked after the art change because AddEventCallback reads the event list
			// of the skeleton data loaded now.
			AddEventCallback();
		}

		public void ChangeObjectFront(int itemId, int itemLevel)
		{
			MasterRoomItem.RoomItem  masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemId);
			switch(_parts)
			{
			case eParts.Spine:
			{
				_spine[0].Init(null);
				_spine[0].ChangeSpriteItemFront(masterRoomItem.id, itemLevel);
			}break;
				
			case eParts.SpineLR:
			{
				_spine[0].Init(null);
				_spine[0].ChangeSpriteItemFrontRight(masterRoomItem.id, itemLevel);
				_spine[1].Init(null);
				_spine[1].ChangeSpriteItemFrontLeft(masterRoomItem.id, itemLevel);
				
			}break;
				
			// Sprite layouts get no front art here. The AddEventCallback call after the switch
			// returns at once for them, because _spine is null.
			case eParts.Sprite:
			{
			}break;
				
			case eParts.SpriteLR:
			{
			}break;
			}

			AddEventCallback();
		}
		
		public void SetPos(Vector3 pos, RoomDefine.eItemType posType, int itemId, int level)
		{
			MasterRoomItemOffset masterOffset = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemOffset;
			switch(_parts)
			{
			case eParts.Spine:
			{
				// Floor items take pos as given, while a single Spine on a wall is placed at -pos.
				switch(posType)
				{
				case RoomDefine.eItemType.Floor:
				{
					_spine[0].gameObject.transform.localPosition = pos;
				}break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
				{
					_spine[0].gameObject.transform.localPosition = -pos;
				}break;
				}
			}break;
				
			case eParts.SpineLR:
			{
				switch(posType)
				{
				case RoomDefine.eItemType.Floor:
				{
					// Instance 0 gets pos with x negated and instance 1 gets the original pos. For
					// example, pos (30, 10) puts 0 at (-30, 10) and 1 at (30, 10); the second
					// negation restores x. Floor and wall cases do the same.
					pos.x *= -1.0f;
					_spine[0].gameObject.transform.localPosition = pos;
					pos.x *= -1.0f;
					_spine[1].gameObject.transform.localPosition = pos;
				}break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
				{
					pos.x *= -1.0f;
					_spine[0].gameObject.transform.localPosition = pos;
					pos.x *= -1.0f;
					_spine[1].gameObject.transform.localPosition = pos;
				}break;
				}
			}break;
				
			case eParts.Sprite:
			{
				switch(posType)
				{
				case RoomDefine.eItemType.Floor:
				{
					// The last argument picks the offset record: 0 for a single sprite, and for a
					// pair 2 for instance 0 and 1 for instance 1.
					_sprite[0].SetPos(pos, masterOffset.Get(itemId, (byte)level, 0));
				}break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
				{
					_sprite[0].SetPosWallRight(-pos, masterOffset.Get(itemId, (byte)level, 0));
				}break;
				}
			}break;
				
			case eParts.SpriteLR:
			{
				switch(posType)
				{
				case RoomDefine.eItemType.Floor:
				{
					pos.x *= -1.0f;
					_sprite[0].SetPos(pos, masterOffset.Get(itemId, (byte)level, 2));
					pos.x *= -1.0f;
					_sprite[1].SetPos(pos, masterOffset.Get(itemId, (byte)level, 1));
				}break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
				{
					// Wall pairs are not mirrored in x. Instance 0 takes pos through the left-wall
					// setter and instance 1 takes -pos through the right-wall setter.
					_sprite[0].SetPosWallLeft( pos, masterOffset.Get(itemId, (byte)level, 2));
					_sprite[1].SetPosWallRight(-pos, masterOffset.Get(itemId, (byte)level, 1));
				}break;
				}
			}break;
			}
		}

		/// <summary>
		/// Destroys every created child and nulls both lists. _parts and _flag keep their values.
		/// </summary>
		public void DestroyAll()
		{
			if(_spine != null)
			{
				for(int i = 0;i < _spine.Count;i ++)
				{
					UnityEngine.Object.Destroy(_spine[i].gameObject);
				}
				_spine.Clear();
				_spine = null;
			}

			if(_sprite != null)
			{
				for(int i = 0;i < _sprite.Count;i ++)
				{
					UnityEngine.Object.Destroy(_sprite[i].gameObject);
				}
				_sprite.Clear();
				_sprite = null;
			}
		}

		public void PlayAnime(string animeName, bool loop)
		{
			switch(_parts)
			{
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].PlayAnime(animeName, loop);
					}
				}break;
			}
		}

		public void PlayAnimeEx(string animeName, bool loop)
		{
			switch(_parts)
			{
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].PlayAnimeEx(animeName, loop);
					}
				}break;
			}
		}

		public void UpdateAnimation()
		{
			switch(_parts)
			{
				case eParts.Spine:
				case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						SpineAnimation s = _spine[i];

						// Updating by zero seconds applies the current animation pose at once
						// without advancing its time.
						s.skeletonAnimation.Update(0.0f);
					}
				}break;
			}
		}

		public void EntryAnime(string animeName, bool loop, float delay = 0)
		{
			switch(_parts)
			{
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].EntryAnime(animeName, loop, delay);
					}
				}break;
			}
		}

		public bool IsAnimeName(string animeName)
		{
			switch(_parts)
			{
			case eParts.Spine:
			case eParts.SpineLR:
				{
					// Only instance 0 is asked, and its answer stands for the whole layer. Sprite
					// layers always answer false.
					return _spine[0].IsAnimation(animeName);
				}
			}

			return false;
		}

		public Dictionary<string, Spine.Animation> GetAnimations()
		{
			switch(_parts)
			{

			case eParts.Spine:
			case eParts.SpineLR:
				{
					return _spine[0].GetAnimations();
				}
			}
		
			return null;
		}

		public string GetRunAnimation()
		{
			switch(_parts)
			{
			case eParts.Spine:
			case eParts.SpineLR:
			{
				// Reports the name set on instance 0's SkeletonAnimation; sprite layers and an
				// uncreated layer get null.
				return _spine[0].skeletonAnimation.AnimationName;
			}
			}
			
			return null;
		}

		public void SetDepth(int depth)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			case eParts.SpriteLR:
				{
					for(int i = 0;i < _sprite.Count;i ++)
					{
						_sprite[i].SetDepth(depth);
					}
				}break;
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].SetDepth(depth);
					}
				}break;
			}
		}

		public void SetColor(Color color)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			case eParts.SpriteLR:
				{
					for(int i = 0;i < _sprite.Count;i ++)
					{
						_sprite[i].SetColor(color);
					}
				}break;
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].SetColor(color);
					}
				}break;
			}
		}

		public void SetActive(bool active)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			case eParts.SpriteLR:
				{
					for(int i = 0;i < _sprite.Count;i ++)
					{
						_sprite[i].gameObject.SetActive(active);
					}
				}break;
			case eParts.Spine:
			case eParts.SpineLR:
				{
					for(int i = 0;i < _spine.Count;i ++)
					{
						_spine[i].gameObject.SetActive(active);
					}
				}break;
			}
		}

		/// <summary>
		/// Single layouts are always shown. A pair shows index 1 for Right and index 0 for Left;
		/// any other direction leaves both instances as they are.
		/// </summary>
		public void SetActive(RoomDefine.DirType dirType)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			{
				_sprite[0].gameObject.SetActive(true);
			}break;

			case eParts.SpriteLR:
			{
				switch(dirType)
				{
				case RoomDefine.DirType.Right:
				{
					_sprite[0].gameObject.SetActive(false);
					_sprite[1].gameObject.SetActive(true);
				}break;

				case RoomDefine.DirType.Left:
				{
					_sprite[0].gameObject.SetActive(true);
					_sprite[1].gameObject.SetActive(false);
				}break;
				}
			}break;
			case eParts.Spine:
				{
					_spine[0].gameObject.SetActive(true);
				}break;

			case eParts.SpineLR:
				{
					switch(dirType)
					{
					case RoomDefine.DirType.Right:
						{
							_spine[0].gameObject.SetActive(false);
							_spine[1].gameObject.SetActive(true);
						}break;
						
					case RoomDefine.DirType.Left:
						{
							_spine[0].gameObject.SetActive(true);
							_spine[1].gameObject.SetActive(false);
						}break;
					}
				}break;
			}
		}

		/// <summary>
		/// For a pair, Right maps to index 1 and Left to index 0. Any other direction, or a layer
		/// not yet created, falls through to null.
		/// </summary>
		public GameObject GetGameObject(RoomDefine.DirType dirType)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			{
				return _sprite[0].gameObject;
			}
			
			case eParts.SpriteLR:
			{
				switch(dirType)
				{
				case RoomDefine.DirType.Right:
				{
					return _sprite[1].gameObject;
				}
				
				case RoomDefine.DirType.Left:
				{
					return _sprite[0].gameObject;
				}
				}
			}break;
				
			case eParts.Spine:
			{
				return _spine[0].gameObject;
			}
			
			case eParts.SpineLR:
			{
				switch(dirType)
				{
				case RoomDefine.DirType.Right:
				{
					return _spine[1].gameObject;
				}
				
				case RoomDefine.DirType.Left:
				{
					return _spine[0].gameObject;
				}
				}
			}break;
			}

			return null;
		}

		/// <summary>
		/// Unlike GetGameObject, every direction except Right falls back to index 0 here. Sprite
		/// layers get null.
		/// </summary>
		public SpineAnimation GetSpineAnimation(RoomDefine.DirType dirType)
		{
			switch(_parts)
			{
			case eParts.Spine:
			{
				return _spine[0];
			}
				
			case eParts.SpineLR:
			{
				switch(dirType)
				{
				case RoomDefine.DirType.Right:
				{
					return _spine[1];
				}
					
				default:
				{
					return _spine[0];
				}
				}
			}
			}

			return null;
		}

		public SpriteHandle GetSpriteHandle(RoomDefine.DirType dirType)
		{
			switch(_parts)
			{
			case eParts.Sprite:
			{
				return _sprite[0];
			}
				
			case eParts.SpriteLR:
			{
				switch(dirType)
				{
				case RoomDefine.DirType.Right:
				{
					return _sprite[1];
				}
					
				default:
				{
					return _sprite[0];
				}
				}
			}
			}
			
			return null;
		}

		public bool IsSpine()
		{
			return _flag.Get((int)eFlag.Spine);
		}
		
		public bool IsReverse()
		{
			return _flag.Get((int)eFlag.Reverse);
		}

		//--------------------------------------------------------------------------------------------------------------
		void 	AddEventCallback()
		{
			// Sprite layers have no Spine events to hook.
			if(_spine == null)
				return;

			for(int i = 0;i < _spine.Count;i ++)
			{
				SpineAnimation spine = _spine[i];

				Spine.AnimationState state = spine.skeletonAnimation.state;
				List<Spine.EventData> events = state.Data.skeletonData.events;

				// A delegate is set only on instances whose skeleton data defines at least one
				// event. This runs on every ChangeObjectBase and ChangeObjectFront call.
				if(1 <= events.Count)
				{
					spine.SetAnimeEventDelegate(SpineEventDelegate);
				}
			}
		}

		void 	SpineEventDelegate (Spine.AnimationState state, int trackIndex, Spine.Event e) 
		{
			// Only events named "se" are handled. Their string names the sound, which is played
			// with the load number saved by Create; empty strings are ignored.
			switch(e.Data.name)
			{
			case "se":	//	se.
				{
					if(string.IsNullOrEmpty(e.String) == false)
					{
						RoomUtil.PlayRoomSeAnime(e.String, _seLoadNo);	
					}
				}break;
			}
		}
	}
}
