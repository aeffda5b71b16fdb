/*
 * Drives the numbers that count up on the live result evaluation screen. SetTextObject looks up
 * each FlText by path in the motion player, attaches a LiveResultTextFixedTimeAnime and sets it to
 * count from 0 to a value read from TempData or WorkDataManager. Which combo, high score and PRP
 * texts it adds depends on animeType and isEncore, so both must be set first. Each Start method
 * launches one count, and all counts share a single looping count-up SE through a reference count
 * kept by JudgePlaySe and JudgeStopSe. Finish handlers report back through three callbacks, each
 * fired at most once until Init clears its flag.
 */
using UnityEngine;

namespace Stage
{
/// <summary>
/// 評価文言関連のクラス
/// </summary>
public class LiveResultEvaluationMainText : MonoBehaviour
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
	/// ハイスコアが格納されたオブジェクト
	/// </summary>
	private const string TXT_HIGH_SCORE = "OBJ_txt_highScore_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// PRP数が格納されたオブジェクト
	/// </summary>
	private const string TXT_PRP = "OBJ_txt_musicalPRPScore_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// 所持しているPRPが格納されたオブジェクト
	/// </summary>
	private const string TXT_TOTAL_PRP = "OBJ_txt_PRPScore_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// はこゆれLvポイントが格納されたオブジェクト
	/// </summary>
	private const string TXT_HAKOYURE = "OBJ_txt_Score_hakoyureLv_00/MOT_txt_result001_hakoyureNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// はこゆれLvポイント小数点以下部分が格納されたオブジェクト
	/// </summary>
	private const string TXT_HAKOYURE_POINT = "OBJ_txt_Score_hakoyureLv_01/MOT_txt_result001_hakoyureNum/TXT_txt_scoreNum_00";

	/// <summary>
	/// 評価文言の数
	/// </summary>
	private const int EVALUATION_NUMBER = 5;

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

	/// <summary>
	/// PRPの桁数
	/// </summary>
	private const int PRP_MAX_LENGTH = 2;

	/// <summary>
	/// 所持しているTotalPRPの桁数
	/// </summary>
	private const int TOTAL_PRP_MAX_LENGTH = 4;

	/// <summary>
	/// はこゆれLvポイントの桁数
	/// </summary>
	private const int HAKOYURE_MAX_LENGTH = 2;

	/// <summary>
	/// はこゆれLvポイント小数点以下部分の桁数
	/// </summary>
	private const int HAKOYURE_POINT_MAX_LENGTH = 1;
	#endregion

	#region 表示切替用プロパティ

	/// <summary>
	/// 結果画面アニメーションのタイプをセット(Set Only)
	/// </summary>
	public LiveResultEvaluationMain.eAnimeType animeType
	{
		// Read by SetTextObject and StartPRPAnimation to choose the Medley, Party, Tour or default
		// layout, so it must be set before either is called.
		set
		{
			this._animeType = value;
		}
	}

	/// <summary>
	/// アンコール状態かどうかをセット(Set Only)
	/// </summary>
	public bool isEncore
	{
		// Only matters together with Medley: an encore medley matches none of the special branches
		// and gets the default layout, with high score and PRP texts.
		set
		{
			this._isEncore = value;
		}
	}
	#endregion

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init()
	{
		// Resets the SE reference count, the evaluation finish count and the three once-only flags
		// so the callbacks can fire again; the text animation references are left as they are.
		this._nowPlayAnimeCount = 0;
		this._evaluationAnimeFinishCount = 0;
		this._isCalledEvaluationCallback = false;
		this._isCalledPrpCallback = false;
		this._isCalledScoreCallback = false;
	}

