/*
 * Holds up to two visual layers of one room item, a base object and a front object, built from the
 * item's anime master data. It forwards animation requests to whichever layers exist. Each play
 * method first checks that the layer exists, then that it has the named animation, so a missing
 * layer or animation is skipped quietly. DestroyAll tears both layers down and nulls them, after
 * which the forwarding methods do nothing.
 */
using UnityEngine;

namespace Stage
{
	public class RoomItemObject
	{
		public RoomItemObject(){}

		RoomItemObjectBase _baseObject;
		public RoomItemObjectBase baseObject
		{
			get { return _baseObject; }
		}

		RoomItemObjectBase _frontObject;
		public RoomItemObjectBase frontObject
		{
			get { return _frontObject; }
		}

		public void Create( RoomWorkTempItemSetData itemSetData, GameObject parent  )
		{
			//	ベースオブジェクト.
			if( itemSetData._masterAnime.IsBase() )
			{
				_baseObject = new RoomItemObjectBase();

				//	アニメーションIDが0かどうかでアセットバンドルのリソースにあるかどうか.
				if( itemSetData._masterAnime.animeId == 0 )
				{
					// With anime ID 0 the base is always built from sprites, and its reverse
					// setting comes from the set data instead of the master record.
					_baseObject.Create(parent, false, itemSetData._isBaseReverse, (int)itemSetData._masterAnime.seLoadNo);
				}
				else
				{
					_baseObject.Create(parent, (bool)itemSetData._masterAnime.IsBaseSpine(), (bool)itemSetData._masterAnime.IsBaseReverse(), (int)itemSetData._masterAnime.seLoadNo);
				}
			}

			//	フロントオブジェクト.
			if( itemSetData._masterAnime.IsFront() )
			{
				// The front layer takes its spine and reverse settings from the master record and
				// shares the base's sound load number.
				_frontObject = new RoomItemObjectBase();
				_frontObject.Create(parent, (bool)itemSetData._masterAnime.IsFrontSpine(), (bool)itemSetData._masterAnime.IsFrontReverse(), (int)itemSetData._masterAnime.seLoadNo);
			}
		}

		public void DestroyAll()
		{
			if(_baseObject != null)
			{	_baseObject.DestroyAll();	_baseObject = null;	}
			if(_frontObject != null)
			{	_frontObject.DestroyAll();	_frontObject = null;}
		}

		public virtual void PlayWaitAnime()
		{
			//	ベースオブジェクト.
			if( IsBase() && baseObject.IsAnimeName( "idle" ) )
			{
				baseObject .PlayAnimeEx( "idle", true );
			}
			
			//	フロントオブジェクト.
			if( IsFront() && frontObject.IsAnimeName( "idle" ) )
			{
				frontObject.PlayAnimeEx( "idle", true );
			}
		}

		public void PlayAnimeCheckRunAnime(string playAnimeName, string checkRunAnime)
		{
			//	ベースオブジェクト.
			if( IsBase() && baseObject.IsAnimeName( playAnimeName ) && checkRunAnime.Contains(baseObject.GetRunAnimation()) )
			{
				baseObject .PlayAnimeEx( playAnimeName, true );
			}
			
			//	フロントオブジェクト.
			if( IsFront() && frontObject.IsAnimeName( playAnimeName ) && checkRunAnime.Contains(frontObject.GetRunAnimation()))
			{
				frontObject.PlayAnimeEx( playAnimeName, true );
			}
		}

		public void UpdateAnimation()
		{
			if(IsBase())
			{
				baseObject.UpdateAnimation();
			}

			if(IsFront() )
			{
				frontObject.UpdateAnimation();
			}
		}

		public virtual void EntryWaitAnime()
		{
			// The idle animation is entered through EntryAnime with its default delay of 0.
			if( IsBase() && baseObject.IsAnimeName( "idle" ) )
			{
				baseObject .EntryAnime( "idle", true );
			}
			
			//	フロントオブジェクト.
			if( IsFront() && frontObject.IsAnimeName( "idle" ) )
			{
				frontObject.EntryAnime( "idle", true );
			}
		}

		/// <summary>
		/// Differs from PlayMoveLvupAnimeEx only in calling PlayAnime rather than PlayAnimeEx on
		/// each layer.
		/// </summary>
		public void PlayMoveLvupAnime()
		{
			//	ベースオブジェクト.
			if( IsBase() && baseObject.IsAnimeName( "level_up" ) )
			{
				baseObject .PlayAnime( "level_up", true );
			}
			
			//	フロントオブジェクト.
			if( IsFront() && frontObject.IsAnimeName( "level_up" ) )
			{
				frontObject.PlayAnime( "level_up", true );
			}
		}

		public void PlayMoveLvupAnimeEx()
		{
			//	ベースオブジェクト.
			if( IsBase() && baseObject.IsAnimeName( "level_up" ) )
			{
				baseObject .PlayAnimeEx( "level_up", true );
			}
			
			//	フロントオブジェクト.
			if( IsFront() && frontObject.IsAnimeName( "level_up" ) )
			{
				frontObject.PlayAnimeEx( "level_up", true );
			}
		}

		public bool IsBase()
		{
			return ( baseObject != null ) ? true : false;
		}

		public bool IsFront()
		{
			return ( frontObject != null ) ? true : false;
		}
	}
}
