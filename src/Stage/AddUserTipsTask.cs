/*
 * Registers the TIPS the player has checked with the server and merges the server's list back into
 * local save data. SetParameter sends every key of the checked-TIPS dictionary as an int, and sets
 * get_tips to 1 only while no list has been loaded from the server. Parse adds any returned ids,
 * marks the data as loaded, clears the dirty flag and saves.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ユーザが入手したTIPSを登録する
	/// </summary>
	public class AddUserTipsTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddUserTipsTask()
		{
			this.type = ApiType.Type.GossipAddUserTips;
		}

		/// <summary>
		/// APIパラメータを格納
		/// </summary>
		public void SetParameter()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			AddUserTipsParam param = new AddUserTipsParam();

			List<int> tipsIdList = new List<int>();

			foreach (KeyValuePair<string, bool> kvp in localData.gossipSaveData._checkedGossipDictionary)
			{

				// Keys are stored as strings, and int.Parse throws on any key that is not a
				// decimal integer.
				tipsIdList.Add(int.Parse(kvp.Key));
			}

			param.tips_id_list = tipsIdList.ToArray();
			
			param.get_tips = 0;
			
			if( localData.gossipSaveData._LoadedFromServerFlag == 0 )
			{
				param.get_tips = 1;
			}
			
			this.Params = param;
		}

		/// <summary>
		/// データを解析して格納
		/// </summary>
		/// <returns></returns>
		override protected int Parse()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			int ret = base.Parse();
			if (ret != (int)GameDefine.RESULT_API_PARSE.OK) return ret;

			if ( ResponseData["data"].Count != 0 && ResponseData["data"].Keys.Contains("tips_id_list") )
			{
				for( int loopCount = 0; loopCount < ResponseData["data"]["tips_id_list"].Count; ++loopCount )
				{
					localData.gossipSaveData.Add( ResponseData["data"]["tips_id_list"][loopCount].ToInt() );
				}
				
				localData.gossipSaveData._LoadedFromServerFlag = 1;
			}
			
			localData.gossipSaveData.isDirtyLocalData = 0;
			
			localData.gossipSaveData.Save();

			return ret;
		}
	}
}
