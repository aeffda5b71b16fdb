/*
 * Looks up the mapping between jewel shop IDs and SC item IDs in the premium SC master table. It
 * also keeps, per SC item ID, a usage-limit timestamp for the purchase-status dialog. Each getter
 * returns -1 when nothing is found.
 */
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// プレミアムSCデータ
	/// </summary>
	public class WorkScData
	{
		#region フィールド

		/// <summary>
		/// Keyed by SC item ID; entries are added or overwritten but never removed here.
		/// </summary>
		private Dictionary<int, long> _scUseLimitTimeDic = new Dictionary<int, long>();

		#endregion //フィールド

		#region メソッド

		/// <summary>
		/// 対象のジュエルショップIDに対応したSCアイテムIDを返す
		/// </summary>
		/// <param name="shopId">ジュエルショップID</param>
		/// <returns>SCアイテムID</returns>
		public int GetScItemId(int shopId)
		{
			var table = SingletonMonoBehaviour<MasterDataManager>.instance.masterPremiumScDetail;
			var data = table.GetWithJewelShopId( shopId );
			if(data != null)
			{
				return (int)data.itemId;
			}
			return -1;
		}

		/// <summary>
		/// 対象のSCアイテムIDに対応したジュエルショップIDを返す
		/// </summary>
		/// <param name="itemId">SCアイテムID</param>
		/// <returns>ジュエルショップID</returns>
		public int GetScShopId(int itemId)
		{
			var table = SingletonMonoBehaviour<MasterDataManager>.instance.masterPremiumScDetail;
			var data = table.Get( itemId );
			if(data != null)
			{
				return (int)data.jewelShopId;
			}
			return -1;
		}
		
		/// <summary>
		/// 購入状態ダイアログに表示するSCの利用期限を登録する
		/// </summary>
		/// <param name="itemId">対象のSCアイテムID</param>
		/// <param name="timeStamp">登録するタイムスタンプ</param>
		public void AddScUseLimitTime(int itemId, long timeStamp)
		{
			if(_scUseLimitTimeDic.ContainsKey(itemId))
			{
				// A second registration for the same item replaces the earlier timestamp.
				_scUseLimitTimeDic[itemId] = timeStamp;
			}
			else
			{
				_scUseLimitTimeDic.Add(itemId, timeStamp);
			}
		}
		
		/// <summary>
		/// 購入状態ダイアログに表示するSCの利用期限を取得する
		/// </summary>
		/// <param name="itemId">対象のSCアイテムID</param>
		/// <returns>利用期限のタイムスタンプ、未登録の場合は-1</returns>
		public long GetScUseLimitTime(int itemId)
		{
			if(_scUseLimitTimeDic.ContainsKey(itemId)) 
			{
				return _scUseLimitTimeDic[itemId];
			}

			// A stored value of -1 cannot be told apart from an unregistered item.
			return -1;
		}
		
		#endregion //メソッド
	}
}