	/// <summary>
	/// 評価画面のテキスト部分のセットアップを行う
	/// </summary>
	public void SetTextObject(MelvefenPlayer mainMotionPlayer)
	{
		// ライブ終了後のデータを取得
		WorkLiveDetailData.LiveDetailData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
		// 現在のユーザーデータを取得
		WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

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

		// スコアのテキスト部分のFlTextを取得
		MELVEFEN.Main.FlText scoreText = mainMotionPlayer.GetText(TXT_SCORE);
		// スコア文言アニメーション用のクラスを追加
		this._scoreText = scoreText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
		// 評価文言アニメーションの初期化を行う
		this.InitializeText(this._scoreText, SCORE_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._score, scoreText, this.FinishScoreAnimation);

		// メドレーの場合
		if (this._animeType == LiveResultEvaluationMain.eAnimeType.Medley && this._isEncore == false)
		{
			// メドレーの結果のMaxComboの数を取得
			MELVEFEN.Main.FlText maxCombo = mainMotionPlayer.GetText(TXT_COMBO);
			// 評価文言アニメーション用のクラスを追加
			this._comboText = maxCombo.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// MaxCombo(全楽曲通してのMaxCombo値)を取得
			this.InitializeText(this._comboText, COMBO_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyMaxCombo, maxCombo, FinishTextAnimation);

			// 「はこゆれLvポイント(小数点以上の部分)に表示させるメドレー全曲をめぐって獲得したはこゆれLvポイントを四捨五入した値
			int liveHakoyureLvPoint = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._hakoyure;

			// 「はこゆれLvポイント(小数点以上の部分)」に表示させる値を取得
			int hakoyureLvPointBeforeDecimal = liveHakoyureLvPoint / 10;
			// 「はこゆれLvポイント(小数点以下の部分)」に表示させる値を取得
			int hakoyureLvPointAfterDecimal = liveHakoyureLvPoint % 10;

			// はこゆれLvポイント(小数点以上の部分)のテキストを取得
			MELVEFEN.Main.FlText prp = mainMotionPlayer.GetText(TXT_HAKOYURE);
			// 評価文言アニメーション用のクラスを追加
			this._prpText = prp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// はこゆれLvポイント (小数点以上の部分)
			this.InitializeText(this._prpText, HAKOYURE_MAX_LENGTH, hakoyureLvPointBeforeDecimal, prp, this.FinishPrpAnimation);
			// QA[59760]はこゆれLvの1つ目のPerfectは30を最終値で表示するが、
			//          アニメーション中は0から30まで数字の色が変わるのはおかしい。※ 2つ目以降のライブは30～35で青赤を表示。
			//          はこゆれLvでは他の人数でも、アニメーション中は表示色が変化していない
			// 上記のため、アニメーション中も色を黄色のままにさせる
			this._prpText.colorType = LiveResultTextFixedTimeAnime.eColorType.None;
			// 減算の場合は開始値を設定する
			this._prpText.startValue = hakoyureLvPointBeforeDecimal;
			
			// はこゆれLvポイント(小数点以下の部分)のテキストを取得
			MELVEFEN.Main.FlText totalPrp = mainMotionPlayer.GetText(TXT_HAKOYURE_POINT);
			// 評価文言アニメーション用のクラスを追加
			this._totalPrpText = totalPrp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._totalPrpText, HAKOYURE_POINT_MAX_LENGTH, hakoyureLvPointAfterDecimal, totalPrp, this.FinishPrpAnimation);
			// 色を黄色のままにさせる
			this._totalPrpText.colorType = LiveResultTextFixedTimeAnime.eColorType.None;
			// 減算の場合は開始値を設定する
			this._totalPrpText.startValue = hakoyureLvPointAfterDecimal;
		}
		// パーティの場合
		else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Party)
		{
			// パーティの結果のComboの数を取得
			MELVEFEN.Main.FlText combo = mainMotionPlayer.GetText(TXT_COMBO);
			// 評価文言アニメーション用のクラスを追加
			this._comboText = combo.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._comboText, COMBO_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo, combo, this.FinishTextAnimation);
			// パーティでは今回獲得したPrp・所持しているTotalPrpを表示
			// リザルト結果から隠されたデータがきているので複合化してPrpの値を取得する
			int prpCalc = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp;

			// パーティの結果のPrpの数を取得
			MELVEFEN.Main.FlText prp = mainMotionPlayer.GetText(TXT_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._prpText = prp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._prpText, PRP_MAX_LENGTH, prpCalc, prp, this.FinishPrpAnimation);

			// 所持しているTotalPrpの数を取得
			MELVEFEN.Main.FlText totalPrp = mainMotionPlayer.GetText(TXT_TOTAL_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._totalPrpText = totalPrp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._totalPrpText, TOTAL_PRP_MAX_LENGTH, (int)userData.totalPrp, totalPrp, this.FinishPrpAnimation);
		}
		// はこゆれの場合
		else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Tour)
		{
			// Comboの数を取得
			MELVEFEN.Main.FlText combo = mainMotionPlayer.GetText(TXT_COMBO);
			// 評価文言アニメーション用のクラスを追加
			this._comboText = combo.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._comboText, COMBO_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo, combo, this.FinishTextAnimation);
			
			// ハイスコアの値を取得
			if(SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
			{
				// はこゆれのIDを取得
				int tourEventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventId;
				// はこゆれのマスターデータを取得
				MasterTourData.TourData masterTourData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get(tourEventId);
				// ハイスコア
				MELVEFEN.Main.FlText highScore = mainMotionPlayer.GetText(TXT_HIGH_SCORE);
				// In Tour the high score text exists only when tourUserData is present; otherwise
				// _highScoreText stays null and StartScoreAnimation takes its no-high-score path.
				// The component is added before the check below, so it is created whether the real
				// high score or 0 is shown.
				this._highScoreText = highScore.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
				// 現在のライブとライブの詳細IDが一致しているときはそのままの数値を取得
				if (masterTourData != null && (int)masterTourData.eventLiveId == (int)liveData.GetLiveDataId())
				{
					// 評価文言アニメーションの初期化をおこなう
					this.InitializeText(this._highScoreText, SCORE_MAX_LENGTH, (int)liveData.highScore, highScore, this.FinishScoreAnimation);
				}
				// それ以外(解放されていないライブの場合など)はハイスコアを0で表示
				else
				{
					// 評価文言アニメーションの初期化をおこなう
					this.InitializeText(this._highScoreText, SCORE_MAX_LENGTH, 0, highScore, this.FinishScoreAnimation);
				}
			}

			// Prp
			MELVEFEN.Main.FlText prp = mainMotionPlayer.GetText(TXT_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._prpText = prp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._prpText, PRP_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp, prp, this.FinishPrpAnimation);

			// 所持しているTotalPrp
			MELVEFEN.Main.FlText totalPrp = mainMotionPlayer.GetText(TXT_TOTAL_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._totalPrpText = totalPrp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._totalPrpText, TOTAL_PRP_MAX_LENGTH, (int)userData.totalPrp, totalPrp, this.FinishPrpAnimation);
		}
        else
        {
			// コンボ数のテキスト部分のFlTextを取得
			MELVEFEN.Main.FlText combo = mainMotionPlayer.GetText(TXT_COMBO);
			// 評価文言アニメーション用のクラスを追加
			this._comboText = combo.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._comboText, COMBO_MAX_LENGTH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo, combo, this.FinishTextAnimation);
			
			// ハイスコアのテキスト部分のFlTextを取得
			MELVEFEN.Main.FlText highScore = mainMotionPlayer.GetText(TXT_HIGH_SCORE);
			// 評価文言アニメーション用のクラスを追加
			this._highScoreText = highScore.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう(現在のライブ詳細データからハイスコアを取得)
			this.InitializeText(this._highScoreText, SCORE_MAX_LENGTH, (int)liveData.highScore, highScore, this.FinishScoreAnimation);

			// リザルト結果から隠されたデータがきているので複合化してPrpの値を取得する
			int prpCalc = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp;

			// Prpのテキスト部分のFlTextを取得
			MELVEFEN.Main.FlText prp = mainMotionPlayer.GetText(TXT_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._prpText = prp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._prpText, PRP_MAX_LENGTH, prpCalc, prp, this.FinishPrpAnimation);

			// 所持しているTotalPrpのテキスト部分のFlTextを取得
			MELVEFEN.Main.FlText totalPrp = mainMotionPlayer.GetText(TXT_TOTAL_PRP);
			// 評価文言アニメーション用のクラスを追加
			this._totalPrpText = totalPrp.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			// 評価文言アニメーションの初期化をおこなう
			this.InitializeText(this._totalPrpText, TOTAL_PRP_MAX_LENGTH, (int)userData.totalPrp, totalPrp, this.FinishPrpAnimation);
		}
	}

	/// <summary>
	/// 評価文言が変化するアニメーション終了時のコールバックを受け取る
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetEvaluationCallback(System.Action callback)
	{
		// Set this before the fifth evaluation finish. FinishEvaluationTextAnimation counts
		// finishes even with no callback set, and it fires on the first finish at or past
		// EVALUATION_NUMBER that finds a callback.
		this._callbackEvaluationTextFinishAnimation = callback;
	}

	/// <summary>
	/// スコア関連の文言が変化するアニメーション終了時のコールバックを受け取る
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetScoreCallback(System.Action callback)
	{
		// Score and high score finishes both report to FinishScoreAnimation; a finish that arrives
		// while this is null is dropped without setting the once-only flag.
		this._callbackScoreTextFinishAnimation = callback;
	}

	/// <summary>
	/// PRP関連の文言が変化するアニメーション終了時のコールバックを受け取る
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetPrpCallback(System.Action callback)
	{
		// Both PRP texts report to FinishPrpAnimation, so this callback fires on whichever of them
		// finishes first after it is set.
		this._callbackPrpTextFinishAnimation = callback;
	}

	/// <summary>
	/// Perfect評価文言アニメーション開始
	/// </summary>
	public void StartPerfectAnimation()
	{
		// Raising the SE count before starting keeps it balanced with the JudgeStopSe in the
		// finish handler, even if that handler runs before StartAnime returns.
		this.JudgePlaySe();
		this._perfectText.StartAnime();
	}

	/// <summary>
	/// Great評価文言アニメーション開始
	/// </summary>
	public void StartGreatAnimation()
	{
		// All five judgement counts report to FinishEvaluationTextAnimation, which fires its
		// callback once five of them have finished.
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
		// In every layout, combo finishes go to FinishTextAnimation, which only releases the SE
		// reference and counts toward no callback.
		this.JudgePlaySe();
		this._comboText.StartAnime();
	}

	/// <summary>
	/// スコア文言アニメーション開始
	/// </summary>
	public void StartScoreAnimation()
	{
		this.JudgePlaySe();
		this._scoreText.StartAnime();
		// With no high score text, the evaluation finish count gains one here. If Init ran and
		// this comes before the judgement counts end, the count reaches EVALUATION_NUMBER after
		// four judgement finishes (1 + 4 = 5).
		if (this._highScoreText != null)
		{
			// A second reference is taken because two counts now run, and each one ends in
			// FinishScoreAnimation with one JudgeStopSe; the SE stops only after both have ended.
			this.JudgePlaySe();
			this._highScoreText.StartAnime();
		}
		else
		{
			// ハイスコアがないモードではスコアのアニメーション開始時にカウントを稼ぐ
			this._evaluationAnimeFinishCount++;
		}
	}

	/// <summary>
	/// PRP文言アニメーション開始
	/// </summary>
	public void StartPRPAnimation()
	{
		// メドレーの場合
		if (this._animeType == LiveResultEvaluationMain.eAnimeType.Medley && this._isEncore == false)
		{
			// 今回獲得したPrp
			this._nowPlayAnimeCount++;
			// Medley texts hold the hakoyure points that SetTextObject split into _hakoyure / 10
			// and _hakoyure % 10 (for example, 347 shows as 34 and 7), with start value equal to
			// finish value and colour type None. They are finished at once instead of counted. The
			// count is raised without JudgePlaySe, so no count-up sound starts, while a
			// JudgeStopSe from FinishPrpAnimation still has a reference to release.
			this._prpText.FinishAnime();

			// 所持しているTotalPrp
			this._nowPlayAnimeCount++;
			this._totalPrpText.FinishAnime();
		}
		else
		{
			// 今回獲得したPrp
			this.JudgePlaySe();
			// Outside the non-encore medley, both PRP texts count up together and hold two SE
			// references.
			this._prpText.StartAnime();

			// 所持しているTotalPrp
			this.JudgePlaySe();
			this._totalPrpText.StartAnime();
		}
	}

	/// <summary>
	/// 強制でアニメーションを終了させる
	/// </summary>
	public void ForceFinishAnimation()
	{
		// Requires SetTextObject first. Every layout assigns the combo text and both PRP texts, so
		// only the high score text can be null.
		this._perfectText.FinishAnime();
		this._greatText.FinishAnime();
		this._niceText.FinishAnime();
		this._badText.FinishAnime();
		this._missText.FinishAnime();
		this._comboText.FinishAnime();
		this._scoreText.FinishAnime();
		if (this._highScoreText != null)
		{
			this._highScoreText.FinishAnime();
		}
		this._prpText.FinishAnime();
		this._totalPrpText.FinishAnime();
		// Set to 0 after all the finishes, whatever the finish handlers left behind; the SE stop
		// below does not depend on the count.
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
			// callback is always one of this class's handler methods, as passed by SetTextObject.
			// Medley hakoyure texts override the startValue of 0 set above once this returns.
			callback();
		});
	}

	/// <summary>
	/// テキストを変更するアニメーション終了時のコールバックを受け取る
	/// </summary>
	private void FinishTextAnimation()
	{
		// Used for combo texts: releases one SE reference without counting toward any callback.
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
			// The flag is set before the call, so a finish that arrives during the callback
			// returns early instead of firing it twice.
			this._isCalledEvaluationCallback = true;
			this._callbackEvaluationTextFinishAnimation();
		}
	}

	/// <summary>
	/// スコアのアニメーション終了時のコールバックを受け取る
	/// </summary>
	private void FinishScoreAnimation()
	{
		// Score and high score both end here. The first finish that finds a callback set fires it;
		// the other finish only releases its SE reference.
		this.JudgeStopSe();

		// 呼ばれ済みなら処理を行わない
		if (this._isCalledScoreCallback == true)
		{
			return;
		}

		// スコアのアニメーションが終わった合図
		if (this._callbackScoreTextFinishAnimation != null)
		{
			this._isCalledScoreCallback = true;
			this._callbackScoreTextFinishAnimation();
		}
	}

	/// <summary>
	/// Prpのアニメーション終了時のコールバックを受け取る
	/// </summary>
	private void FinishPrpAnimation()
	{
		// Uses the same once-only pattern as FinishScoreAnimation and is shared by the PRP and
		// total PRP texts in every layout.
		this.JudgeStopSe();

		// 呼ばれ済みなら処理を行わない
		if (this._isCalledPrpCallback == true)
		{
			return;
		}

		// Prpのアニメーションが終わった合図
		if (this._callbackPrpTextFinishAnimation != null)
		{
			this._isCalledPrpCallback = true;
			this._callbackPrpTextFinishAnimation();
		}
	}

	/// <summary>
	/// パーツごとにSEを鳴らす
	/// </summary>
	private void JudgePlaySe()
	{
		//再生中のSEを1つずつ
		this._nowPlayAnimeCount++;
		// Only the first of overlapping counts starts the looping SE. For example, Perfect and
		// Great started together leave the count at 2 with one SE playing, and it stops when both
		// finish and the count returns to 0.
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
		// Clamped at 0 so extra stops, such as those from forced finishes, cannot drive the count
		// negative; every stop that reaches 0 or below calls StopSe with the last stored id.
		if (this._nowPlayAnimeCount <= 0)
		{
			this._nowPlayAnimeCount = 0;
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
		}
	}
	#endregion

	/// <summary>
	/// Fade time handed to PlayLoopSeFromIdWithFadeOut each time the first count starts.
	/// </summary>
	private float SE_FADE_TIME = 0.3f;

	#region フィールド変数

	// コールバック用関数達
	private System.Action _callbackEvaluationTextFinishAnimation = null;
	/// <summary>
	/// Both stay null until their Set methods run; until then the handlers skip them without
	/// marking them as called.
	/// </summary>
	private System.Action _callbackScoreTextFinishAnimation = null;
	private System.Action _callbackPrpTextFinishAnimation = null;

	// 現在のSEIDたち
	private int _countSeId;

	// ライブ結果のアニメーションタイプ保存用
	private LiveResultEvaluationMain.eAnimeType _animeType = LiveResultEvaluationMain.eAnimeType.None;
	// アンコールかどうかのフラグ保存用
	private bool _isEncore = false;

	// 各アニメーションが終了した数
	private int _evaluationAnimeFinishCount = 0;
	// 現在アニメーションが終了していないもの
	private int _nowPlayAnimeCount = 0;

	// 各コールバックを呼んだかどうか
	private bool _isCalledEvaluationCallback = false;
	/// <summary>
	/// Each flag is set once its callback has fired. Only Init clears them, so without Init a
	/// reused instance never fires these callbacks again.
	/// </summary>
	private bool _isCalledScoreCallback = false;
	private bool _isCalledPrpCallback = false;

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
	private LiveResultTextFixedTimeAnime _highScoreText = null;		// パーティー・メドレーの場合はnullになる
	private LiveResultTextFixedTimeAnime _prpText = null;
	private LiveResultTextFixedTimeAnime _totalPrpText = null;
	#endregion
}
}
