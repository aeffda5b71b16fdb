/*
 * Animates an integer on a UI label or text mesh so that each decimal digit spins during its own
 * 0.1-second slot and then locks to the finish value's digit, from the ones upward. StartAnime
 * builds one slot per digit of the finish value and starts the UpdateAnimation coroutine. Each
 * unpaused frame, the coroutine advances a shared elapsed time, adds to or locks each digit, and
 * redraws. After the last slot, the coroutine calls FinishAnime, which stops it, snaps to the
 * finish value, renders it and calls the callback set by SetCallback. A run lasts 0.1 seconds per
 * digit of the finish value.
 */
using System;
using System.Collections;
using System.Text;
using MELVEFEN.Main;
using UnityEngine;

namespace Stage
{
	public class LiveResultTextFixedTimeAnime : MonoBehaviour
	{
		/// <summary>
		/// Timing slot for one digit position; the array index is the position, with 0 as the ones.
		/// </summary>
		private struct ANIME_INFO
		{
			private float _startTime;

			private float _finishTime;

			/// <summary>
			/// Multiplier for 10 to the power of the slot position, added every frame while the
			/// slot runs.
			/// </summary>
			private int _plusValue;

			/// <summary>
			/// Set once the slot has ended and its digits were locked; a set slot is skipped
			/// afterwards.
			/// </summary>
			private bool _animeFinishFlag;

			public float startTime
			{
				get
				{
					return _startTime;
				}
				set
				{
					_startTime = value;
				}
			}

			public float finishTime
			{
				get
				{
					return _finishTime;
				}
				set
				{
					_finishTime = value;
				}
			}

			public int plusValue
			{
				get
				{
					return _plusValue;
				}
				set
				{
					_plusValue = value;
				}
			}

			public bool animeFinishFlag
			{
				get
				{
					return _animeFinishFlag;
				}
				set
				{
					_animeFinishFlag = value;
				}
			}
		}

		public enum eAnimeType
		{
			Normal,
			Rich_Text
		}

		public enum eColorType
		{
			None,
			Black,
			Orange
		}

		public enum eTextType
		{
			UI_Label,
			Text_Mesh
		}

		private const string RICH_TEXT_ADD_COLOR = "[999999]";

		private const string RICH_TEXT_NORMAL_COLOR = "[2D2D2D]";

		private const string RICH_TEXT_COLOR_CLOSER = "[-]";

		private const string TEXT_MESH_RICH_TEXT_ADD_COLOR = "<color=#999999FF>";

		private const string TEXT_MESH_RICH_TEXT_ORANGE_COLOR = "<color=#FF7A7AFF>";

		private const string TEXT_MESH_RICH_TEXT_NORMAL_COLOR = "<color=#2D2D2DFF>";

		private const string TEXT_MESH_RICH_TEXT_COLOR_CLOSER = "</color>";

		private const float DIGIT_UP_TIME = 0.1f;

		private const float ONE_DIGIT_TIME = 0.1f;

		/// <summary>
		/// Read only by SetRichText on the Text_Mesh path.
		/// </summary>
		private eColorType _colorType = eColorType.Black;

		private Action _callbackFinishAnimation;

		/// <summary>
		/// Seconds since the run began, advanced only while unpaused. Only Init zeroes it, so Init
		/// must run before each StartAnime.
		/// </summary>
		private float _elapsedTime;

		/// <summary>
		/// Digit count of the finish value at StartAnime; also the slot count and the width the
		/// running value is wrapped to.
		/// </summary>
		private int _finishAnimeLength;

		private ANIME_INFO[] _animeInfoArray;

		private StringBuilder _richTextBuilder;

		private FlText _animeTextMesh;

		[SerializeField]
		private UILabel _animeText;

		private int _startValue;

		private int _finishValue;

		private int _nowValue;

		private bool _setTextFlag;

		private bool _animePauseFlag;

