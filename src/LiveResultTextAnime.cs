/*
 * Counts a label's number up from a start value to a finish value, one step per frame, and fires a
 * callback when it reaches the end. Callers run Init, set start, finish, length and type through
 * the properties, show the first value with SetInitText, then call StartAnime. Update adds a step
 * sized by how many digits are still left. FinishAnime snaps to the finish value. The text flag
 * controls whether SetText and SetRichText write to the label.
 */
using UnityEngine;
using System.Text;

public class LiveResultTextAnime : MonoBehaviour
{
	public enum eAnimeType
	{
		normal,		//普通の文字列
		richText	//リッチテクスト
	}

	private const string RICH_TEXT_ADD_COLOR = "[999999]";		//追加する文字色コード
	private const string RICH_TEXT_NORMAL_COLOR = "[2D2D2D]";	//普通の文字色コード
	private const string RICH_TEXT_COLOR_CLOSER = "[-]";		//文字色コード終わり

	/// <summary>
	/// With this threshold at zero, every unpaused frame with a positive delta time advances the
	/// count by one step.
	/// </summary>
	private const float TIME_FOR_UP_VALUE = 0f;
	/// <summary>
	/// Sizes the step table; Update indexes it with the remaining difference's digit count minus
	/// one, so differences of one to nine digits each pick an entry.
	/// </summary>
	private const int UP_VALUE_DIGIT = 9;

	//繰り上げの数字
	int[] UP_VALUE = new int[ UP_VALUE_DIGIT ] { 1, 7, 43, 765, 4321, 43219, 432198, 4321987, 43219876 };

	//変更時に呼び出されるイベント
	public delegate void CallBackFinishAnimation();
	/// <summary>
	/// Invoked from FinishAnime whether the end was reached by counting or FinishAnime was called
	/// directly, so it can run more than once for one counter.
	/// </summary>
	public CallBackFinishAnimation _callBackFinishAnimation;

	// 経過時間
	private float _elapsedTime;
	// リッチテクスト作成用
	private StringBuilder _richTextBuilder;

	// 表示する文字列
	[SerializeField]
	private UILabel _animeText;
	// 表示開始数字
	private int _startValue;
	// 表示終了数字
	private int _finishValue;
	// 現在表示している数字
	private int _nowValue;
	// 文字列設定可能フラグ
	private bool _setTextFlag;
	// アニメーション開始フラグ
	private bool _animeStartFlag;
	// アニメーション一時ストップ
	private bool _animePauseFlag;

	/// <summary>
	/// Total digit width for rich text; shorter values are padded on the left with zeros up to this
	/// count.
	/// </summary>
	private int _animeLength;
	private eAnimeType _animeType;
	private bool _isCommma;

	//========================================================================================
	// 外部から設定する値
	//========================================================================================
	public int startValue
	{
		get { return _startValue; }
		set { _startValue = value; }
	}
	public int finishValue
	{
		get { return _finishValue; }
		set { _finishValue = value; }
	}
	public int nowValue
	{
		get { return _nowValue; }
		set { _nowValue = value; }
	}
	public bool setTextFlag
	{
		set { _setTextFlag = value; }
	}
	public bool animeStartFlag
	{ 
		get { return _animeStartFlag; }
		set { _animeStartFlag = value; }
	}
	public bool animePauseFlag
	{
		get { return _animePauseFlag; }
		set { _animePauseFlag = value; }
	}
	public int animeLength
	{ 
		get { return _animeLength; }
		set { _animeLength = value; }
	}
	public eAnimeType animeType
	{ 
		get { return _animeType; }
		set { _animeType = value; }
	}
	public bool isCommma
	{
		get { return _isCommma; }
		set { _isCommma = value; }
	}
	//========================================================================================
	// メソッド
	//========================================================================================

	// 初期化
	public void Init()
	{
		// Init also creates the builder that SetRichText writes into, so it must run before any
		// rich-text display; it leaves start, finish and length as they were.
		_isCommma = false;
		_animeStartFlag = false;
		_elapsedTime = 0f;
		_animeType = eAnimeType.normal;
		_richTextBuilder = new StringBuilder();
		_setTextFlag = true;
		_animePauseFlag = false;
	}

