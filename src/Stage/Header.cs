#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using UnityEngine;

namespace Stage
{
  /// <summary>
  /// ヘッダークラス
  /// </summary>
  public class Header : MonoBehaviour
  {
    // 表示タイプ
    public enum eDispType
    {
      None = 0,
      Normal,
      Long,
      Jewel,
      JewelMoney,
    }

    [SerializeField] GameObject _rootNormal;						// ノーマルシーン時のルート
    [SerializeField] GameObject _rootLong;							// ロングシーン時のルート
    [SerializeField] GameObject _rootJewel;							// ジュエル時のルート
    [SerializeField] GameObject _rootJewelMoney;					// ジュエルマネー時のルート
    [SerializeField] StageButton2D _normalRecovery;					// 回復ボタン
    [SerializeField] StageButton2D _longRecovery;					// 回復ボタン
    [SerializeField] StageButton2D _longPurchase;					// 購入ボタン
    [SerializeField] ViewInOutAnime _viewInOutAnime;				// シーン遷移用のアニメーション

    [SerializeField] UILabel _levelLabelNormal;						// Levelラベル
    [SerializeField] UILabel _levelLabelLong;						// Levelラベル
    [SerializeField] UILabel _expLabelNormal;						// 経験値ラベル
    [SerializeField] UILabel _expLabelLong;							// 経験値ラベル
    [SerializeField] UILabel _staminaLabelNormal;					// スタミナラベル
    [SerializeField] UILabel _staminaLabelLong;						// スタミナラベル
    [SerializeField] UILabel _staminaLabelJewel;					// スタミナラベル
    [SerializeField] UILabel _staminaLabelJewelMoney;				// スタミナラベル
    [SerializeField] UILabel _staminaTimeLabelNormal;				// スタミナ時間ラベル
    [SerializeField] UILabel _staminaTimeLabelLong;					// スタミナ時間ラベル
    [SerializeField] UILabel _staminaTimeLabelJewel;				// スタミナ時間ラベル
    [SerializeField] UILabel _staminaTimeLabelJewelMoney;			// スタミナ時間ラベル
    [SerializeField] UILabel _moneyLabelNormal;						// マネーラベル
    [SerializeField] UILabel _moneyLabelLong;						// マネーラベル
    [SerializeField] UILabel _moneyLabelJewelMoney;					// マネーラベル
    [SerializeField] UILabel _jewelLabelNormal;						// ジュエルラベル
    [SerializeField] UILabel _jewelLabelLong;						// ジュエルラベル
    [SerializeField] UILabel _jewelLabelJewel;						// ジュエルラベル
    [SerializeField] UILabel _jewelLabelJewelMoney;					// ジュエルラベル

    [SerializeField] UISprite _expGaugeNormal;						// 経験値ゲージ
    [SerializeField] UISprite _expGaugeLong;						// 経験値ゲージ
    [SerializeField] UISprite _staminaGaugeNormal;					// スタミナゲージ
    [SerializeField] UISprite _staminaGaugeNormalOver;				// スタミナゲージのオーバー分
    [SerializeField] UISprite _staminaGaugeLong;					// スタミナゲージ
    [SerializeField] UISprite _staminaGaugeLongOver;				// スタミナゲージのオーバー分
    [SerializeField] UISprite _staminaGaugeJewel;					// スタミナゲージ
    [SerializeField] UISprite _staminaGaugeJewelOver;				// スタミナゲージのオーバー分
    [SerializeField] UISprite _staminaGaugeJewelMoney;				// スタミナゲージ
    [SerializeField] UISprite _staminaGaugeJewelMoneyOver;			// スタミナゲージのオーバー分

    [SerializeField] ShopHealStaminaSequence _healStaminaSequence;	// 体力回復演出
    [SerializeField] ShopBuyJewelSeqence _buyJewelSequence;			// ジェム購入演出

    private WorkUserData.UserData _userData;						// ユーザーデータ

    private int _frameCounter = 0;									// 毎フレのカウンタ