		/// <summary>
		/// Total width for SetRichText; shorter values are left-padded with zeros.
		/// </summary>
		private int _maxLength;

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

		public eColorType colorType
		{
			get
			{
				return _colorType;
			}
			set
			{
				_colorType = value;
			}
		}

		public bool setTextFlag
		{
			set
			{
				_setTextFlag = value;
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

		public int maxLength
		{
			get
			{
				return _maxLength;
			}
			set
			{
				_maxLength = value;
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
		/// Must precede rendering and StartAnime: it creates the shared StringBuilder and resets
		/// mode and text type, so those are set after it.
		/// </summary>
		public void Init()
		{
			_isCommma = false;
			_elapsedTime = 0f;
			_animeType = eAnimeType.Normal;
			_textType = eTextType.UI_Label;
			_richTextBuilder = new StringBuilder();
			_setTextFlag = true;
			_animePauseFlag = false;
		}

		/// <summary>
		/// For example, finish 345 gives three slots: ones from 0 to 0.1 s, tens from 0.1 to 0.2 s,
		/// and hundreds from 0.2 to 0.3 s. The coroutine is started by name so that FinishAnime can
		/// stop it by the same name.
		/// </summary>
		public void StartAnime()
		{
			_nowValue = _startValue;
			_finishAnimeLength = GetDigit(_finishValue);
			_animeInfoArray = new ANIME_INFO[_finishAnimeLength];
			for (int i = 0; i < _finishAnimeLength; i++)
			{
				// Array elements are variables, so the property setters below change the stored
				// struct in place.
				_animeInfoArray[i] = default(ANIME_INFO);
				_animeInfoArray[i].startTime = 0.1f * (float)i;
				_animeInfoArray[i].finishTime = 0.1f * (float)i + 0.1f;
				_animeInfoArray[i].plusValue = 0;
				_animeInfoArray[i].animeFinishFlag = false;
			}
			StartCoroutine("UpdateAnimation");
		}

		/// <summary>
		/// Can be called early to skip the rest of the run: it stops the coroutine, then shows the
		/// exact finish value.
		/// </summary>
		public void FinishAnime()
		{
			StopCoroutine("UpdateAnimation");
			_nowValue = _finishValue;
			if (_animeType == eAnimeType.Normal)
			{
				SetText(_finishValue);
			}
			else
			{
				SetRichText(_finishValue);
			}
			if (_callbackFinishAnimation != null)
			{
				_callbackFinishAnimation();
			}
		}

		public void SetTextMesh(FlText text)
		{
			_animeTextMesh = text;
		}

		public void SetCallback(Action callback)
		{
			_callbackFinishAnimation = callback;
		}

		public void SetInitText()
		{
			if (_animeType == eAnimeType.Normal)
			{
				SetText(_startValue);
			}
			else
			{
				SetRichText(_startValue);
			}
		}

		/// <summary>
		/// The loop ends once elapsed time passes the last slot's finish time; while paused it
		/// keeps yielding without advancing.
		/// </summary>
		private IEnumerator UpdateAnimation()
		{
			while (_elapsedTime < _animeInfoArray[_finishAnimeLength - 1].finishTime)
			{
				if (!_animePauseFlag)
				{
					_elapsedTime += Time.deltaTime;
					for (int j = 0; j < _finishAnimeLength; j++)
					{
						if (_animeInfoArray[j].animeFinishFlag)
						{
							continue;
						}
						// A slot that has ended forces the low j+1 digits to match the finish
						// value. For example, with finish 345 and now 13 when the ones slot ends,
						// 345 % 10 = 5 and 13 / 10 = 1, so now becomes 15. Later slots overwrite
						// the same low digits again, which is why digits lock from the ones
						// upward.
						if (_animeInfoArray[j].finishTime < _elapsedTime)
						{
							_animeInfoArray[j].animeFinishFlag = true;
							int finishLowDigits = _finishValue % (int)Mathf.Pow(10f, j + 1);
							int nowHighDigits = _nowValue / (int)Mathf.Pow(10f, j + 1);
							_nowValue = nowHighDigits * (int)Mathf.Pow(10f, j + 1) + finishLowDigits;
						}
						else if (_animeInfoArray[j].startTime < _elapsedTime)
						{
							// A running slot adds 10^j every frame, so that digit spins, with
							// carries, for as long as its slot lasts.
							_animeInfoArray[j].plusValue = 1;
							_nowValue += _animeInfoArray[j].plusValue * (int)Mathf.Pow(10f, j);
						}
					}
					// Keeps the value within the finish value's digit width; with three digits,
					// 1003 becomes 3. Only one subtraction happens per frame.
					if (_finishAnimeLength < GetDigit(_nowValue))
					{
						_nowValue -= (int)Mathf.Pow(10f, _finishAnimeLength);
					}
					if (_animeType == eAnimeType.Normal)
					{
						SetText(_nowValue);
					}
					else
					{
						SetRichText(_nowValue);
					}
				}
				yield return null;
			}
			FinishAnime();
		}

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

		/// <summary>
		/// The text mesh path writes the bare number, with no colour tag or separators.
		/// </summary>
		private void SetText(int value)
		{
			if (!_setTextFlag)
			{
				return;
			}
			if (_textType == eTextType.UI_Label)
			{
				if (isCommma)
				{
					_animeText.text = $"{value:#,0}";
				}
				else
				{
					_animeText.text = value.ToString();
				}
			}
			else
			{
				_animeTextMesh.SetText(value.ToString());
			}
		}

		/// <summary>
		/// Picks NGUI bracket tags for the label and &lt;color&gt; tags for the text mesh. On the
		/// text mesh, None drops every tag, Orange changes only the value tag, and Black or any
		/// other value uses the dark value tag. For example, value 7 with maxLength 3 on the text
		/// mesh with Black yields
		/// &lt;color=#999999FF&gt;00&lt;/color&gt;&lt;color=#2D2D2DFF&gt;7&lt;/color&gt;.
		/// </summary>
		private void SetRichText(int value)
		{
			if (!_setTextFlag)
			{
				return;
			}
			int digit = GetDigit(value);
			_richTextBuilder.Length = 0;
			string paddingOpenTag = "[999999]";
			string paddingCloseTag = "[-]";
			string valueCloseTag = "[-]";
			string valueOpenTag = "[2D2D2D]";
			if (_textType == eTextType.Text_Mesh)
			{
				paddingCloseTag = "</color>";
				paddingOpenTag = "<color=#999999FF>";
				switch (_colorType)
				{
				case eColorType.None:
					valueOpenTag = string.Empty;
					valueCloseTag = string.Empty;
					paddingOpenTag = string.Empty;
					paddingCloseTag = string.Empty;
					break;
				case eColorType.Orange:
					valueOpenTag = "<color=#FF7A7AFF>";
					valueCloseTag = "</color>";
					break;
				default:
					valueOpenTag = "<color=#2D2D2DFF>";
					valueCloseTag = "</color>";
					break;
				}
			}
			for (int i = digit; i < _maxLength; i++)
			{
				_richTextBuilder.Append(0);
			}
			// Padding tags are added only when padding exists, so a value already at full width
			// gets none.
			if (_richTextBuilder.Length > 0)
			{
				_richTextBuilder.Insert(0, paddingOpenTag);
				_richTextBuilder.Append(paddingCloseTag);
			}
			_richTextBuilder.Append(valueOpenTag);
			if (isCommma)
			{
				_richTextBuilder.Append($"{value:#,0}");
			}
			else
			{
				_richTextBuilder.Append(value.ToString());
			}
			_richTextBuilder.Append(valueCloseTag);
			if (_textType == eTextType.UI_Label)
			{
				_animeText.text = _richTextBuilder.ToString();
			}
			else
			{
				_animeTextMesh.SetText(_richTextBuilder.ToString());
			}
		}
	}
}