	// アニメーション開始
	public void StartAnime()
	{
		// Resetting to the start value lets the same counter run again after it has finished.
		_nowValue = _startValue;
		_animeStartFlag = true;
	}

	// アニメーション終了
	public void FinishAnime()
	{
		// The start flag is cleared first so Update stops stepping once the finish value is shown.
		_animeStartFlag = false;
		_nowValue = _finishValue;
		if (_animeType == eAnimeType.normal)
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

	// 表示テキストを設定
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

	// 更新処理
	private void Update()
	{
		if (_animePauseFlag == true)
		{
			return;
		}

		// カウントアニメーション
		if(_animeStartFlag == true)
		{
			_elapsedTime += Time.deltaTime;

			// 繰り上げアニメーション
			if(TIME_FOR_UP_VALUE < _elapsedTime)
			{
				_elapsedTime = 0f;

				// 現在の差から繰り上げ具合を変更
				int addDigit = GetDigit(_finishValue - _nowValue);
				// Worked step: finish 1000 and now 0 leave a difference of 1000, which has four
				// digits, so UP_VALUE[3] (765) is added; the next difference, 235, has three
				// digits and adds 43, so the steps shrink as the count closes in.
				int upValue = UP_VALUE[addDigit - 1];

				// A step can overshoot; reaching or passing the finish value ends through
				// FinishAnime, which shows the exact finish value. Equal start and finish values
				// still finish on the first frame, because a difference of zero counts as one
				// digit and adds 1.
				_nowValue += upValue;
				// おーばーしていたらアニメーションストップ
				if(_finishValue <= _nowValue)
				{
					// 最終値にセットして終了（フルコンボ表示含めてアニメ終了フラグは別にもつ必要あり）
					FinishAnime();
				}
				// 新しく更新したトータル値で表示数値更新
				else
				{
					if (_animeType == eAnimeType.normal)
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
	}

	// 桁数取得
	private int GetDigit(int value)
	{
		int result = 1;
		// Counts decimal digits by repeated division, e.g. 4321 becomes 432, 43, 4 and gives 4;
		// zero and negative values give 1.
		while(10 <= value)
		{
			value /= 10;
			result++;
		}
		return result;
	}

	// テキスト設定
	private void SetText(int value)
	{
		// With the flag off the label keeps its text, but counting and the finish callback still
		// run.
		if (_setTextFlag == false)
		{
			return;
		}

		if (isCommma == true)
		{
			// The grouping format inserts the current culture's thousands separator, e.g. 12345
			// shows as 12,345 in a culture that uses a comma.
			_animeText.text = string.Format("{0:#,0}", value);
		}
		else
		{
			_animeText.text = value.ToString();
		}
	}

	// リッチテキスト対応なテキスト設定
	private void SetRichText(int value)
	{
		if (_setTextFlag == false)
		{
			return;
		}

		// 桁数を取得
		int digit = GetDigit(value);
		
		
		// 色設定していない部分を色設定する
		_richTextBuilder.Length = 0;
		// Example: width 4 and value 12 give two digits, so two zeros are appended and the label
		// reads "[999999]00[-][2D2D2D]12[-]". Digits are counted before comma formatting, so
		// separators do not reduce the padding.
		for (int i = digit; i < _animeLength; i++)
		{
			_richTextBuilder.Append(0);
		}
		// The padding colour block is added only when there is padding, so values that fill the
		// width get no empty block.
		if (_richTextBuilder.Length != 0)
		{
			_richTextBuilder.Insert(0, RICH_TEXT_ADD_COLOR);
			_richTextBuilder.Append(RICH_TEXT_COLOR_CLOSER);
		}
		
		// 数値を文字列にして色設定する
		_richTextBuilder.Append(RICH_TEXT_NORMAL_COLOR);
		if (isCommma == true)
		{
			_richTextBuilder.Append(string.Format("{0:#,0}", value));
		}
		else
		{
			_richTextBuilder.Append(value.ToString());
		}
		_richTextBuilder.Append(RICH_TEXT_COLOR_CLOSER);
		
		// テキストを更新する
		_animeText.text = _richTextBuilder.ToString();
	}
}
