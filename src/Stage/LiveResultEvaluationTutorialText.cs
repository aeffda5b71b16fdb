/*
 * Tutorial version of the result count-up texts. SetTextObject attaches a
 * LiveResultTextFixedTimeAnime to each of seven fixed FlTexts (five judgements, combo and score)
 * and sets it to count from 0 to the TempData value, with no mode switching, high score or PRP.
 * The Start methods share one looping count-up SE through the same reference count used on the
 * main screen. Every text reports to FinishEvaluationTextAnimation, so its single callback fires
 * once all seven texts (EVALUATION_NUMBER) have finished.
 */
using UnityEngine;

namespace Stage
{
/// <summary>
/// チュートリアル専用の評価文言関連のクラス
/// </summary>
public class LiveResultEvaluationTutorialText : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// Perfect数が格納されたオブジェクト
	/// </summary>
	private const string TXT_PERFECT = "OBJ_txt_Score_perfect_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// Great数が格納されたオブジェクト
	/// </summary>
	private const string TXT_GREAT = "OBJ_txt_Score_great_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// Nice数が格納されたオブジェクト
	/// </summary>
	private const string TXT_NICE = "OBJ_txt_Score_nice_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// Bad数が格納されたオブジェクト
	/// </summary>
	private const string TXT_BAD = "OBJ_txt_Score_bad_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// Miss数が格納されたオブジェクト
	/// </summary>
	private const string TXT_MISS = "OBJ_txt_Score_miss_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// 最大Combo数が格納されたオブジェクト
	/// </summary>
	private const string TXT_COMBO = "OBJ_txt_Score_combo_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// スコアが格納されたオブジェクト
	/// </summary>
	private const string TXT_SCORE = "OBJ_txt_Score_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// 評価文言の数
	/// </summary>
	private const int EVALUATION_NUMBER = 7;

	/// <summary>
	/// 評価文言の桁数
	/// </summary>
	private const int EVALUATION_MAX_LENGTH = 4;

	/// <summary>
	/// コンボ数の桁数
	/// </summary>
	private const int COMBO_MAX_LENGTH = 4;

	/// <summary>
	/// スコアの桁数
	/// </summary>
	private const int SCORE_MAX_LENGTH = 7;
	#endregion

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init()
	{
		// Resets the SE reference count, the finish count and the once-only flag; call this before
		// reusing the instance for another run.
		this._nowPlayAnimeCount = 0;
		this._evaluationAnimeFinishCount = 0;
		this._isCalledEvaluationCallback = false;
	}

	/// <summary>
	/// 評価画面のテキスト部分のセットアップを行う
	/// </summary>
	public void SetTextObject(MelvefenPlayer mainMotionPlayer)
	{
		// 評価文言のFlTextを取得
		MELVEFEN.Main.FlText perfectText = mainMotionPlayer.GetText(TXT_PERFECT);
		// 評価文言アニメーション用のクラスを追加
		this._perfectText = perfectText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._perfectText, EVALUATION_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._perfect, perfectText, this.FinishEvaluationTextAnimation);

