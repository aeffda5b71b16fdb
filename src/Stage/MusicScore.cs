using System;
using System.Collections.Generic;
using System.Globalization;

namespace Stage
{
	/// <summary>
	/// The score of one song at one difficulty: its keys in time order, handed out one by one as
	/// the song reaches them, and the slide, long and flick links between them.
	///
	/// The score file is CSV text. The first line names the columns and is skipped; each further
	/// line is one row: sec,type,startPos,finishPos,status,groupId
	///   sec        time in seconds at which the key reaches the line; rows are in time order
	///   type       Normal, Long or Slide
	///   startPos   lane the note falls from, 1 to 5
	///   finishPos  lane the note is hit in, 1 to 5
	///   status     0 tap, 1 flick to the left, 2 flick to the right (MusicScoreKey.eStatusType)
	///   groupId    keys of one slide, or of one chain of flicks, share a group id; 0 is none
	/// Two rows are settings of the score, not keys; only their sec column is read:
	///   End        the time the live ends (endTime); without it the live ends at the last key
	///   SkillLimit the time after which skills are limited (skillTimeLimit); without it there is
	///              no limit
	/// Keys are numbered in file order from 0, so keys[id] is the key with that id. Keys at the
	/// same time are sync (both hands) notes. A long note is a Long key together with the next key
	/// on its lane; LiveController links the pair when the first is born.
	/// </summary>
	public partial class MusicScore
	{
		/** CSVのパースに使用 */
		private static readonly string[] LINE_SEPARATOR = { "\r\n", "\n" };

		private const string TYPE_END = "End";
		private const string TYPE_SKILL_LIMIT = "SkillLimit";

		private const int COLUMN_SEC = 0;
		private const int COLUMN_TYPE = 1;
		private const int COLUMN_START_POS = 2;
		private const int COLUMN_FINISH_POS = 3;
		private const int COLUMN_STATUS = 4;
		private const int COLUMN_GROUP_ID = 5;
		private const int COLUMN_COUNT = 6;

		private List<MusicScoreKey> _keys = new List<MusicScoreKey>();
		public List<MusicScoreKey> keys { get { return _keys; } }

		/** スライドのキー。グループIDごとに時間順 */
		private Dictionary<int, List<MusicScoreKey>> _slideGroups = new Dictionary<int, List<MusicScoreKey>>();

		/// <summary>
		/// Every key is a note to judge, so the note count is the key count. A long note counts
		/// twice and each slide point once, as each is judged on its own.
		/// </summary>
		public int notesCount { get { return _keys.Count; } }

		private int _appearKeyIndex = 0;
		/// <summary>
		/// How many keys have been born so far, which is also the index of the next one.
		/// </summary>
		public int appearKeyIndex { get { return _appearKeyIndex; } }

		private int _lastKeyId = 0;
		public int lastKeyId { get { return _lastKeyId; } }

		private int _lastSyncKeyId = 0;
		/// <summary>
		/// When the score ends with a sync pair, the id of the pair's other key; otherwise 0.
		/// </summary>
		public int lastSyncKeyId { get { return _lastSyncKeyId; } }

		private float _endTime = 0.0f;
		public float endTime { get { return _endTime; } }

		private float _skillTimeLimit = float.MaxValue;
		public float skillTimeLimit { get { return _skillTimeLimit; } }

		private bool _isContinuePlay = false;
		/// <summary>
		/// Set by LiveController while it rebuilds the keys and notes of a resumed play.
		/// </summary>
		public bool isContinuePlay
		{
			get { return _isContinuePlay; }
			set { _isContinuePlay = value; }
		}

		public void ClearScore()
		{
			_keys.Clear();
			_slideGroups.Clear();
			_appearKeyIndex = 0;
			_lastKeyId = 0;
			_lastSyncKeyId = 0;
			_endTime = 0.0f;
			_skillTimeLimit = float.MaxValue;
		}

		/// <summary>
		/// Reads a score from its CSV text (see the class comment) in place of the current one.
		/// Throws FormatException for a row with too few columns, an unknown type or a number that
		/// does not parse.
		/// </summary>
		public void Parse(string text)
		{
			ClearScore();
			bool hasEnd = false;

			string[] lines = text.Split(LINE_SEPARATOR, StringSplitOptions.None);
			// The first line is the column header.
			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0)
				{
					continue;
				}
				string[] column = line.Split(',');
				if (column.Length < 2)
				{
					throw new FormatException(string.Format("score line {0}: {1}", i + 1, line));
				}

				float sec = float.Parse(column[COLUMN_SEC], CultureInfo.InvariantCulture);
				string type = column[COLUMN_TYPE].Trim();
				if (type == TYPE_END)
				{
					_endTime = sec;
					hasEnd = true;
					continue;
				}
				if (type == TYPE_SKILL_LIMIT)
				{
					_skillTimeLimit = sec;
					continue;
				}
				if (column.Length < COLUMN_COUNT)
				{
					throw new FormatException(string.Format("score line {0}: {1}", i + 1, line));
				}

				MusicScoreKey key = new MusicScoreKey();
				key._id = _keys.Count;
				key._sec = sec;
				try
				{
					key._type = (MusicScoreKey.eKeyType)Enum.Parse(typeof(MusicScoreKey.eKeyType), type);
				}
				catch (ArgumentException)
				{
					throw new FormatException(string.Format("score line {0}: unknown type {1}", i + 1, type));
				}
				key._startPos = int.Parse(column[COLUMN_START_POS], CultureInfo.InvariantCulture);
				key._finishPos = int.Parse(column[COLUMN_FINISH_POS], CultureInfo.InvariantCulture);
				key._status = int.Parse(column[COLUMN_STATUS], CultureInfo.InvariantCulture);
				key._groupId = int.Parse(column[COLUMN_GROUP_ID], CultureInfo.InvariantCulture);
				_keys.Add(key);

