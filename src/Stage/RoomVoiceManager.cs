/*
 * Chooses and plays a random room voice line for a character. Candidates come from the static
 * VOICE_TABLE, filtered by voice type (tap or wait) and by condition: love-max, the time zone read
 * at construction, and none. GetRandom picks an entry and tries to avoid the key played last time.
 * GetKey turns that entry plus the character into a comment key, and PlayVoice uses the key to
 * fetch the comment text and play a card or character voice through AudioManager. _sceneChange
 * blocks playback. _characterIndexOld records the character that last spoke so IsPlayVoice(int)
 * can tell whether the current voice belongs to it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ボイスマネージャー
	/// </summary>
	public class RoomVoiceManager : Stage.RoomSingleton<RoomVoiceManager>
	{
		public enum eVoiceType
		{
			TAP,
			WAIT,
			MAX,
		}

		public enum eVoiceCondition
		{
			NONE,
			LOVE,
			TIME_MORNING,
			TIME_NOON,
			TIME_NIGHT,
			MAX,
		}

		//ボイステーブル

		public class VoiceTable
		{
			public delegate bool Check();

			/// <summary>
			/// _isChara decides whether the key uses the character id or the card id, and whether
			/// PlayVoiceChara or PlayVoiceCard plays the cue.
			/// </summary>
			public bool _isChara;		// キャラボイスかどうか？
			/// <summary>
			/// Holds a cue from either of two enums as an int. Playback casts it back to the enum
			/// that _isChara points to.
			/// </summary>
			public int _soundVoiceid;	// CueID
			public int _type;			// 本当はenum
			public int _index;			// テーブルのindex？
			public bool _isTap;			// タップで再生するかどうか
			public bool _isWait;		// 待機で再生するかどうか
			public eVoiceCondition _conditional;	// 再生条件

			/// <summary>
			/// The two constructors differ only in the cue enum they accept, card cues or character
			/// cues.
			/// </summary>
			public VoiceTable( bool isChara, int type, int index, SoundDefine.eCardVoiceCueId id, bool isTap, bool isWait, eVoiceCondition conditional)
			{
				_isChara = isChara;
				_type = type;
				_index = index;
				_soundVoiceid = (int)id;
				_isTap = isTap;
				_isWait = isWait;
				_conditional = conditional;
			}

			public VoiceTable( bool isChara, int type, int index, SoundDefine.eCharaVoiceCueId id, bool isTap, bool isWait, eVoiceCondition conditional)
			{
				_isChara = isChara;
				_type = type;
				_index = index;
				_soundVoiceid = (int)id;
				_isTap = isTap;
				_isWait = isWait;
				_conditional = conditional;
			}
		}
		#region テーブルデータ
		/// <summary>
		/// Card entries use type 2 with indexes 1–12. Comments play on tap and wait, reactions on
		/// tap only, and entries 5, 6, 11 and 12 need LOVE. For example, WAIT with NONE yields
		/// Comment1–4 and Room_Freedom, and TAP with NONE yields nine entries.
		/// </summary>
		public static readonly VoiceTable[] VOICE_TABLE = new VoiceTable[]{
			new VoiceTable( false, 2, 1, SoundDefine.eCardVoiceCueId.Room_Comment1, true, true, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 2, SoundDefine.eCardVoiceCueId.Room_Comment2, true, true, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 3, SoundDefine.eCardVoiceCueId.Room_Comment3, true, true, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 4, SoundDefine.eCardVoiceCueId.Room_Comment4, true, true, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 5, SoundDefine.eCardVoiceCueId.Room_Comment5, true, true, eVoiceCondition.LOVE ),
			new VoiceTable( false, 2, 6, SoundDefine.eCardVoiceCueId.Room_Comment6, true, true, eVoiceCondition.LOVE ),

			new VoiceTable( false, 2, 7, SoundDefine.eCardVoiceCueId.Room_Reaction1, true, false, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 8, SoundDefine.eCardVoiceCueId.Room_Reaction2, true, false, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 9, SoundDefine.eCardVoiceCueId.Room_Reaction3, true, false, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 10, SoundDefine.eCardVoiceCueId.Room_Reaction4, true, false, eVoiceCondition.NONE ),
			new VoiceTable( false, 2, 11, SoundDefine.eCardVoiceCueId.Room_Reaction5, true, false, eVoiceCondition.LOVE ),
			new VoiceTable( false, 2, 12, SoundDefine.eCardVoiceCueId.Room_Reaction6, true, false, eVoiceCondition.LOVE ),

			new VoiceTable( true, 1, 1, SoundDefine.eCharaVoiceCueId.Home_Morning, true, false, eVoiceCondition.TIME_MORNING ),
			new VoiceTable( true, 1, 2, SoundDefine.eCharaVoiceCueId.Home_Noon, true, false, eVoiceCondition.TIME_NOON ),
			new VoiceTable( true, 1, 3, SoundDefine.eCharaVoiceCueId.Home_Night, true, false, eVoiceCondition.TIME_NIGHT ),
			new VoiceTable( true, 3, 6, SoundDefine.eCharaVoiceCueId.Room_Freedom, true, true, eVoiceCondition.NONE ),


		};
		#endregion

		/// <summary>
		/// Filled in the constructor with a list for every type and condition pair: 2 types × 5
		/// conditions gives 10 lists, some of them empty.
		/// </summary>
		private Dictionary<eVoiceType, Dictionary<eVoiceCondition, List<VoiceTable>>> _table;		// タイプと条件で整理してテーブルを引っ張れるようにする

		/// <summary>
		/// While set, PlayVoice returns key 0 and null text without touching the audio.
		/// </summary>
		private bool _sceneChange = false;		// 画面遷移中のサウンドを鳴らさない対策
		/// <summary>
		/// Starts at -1, so IsPlayVoice(characterIndex) is false for any other index until a voice
		/// plays or SetOldVoice sets it.
		/// </summary>
		private int _characterIndexOld = -1;
		/// <summary>
		/// Read only once, in the constructor, so time-based picks follow the time zone in effect
		/// when the manager was created.
		/// </summary>
		private TimeUtil.eCharaVoiceTimeZone _voiceTimeZone = TimeUtil.eCharaVoiceTimeZone.None;

		public RoomVoiceManager()
		{
			// タイプと条件ごとにテーブルを作っておく
			_table = new Dictionary<eVoiceType, Dictionary<eVoiceCondition, List<VoiceTable>>>();
			for (int typeIndex = 0; typeIndex < (int)eVoiceType.MAX; typeIndex++)
			{
				eVoiceType voiceType = (eVoiceType)typeIndex;
				for (int conditionIndex = 0; conditionIndex < (int)eVoiceCondition.MAX; conditionIndex++)
				{
					eVoiceCondition voiceCondition = (eVoiceCondition)conditionIndex;
					Dictionary<eVoiceCondition, List<VoiceTable>> conditionTable = null;
					// The first condition creates the inner dictionary for the type. Each later
					// condition adds its list to that same dictionary.
					if (conditionIndex == 0)
					{
						conditionTable = new Dictionary<eVoiceCondition, List<VoiceTable>>();
						conditionTable.Add(voiceCondition, GetCreateVoiceTable(voiceType, voiceCondition));
						_table.Add(voiceType, conditionTable);
					}
					else
					{
						conditionTable = _table[voiceType];
						conditionTable.Add(voiceCondition, GetCreateVoiceTable(voiceType, voiceCondition));
					}
				}
			}

			_voiceTimeZone = TimeUtil.GetCharaVoiceTimeZone();
		}

		public bool sceneChange{
			set{
				_sceneChange = value;
			}
		}
		//再生中チェックだがキャラクターが変わっていたら失敗をかえす
		public bool IsPlayVoice(int characterIndex)
		{
			// A different character makes this false even while some voice is still playing.
			if (_characterIndexOld != characterIndex)
			{
				return false;
			}

			return AudioManager.instance.isPlayingVoice();
		}

		//oldVoiceKeyと同じ再生内容で鳴らないように
		//@param oldVoiceKey 過去に鳴らしたボイスのキー
		public ulong PlayVoice(RoomCharacterData characterData, int characterIndex, eVoiceType voiceType, out string text, ulong oldVoiceKey)
		{
			// 0 is returned whenever nothing is played: during a scene change or when sound is
			// off.
			ulong key = 0;

			if (_sceneChange) {
				text = null;
				return key;
			}

			// 再生内容はこっち
			MasterCardComments comments = MasterDataManager.instance.masterCardComments;
			MasterCardData.CardData cardData = characterData.GetMasterCard();
			// The comment key comes from the same randomly chosen entry, so the text and the voice
			// always match.
			VoiceTable voiceTable = GetRandom(characterData, voiceType, oldVoiceKey);
			ulong commentKey = GetKey(voiceTable, characterData);

			MasterCardComments.CardComments cardComments = comments.Get(commentKey);
			text = StageUtil.GetCardCommentWithInsert(commentKey);

			// With sound off, the text is already filled in, so the caller can still show the
			// line, but key 0 is returned.
			if (RoomUtil.IsSoundPlay() == false)
			{
				return key;
			}
			key = commentKey;
			// Plays the entry's cue if the comment is marked as voiced. Otherwise, a character
			// entry still plays when the character has voice data. Both paths also need the voice
			// to be loaded.
			if (cardComments.isVoice && RoomUtil.IsVoiceLoad())
			{
				if( voiceTable._isChara )
				{
					AudioManager.instance.PlayVoiceChara( (int)cardData.charaId, (SoundDefine.eCharaVoiceCueId)voiceTable._soundVoiceid, true );	// 複数回再生の可能性があり再生ボイスの再取得を行わない
				}
				else
				{
					AudioManager.instance.PlayVoiceCard(characterData.GetCardId(), (SoundDefine.eCardVoiceCueId)voiceTable._soundVoiceid, true);	// 複数回再生の可能性があり再生ボイスの再取得を行わない
				}
			}
			else if (voiceTable._isChara && RoomUtil.IsVoiceLoad())
			{
				bool hasCharaVoice = comments.IsVoice(characterData.GetCharaId());
				if (hasCharaVoice)
				{
					AudioManager.instance.PlayVoiceChara((int)cardData.charaId, (SoundDefine.eCharaVoiceCueId)voiceTable._soundVoiceid, true);
				}

			}

			// Updated only when the sound-on path is reached, not on scene change and not with
			// sound off.
			_characterIndexOld = characterIndex;

			return key;
		}

		public ulong PlayVoiceGuest(int characterIndex, int cardCommentId, int voiceType, int loadVoiceIndex, List<string> voiceNameList, out string text, out int voiceIndex)
		{
			ulong key = 0;

			// Picks any name from the list. Fields 1, 2 and 3 of the '_'-split name are parsed as
			// id, type and index; for example "x_100_2_3" gives 100, 2 and 3.
			string voiceName = voiceNameList[Random.Range(0, voiceNameList.Count)];
			string[] voiceNameSplit = voiceName.Split('_');
			//ゲストは特殊再生とか無いのでワガママ書き
			int id = int.Parse(voiceNameSplit[1]);
			int voiceUiType = int.Parse (voiceNameSplit [2]);
			int index = int.Parse(voiceNameSplit[3]);

			MasterCardComments comments = MasterDataManager.instance.masterCardComments;
			MasterCardComments.CardComments cardComments = comments.Get(id, (byte)voiceUiType, (byte)index);

			if (cardComments.isVoice && RoomUtil.IsSoundPlay())
			{
				AudioManager.instance.PlayVoiceCharaCueName(voiceName, true);	// 複数回再生の可能性があり再生ボイスの再取得を行わない
			}

			// The key is built from the parsed fields whether or not a voice was played.
			key = comments.GetKey(id, (byte)voiceUiType, (byte)index);
			
			_characterIndexOld = characterIndex;

			//フォーマット済み
			text = cardComments.comment;
			voiceIndex = index;

			return key;
		}

		//現在再生中のボイスを止める　特に引数ないし
		public void StopVoice()
		{
			// Stops the voice only if one is playing, whichever character it belongs to.
			if(IsPlayVoice() == true)
			{
				AudioManager.instance.StopVoice();
			}

		}

		//ボイス再生中かどうか
		public bool IsPlayVoice()
		{
			return AudioManager.instance.isPlayingVoice();
		}

		//再生中のキャラIndexを手動で上書き
		public void SetOldVoice(int characterIndex)
		{
			_characterIndexOld = characterIndex;
		}

		// ランダムでボイスデータを取得
		private VoiceTable GetRandom(RoomCharacterData characterData, eVoiceType voiceType, ulong oldVoiceKey)
		{
			// Candidate lists, in order: LOVE when love is maxed, the current time-zone list if it
			// is non-empty, then NONE. A list is picked first, then an entry in it, so entries in
			// short lists have better odds. For example, TAP at max love in the morning gives
			// three lists, and Home_Morning comes up one time in three.
			List<List<VoiceTable>> list = new List<List<VoiceTable>>();
			// 絆会話
			if (characterData.IsLoveMax())
			{
				list.Add(GetCreateVoiceTable(voiceType, eVoiceCondition.LOVE));
			}

			// 時間
			List<VoiceTable> voiceTable = null;
			switch( _voiceTimeZone )
			{
				case TimeUtil.eCharaVoiceTimeZone.Morning:	voiceTable = GetCreateVoiceTable( voiceType, eVoiceCondition.TIME_MORNING );	break;
				case TimeUtil.eCharaVoiceTimeZone.Noon:		voiceTable = GetCreateVoiceTable( voiceType, eVoiceCondition.TIME_NOON );		break;
				case TimeUtil.eCharaVoiceTimeZone.Night:	voiceTable = GetCreateVoiceTable( voiceType, eVoiceCondition.TIME_NIGHT );		break;
			}

			// The time lists are empty for WAIT, because the Home entries are tap-only. This check
			// keeps an empty list out of the random choice.
			if( voiceTable != null && voiceTable.Count >= 1 )
			{
				list.Add( voiceTable );
			}


			// なし
			list.Add(GetCreateVoiceTable(voiceType, eVoiceCondition.NONE));

			// テーブル取得
			VoiceTable table = null;
			// Two draws at most. If the second draw also matches oldVoiceKey, it is returned
			// anyway.
			for (int i = 0; i < 2; ++i)	// 互換が合わない時に数回ランダムを引き直す
			{
				int listIndex = Random.Range(0, list.Count);
				int dataIndex = Random.Range(0, list[listIndex].Count);
				table = list[listIndex][dataIndex];

				ulong key = GetKey(table, characterData);
				if (oldVoiceKey != key)
				{
					break;
				}

				// 一度でも候補にしたものは消す
				list[listIndex].RemoveAt( dataIndex );

				// リストが空になったらリストを消す
				if( list[listIndex].Count <= 0 )
				{
					list.RemoveAt( listIndex );
				}
			}

			return table;
		}

		// 条件に沿ったテーブルを生成する
		private List<VoiceTable> GetCreateVoiceTable(eVoiceType voiceType, eVoiceCondition voiceCondition)
		{
			// Builds a new list on every call. Any voice type other than TAP or WAIT gives an
			// empty list.
			List<VoiceTable> list = new List<VoiceTable>();

			switch (voiceType)
			{
				case eVoiceType.TAP:
				{
					foreach (VoiceTable table in VOICE_TABLE)
					{
						if (table._isTap && table._conditional == voiceCondition) list.Add(table);
					}
				}
				break;

				case eVoiceType.WAIT:
				{
					foreach (VoiceTable table in VOICE_TABLE)
					{
						if (table._isWait && table._conditional == voiceCondition) list.Add(table);
					}
				}
				break;
			}

			return list;
		}
		
		//指定した条件で生成出来るテーブルのキーを生成する
		public ulong GetKey(VoiceTable voiceTable, RoomCharacterData characterData)
		{
			MasterCardComments comments = MasterDataManager.instance.masterCardComments;
			MasterCardData.CardData cardData = characterData.GetMasterCard();

			ulong key;
			// Character entries key on charaId, and the others on the card id, with _type and
			// _index cast to byte. For example, the Home_Noon entry gives GetKey(charaId, 1, 2).
			if( voiceTable._isChara )
			{
				key = comments.GetKey((int)cardData.charaId, (byte)voiceTable._type, (byte)voiceTable._index);
			}
			else
			{
				key = comments.GetKey((int)cardData.id, (byte)voiceTable._type, (byte)voiceTable._index);
			}
			return key;
		}
	}
}