		// 評価文言のFlTextを取得
		MELVEFEN.Main.FlText greatText = mainMotionPlayer.GetText(TXT_GREAT);
		// 評価文言アニメーション用のクラスを追加
		this._greatText = greatText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._greatText, EVALUATION_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._great, greatText, this.FinishEvaluationTextAnimation);

		// 評価文言のFlTextを取得
		MELVEFEN.Main.FlText niceText = mainMotionPlayer.GetText(TXT_NICE);
		// 評価文言アニメーション用のクラスを追加
		this._niceText = niceText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._niceText, EVALUATION_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._nice, niceText, this.FinishEvaluationTextAnimation);

		// 評価文言のFlTextを取得
		MELVEFEN.Main.FlText badText = mainMotionPlayer.GetText(TXT_BAD);
		// 評価文言アニメーション用のクラスを追加
		this._badText = badText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._badText, EVALUATION_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._bad, badText, this.FinishEvaluationTextAnimation);

		// 評価文言のFlTextを取得
		MELVEFEN.Main.FlText missText = mainMotionPlayer.GetText(TXT_MISS);
		// 評価文言アニメーション用のクラスを追加
		this._missText = missText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._missText, EVALUATION_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._miss, missText, this.FinishEvaluationTextAnimation);

		// コンボ数のテキスト部分のFlTextを取得
		MELVEFEN.Main.FlText combo = mainMotionPlayer.GetText(TXT_COMBO);
		// 評価文言アニメーション用のクラスを追加
		this._comboText = combo.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化をおこなう
		this.InitializeText(this._comboText, COMBO_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo, combo, this.FinishEvaluationTextAnimation);

		// スコアのテキスト部分のFlTextを取得
		MELVEFEN.Main.FlText scoreText = mainMotionPlayer.GetText(TXT_SCORE);
		// スコア文言アニメーション用のクラスを追加
		this._scoreText = scoreText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._scoreText, SCORE_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._score, scoreText, this.FinishEvaluationTextAnimation);
	}

	/// <summary>
	/// 評価文言が変化するアニメーション終了時のコールバックを受け取る
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetEvaluationCallback(System.Action callback)
	{
		// If this is still null when the seventh finish arrives, the count keeps rising and the
		// callback fires on the first later finish that finds it set.
		this._callbackEvaluationTextFinishAnimation = callback;
	}

	/// <summary>
	/// Perfect評価文言アニメーション開始
	/// </summary>
	public void StartPerfectAnimation()
	{
		// Raises the SE count before starting, so the JudgeStopSe in FinishEvaluationTextAnimation
		// balances it even if the count ends before StartAnime returns.
		this.JudgePlaySe();
		this._perfectText.StartAnime();
	}

	/// <summary>
	/// Great評価文言アニメーション開始
	/// </summary>
	public void StartGreatAnimation()
	{
		// Each judgement start takes one SE reference, and its finish returns that reference.
		this.JudgePlaySe();
		this._greatText.StartAnime();
	}

	/// <summary>
	/// Nice評価文言アニメーション開始
	/// </summary>
	public void StartNiceAnimation()
	{
		this.JudgePlaySe();
		this._niceText.StartAnime();
	}

	/// <summary>
	/// Bad評価文言アニメーション開始
	/// </summary>
	public void StartBadAnimation()
	{
		this.JudgePlaySe();
		this._badText.StartAnime();
	}

	/// <summary>
	/// Miss評価文言アニメーション開始
	/// </summary>
	public void StartMissAnimation()
	{
		this.JudgePlaySe();
		this._missText.StartAnime();
	}

	/// <summary>
	/// Combo評価文言アニメーション開始
	/// </summary>
	public void StartComboAnimation()
	{
		this.JudgePlaySe();
		// Unlike on the main screen, combo finishes count toward EVALUATION_NUMBER here.
		this._comboText.StartAnime();
	}

	/// <summary>
	/// スコア文言アニメーション開始
	/// </summary>
	public void StartScoreAnimation()
	{
		this.JudgePlaySe();
		// The score also counts, so the callback waits for the score as well as the judgement and
		// combo texts; with all seven started, the seventh finish brings the count to 7 and fires
		// it.
		this._scoreText.StartAnime();
	}

	/// <summary>
	/// 強制でアニメーションを終了させる
	/// </summary>
	public void ForceFinishAnimation()
	{
		// Requires SetTextObject first, since all seven references are assigned only there.
		this._perfectText.FinishAnime();
		this._greatText.FinishAnime();
		this._niceText.FinishAnime();
		this._badText.FinishAnime();
		this._missText.FinishAnime();
		this._comboText.FinishAnime();
		this._scoreText.FinishAnime();
		// Set to 0 after the forced finishes, whatever the handlers left behind, and the SE is
		// stopped directly, independent of the count.
		this._nowPlayAnimeCount = 0;
		// SEも止める
		SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
	}

	#region コールバック
	/// <summary>
	/// テキスト変更用アニメーションの初期化
	/// </summary>
	/// <param name="textAnime">テキストアニメーション用のクラス</param>
	/// <param name="animeLength">アニメーションが行われるテキストの長さ</param>
	/// <param name="finishValue">変動して終了するテキストの値</param>
	/// <param name="text">アニメーションを行うテキスト</param>
	/// <param name="callback">値が変化するアニメーションが終わった際のコールバック関数</param>
	private void InitializeText(LiveResultTextFixedTimeAnime textAnime, int animeLength, int finishValue, MELVEFEN.Main.FlText text, System.Action callback)
	{
		// 初期化
		textAnime.Init();
		// 初期値は0
		textAnime.startValue = 0;
		// 評価文言の長さは最大EVALUATION_MAX_LENGTHなので、最大EVALUATION_MAX_LENGTH回値を変えればよい
		textAnime.maxLength = animeLength;
		// テキストの表示方法をリッチテキストにする
		textAnime.animeType = LiveResultTextFixedTimeAnime.eAnimeType.Rich_Text;
		// 最終的に今回の結果が表示される
		textAnime.finishValue = finishValue;
		// TextMeshを使用して表示を行う
		textAnime.textType = LiveResultTextFixedTimeAnime.eTextType.Text_Mesh;
		// テキストの設定
		textAnime.SetTextMesh(text);
		// 初期テキストのセット
		textAnime.SetInitText();
		// アニメーションの終了時のコールバック関数設定
		textAnime.SetCallback(() =>
		{
			// callback is always FinishEvaluationTextAnimation here, as passed by SetTextObject.
			callback();
		});
	}

	/// <summary>
	/// テキストを変更するアニメーション終了時のコールバックを受け取る
	/// </summary>
	private void FinishTextAnimation()
	{
		this.JudgeStopSe();
	}

	/// <summary>
	/// 評価文言アニメーション終了時のコールバックを受け取る
	/// </summary>
	private void FinishEvaluationTextAnimation()
	{
		// The SE reference is released before the once-only check, so finishes after the callback
		// still balance the count.
		this.JudgeStopSe();

		// 呼ばれ済みなら処理を行わない
		if (this._isCalledEvaluationCallback == true)
		{
			return;
		}

		// 評価文言のアニメーションが終わった回数をカウント
		this._evaluationAnimeFinishCount++;

		// 評価文言のアニメーションが終わった合図
		if (this._evaluationAnimeFinishCount >= EVALUATION_NUMBER && this._callbackEvaluationTextFinishAnimation != null)
		{
			// The flag is set before the call, so a finish that arrives during the callback cannot
			// fire it again.
			this._isCalledEvaluationCallback = true;
			this._callbackEvaluationTextFinishAnimation();
		}
	}

	/// <summary>
	/// パーツごとにSEを鳴らす
	/// </summary>
	private void JudgePlaySe()
	{
		//再生中のSEを1つずつ
		this._nowPlayAnimeCount++;
		// Only the first of overlapping counts starts the loop. For example, three counts started
		// together hold the count at 3 with one SE, which stops when the count returns to 0.
		if (this._nowPlayAnimeCount == 1)
		{
			//countupを鳴らす
			this._countSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
		}
	}

	/// <summary>
	/// 割り当てた音を止める
	/// </summary>
	private void JudgeStopSe()
	{
		this._nowPlayAnimeCount--;
		// Clamped at 0 so extra stops cannot make the count negative; each stop that reaches 0 or
		// below calls StopSe with the last stored id.
		if (this._nowPlayAnimeCount <= 0)
		{
			this._nowPlayAnimeCount = 0;
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
		}
	}
	#endregion

	/// <summary>
	/// Fade time handed to PlayLoopSeFromIdWithFadeOut whenever the first count starts.
	/// </summary>
	private float SE_FADE_TIME = 0.3f;

	#region フィールド変数

	// コールバック用関数達
	private System.Action _callbackEvaluationTextFinishAnimation = null;

	// 現在のSEIDたち
	private int _countSeId;

	// 各アニメーションが終了した数
	private int _evaluationAnimeFinishCount = 0;
	// 現在アニメーションが終了していないもの
	private int _nowPlayAnimeCount = 0;

	// 各コールバックを呼んだかどうか
	private bool _isCalledEvaluationCallback = false;
	#endregion

	#region 編集中に把握する為のフィールド変数

	// アニメーション管理
	private LiveResultTextFixedTimeAnime _perfectText = null;
	/// <summary>
	/// Filled by SetTextObject, which adds a new component on each call and overwrites these
	/// references.
	/// </summary>
	private LiveResultTextFixedTimeAnime _greatText = null;
	private LiveResultTextFixedTimeAnime _niceText = null;
	private LiveResultTextFixedTimeAnime _badText = null;
	private LiveResultTextFixedTimeAnime _missText = null;
	private LiveResultTextFixedTimeAnime _comboText = null;
	private LiveResultTextFixedTimeAnime _scoreText = null;
	#endregion
}
}
