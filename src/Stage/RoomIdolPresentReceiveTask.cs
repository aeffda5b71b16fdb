/*
 * Sends the rewards claimed from a character's present and, on success, updates the present count.
 * SetParameter copies each entry of the given list, in order, into a reward array of the same
 * length. Parse reads only present_count from the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
    //-----------------------------------------------------------------------
    // アイドルプレゼント受取
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] アイドルプレゼント受取.
    /// </summary>
    public class RoomIdolPresentReceiveTask : BaseTask
    {
		/// <summary>
		/// One reward as serialized: the room item id, reward type, reward ID and count, taken from
		/// one RoomIdolPresent.Data.
		/// </summary>
		public class RoomIdolPresentRewardParam
		{
			public int	id;				// room_item_id
			public int	reward_type;
			public int	reward_id;		// request時て報酬itemIdを明示
			public int	reward_num;		// request時て報酬数を明示

			public RoomIdolPresentRewardParam( int id, int rewardType, int rewardId, int rewardNum )
			{
				this.id		= id;
				reward_type	= rewardType;
				reward_id	= rewardId;
				reward_num	= rewardNum;
			}
		}

        public class RoomIdolPresentReceiveTaskParam : BaseParam
        {
			public int									chara_id;
			public RoomIdolPresentRewardParam[]			reward_list;
        }

		//==============================================================
		// public functions
		public RoomIdolPresentReceiveTask()
		{
			type = ApiType.Type.RoomIdolPresent;
		}

		public void SetParameter( int charaId, List<RoomIdolPresent.Data> receiveDataList )
		{
			RoomIdolPresentReceiveTaskParam param	= new RoomIdolPresentReceiveTaskParam();

			param.chara_id		= charaId;
			// The array length equals the list count; an empty list sends an empty reward_list.
			param.reward_list	= new RoomIdolPresentRewardParam[ receiveDataList.Count ];
			for( int i = 0; i < param.reward_list.Length; i++ )
			{
				RoomIdolPresent.Data data	= receiveDataList[ i ];
				param.reward_list[ i ]		= new RoomIdolPresentRewardParam( data.id, data.rewardType, data.rewardId, data.rewardNum );
			}

			Params				= param;
		}

		//==============================================================
		// protected functions
		protected override int Parse()
		{
			// 結果コードチェック
			int rslt = base.Parse();
			if( rslt != RESULT_OK )
			{
				// Non-OK results leave the present count unchanged.
				return rslt;
			}

			JsonData data			= ResponseData[ "data" ];

			// プレゼント所持数
			int presentCount	= data[ "present_count" ].ToInt();
			SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber( presentCount );	// プレゼント所持数更新

			return rslt; 
		}
    }
}
