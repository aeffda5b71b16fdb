/*
 * Wraps a list of Story master IDs in OnetimeStoryData objects, one per ID, kept in input order
 * with duplicates preserved.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{	
	public class WorkOnetimeStoryData
	{
		public class OnetimeStoryData
		{
			private ObscuredInt	_id;
			
			/// <summary>
			/// Storyマスター.ID
			/// </summary>
			public ObscuredInt id
			{
				get{ return _id; }
				set{ _id = value; }
			}
		}
		
		private List<OnetimeStoryData> _list		= new List<OnetimeStoryData>();
		public List<OnetimeStoryData> list	{ get{ return _list; } }

		/// <summary>
		/// A null idList throws here; an empty one leaves the list empty.
		/// </summary>
		public WorkOnetimeStoryData( List<int> idList )
		{
			// リストのセットアップ
			for( int i = 0; i < idList.Count; i++ )
			{
				OnetimeStoryData d	= new OnetimeStoryData();
				d.id				= idList[i];

				_list.Add( d );
			}
		}
	}
}