    private eDispType _type = eDispType.None;						// 表示タイプ

    private const string FULL_ANIM_FILE = "Anime/Common/pf_fl_cmn_staminaMax_00";						// 満タン回復演出プレハブパス
    private MelvefenPlayer _fullAnimNormal;															// 満タン回復演出コンポーネント
    private MelvefenPlayer _fullAnimLong;															// 満タン回復演出コンポーネント
    private MelvefenPlayer _fullAnimJewel;															// 満タン回復演出コンポーネント
    private MelvefenPlayer _fullAnimJewelMoney;														// 満タン回復演出コンポーネント
    private const int FULL_ANIME_SORT_ORDER = 10100;												// 満タン回復演出のソート
    private const string RECOVER_ANIM_FILE = "Anime/Common/pf_fl_cmn_staminaRecovery_00";			// 回復演出プレハブパス
    private MelvefenPlayer _recoverAnimNormal;														// 回復演出コンポーネント
    private MelvefenPlayer _recoverAnimLong;															// 回復演出コンポーネント
    private MelvefenPlayer _recoverAnimJewel;														// 回復演出コンポーネント
    private MelvefenPlayer _recoverAnimJewelMoney;													// 回復演出コンポーネント
    private const int RECOVER_ANIME_SORT_ORDER = 10100;												// 回復演出のソート

    private const int LIMIT_JEWEL_COUNT = 999999;													// 表示ジュエル上限
    private const int ANIM_SPEED = 2;																// 補完アニメーションの速度

    private int _dispExp = 0;										// 表示中の経験値
    private int _goalExp = 0;										// 目的地の経験値
    private int _dispStamina = 0;									// 表示中のスタミナ
    private int _goalStamina = 0;									// 目的地のスタミナ
    private int _animFrame = 0;										// アニメーションフレーム計上
    private int _animSpeed = ANIM_SPEED;							// アニメーション速度

    public bool isStaminaRecovery { get { return _dispStamina != _goalStamina; } }			// スタミナ回復中フラグ

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {

    }

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
      _viewInOutAnime.Init();