				if (key._type == MusicScoreKey.eKeyType.Slide)
				{
					List<MusicScoreKey> group;
					if (!_slideGroups.TryGetValue(key._groupId, out group))
					{
						group = new List<MusicScoreKey>();
						_slideGroups.Add(key._groupId, group);
					}
					group.Add(key);
				}
			}

			// Keys at the same time are played together: both are marked sync.
			for (int i = 1; i < _keys.Count; i++)
			{
				if (_keys[i]._sec == _keys[i - 1]._sec)
				{
					_keys[i]._sync = 1;
					_keys[i - 1]._sync = 1;
				}
			}

			if (_keys.Count > 0)
			{
				MusicScoreKey last = _keys[_keys.Count - 1];
				_lastKeyId = last._id;
				if (last._sync != 0)
				{
					_lastSyncKeyId = last._id - 1;
				}
				if (!hasEnd)
				{
					_endTime = last._sec;
				}
			}
			InitScore();
		}

		/// <summary>
		/// Makes the score ready to be played from its start again.
		/// </summary>
		public void InitScore()
		{
			_appearKeyIndex = 0;
			for (int i = 0; i < _keys.Count; i++)
			{
				_keys[i]._isSlideJudged = false;
			}
		}

		/// <summary>
		/// The next key, if it is due by appearTime, the score time that is reaching the top of
		/// the lanes now; null once no key is due. appearTime already holds the noteUseTime lead.
		/// </summary>
		public MusicScoreKey BornMusicKey(float appearTime, float noteUseTime)
		{
			if (_appearKeyIndex >= _keys.Count)
			{
				return null;
			}
			MusicScoreKey key = _keys[_appearKeyIndex];
			if (key._sec > appearTime)
			{
				return null;
			}
			_appearKeyIndex++;
			return key;
		}

		/// <summary>
		/// How many keys reach the line by the given time.
		/// </summary>
		public int GetMusicTimeNotesCount(float time)
		{
			int count = 0;
			for (int i = 0; i < _keys.Count; i++)
			{
				if (_keys[i]._sec > time)
				{
					break;
				}
				count++;
			}
			return count;
		}

		public bool isExistSlideNote()
		{
			return _slideGroups.Count > 0;
		}

		public bool IsStartSlideKey(int groupId, int id)
		{
			List<MusicScoreKey> group;
			if (!_slideGroups.TryGetValue(groupId, out group))
			{
				return false;
			}
			return group[0]._id == id;
		}

		public bool IsFinishSlideKey(int groupId, int id)
		{
			List<MusicScoreKey> group;
			if (!_slideGroups.TryGetValue(groupId, out group))
			{
				return false;
			}
			return group[group.Count - 1]._id == id;
		}

		/// <summary>
		/// The slide keys of the key's group in time order; empty when the key is in no slide.
		/// </summary>
		public List<MusicScoreKey> GetSlideGroupList(MusicScoreKey key)
		{
			List<MusicScoreKey> group;
			if (!_slideGroups.TryGetValue(key._groupId, out group))
			{
				return new List<MusicScoreKey>();
			}
			return group;
		}

		public MusicScoreKey GetStartSlideKey(MusicScoreKey key)
		{
			List<MusicScoreKey> group = GetSlideGroupList(key);
			return group.Count > 0 ? group[0] : null;
		}

		/// <summary>
		/// The slide key before this one in its slide; null for the first.
		/// </summary>
		public MusicScoreKey GetPreSlideKey(MusicScoreKey key)
		{
			List<MusicScoreKey> group = GetSlideGroupList(key);
			int index = group.IndexOf(key);
			return index > 0 ? group[index - 1] : null;
		}

		/// <summary>
		/// The slide key after this one in its slide; null for the last.
		/// </summary>
		public MusicScoreKey GetNextSlideKey(MusicScoreKey key)
		{
			List<MusicScoreKey> group = GetSlideGroupList(key);
			int index = group.IndexOf(key);
			return (index >= 0 && index + 1 < group.Count) ? group[index + 1] : null;
		}

		/// <summary>
		/// The last key of the slide that the key with this id belongs to.
		/// </summary>
		public MusicScoreKey GetEndSlideKey(int id)
		{
			if (id < 0 || id >= _keys.Count || _keys[id]._type != MusicScoreKey.eKeyType.Slide)
			{
				return null;
			}
			List<MusicScoreKey> group = GetSlideGroupList(_keys[id]);
			return group[group.Count - 1];
		}

		public void SetSlideJudge(MusicScoreKey key)
		{
			key._isSlideJudged = true;
		}

		/// <summary>
		/// The next key of the same group, of any type: where a flick arrow from this key points.
		/// </summary>
		public MusicScoreKey SearchNextGroupKey(MusicScoreKey key)
		{
			for (int i = key._id + 1; i < _keys.Count; i++)
			{
				if (_keys[i]._groupId == key._groupId)
				{
					return _keys[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The end of the long note that starts with the key of this id: the next key on the same
		/// lane.
		/// </summary>
		public MusicScoreKey FindEndLongPush(int id)
		{
			int lane = _keys[id]._finishPos;
			for (int i = id + 1; i < _keys.Count; i++)
			{
				if (_keys[i]._finishPos == lane)
				{
					return _keys[i];
				}
			}
			return null;
		}
	}
}
