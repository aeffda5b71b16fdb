/*
 * Counts an integer shown on a UI label or text mesh from a start value toward a finish value, one
 * step per frame, with the step size taken from a fixed table by how many decimal digits separate
 * the current and target values. Callers run Init, then set values, mode and, for the text mesh,
 * SetTextMesh; SetInitText can show the start value, and StartAnime arms the run. Update advances
 * _nowValue while the run is armed and not paused. On reaching the target, FinishAnime snaps to
 * the finish value, renders it and invokes the finish callback.
 */
using System.Text;
using MELVEFEN.Main;
using UnityEngine;

namespace Stage
{
	public class LiveResultTextAnime : MonoBehaviour
	{
		public delegate void CallBackFinishAnimation();

		public enum eAnimeType
		{
			normal,
			richText,
			normalReduce,
			linear
		}

		public enum eColorType
		{
			Black,
			Pink
		}

		public enum eTextType
		{
			UI_Label,
			Text_Mesh
		}

		/// <summary>
		/// NGUI bracket colour tags used by SetRichText: zero padding gets the first, the value
		/// gets the second, and each span is closed with the closer.
		/// </summary>
		private const string RICH_TEXT_ADD_COLOR = "[999999]";

		private const string RICH_TEXT_NORMAL_COLOR = "[2D2D2D]";

		private const string RICH_TEXT_COLOR_CLOSER = "[-]";

		private const string TEXT_MESH_BLACK_COLOR = "<color=#2D2D2DFF>";

		private const string TEXT_MESH_PINK_COLOR = "<color=#D33D98FF>";

		private const string TEXT_MESH_COLOR_CLOSER = "</color>";

		private const float TIME_FOR_UP_VALUE = 0f;

		private const int UP_VALUE_DIGIT = 9;

		/// <summary>
		/// Invoked at the end of FinishAnime, whether reached from Update or called directly; null
		/// means no callback.
		/// </summary>
		public LiveResultTextAnime.CallBackFinishAnimation _callBackFinishAnimation;

		/// <summary>
		/// Per-frame step, indexed by the digit count of the gap minus one. Each entry is below the
		/// smallest gap with that many digits (765 for a four-digit gap of at least 1000), so in
		/// normal and normalReduce modes a step never jumps past the finish, and the last steps are
		/// of 1, landing exactly on it. The table has nine entries, so gaps must stay under ten
		/// digits.
		/// </summary>
		private int[] UP_VALUE = new int[9]
		{
			1,
			7,
			43,
			765,
			4321,
			43219,
			432198,
			4321987,
			43219876
		};

		private float _elapsedTime;

		private StringBuilder _richTextBuilder;

		/// <summary>
		/// Opening colour tag wrapped around Text_Mesh output; set by SetTextMesh and empty before
		/// that.
		/// </summary>
		private string _textMeshColorString = string.Empty;

		private FlText _animeTextMesh;

		[SerializeField]
		private UILabel _animeText;

		private int _startValue;

		private int _finishValue;

		private int _nowValue;

		/// <summary>
		/// When false, SetText and SetRichText write nothing, but values still advance and the
		/// callback still runs.
		/// </summary>
		private bool _setTextFlag;

		private bool _animeStartFlag;

		private bool _animePauseFlag;

		/// <summary>
		/// Total digit width for SetRichText; values with fewer digits are left-padded with zeros
		/// up to it.
		/// </summary>
		private int _animeLength;

		private eAnimeType _animeType;

		private eTextType _textType;

		private bool _isCommma;

		public int startValue
		{
			get
			{
				return _startValue;
			}
			set
			{
				_startValue = value;
			}
		}

		public int finishValue
		{
			get
			{
				return _finishValue;
			}
			set
			{
				_finishValue = value;
			}
		}

		public int nowValue
		{
			get
			{
				return _nowValue;
			}
			set
			{
				_nowValue = value;
			}
		}

		public bool setTextFlag
		{
			set
			{
				_setTextFlag = value;
			}
		}

		public bool animeStartFlag
		{
			get
			{
				return _animeStartFlag;
			}
			set
			{
				_animeStartFlag = value;
			}
		}

		public bool animePauseFlag
		{
			get
			{
				return _animePauseFlag;
			}
			set
			{
				_animePauseFlag = value;
			}
		}

		public int animeLength
		{
			get
			{
				return _animeLength;
			}
			set
			{
				_animeLength = value;
			}
		}

		public eAnimeType animeType
		{
			get
			{
				return _animeType;
			}
			set
			{
				_animeType = value;
			}
		}

		public eTextType textType
		{
			get
			{
				return _textType;
			}
			set
			{
				_textType = value;
			}
		}

		public bool isCommma
		{
			get
			{
				return _isCommma;
			}
			set
			{
				_isCommma = value;
			}
		}

		/// <summary>
		/// Must run before any rendering, since it creates the StringBuilder reused by the
		/// Text_Mesh path of SetText and by SetRichText. It resets the mode to normal, so animeType
		/// is set after it.
		/// </summary>
		public void Init()
		{
			_isCommma = false;
			_animeStartFlag = false;
			_elapsedTime = 0f;
			_animeType = eAnimeType.normal;
			_richTextBuilder = new StringBuilder();
			_setTextFlag = true;
			_animePauseFlag = false;
		}

		public void StartAnime()
		{
			_nowValue = _startValue;
			_animeStartFlag = true;
		}

