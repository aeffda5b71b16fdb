namespace Stage
{
	/// <summary>
	/// One key of a score: a note the player has to hit, with the time it reaches the line and the
	/// lanes it falls from and to. MusicScore makes them; LiveController and Note judge them.
	/// </summary>
	public class MusicScoreKey
	{
		/// <summary>
		/// The kind of note. A Long key holds the lane until the next key on the same lane, its
		/// partner; a Slide key is one point of a slide, whose keys share a group id.
		/// </summary>
		public enum eKeyType
		{
			Normal,
			Long,
			Slide,
		};

		/// <summary>
		/// The look of a key by its _status: a plain note or a flick arrow to one side.
		/// </summary>
		public enum eStatusType
		{
			None = 0,
			Left = 1,
			Right = 2,
		};

		/// <summary>
		/// The action a key's _status asks for: a touch, or a flick to one side. The numbers are
		/// those of eStatusType, as both read the same _status.
		/// </summary>
		public enum eKeyStatus
		{
			Start = (int)eStatusType.None,
			FlickL = (int)eStatusType.Left,
			FlickR = (int)eStatusType.Right,
		};

		/** スコア内の番号。MusicScore.keys の添字と同じ */
		public int _id;
		/** ノートの種類 */
		public eKeyType _type;
		/** 判定ラインに届く時間(秒) */
		public float _sec;
		/** スライド、フリックのつながり。0 はつながりなし */
		public int _groupId;
		/** 出てくるレーン(1から) */
		public int _startPos;
		/** 判定するレーン(1から) */
		public int _finishPos;
		/** 0 はタップ、1 は左フリック、2 は右フリック */
		public int _status;
		/** 同時押しなら 1 */
		public int _sync;
		/** ロングの相手のキー番号。-1 はまだ結んでいない */
		public int _longPushPartnerId = -1;
		/** スライドの判定を済ませたか */
		public bool _isSlideJudged;

		/// <summary>
		/// True for the first key of a linked long pair: its partner comes after it. An unlinked
		/// key is no start.
		/// </summary>
		public bool IsLongStartKey()
		{
			return _longPushPartnerId > _id;
		}
	}
}
