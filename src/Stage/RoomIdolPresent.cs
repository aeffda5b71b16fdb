/*
 * Tracks the idol presents for a room and moves through the None, ReceiveOutOfTerm and ReceiveWait
 * states. Init builds id-keyed Data from the "idol_present" JSON array joined with master data,
 * and records the room id. Update picks one present whose time window contains the server time and
 * moves to ReceiveWait. Callers then fetch that list and either call ReceiveCompletion to drop
 * those presents or ResetNowProcessingReceiveData to back out. Most steps are gated by
 * IsReceivePossibility: processing must be enabled, the current room id must match the recorded
 * one, and the state must not be None.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Stage
{
	/// <summary>
	/// Roomのアイドルプレゼント
	/// </summary>
	public class RoomIdolPresent
	{
		/// <summary>
		/// ガチャ・受け取り状態
		/// </summary>
		public enum State
		{
			/// <summary>
			/// None means no presents are held. ReceiveOutOfTerm means presents are held but none
			/// is selected. ReceiveWait means one present is selected and awaits receipt.
			/// </summary>
			None = 0,
			ReceiveOutOfTerm,
			ReceiveWait,
		}

		/// <summary>
		/// 登場するアイドルのインデックス
		/// （現時点では0固定）
		/// </summary>
		public const int ROOM_CHARACTER_INDEX = 0;

        /// <summary>
        /// プレゼント表示位置
        /// </summary>
        public static readonly Vector2 CHARA_POS_FRONT_POS = new Vector2(2f, 13f);

        /// <summary>
		/// ガチャデータ
		/// </summary>
		public class Data
		{
			private RoomIdolPresentInfo _info;
			private MasterRoomIdolPresent.RoomIdolPresent _masterRoomIdolPresent;

			/// <summary>
			/// Timing comes from the server row in info, and reward details come from the master
			/// record.
			/// </summary>
			public Data(RoomIdolPresentInfo info, MasterRoomIdolPresent.RoomIdolPresent masterRoomIdolPresent)
			{
				_info = info;
				_masterRoomIdolPresent = masterRoomIdolPresent;
			}
			/// <summary>
			/// ロールID
			/// </summary>
			public int id
			{
				get
				{
					return _info.id;
				}
			}

			/// <summary>
			/// ガチャが始まった日時
			/// </summary>
			public long startTime
			{
				get
				{
					return _info.reward_date;
				}
			}

			/// <summary>
			/// ガチャが受け取れる日時
			/// </summary>
			public long endTime
			{
				get
				{
					return _info.receive_limit_date;
				}
			}

			/// <summary>
			/// rewards_typeを取得
			/// </summary>
			public int rewardType
			{
				get
				{
					return (int)_masterRoomIdolPresent.rewardType;
				}
			}

			/// <summary>
			/// rewards_idを取得
			/// </summary>
			public int rewardId
			{
				get
				{
					return (int)_masterRoomIdolPresent.rewardId;
				}
			}

			/// <summary>
			/// rewards_numを取得
			/// </summary>
			public int rewardNum
			{
				get
				{
					return (int)_masterRoomIdolPresent.rewardNum;
				}
			}

			/// <summary>
			/// image
			/// </summary>
			public string imageName
			{
				get
				{
					return (string)_masterRoomIdolPresent.image;
				}
			}

			public bool IsTerm(long nowTime)
			{
				// Both bounds are inclusive: with a start of 100 and an end of 200, the times 100
				// and 200 are in term and 201 is not.
				return nowTime >= startTime && nowTime <= endTime;
			}
		}

		/// <summary>
		/// ガチャデータ
		/// </summary>
		private Dictionary<int, Data> _receiveDataDictionary;

		/// <summary>
		/// ガチャの受け取り状態
		/// </summary>
		private State _state;

		/// <summary>
		/// ガチャに登場するキャラクター
		/// （現時点では0固定）
		/// </summary>
		private int _roomCharacterIndex;

		/// <summary>
		/// ルームを実行中のIDを変えた時、このプレゼント状態をリセットする
		/// </summary>
		private int _runRoomId = - 1;

		/// <summary>
		/// ガチャの開始を確認する初回処理を行なったか
		/// </summary>
		private bool _isStartReceive;

		/// <summary>
		/// 処理を停止する
		/// </summary>
		private bool _enable = true;

		/// <summary>
		/// ガチャのデータを取得する際の一時的なデータ
		/// </summary>
		private List<Data> _nowProcessingReceiveDataList = new List<Data>();

		/// <summary>
		/// 処理を停止する
		/// </summary>
		public bool enable
		{
			get
			{
				return _enable;
			}
			set
			{
				_enable = value;
			}
		}

		/// <summary>
		/// ガチャの受け取り状態を取得
		/// </summary>
		public State state
		{
			get
			{
				return _state;
			}
		}

		/// <summary>
		/// ガチャに登場するキャラクター
		/// （現時点では0固定）
		/// </summary>
		public int roomCharacterIndex
		{
			get
			{
				return _roomCharacterIndex;
			}
		}

		/// <summary>
		/// ガチャの開始を確認する初回処理を行なったか
		/// </summary>
		public bool isStartReceive
		{
			get
			{
				return _isStartReceive;
			}
		}

		/// <summary>
		/// ガチャを初期化処理
		/// </summary>
		public void Init(JsonData jsonData, int runRoomId)
		{
			_state = State.None;
			_isStartReceive = false;

			// This early return, and the one below, leave the state at None and keep the previous
			// room id and present dictionary. The None state then blocks every gated step.
			if (!jsonData.Keys.Contains("idol_present"))
			{
				return;
			}

			var idolPresentJsonData = jsonData["idol_present"];

			var nowTime = GetNowTime();

			if (idolPresentJsonData == null || idolPresentJsonData.Count < 1)
			{
				return;
			}

			var masterRoomIdolPresent = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomIdolPresent;

			_receiveDataDictionary = new Dictionary<int, Data>();
			_nowProcessingReceiveDataList.Clear();

			// DBより取得したidをもとにマスタからデータを取得、同時に受け取りデータもつくる
			for (int i = 0; i < idolPresentJsonData.Count; ++i)
			{
				var d = idolPresentJsonData[i];

				var info = new RoomIdolPresentInfo();
				info.id = d["id"].ToInt();
				info.reward_date = d["reward_date"].ToLong();
				info.receive_limit_date = d["receive_limit_date"].ToLong();

				var data = new Data(info, masterRoomIdolPresent.Get(info.id));

				// A duplicate id in the JSON makes Add throw.
				_receiveDataDictionary.Add(data.id, data);

				// _isStartReceive only records whether some present was already in term at Init.
				// It does not change the state.
				if (data.IsTerm(nowTime))
				{
					_isStartReceive = true;
				}
			}

			// The earlier return guarantees at least one entry here, so a successful Init always
			// ends in ReceiveOutOfTerm.
			if (idolPresentJsonData.Count > 0)
			{
				_state = State.ReceiveOutOfTerm;
			}

			_runRoomId = runRoomId;
		}

		/// <summary>
		/// 実行IDを変えた
		/// </summary>
		public void ChangeRoomId(int runRoomid)
		{
			// With no presents the recorded room id is left as it was, so gated steps keep
			// comparing against the old id until the next Init.
			if (state == State.None)
			{
				return;
			}

			// アイドルの状態は、実行中のIDが変わっても状態をリセットしない
			_runRoomId = runRoomid;
		}

		/// <summary>
		/// 処理中の受け取りデータを取得する
		/// </summary>
		public List<Data> GetNowProcessingReceiveDataList()
		{
			// When allowed, this returns the internal list itself, so changes a caller makes to it
			// change this object's state.
			if (!IsReceivePossibility())
			{
				return null;
			}

			return _nowProcessingReceiveDataList;
		}

		/// <summary>
		/// 受け取りの終了
		/// </summary>
		public void ReceiveCompletion(List<Data> nowProcessingReceiveDataList)
		{
			// Ids that are no longer present are skipped by Dictionary.Remove. Unlike the other
			// steps, this one is not gated by IsReceivePossibility.
			for (int i = 0; i < nowProcessingReceiveDataList.Count; ++i)
			{
				var id =nowProcessingReceiveDataList[i].id;
				_receiveDataDictionary.Remove(id);
			}

			_nowProcessingReceiveDataList.Clear();

			// Falling back to ReceiveOutOfTerm lets Update select the next in-term present.
			if (_receiveDataDictionary.Count == 0)
			{
				_state = State.None;
			}
			else
			{
				_state = State.ReceiveOutOfTerm;
			}
		}

		/// <summary>
		/// リセットする
		/// </summary>
		public void ResetNowProcessingReceiveData()
		{
			if (!IsReceivePossibility())
			{
				return;
			}

			// The selection is cleared only while waiting for receipt. In either state, the result
			// returns to None or ReceiveOutOfTerm depending on whether presents remain.
			if (_state == State.ReceiveWait)
			{
				_nowProcessingReceiveDataList.Clear();
			}

			if (_receiveDataDictionary.Count == 0)
			{
				_state = State.None;
			}
			else
			{
				_state = State.ReceiveOutOfTerm;
			}
		}

		/// <summary>
		/// 更新できるか
		/// </summary>
		public bool IsReceivePossibility(bool isEnableCheck = true)
		{
			// Passing false skips only the enable flag. The room id and state checks still apply.
			if (isEnableCheck && !enable)
			{
				return false;
			}

			if (RoomSingleton<RoomDataManager>.instance.roomId != _runRoomId)
			{
				return false;
			}

			if (state == State.None)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 受け取り処理
		/// </summary>
		public bool IsReceiveEnable()
		{
			if (!IsReceivePossibility())
			{
				return false;
			}

			return state == State.ReceiveWait;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void Update()
		{
			if (!IsReceivePossibility())
			{
				return;
			}

			switch (_state)
			{
				case State.ReceiveOutOfTerm:
					{
						// A new search happens only when nothing is being processed. It takes the
						// first in-term present in enumeration order and stops, so at most one
						// present is handled at a time. For example, when two presents are in
						// term, one is selected now and the other waits until ReceiveCompletion or
						// a reset returns the state to ReceiveOutOfTerm.
						if (_nowProcessingReceiveDataList.Count == 0)
						{
							var nowTime = GetNowTime();

							foreach (var data in _receiveDataDictionary.Values)
							{
								if (data.IsTerm(nowTime))
								{
									_nowProcessingReceiveDataList.Add(data);
									break;
								}
							}

							if (_nowProcessingReceiveDataList.Count >= 1)
							{
								_state = State.ReceiveWait;
							}
						}
					}

					break;
			}
		}

		/// <summary>
		/// 現在時間を取得
		/// </summary>
		public long GetNowTime()
		{
			// Time windows are compared against the server clock.
			return TimeUtil.GetServerTimeStamp();
		}
	}
}
