using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// キャラボタン. One lane of the note line: the card placed on it, its live skill, and the
	/// touches on the lane, which it turns into button actions for LiveController to judge.
	/// </summary>
	public class CharacterButton : TouchEventBase
	{
		/// <summary>
		/// What a finger did on a lane.
		/// </summary>
		public enum eButtonActionType
		{
			TouchDown,
			TouchUp,
			TouchUpSlide,
			FlickL,
			FlickR,
			OnSlideTouch,
		}

		/// <summary>
		/// Finger ids run below this; LiveController keeps held slides in an array of this size.
		/// </summary>
		private const int NUM_FINGER_MAX = 32;

		/// <summary>
		/// Half of the 175 units between lanes on the note line: a touch belongs to the lane
		/// whose centre is within this distance.
		/// </summary>
		private const float NUM_LANE_HALF_WIDTH = 87.5f;

		/// <summary>
		/// Sideways distance a finger has to move to count as a flick.
		/// </summary>
		private const float NUM_FLICK_DISTANCE = 40f;

		private const string STR_CHARA_SPRITE_NAME = "chara";

		[SerializeField]
		private GameObject _slideTouchEffect = null;
		[SerializeField]
		private GameObject _longHoldEffect = null;

		private int _buttonId = -1;
		/// <summary>
		/// Lane index 0 to 4 from the left; notes on this lane have _finishPos buttonId + 1.
		/// </summary>
		public int buttonId { get { return _buttonId; } }

		private WorkCardData.CardData _cardData = null;
		public WorkCardData.CardData cardData { get { return _cardData; } }

		private WorkCardData.LiveSkillData _useSkillData = null;
		/// <summary>
		/// The skill this button uses: its card's skill, or for a mimicry skill the skill it
		/// copied when it last fired.
		/// </summary>
		public WorkCardData.LiveSkillData useSkillData { get { return _useSkillData; } }

		private tk2dSpriteCollectionData _charaCollection = null;
		/// <summary>
		/// One sprite, the card's circle image, for the skill cut-in.
		/// </summary>
		public tk2dSpriteCollectionData charaCollection { get { return _charaCollection; } }

		private bool[] _longSlideTouchFingerId = new bool[NUM_FINGER_MAX];
		/// <summary>
		/// Per finger id: true while that finger holds a slide, on whichever lane it started.
		/// </summary>
		public bool[] longSlideTouchFingerId { get { return _longSlideTouchFingerId; } }

		/** 指の今の位置 */
		private Dictionary<int, Vector2> _fingerPositions = new Dictionary<int, Vector2>();
		/** このレーンで押された指と、フリック判定の起点 */
		private Dictionary<int, Vector2> _ownFingers = new Dictionary<int, Vector2>();
		/** このレーンで始めたスライドの始点キー番号 */
		private Dictionary<int, int> _slideStartNoteIds = new Dictionary<int, int>();
		/** ポーズ中に離された指 */
		private List<int> _releasedWhilePause = new List<int>();

		/** 押さえているロングの終点キー番号。-1 はなし */
		private int _holdEndKeyId = -1;

		private bool _isTouchEvent = false;
		private bool _isPause = false;

		/** スキルを判定した回数。condition 秒ごとに1回 */
		private int _skillCheckCount = 0;
		/** スキルが終わる楽曲時間 */
		private float _skillEndTime = -1f;

		/// <summary>
		/// Places a card on the lane and starts listening to touches.
		/// </summary>
		public void SetButton(int id, WorkCardData.CardData card)
		{
			_buttonId = id;
			_cardData = card;
			_useSkillData = card != null ? card.liveSkillData : null;
			_skillCheckCount = 0;
			_skillEndTime = -1f;

			Texture texture = SingletonMonoBehaviour<LiveController>.instance.cardTexture[id];
			if (texture != null)
			{
				_charaCollection = tk2dSpriteCollectionData.CreateFromTexture(texture, tk2dSpriteCollectionSize.ForTk2dCamera(),
					new string[] { STR_CHARA_SPRITE_NAME },
					new Rect[] { new Rect(0f, 0f, texture.width, texture.height) },
					new Vector2[] { new Vector2(texture.width * 0.5f, texture.height * 0.5f) });
			}

			if (!_isTouchEvent)
			{
				AddTouchEvent3DUI();
				_isTouchEvent = true;
			}
		}

		/// <summary>
		/// In a party live, puts the mark of the player's own idol on this lane.
		/// </summary>
		public void SetPartyMyIdolIcon(tk2dSprite myIdolIconSprite)
		{
			myIdolIconSprite.transform.SetParent(transform, false);
			myIdolIconSprite.gameObject.SetActive(true);
		}

		public void RemoveTouchEvent()
		{
			if (_isTouchEvent)
			{
				RemoveTouchEvent3DUI();
				_isTouchEvent = false;
			}
		}

		#region skill
		/// <summary>
		/// The skill is checked once every condition seconds of the song; at each check it fires
		/// with the card's probability scaled by the character's skill rate, and then lasts its
		/// available time. Returns true on the frame it fires. After the score's skill time limit
		/// (bCompensation) it fires no more.
		/// </summary>
		public bool Update_Skill(LiveCharacterParam param, bool bCompensation)
		{
			if (_cardData == null || _cardData.liveSkillData == null)
			{
				return false;
			}
			WorkCardData.LiveSkillData skill = _cardData.liveSkillData;
			int condition = (int)skill.condition;
			if (condition <= 0)
			{
				return false;
			}

			float time = SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime();
			int checkCount = (int)(time / condition);
			if (checkCount <= _skillCheckCount)
			{
				return false;
			}
			_skillCheckCount = checkCount;

			if (bCompensation || IsSkillAppear())
			{
				return false;
			}
			if (Random.Range(0f, 100f) >= param.skillProbability((float)skill.probability))
			{
				return false;
			}

			if ((GameDefine.eSkillType)(byte)skill.GetSkillType() == GameDefine.eSkillType.Miming)
			{
				// Mimicry repeats the skill that fired last; with none yet it does nothing.
				WorkCardData.LiveSkillData lastSkill = SingletonMonoBehaviour<LiveController>.instance.lastSkillData;
				if (lastSkill == null)
				{
					return false;
				}
				_useSkillData = lastSkill;
			}
			else
			{
				_useSkillData = skill;
			}
			_skillEndTime = time + (float)skill.availableTime;
			return true;
		}

		/// <summary>
		/// True while the skill that fired last is still running.
		/// </summary>
		public bool IsSkillAppear()
		{
			if (_useSkillData == null || _skillEndTime < 0f)
			{
				return false;
			}
			return SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime() < _skillEndTime;
		}

		/// <summary>
		/// Play resumes at musicTime: skill checks due before it are counted as done.
		/// </summary>
		public void SetPastMusicTime(float musicTime)
		{
			if (_cardData == null || _cardData.liveSkillData == null)
			{
				return;
			}
			int condition = (int)_cardData.liveSkillData.condition;
			if (condition > 0)
			{
				_skillCheckCount = (int)(musicTime / condition);
			}
		}
		#endregion

		#region touch
		public void PauseCheck()
		{
			_isPause = true;
		}

		/// <summary>
		/// Fingers lifted during the pause are released now, as if lifted on resume.
		/// </summary>
		public void ResumeCheck()
		{
			_isPause = false;
			for (int i = 0; i < _releasedWhilePause.Count; i++)
			{
				int fingerId = _releasedWhilePause[i];
				Vector2 pos;
				if (_ownFingers.TryGetValue(fingerId, out pos))
				{
					ReleaseFinger(fingerId, pos);
				}
			}
			_releasedWhilePause.Clear();
		}

		public void SetSlideTouchFingerId(int fingerId, bool enable)
		{
			if (fingerId < 0 || fingerId >= NUM_FINGER_MAX)
			{
				return;
			}
			_longSlideTouchFingerId[fingerId] = enable;
		}

		/// <summary>
		/// The finger that started, on this lane, the slide whose first key has this id; -1 if
		/// none.
		/// </summary>
		public int GetFingerIdOnSlideTouch(int startKeyId)
		{
			foreach (KeyValuePair<int, int> pair in _slideStartNoteIds)
			{
				if (pair.Value == startKeyId)
				{
					return pair.Key;
				}
			}
			return -1;
		}

		/// <summary>
		/// Id of the first key of the slide this finger started on this lane; -1 if none.
		/// </summary>
		public int GetStartSlideNoteId(int fingerId)
		{
			int id;
			if (_slideStartNoteIds.TryGetValue(fingerId, out id))
			{
				return id;
			}
			return -1;
		}

		/// <summary>
		/// A slide point reaches this lane: it is hit if the finger holding the slide is on the
		/// lane now.
		/// </summary>
		public void CheckOnSlideTouch(int fingerId)
		{
			Vector2 pos;
			if (_isPause || !_fingerPositions.TryGetValue(fingerId, out pos) || !IsInLane(pos))
			{
				return;
			}
			Note hitNote;
			SingletonMonoBehaviour<LiveController>.instance.CheckButton(_buttonId, eButtonActionType.OnSlideTouch, out hitNote, fingerId);
		}

		/// <summary>
		/// Shows the lane's slide effect for a judged slide point, and hides it for a miss.
		/// </summary>
		public void CheckSlideTouchEffect(Note.eGradeLevel level)
		{
			if (_slideTouchEffect != null)
			{
				_slideTouchEffect.SetActive(level > Note.eGradeLevel.Miss);
			}
		}

		protected override void OnTouchDown3DUI(Collider collider, TouchParam param)
		{
			_fingerPositions[param.fingerId] = param.pos;
			if (_isPause || !IsInLane(param.pos))
			{
				return;
			}
			_ownFingers[param.fingerId] = param.pos;

			Note hitNote;
			SingletonMonoBehaviour<LiveController>.instance.CheckButton(_buttonId, eButtonActionType.TouchDown, out hitNote, param.fingerId);
			// A touch that starts a long note holds the lane until its end note goes.
			if (hitNote != null && hitNote.musicScoreKey._type == MusicScoreKey.eKeyType.Long && hitNote.musicScoreKey.IsLongStartKey())
			{
				SetLongHold(hitNote.musicScoreKey._longPushPartnerId);
			}
			// A touch that starts a slide holds it until the finger is lifted.
			if (hitNote != null && hitNote.musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
			{
				_slideStartNoteIds[param.fingerId] = hitNote.musicScoreKey._id;
				SingletonMonoBehaviour<LiveController>.instance.noteLine.SetNotePushFingerId(param.fingerId, true);
			}
		}

		protected override void OnTouch3DUI(Collider collider, TouchParam param)
		{
			_fingerPositions[param.fingerId] = param.pos;
			Vector2 anchor;
			if (_isPause || !_ownFingers.TryGetValue(param.fingerId, out anchor))
			{
				return;
			}

			float moveX = param.pos.x - anchor.x;
			if (Mathf.Abs(moveX) < NUM_FLICK_DISTANCE)
			{
				return;
			}
			// The next flick is measured from here, so one swipe can flick several notes.
			_ownFingers[param.fingerId] = param.pos;
			Note hitNote;
			eButtonActionType action = moveX < 0f ? eButtonActionType.FlickL : eButtonActionType.FlickR;
			SingletonMonoBehaviour<LiveController>.instance.CheckButton(GetLaneButtonId(param.pos), action, out hitNote, param.fingerId);
		}

		protected override void OnTouchUp3DUI(Collider collider, TouchParam param)
		{
			if (!_ownFingers.ContainsKey(param.fingerId))
			{
				_fingerPositions.Remove(param.fingerId);
				return;
			}
			if (_isPause)
			{
				_ownFingers[param.fingerId] = param.pos;
				_releasedWhilePause.Add(param.fingerId);
				return;
			}
			ReleaseFinger(param.fingerId, param.pos);
		}
		#endregion

		/// <summary>
		/// A finger that was pressed on this lane is lifted at pos: a held slide ends on the lane
		/// under the finger, anything else is a release of this lane.
		/// </summary>
		private void ReleaseFinger(int fingerId, Vector2 pos)
		{
			LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
			Note hitNote;
			if (fingerId >= 0 && fingerId < NUM_FINGER_MAX && _longSlideTouchFingerId[fingerId])
			{
				controller.CheckButton(GetLaneButtonId(pos), eButtonActionType.TouchUpSlide, out hitNote, fingerId);
				controller.noteLine.SetNotePushFingerId(fingerId, false);
			}
			else
			{
				controller.CheckButton(_buttonId, eButtonActionType.TouchUp, out hitNote, fingerId);
				SetLongHold(-1);
			}
			_slideStartNoteIds.Remove(fingerId);
			_ownFingers.Remove(fingerId);
			_fingerPositions.Remove(fingerId);
		}

		/// <summary>
		/// A note has gone, judged or not: the lane stops holding when it was the end of the long
		/// note held here.
		/// </summary>
		public void EndNote(Note note)
		{
			if (note.musicScoreKey != null && note.musicScoreKey._id == _holdEndKeyId)
			{
				SetLongHold(-1);
			}
		}

		/// <summary>
		/// Holds the lane until the key with this id goes; -1 lets go.
		/// </summary>
		private void SetLongHold(int endKeyId)
		{
			_holdEndKeyId = endKeyId;
			if (_longHoldEffect != null)
			{
				_longHoldEffect.SetActive(endKeyId >= 0);
			}
		}

		private bool IsInLane(Vector2 pos)
		{
			return Mathf.Abs(pos.x - transform.localPosition.x) < NUM_LANE_HALF_WIDTH;
		}

		/// <summary>
		/// The lane under pos; this lane when the finger is off every lane.
		/// </summary>
		private int GetLaneButtonId(Vector2 pos)
		{
			CharacterButton[] buttons = SingletonMonoBehaviour<LiveController>.instance.noteLine.characterButtons;
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i] != null && buttons[i].IsInLane(pos))
				{
					return buttons[i].buttonId;
				}
			}
			return _buttonId;
		}
	}
}
