/*
 * Holds the client's present-box state. PresentData describes one present: each reward, time and
 * text field is kept in an anti-cheat obscured type and exposed through a plain get/set property.
 * The outer class owns four collections of these records and a present counter. The collections
 * are handed out by reference through get-only properties, so code elsewhere fills, reads and
 * clears them in place; nothing in this class adds entries itself. The counter changes only
 * through AddPresentNumber and SetPresentNumber.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// プレゼントリストを管理する
	/// </summary>
	public class WorkPresentData
	{
		/// <summary>
		/// プレゼントボックス　プレゼント内容
		/// </summary>
		public class PresentData
		{
			/// <summary>
			/// プレゼントID
			/// </summary>
			private ObscuredLong _presentId;
			public ObscuredLong presentId{ get{ return _presentId; }  set{ _presentId = value; }}

			/// <summary>
			/// リワードのタイプ
			/// </summary>
			private ObscuredInt _rewardType;
			public ObscuredInt rewardType{ get{ return _rewardType; }  set{ _rewardType = value; }}

			/// <summary>
			/// アイテムのカテゴリ
			/// </summary>
			private ObscuredInt _rewardItemCategory;
			public ObscuredInt rewardItemCategory{ get{ return _rewardItemCategory; }  set{ _rewardItemCategory = value; }}

			/// <summary>
			/// アイテムの場合は種類
			/// </summary>
			private ObscuredInt _rewardId;
			public ObscuredInt rewardId{ get{ return _rewardId; }  set{ _rewardId = value; }}

			/// <summary>
			/// アイテムの場合は数
			/// </summary>
			private ObscuredInt _rewardCount;
			public ObscuredInt rewardCount{ get{ return _rewardCount; }  set{ _rewardCount = value; }}

			/// <summary>
			/// カード、アイテムの場合はレベル
			/// </summary>
			private ObscuredInt _rewardLevel;
			public ObscuredInt rewardLevel{ get{ return _rewardLevel; }  set{ _rewardLevel = value; }}

			/// <summary>
			/// パーツカードの場合は上限移動回数
			/// </summary>
			private ObscuredInt _rewardStep;
			public ObscuredInt rewardStep{ get{ return _rewardStep; }  set{ _rewardStep = value; }}

			/// <summary>
			/// デッキの場合は経験値
			/// </summary>
			private ObscuredInt _rewardExp;
			public ObscuredInt rewardExp{ get{ return _rewardExp; }  set{ _rewardExp = value; }}

			/// <summary>
			/// カードの場合は愛情度
			/// </summary>
			private ObscuredInt _rewardLove;
			public ObscuredInt rewardLove{ get{ return _rewardLove; }  set{ _rewardLove = value; }}

			/// <summary>
			/// カードの場合はスキルレベル
			/// </summary>
			private ObscuredInt _rewardSkillLevel;
			public ObscuredInt rewardSkillLevel{ get{ return _rewardSkillLevel; }  set{ _rewardSkillLevel = value; }}

			/// <summary>
			/// 取得日時（タイムスタンプ）
			/// </summary>
			private ObscuredLong _getTime;
			public ObscuredLong getTime{ get{ return _getTime; }  set{ _getTime = value; }}

			/// <summary>
			/// 受取期限タイプ
			/// </summary>
			private ObscuredInt _limitType;
			public ObscuredInt limitType{ get{ return _limitType; }  set{ _limitType = value; }}

			/// <summary>
			/// 説明文
			/// </summary>
			private ObscuredString _text;
			public ObscuredString text{ get{ return _text; }  set{ _text = value; }}

			/// <summary>
			/// 期限タイムスタンプ（0:無期限 0以外:プレゼント獲得日時から指定された時間）
			/// </summary>
			private ObscuredLong _rewardLimitTime;
			public ObscuredLong rewardLimitTime{ get{ return _rewardLimitTime; }  set{ _rewardLimitTime = value; }}

			/// <summary>
			/// 生成日時
			/// </summary>
			private ObscuredString _createTime;
			public ObscuredString createTime{ get{ return _createTime; }  set{ _createTime = value; }}

			/// <summary>
			/// 更新日時
			/// </summary>
			private ObscuredString _updateTime;
			public ObscuredString updateTime{ get{ return _updateTime; }  set{ _updateTime = value; }}

			public ObscuredInt GetRewardPlusParam(int param)
			{
				return 0;
			}
		}

		/// <summary>
		/// 直近のAPIを叩いて取得したプレゼントリスト
		/// </summary>
		List<PresentData> _lastApiPresentList = new List<PresentData>();
		/// <summary>
		/// The property has no setter, but it returns the live list, so callers add and remove
		/// entries directly; the list instance itself is never replaced.
		/// </summary>
		public List<PresentData> lastApiPresentList{ get{ return _lastApiPresentList; }}

		/// <summary>
		/// プレゼントリスト
		/// </summary>
		Dictionary<long, PresentData> _dictionary = new Dictionary<long, PresentData>();
		/// <summary>
		/// Keyed by long, but nothing here ties a key to the presentId of the record stored under
		/// it, so whoever inserts must keep the two consistent; Dictionary.Add with a key already
		/// present throws.
		/// </summary>
		public Dictionary<long, PresentData> dictionary{ get{ return _dictionary; }}

		/// <summary>
		/// ログ
		/// </summary>
		Dictionary<long, PresentData> _logDictionary = new Dictionary<long, PresentData>();
		/// <summary>
		/// Kept apart from dictionary, so a record may sit in either or both; this class never
		/// moves entries between them.
		/// </summary>
		public Dictionary<long, PresentData> logDictionrary{ get{ return _logDictionary; }}

		/// <summary>
		/// 取得プレゼントリスト
		/// </summary>
		List<PresentData> _getPresentList = new List<PresentData>();
		/// <summary>
		/// Like the other collections, this is exposed by reference and filled by callers.
		/// </summary>
		public List<PresentData> getPresentList{ get{ return _getPresentList; }}

		/// <summary>
		/// プレゼントが存在するかを表す値(ObscuredInt版)
		/// </summary>
		private ObscuredInt _presentNumber;
		public ObscuredInt presentNumber { get { return _presentNumber; } }

		public void AddPresentNumber(int addNumber)
		{
			// Adds without any clamp, so a negative addNumber lowers the count: starting at 3,
			// AddPresentNumber(-1) leaves 2, and further calls can take it below zero.
			_presentNumber += addNumber;
		}

		public void SetPresentNumber(int setNumber)
		{
			// Overwrites the count outright, discarding whatever AddPresentNumber accumulated.
			_presentNumber = setNumber;
		}

	}
}
