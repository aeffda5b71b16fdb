/*
 * Shows a one-page gacha tutorial panel. StartFirstState resets the state to FIRST, loads the info
 * texture, fills the texts and then activates the object; OnClickButton hides it and calls the
 * callback stored for the current state in pushButtonStateCallbacks. eState has one real state, so
 * the page counter reads 1/1. Callers fill pushButtonStateCallbacks before the click, and a null
 * entry only hides the panel.
 */
using UnityEngine;

namespace Stage
{
public class GashaTutorialTextBox : MonoBehaviour 
{
    #region Constant

    public enum eState
    {
        FIRST = 0,
        MAX
    }

    public delegate void PushButton();

    private const string		TEXT_STATE_COUNT			= "{0}/{1}";			//!< ステート数か

    private const StaticText.TextId	TEXT_TUTORIAL_1	= StaticText.TextId.Gacha0061;	//!< チュートリアル文言1
    private const StaticText.TextId	TEXT_TUTORIAL_2	= StaticText.TextId.Gacha0062;	//!< チュートリアル文言2
    private const int				TEXT_TUTORIAL_TEX_NUM = 99;			//!< テクスチャ番号
    private const float				MASK_ALPHA				= 0.5f;				//!< アルファ

    #endregion

    #region Private member

    /// <summary>
    /// ステータス
    /// </summary>
    private eState	_state = eState.FIRST;

    /// <summary>
    /// メインテキスト
    /// </summary>
    [SerializeField]
    UILabel		_labelMainText		= null;

    /// <summary>
    /// 状態カウントテキスト
    /// </summary>
    [SerializeField]
    UILabel		_labelStateCount	= null;

    /// <summary>
    /// インフォメーションテクスチャ
    /// </summary>
    [SerializeField]
    UITexture	_infoTexture		= null;

    /// <summary>
    /// One callback slot per state, sized by MAX; the public property hands out this array so
    /// callers set its entries.
    /// </summary>
    PushButton[] _pushButtonStateCallbacks = new PushButton[(int)eState.MAX];	//!< ステート用ボタンコールバック

    [SerializeField]
    UILabel     _labelIconText      = null;
    #endregion

    #region Public method

    public PushButton[] pushButtonStateCallbacks { get { return _pushButtonStateCallbacks; } }

    /// <summary>
    /// 初期化する
    /// </summary>
    public void Init()
    {
        // コンポーネントを非アクティブ化
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 最初のステートを開始する
    /// </summary>
    public void StartFirstState()
    {
        _state = eState.FIRST;
        SetInfoTexture(_state);
        SetMainText();

        // メインのゲームオブジェクトを有効化
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// インフォメーションテクスチャを設定する
    /// </summary>
    /// <param name="state">ステートの値</param>
    void SetInfoTexture(eState state)
    {
        string path = string.Format
        (
            "Tutorial/Common/individual_tutorial_{0:00000}_{1:00}",
            10001, TEXT_TUTORIAL_TEX_NUM
        );
        Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true);
        // When the texture fails to load, the texture widget is hidden and keeps its old size.
        if (texture == null)
        {
            _infoTexture.gameObject.SetActive(false);
            return;
        }
        _infoTexture.mainTexture = texture;
        _infoTexture.MakePixelPerfect();

        // After MakePixelPerfect sets the native size, both sides pass through
        // ResourcesManager.calcTextureSize before SetDimensions applies them.
        int width = ResourcesManager.calcTextureSize(_infoTexture.width);
        int height = ResourcesManager.calcTextureSize(_infoTexture.height);
        _infoTexture.SetDimensions(width, height);

        _infoTexture.gameObject.SetActive(true);
    }

    /// <summary>
    /// メインテキストを設定する
    /// </summary>
    void SetMainText()
    {
        switch (_state)
        {
        case eState.FIRST:
            _labelMainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_TUTORIAL_1);
            _labelIconText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_TUTORIAL_2);
            break;

        default:
            break;
        }

        // States count from 0, so FIRST (0) with MAX 1 shows 1/1.
        _labelStateCount.text = string.Format(TEXT_STATE_COUNT, (int)_state + 1, (int)eState.MAX);
    }

    /// <summary>
    /// ボタンクリック時に呼ばれるメソッド
    /// </summary>
    public void OnClickButton()
    {
        // The callback is read first; the panel is hidden before it runs, so the callback sees the
        // object inactive.
        PushButton push = _pushButtonStateCallbacks[(int)_state];

        // ステートに対応したゲームオブジェクトを非アクティブ化
        switch (_state)
        {
        case eState.FIRST:
            this.gameObject.SetActive(false);
            break;
        }

        // ボタンコールバック
        if (push != null) push();
    }

    #endregion
    }
}