		/// <summary>
		/// Snaps to the finish value even if a linear step overshot it. It renders plain text for
		/// normal and normalReduce and rich text for the other modes, then notifies the callback.
		/// </summary>
		public void FinishAnime()
		{
			_animeStartFlag = false;
			_nowValue = _finishValue;
			if (_animeType == eAnimeType.normal || _animeType == eAnimeType.normalReduce)
			{
				SetText(_finishValue);
			}
			else
			{
				SetRichText(_finishValue);
			}
			if (_callBackFinishAnimation != null)
			{
				_callBackFinishAnimation();
			}
		}

        public void SetTextMesh(FlText text, eColorType colorType)
		{
			_animeTextMesh = text;
			if (colorType == eColorType.Pink)
			{
				_textMeshColorString = "<color=#D33D98FF>";
			}
			else
			{
				_textMeshColorString = "<color=#2D2D2DFF>";
			}
		}

		/// <summary>
		/// Only normal mode shows the start value as plain text; every other mode, normalReduce
		/// included, goes through SetRichText.
		/// </summary>
		public void SetInitText()
		{
			if (_animeType == eAnimeType.normal)
			{
				SetText(_startValue);
			}
			else
			{
				SetRichText(_startValue);
			}
		}

		/// <summary>
		/// The elapsed time is zeroed after each step, so any frame with a positive deltaTime
		/// advances the value, and a frame with zero deltaTime does not.
		/// </summary>
		private void Update()
		{
			if (_animePauseFlag || !_animeStartFlag)
			{
				return;
			}
			_elapsedTime += Time.deltaTime;
			if (!(_elapsedTime <= 0f))
			{
				_elapsedTime = 0f;
				if (_animeType == eAnimeType.normalReduce)
				{
					// Counts down over the gap now minus finish. For example, now 250 and finish
					// 100 give a gap of 150, which has 3 digits, so the step is 43 and now becomes
					// 207.
					int digit = GetDigit(_nowValue - finishValue);
					int reduceStep = UP_VALUE[digit - 1];
					_nowValue -= reduceStep;
					if (_nowValue <= _finishValue)
					{
						FinishAnime();
					}
					else
					{
						SetText(_nowValue);
					}
				}
				else if (_animeType == eAnimeType.linear)
				{
					// The step is fixed by the whole start-to-finish range, not by the remaining
					// gap. A range under 10 gives one digit and uses UP_VALUE[0].
					int rangeDigit = GetDigit(_finishValue - _startValue);
					// For example, start 0 and finish 5000 give a 4-digit range, so index 2 gives
					// 43, and times 4 that is a step of 172 every frame.
					int linearStep = UP_VALUE[Mathf.Max(rangeDigit - 2, 0)] * 4;
					_nowValue += linearStep;
					if (_nowValue >= _finishValue)
					{
						FinishAnime();
					}
					else
					{
						SetText(_nowValue);
					}
				}
				else
				{
					// Counts up by the remaining gap. For example, from 0 to 150 the gap of 150
					// gives a step of 43, then a gap of 107 gives 43, then a gap of 64 gives 7,
					// and so on down to steps of 1. A negative gap counts as one digit and gives a
					// step of 1.
					int remainingDigit = GetDigit(_finishValue - _nowValue);
					int increaseStep = UP_VALUE[remainingDigit - 1];
					_nowValue += increaseStep;
					if (_nowValue >= _finishValue)
					{
						FinishAnime();
					}
					else if (_animeType == eAnimeType.normal)
					{
						SetText(_nowValue);
					}
					else
					{
						SetRichText(_nowValue);
					}
				}
			}
		}

		/// <summary>
		/// Counts decimal digits by repeated division by 10, so 4321 gives 4; any value below 10,
		/// including zero and negatives, counts as one digit.
		/// </summary>
		private int GetDigit(int value)
		{
			int num = 1;
			while (10 <= value)
			{
				value /= 10;
				num++;
			}
			return num;
		}

		private void SetText(int value)
		{
			if (!_setTextFlag)
			{
				return;
			}
			// The text mesh path wraps the number in the colour tag from SetTextMesh; the label
			// path writes the bare number.
			if (_textType == eTextType.Text_Mesh)
			{
				_richTextBuilder.Length = 0;
				_richTextBuilder.Append(_textMeshColorString);
				if (isCommma)
				{
					// The format #,0 groups thousands with the current culture's separator.
					_richTextBuilder.Append($"{value:#,0}");
				}
				else
				{
					_richTextBuilder.Append(value.ToString());
				}
				_richTextBuilder.Append("</color>");
				_animeTextMesh.SetText(_richTextBuilder.ToString());
			}
			else if (isCommma)
			{
				_animeText.text = $"{value:#,0}";
			}
			else
			{
				_animeText.text = value.ToString();
			}
		}

		/// <summary>
		/// Builds the zero padding first and wraps it in tags only when there is any. For example,
		/// value 42 with animeLength 5 yields [999999]000[-][2D2D2D]42[-]. Padding counts digits
		/// only, so group separators widen the text past animeLength. Output always goes to the
		/// UILabel.
		/// </summary>
		private void SetRichText(int value)
		{
			if (!_setTextFlag)
			{
				return;
			}
			int digit = GetDigit(value);
			_richTextBuilder.Length = 0;
			for (int i = digit; i < _animeLength; i++)
			{
				_richTextBuilder.Append(0);
			}
			if (_richTextBuilder.Length > 0)
			{
				_richTextBuilder.Insert(0, "[999999]");
				_richTextBuilder.Append("[-]");
			}
			_richTextBuilder.Append("[2D2D2D]");
			if (isCommma)
			{
				_richTextBuilder.Append($"{value:#,0}");
			}
			else
			{
				_richTextBuilder.Append(value.ToString());
			}
			_richTextBuilder.Append("[-]");
			_animeText.text = _richTextBuilder.ToString();
		}
	}
}