      if (_expLabelNormal != null)
      {
        NGUISurpport.SetTextFormat(_expLabelNormal, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_expLabelLong != null)
      {
        NGUISurpport.SetTextFormat(_expLabelLong, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }

      if (_staminaLabelNormal != null)
      {
        NGUISurpport.SetTextFormat(_staminaLabelNormal, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaLabelLong != null)
      {
        NGUISurpport.SetTextFormat(_staminaLabelLong, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaLabelJewel != null)
      {
        NGUISurpport.SetTextFormat(_staminaLabelJewel, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaLabelJewelMoney != null)
      {
        NGUISurpport.SetTextFormat(_staminaLabelJewelMoney, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaTimeLabelNormal != null)
      {
        NGUISurpport.SetTextFormat(_staminaTimeLabelNormal, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaTimeLabelLong != null)
      {
        NGUISurpport.SetTextFormat(_staminaTimeLabelLong, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaTimeLabelJewel != null)
      {
        NGUISurpport.SetTextFormat(_staminaTimeLabelJewel, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }
      if (_staminaTimeLabelJewelMoney != null)
      {
        NGUISurpport.SetTextFormat(_staminaTimeLabelJewelMoney, TextDefine.eFontSize.Size_14, TextDefine.eFontColor.White, TextDefine.eTextType.Header);
      }

      if (_moneyLabelNormal != null)
      {
        NGUISurpport.SetTextFormat(_moneyLabelNormal, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      if (_moneyLabelLong != null)
      {
        NGUISurpport.SetTextFormat(_moneyLabelLong, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      if (_moneyLabelJewelMoney != null)
      {
        NGUISurpport.SetTextFormat(_moneyLabelJewelMoney, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }

      if (_jewelLabelNormal != null)
      {
        NGUISurpport.SetTextFormat(_jewelLabelNormal, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      if (_jewelLabelLong != null)
      {
        NGUISurpport.SetTextFormat(_jewelLabelLong, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      if (_jewelLabelJewel != null)
      {
        NGUISurpport.SetTextFormat(_jewelLabelJewel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      if (_jewelLabelJewelMoney != null)
      {
        NGUISurpport.SetTextFormat(_jewelLabelJewelMoney, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.Header);
      }
      _userData = WorkDataManager.instance.userData.userData;

      UpdateDispUserData();

      //一度のみ満タン回復演出のインスタンス生成
      if (_staminaGaugeNormal != null)
      {
        _fullAnimNormal = (Instantiate(ResourcesManager.instance.LoadObject(FULL_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _fullAnimNormal.sortOffset = FULL_ANIME_SORT_ORDER;
        _fullAnimNormal.transform.SetParent(_staminaGaugeNormal.gameObject.transform);
        _fullAnimNormal.transform.localScale = Vector3.one;
        _fullAnimNormal.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
      }
      if (_staminaGaugeLong != null)
      {
        _fullAnimLong = (Instantiate(ResourcesManager.instance.LoadObject(FULL_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _fullAnimLong.sortOffset = FULL_ANIME_SORT_ORDER;
        _fullAnimLong.transform.SetParent(_staminaGaugeLong.gameObject.transform);
        _fullAnimLong.transform.localScale = Vector3.one;
        _fullAnimLong.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
      }
      if (_staminaGaugeJewel != null)
      {
        _fullAnimJewel = (Instantiate(ResourcesManager.instance.LoadObject(FULL_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _fullAnimJewel.sortOffset = FULL_ANIME_SORT_ORDER;
        _fullAnimJewel.transform.SetParent(_staminaGaugeJewel.gameObject.transform);
        _fullAnimJewel.transform.localScale = Vector3.one;
        _fullAnimJewel.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
      }
      if (_staminaGaugeJewelMoney != null)
      {
        _fullAnimJewelMoney = (Instantiate(ResourcesManager.instance.LoadObject(FULL_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _fullAnimJewelMoney.sortOffset = FULL_ANIME_SORT_ORDER;
        _fullAnimJewelMoney.transform.SetParent(_staminaGaugeJewelMoney.gameObject.transform);
        _fullAnimJewelMoney.transform.localScale = Vector3.one;
        _fullAnimJewelMoney.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
      }

      //一度のみ回復バー接続演出のインスタンス生成
      if (_staminaGaugeNormal != null)
      {
        _recoverAnimNormal = (Instantiate(ResourcesManager.instance.LoadObject(RECOVER_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _recoverAnimNormal.sortOffset = RECOVER_ANIME_SORT_ORDER;
        _recoverAnimNormal.transform.SetParent(_staminaGaugeNormal.gameObject.transform);
        _recoverAnimNormal.transform.localScale = Vector3.one;
        _recoverAnimNormal.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
        _recoverAnimNormal.gameObject.SetActive(false);
      }
      if (_staminaGaugeLong != null)
      {
        _recoverAnimLong = (Instantiate(ResourcesManager.instance.LoadObject(RECOVER_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _recoverAnimLong.sortOffset = RECOVER_ANIME_SORT_ORDER;
        _recoverAnimLong.transform.SetParent(_staminaGaugeLong.gameObject.transform);
        _recoverAnimLong.transform.localScale = Vector3.one;
        _recoverAnimLong.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
        _recoverAnimLong.gameObject.SetActive(false);
      }
      if (_staminaGaugeJewel != null)
      {
        _recoverAnimJewel = (Instantiate(ResourcesManager.instance.LoadObject(RECOVER_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _recoverAnimJewel.sortOffset = RECOVER_ANIME_SORT_ORDER;
        _recoverAnimJewel.transform.SetParent(_staminaGaugeJewel.gameObject.transform);
        _recoverAnimJewel.transform.localScale = Vector3.one;
        _recoverAnimJewel.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
        _recoverAnimJewel.gameObject.SetActive(false);
      }
      if (_staminaGaugeJewelMoney != null)
      {
        _recoverAnimJewelMoney = (Instantiate(ResourcesManager.instance.LoadObject(RECOVER_ANIM_FILE, true)) as GameObject).AddComponent<MelvefenPlayer>();
        _recoverAnimJewelMoney.sortOffset = RECOVER_ANIME_SORT_ORDER;
        _recoverAnimJewelMoney.transform.SetParent(_staminaGaugeJewelMoney.gameObject.transform);
        _recoverAnimJewelMoney.transform.localScale = Vector3.one;
        _recoverAnimJewelMoney.transform.localPosition = Vector3.zero + new Vector3(-64, 10, 0);
        _recoverAnimJewelMoney.gameObject.SetActive(false);
      }
      EventDelegate callbackHealStamina = new EventDelegate(this, "StartHealStamina");	// 体力回復用デリゲート
      EventDelegate callbackBuyJewel = new EventDelegate(this, "StartBuyJewel");		// ジェム購入デリゲート
      if (_normalRecovery != null)
      {
        _normalRecovery.onClick.Add(callbackHealStamina);
      }
      if (_longRecovery != null)
      {
        _longRecovery.onClick.Add(callbackHealStamina);
      }
      if (_longPurchase != null)
      {
        _longPurchase.onClick.Add(callbackBuyJewel);
      }
    }

    void OnEnable()
    {
      UpdateDispUserData(true);
    }

    /// <summary>
    /// 毎フレ更新
    /// </summary>
    void Update()
    {
      if (_dispStamina != _goalStamina)
      {
        _animFrame++;
        if (_animSpeed <= _animFrame)
        {
          if (_goalStamina > _dispStamina)
          {
            _dispStamina++;
          }
          else if (_goalStamina < _dispStamina)
          {
            _dispStamina--;
          }
          if (_userData != null)
          {
            SetStamina(_dispStamina, (int)_userData.staminaMax, (long)_userData.recoveryTime, GameDefine.STAMINA_RECOVERY_TIME);
          }
          _animFrame = 0;
          if (_goalStamina == _dispStamina)
          {
            //回復演出の非表示
            if (_recoverAnimNormal != null)
            {
              _recoverAnimNormal.gameObject.SetActive(false);
            }
            if (_recoverAnimLong != null)
            {
              _recoverAnimLong.gameObject.SetActive(false);
            }
            if (_recoverAnimJewel != null)
            {
              _recoverAnimJewel.gameObject.SetActive(false);
            }
            if (_recoverAnimJewelMoney != null)
            {
              _recoverAnimJewelMoney.gameObject.SetActive(false);
            }
          }
        }
      }
      else
      {
        _frameCounter++;
        if (30 <= _frameCounter)
        {
          _frameCounter = 0;
          if (_userData != null)
          {
            //スタミナデータと繋いでいない状態でのみツジツマ合わせを行う
            if (_goalStamina != _userData.GetStamina())
            {
              SetGoalStamina(_userData.GetStamina());
            }
            SetStamina(_userData.GetStamina(), (int)_userData.staminaMax, (long)_userData.recoveryTime, GameDefine.STAMINA_RECOVERY_TIME);
          }
        }
      }
    }

    /// <summary>
    /// ヘッダーの表示タイプを指定
    /// </summary>
    /// <param name="type"></param>
    public void SetDispType(eDispType type)
    {
      if (_type == type) return;
      switch (type)
      {
        case eDispType.Normal:
          if (_rootNormal != null)
          {
            _rootNormal.SetActive(true);
          }
          if (_rootLong != null)
          {
            _rootLong.SetActive(false);
          }
          if (_rootJewel != null)
          {
            _rootJewel.SetActive(false);
          }
          if (_rootJewelMoney != null)
          {
            _rootJewelMoney.SetActive(false);
          }
          break;
        case eDispType.Long:
          if (_rootNormal != null)
          {
            _rootNormal.SetActive(false);
          }
          if (_rootLong != null)
          {
            _rootLong.SetActive(true);
          }
          if (_rootJewel != null)
          {
            _rootJewel.SetActive(false);
          }
          if (_rootJewelMoney != null)
          {
            _rootJewelMoney.SetActive(false);
          }
          break;
        case eDispType.Jewel:
          if (_rootNormal != null)
          {
            _rootNormal.SetActive(false);
          }
          if (_rootLong != null)
          {
            _rootLong.SetActive(false);
          }
          if (_rootJewel != null)
          {
            _rootJewel.SetActive(true);
          }
          if (_rootJewelMoney != null)
          {
            _rootJewelMoney.SetActive(false);
          }
          break;
        case eDispType.JewelMoney:
          if (_rootNormal != null)
          {
            _rootNormal.SetActive(false);
          }
          if (_rootLong != null)
          {
            _rootLong.SetActive(false);
          }
          if (_rootJewel != null)
          {
            _rootJewel.SetActive(false);
          }
          if (_rootJewelMoney != null)
          {
            _rootJewelMoney.SetActive(true);
          }
          break;
      }
      _type = type;
    }

    /// <summary>
    /// シーンイン用の状態にセット
    /// </summary>
    public void SetStartPosition()
    {
      _viewInOutAnime.SetStartPosition();
    }

    /// <summary>
    /// シーン遷移のアニメーションを再生
    /// </summary>
    public void PlaySceneInAnimation()
    {
      _viewInOutAnime.Init(true);
      _viewInOutAnime.PlayInAnimation();
    }

    /// <summary>
    /// シーン遷移のアニメーションを強制終了
    /// </summary>
    public void PlayForceFinishSceneInAnimation()
    {
      _viewInOutAnime.Init(true);
      _viewInOutAnime.ForceFinishInAnimation();
    }

    /// <summary>
    /// シーン遷移のアニメーションを再生
    /// </summary>
    public void PlaySceneOutAnimation()
    {
      _viewInOutAnime.Init(true);
      _viewInOutAnime.PlayOutAnimation();
    }

    #region 表示セット用

    /// <summary>
    /// 経験値の設定
    /// </summary>
    /// <param name="levelExp"></param>
    public void SetExp(int levelExp, int levelTotalExp)
    {
      string text = string.Format("{0}/{1}", levelExp, levelTotalExp);
      if (_expLabelNormal != null)
      {
        _expLabelNormal.text = text;
      }
      if (_expLabelLong != null)
      {
        _expLabelLong.text = text;
      }
      float value = (float)levelExp / (float)levelTotalExp;
      if (_expGaugeNormal != null)
      {
        _expGaugeNormal.fillAmount = value;
      }
      if (_expGaugeLong != null)
      {
        _expGaugeLong.fillAmount = value;
      }
    }

    /// <summary>
    /// スタミナの目的地を設定
    /// この関数を通して表示されることを推奨
    /// スタミナが上昇した場合はカウンタをストップ
    /// </summary>
    /// <param name="goalStamina"></param>
    public void SetGoalStamina(int goalStamina)
    {
      _goalStamina = goalStamina;
      _frameCounter = 0;
      //差分に応じてアニメーション速度を変化
      int diff = Mathf.Abs(_dispStamina - _goalStamina);
      if (diff < 10)
      {
        _animSpeed = 3;
      }
      else if (diff < 20)
      {
        _animSpeed = 2;
      }
      else
      {
        _animSpeed = 1;
      }
      if (_dispStamina < _goalStamina)
      {
        //回復演出の表示
        if (_recoverAnimNormal != null)
        {
          _recoverAnimNormal.gameObject.SetActive(true);
        }
        if (_recoverAnimLong != null)
        {
          _recoverAnimLong.gameObject.SetActive(true);
        }
        if (_recoverAnimJewel != null)
        {
          _recoverAnimJewel.gameObject.SetActive(true);
        }
        if (_recoverAnimJewelMoney != null)
        {
          _recoverAnimJewelMoney.gameObject.SetActive(true);
        }
      }
      else if (_dispStamina >= _goalStamina)
      {
        //回復演出の非表示
        if (_recoverAnimNormal != null)
        {
          _recoverAnimNormal.gameObject.SetActive(false);
        }
        if (_recoverAnimLong != null)
        {
          _recoverAnimLong.gameObject.SetActive(false);
        }
        if (_recoverAnimJewel != null)
        {
          _recoverAnimJewel.gameObject.SetActive(false);
        }
        if (_recoverAnimJewelMoney != null)
        {
          _recoverAnimJewelMoney.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// スタミナの設定
    /// </summary>
    /// <param name="stamina"></param>
    /// <param name="staminaMax"></param>
    /// <param name="recoveryTime"></param>
    /// <param name="healSpan"></param>
    public void SetStamina(int stamina, int staminaMax, long recoveryTime, int healSpan)
    {
      string staminaFormat = "{0}/{1}";
      if (stamina > staminaMax)
      {
        staminaFormat = "[ffff00]{0}[-]/{1}";
      }
      string staminaText = string.Format(staminaFormat, stamina, staminaMax);
      if (_staminaLabelNormal != null)
      {
        _staminaLabelNormal.text = staminaText;
      }
      if (_staminaLabelLong != null)
      {
        _staminaLabelLong.text = staminaText;
      }
      if (_staminaLabelJewel != null)
      {
        _staminaLabelJewel.text = staminaText;
      }
      if (_staminaLabelJewelMoney != null)
      {
        _staminaLabelJewelMoney.text = staminaText;
      }
      float staminaRatio = (float)stamina / (float)staminaMax;
      float overStaminaRatio = ((float)stamina - (float)staminaMax) / (float)staminaMax;
      if (_staminaGaugeNormal != null)
      {
        _staminaGaugeNormal.fillAmount = staminaRatio;
      }
      if (_staminaGaugeLong != null)
      {
        _staminaGaugeLong.fillAmount = staminaRatio;
      }
      if (_staminaGaugeJewel != null)
      {
        _staminaGaugeJewel.fillAmount = staminaRatio;
      }
      if (_staminaGaugeJewelMoney != null)
      {
        _staminaGaugeJewelMoney.fillAmount = staminaRatio;
      }
      if (stamina > staminaMax)
      {
        //オーバーゲージ
        if (_staminaGaugeNormalOver != null)
        {
          _staminaGaugeNormalOver.fillAmount = overStaminaRatio;
        }
        if (_staminaGaugeLongOver != null)
        {
          _staminaGaugeLongOver.fillAmount = overStaminaRatio;
        }
        if (_staminaGaugeJewelOver != null)
        {
          _staminaGaugeJewelOver.fillAmount = overStaminaRatio;
        }
        if (_staminaGaugeJewelMoneyOver != null)
        {
          _staminaGaugeJewelMoneyOver.fillAmount = overStaminaRatio;
        }
      }
      else
      {
        //オーバーゲージ
        if (_staminaGaugeNormalOver != null)
        {
          _staminaGaugeNormalOver.fillAmount = 0;
        }
        if (_staminaGaugeLongOver != null)
        {
          _staminaGaugeLongOver.fillAmount = 0;
        }
        if (_staminaGaugeJewelOver != null)
        {
          _staminaGaugeJewelOver.fillAmount = 0;
        }
        if (_staminaGaugeJewelMoneyOver != null)
        {
          _staminaGaugeJewelMoneyOver.fillAmount = 0;
        }
      }
      //回復演出の位置をゲージに合わせる
      if (_recoverAnimNormal != null)
      {
        Vector3 _localPos = _recoverAnimNormal.transform.localPosition;
        _localPos.x = (staminaRatio * 130.0f) - 70.0f;
        _recoverAnimNormal.transform.localPosition = _localPos;
      }
      if (_recoverAnimLong != null)
      {
        Vector3 _localPos = _recoverAnimLong.transform.localPosition;
        _localPos.x = (staminaRatio * 130.0f) - 70.0f;
        _recoverAnimLong.transform.localPosition = _localPos;
      }
      if (_recoverAnimJewel != null)
      {
        Vector3 _localPos = _recoverAnimJewel.transform.localPosition;
        _localPos.x = (staminaRatio * 130.0f) - 70.0f;
        _recoverAnimJewel.transform.localPosition = _localPos;
      }
      if (_recoverAnimJewelMoney != null)
      {
        Vector3 _localPos = _recoverAnimJewelMoney.transform.localPosition;
        _localPos.x = (staminaRatio * 130.0f) - 70.0f;
        _recoverAnimJewelMoney.transform.localPosition = _localPos;
      }
      string staminaTimeText = string.Empty;
      if (stamina >= staminaMax)
      {
        //フル回復状態のときは「あと●●時間回復まで」を「MAX」表示にする
        staminaTimeText = "MAX";
        //満タン回復演出の表示
        if (_fullAnimNormal != null)
        {
          _fullAnimNormal.gameObject.SetActive(true);
        }
        if (_fullAnimLong != null)
        {
          _fullAnimLong.gameObject.SetActive(true);
        }
        if (_fullAnimJewel != null)
        {
          _fullAnimJewel.gameObject.SetActive(true);
        }
        if (_fullAnimJewelMoney != null)
        {
          _fullAnimJewelMoney.gameObject.SetActive(true);
        }
      }
      else
      {
        int nextHealTime = healSpan - (int)(TimeUtil.GetServerTimeStamp() - recoveryTime) % healSpan;
        int nextHealTimeMin = (int)Mathf.Floor(nextHealTime / 60);
        int nextHealTimeSec = nextHealTime % 60;
        staminaTimeText = string.Format("あと{0:D1}:{1:D2}", nextHealTimeMin, nextHealTimeSec);
        //満タン回復演出の非表示
        if (_fullAnimNormal != null)
        {
          _fullAnimNormal.gameObject.SetActive(false);
        }
        if (_fullAnimLong != null)
        {
          _fullAnimLong.gameObject.SetActive(false);
        }
        if (_fullAnimJewel != null)
        {
          _fullAnimJewel.gameObject.SetActive(false);
        }
        if (_fullAnimJewelMoney != null)
        {
          _fullAnimJewelMoney.gameObject.SetActive(false);
        }
      }
      if (_staminaTimeLabelNormal != null)
      {
        _staminaTimeLabelNormal.text = staminaTimeText;
      }
      if (_staminaTimeLabelLong != null)
      {
        _staminaTimeLabelLong.text = staminaTimeText;
      }
      if (_staminaTimeLabelJewel != null)
      {
        _staminaTimeLabelJewel.text = staminaTimeText;
      }
      if (_staminaTimeLabelJewelMoney != null)
      {
        _staminaTimeLabelJewelMoney.text = staminaTimeText;
      }
    }

    /// <summary>
    /// ユーザーデータ繋ぎのみ
    /// </summary>
    public void SetUserDataUpdate()
    {
      _userData = WorkDataManager.instance.userData.userData;
    }

    /// <summary>
    /// ユーザー情報全更新
    /// </summary>
    public void UpdateDispUserData(bool isSkip = false)
    {
      UpdateDispLevel();
      UpdateDispMoney();
      UpdateDispJewel();
      if (_userData != null)
      {
        SetExp((int)_userData.levelExp, (int)_userData.levelTotalExp);
        if (isSkip)
        {
          _dispStamina = _userData.GetStamina();
          SetStamina(_userData.GetStamina(), (int)_userData.staminaMax, (long)_userData.recoveryTime, GameDefine.STAMINA_RECOVERY_TIME);
          SetGoalStamina(_userData.GetStamina());
        }
        else
        {
          SetGoalStamina(_userData.GetStamina());
        }
      }
    }

    /// <summary>
    /// レベル表示を更新
    /// </summary>
    public void UpdateDispLevel()
    {
      if (_userData != null)
      {
        if (_levelLabelNormal != null)
        {
          _levelLabelNormal.text = _userData.level.ToString();
        }
        if (_levelLabelLong != null)
        {
          _levelLabelLong.text = _userData.level.ToString();
        }
      }
    }

    /// <summary>
    /// 金貨表示を更新
    /// </summary>
    public void UpdateDispMoney()
    {
      if (_userData != null)
      {
        if (_moneyLabelNormal != null)
        {
          _moneyLabelNormal.text = string.Format("{0:#,0}", _userData.money);
        }
        if (_moneyLabelLong != null)
        {
          _moneyLabelLong.text = string.Format("{0:#,0}", _userData.money);
        }
        if (_moneyLabelJewelMoney != null)
        {
          _moneyLabelJewelMoney.text = string.Format("{0:#,0}", _userData.money);
        }
      }
    }

    /// <summary>
    /// ジェム表示を更新
    /// </summary>
    public void UpdateDispJewel()
    {
      if (_userData != null)
      {
        int jewelCount = (int)_userData.GetJewelCount();
        //表示上限を超えた場合は上限値で表示
        if (jewelCount > LIMIT_JEWEL_COUNT)
        {
          jewelCount = LIMIT_JEWEL_COUNT;
        }
        if (_jewelLabelNormal != null)
        {
          _jewelLabelNormal.text = string.Format("{0:#,0}", jewelCount);
        }
        if (_jewelLabelLong != null)
        {
          _jewelLabelLong.text = string.Format("{0:#,0}", jewelCount);
        }
        if (_jewelLabelJewel != null)
        {
          _jewelLabelJewel.text = string.Format("{0:#,0}", jewelCount);
        }
        if (_jewelLabelJewelMoney != null)
        {
          _jewelLabelJewelMoney.text = string.Format("{0:#,0}", jewelCount);
        }
      }
    }

    /// <summary>
    /// 体力回復演出を開始
    /// </summary>
    private void StartHealStamina()
    {
      if (_healStaminaSequence != null)
      {
        _healStaminaSequence.Open(ShopHealStaminaSequence.eMode.NORMAL, null);
      }
    }

    /// <summary>
    /// ジェム購入演出を開始
    /// </summary>
    public void StartBuyJewel(Action callbackPopupCloseFunc = null, Action callbackPurchaseSuccsessFunc = null)
    {
      if (_buyJewelSequence != null)
      {
        _buyJewelSequence.Open(callbackPopupCloseFunc, callbackPurchaseSuccsessFunc);
      }
    }

    #endregion

    /// <summary>
    /// ヘッダー表示用アニメーションが稼働中かのチェック
    /// </summary>
    public bool IsBusy()
    {
      if (_dispStamina != _goalStamina)
      {
        return true;		// スタミナ補完中
      }
      if (_dispExp != _goalExp)
      {
        return true;		// 経験値補完中
      }
      return false;
    }

    /// <summary>
    /// チュートリアルの時はボタンを非表示にする
    /// </summary>
    /// <param name="isTutorial"></param>
    public void SetTutorialFlag(bool isTutorial)
    {
      if (isTutorial)
      {
        if (_normalRecovery != null)
        {
          _normalRecovery.gameObject.SetActive(false);
        }
        if (_longRecovery != null)
        {
          _longRecovery.gameObject.SetActive(false);
        }
        if (_longPurchase != null)
        {
          _longPurchase.gameObject.SetActive(false);
        }
      }
      else
      {
        if (_normalRecovery != null)
        {
          _normalRecovery.gameObject.SetActive(true);
        }
        if (_longRecovery != null)
        {
          _longRecovery.gameObject.SetActive(true);
        }
        if (_longPurchase != null)
        {
          _longPurchase.gameObject.SetActive(true);
        }
      }
    }
  }
}
