/*
 * Drives a title bar made of NGUI widgets: a title label, two explanation labels of which only one
 * is shown at a time, a back button sprite, a base sprite whose width can change, and an in/out
 * animation component. Callers set text, label positions, bar width and font size through setters
 * that write straight into those widgets. The slide animation goes through ViewInOutAnime: Start
 * calls Init(false, true), and each play method calls Init(true, true) again before playing. Back
 * button clicks are passed on to SceneManager.instance.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 画面タイトルなどの表示UI
    /// </summary>
    /// <description>
    /// TitleBarManagerからのみ参照を持つ
    /// 初期化や状態変更はTitleBarManager以外では禁止
    /// </description>
    public class TitleBar : MonoBehaviour
    {
        //サイズ定義
        private const int NORMAL_LENGTH = 556;  //長いサイズ
        private const int SHORT_LENGTH = 390;   //短いサイズ

        //説明テキストの列挙型
        public enum eFontSize
        {
            Normal,
            Small,
        }

        /// <summary>
        /// Chooses the width SetLengthType writes to _Base: Normal gives 556 and Short gives 390.
        /// Only the base sprite changes, not the label positions.
        /// </summary>
        public enum eLengthType
        {
            Normal,
            Short,
        }

        /// <summary>
        /// Chooses the x coordinates used by SetTextPositionType. Tutorial moves the title and the
        /// explanation 50 units left of Normal (460 against 510, and 456 against 506).
        /// </summary>
        public enum ePositionType
        {
            Normal,
            Tutorial,
        }

        //テキストの定義
        private const float TUTORIAL_TITLE_TEXT_POSITION = 460.0f;
        /// <summary>
        /// Only the x of each label's localPosition is replaced with these values, so y and z stay
        /// as they are in the scene.
        /// </summary>
        private const float TITLE_TEXT_POSITION = 510.0f;
        private const float TUTORIAL_EXPLAIN_TEXT_POSITION = 456.0f;
        private const float TITLE_EXPLAIN_TEXT_POSITION = 506.0f;
        /// <summary>
        /// Used only by SetExplainFontSize and applied only to _explain. _explainWhite keeps its
        /// own font size.
        /// </summary>
        private const int EXPLAIN_FONT_NORMAL_SIZE = 20;    //説明テキストのフォントサイズノーマル
        private const int EXPLAIN_FONT_SMALL_SIZE = 17;     //説明テキストのフォントサイズスモール

        /// <summary>
        /// バック画像のコンポーネント
        /// </summary>
        [SerializeField]
        UISprite _backButton = null;

        /// <summary>
        /// タイトルテキストのコンポーネント
        /// </summary>
        [SerializeField]
        UILabel _title = null;

        /// <summary>
        /// 説明テキストのコンポーネント
        /// </summary>
        [SerializeField]
        UILabel _explain = null;

        /// <summary>
        /// 白背景の説明テキストのコンポーネント
        /// </summary>
        [SerializeField]
        UILabel _explainWhite = null;

        /// <summary>
        /// イン・アウトアニメーションの管理クラス
        /// </summary>
        [SerializeField]
        ViewInOutAnime _viewInOutAnime = null;
        
        /// <summary>
        /// 通常時サイズを伸ばすために使うベース
        /// </summary>
        [SerializeField]
        UISprite _Base = null;
        
        void Awake()
        {
        }

        private void Start()
        { 
            // Unity runs Start once, when the object is first enabled, so a TitleBar that starts
            // inactive is initialised only after SetActive(true).
            _viewInOutAnime.Init( false, true );
        }

        /// <summary>
        /// 有効状態設定
        /// </summary>
        public void SetActive( bool isActive, bool isBackButton = true )
        {
            // Hiding the whole bar also hides the back button with it. isBackButton only has a
            // visible effect while isActive is true, but it is written to the button in both
            // cases.
            this.gameObject.SetActive( isActive );
            _backButton.gameObject.SetActive( isBackButton );
        }

        /// <summary>
        /// バックボタンの有効状態を設定
        /// </summary>
        public void SetBackButtonEnable( bool enable, bool isChangeColor = false )
        {
            // Turning off only the collider blocks clicks and leaves the sprite as it is. The back
            // button sprite must carry a Collider, or GetComponent returns null and this line
            // throws.
            _backButton.GetComponent<Collider>().enabled = enable;
            
            if( isChangeColor )
            {
                // StageButton2D.isEnabled follows enable only when isChangeColor is true.
                // Otherwise only the collider changes.
                _backButton.GetComponent<StageButton2D>().isEnabled = enable;
            }
        }
        
        /// <summary>
        /// 画面タイトルの文字を設定
        /// </summary>
        public void SetTitleString( string str )
        {
            _title.text = str;
        }

        /// <summary>
        /// 説明テキストの文字を設定
        /// </summary>
        public void SetExplainString( string str )
        {
            // Resets the effect to None first, so an outline left by SetExplainStringWithOutline
            // does not carry over to plain text.
            SetEffectStyle( UILabel.Effect.None );
            _explain.text = str;
            _explain.gameObject.SetActive( true );
            _explainWhite.gameObject.SetActive( false );
        }
        
        /// <summary>
        /// 説明テキストの文字をアウトラインつきで設定
        /// </summary>
        public void SetExplainStringWithOutline( string str )
        {
            SetEffectStyle( UILabel.Effect.Outline8 );
            _explain.text = str;
            _explain.gameObject.SetActive( true );
            _explainWhite.gameObject.SetActive( false );
        }
        
        /// <summary>
        /// 白背景用の説明テキストオブジェクトに文字を設定して切り替える
        /// </summary>
        public void SetExplainStringWhite( string str )
        {
            // The effect and font size setters act only on _explain, so this label keeps whatever
            // style it has in the scene.
            _explainWhite.text = str;
            _explain.gameObject.SetActive( false );
            _explainWhite.gameObject.SetActive( true );
        }

        /// <summary>
        /// 説明テキストのエフェクトを設定
        /// </summary>
        public void SetEffectStyle( UILabel.Effect effectStyle )
        {
            _explain.effectStyle = effectStyle;
        }

        /// <summary>
        /// テキストポジションのタイプを設定
        /// </summary>
        public void SetTextPositionType( ePositionType positionType )
        {
            //現在のテキストの座標を取得
            Vector3 titlePos = _title.gameObject.transform.localPosition;
            // Both positions are read in full so their y and z survive. Only x is overwritten
            // below.
            Vector3 explainPos = _explain.gameObject.transform.localPosition;
            
            switch(positionType)
            {
            case ePositionType.Normal:
                //座標を変更
                titlePos.x = TITLE_TEXT_POSITION;
                _title.gameObject.transform.localPosition = titlePos;
                
                explainPos.x = TITLE_EXPLAIN_TEXT_POSITION;
                _explain.gameObject.transform.localPosition = explainPos;
                // _explainWhite receives _explain's whole position, not just the new x, so it
                // always ends up exactly where _explain is.
                _explainWhite.gameObject.transform.localPosition = explainPos;
                break;
                
            case ePositionType.Tutorial:
                //座標を変更
                titlePos.x = TUTORIAL_TITLE_TEXT_POSITION;
                _title.gameObject.transform.localPosition = titlePos;
                
                explainPos.x = TUTORIAL_EXPLAIN_TEXT_POSITION;
                _explain.gameObject.transform.localPosition = explainPos;
                _explainWhite.gameObject.transform.localPosition = explainPos;
                break;
            }
        }

        /// <summary>
        /// 長さを設定
        /// </summary>
        public void SetLengthType( eLengthType lengthType )
        {
            // An enum value other than Normal or Short leaves the width unchanged.
            switch(lengthType)
            {
            case eLengthType.Normal:
                _Base.width = NORMAL_LENGTH;
                break;
                
            case eLengthType.Short:
                _Base.width = SHORT_LENGTH;
                break;
            }
        }

        /// <summary>
        /// 説明テキストのフォントサイズを設定
        /// </summary>
        public void SetExplainFontSize( eFontSize fontSize )
        {
            //フォントサイズを変更
            switch(fontSize)
            {
            case eFontSize.Normal:
                _explain.fontSize = EXPLAIN_FONT_NORMAL_SIZE;
                break;
                
            case eFontSize.Small:
                _explain.fontSize = EXPLAIN_FONT_SMALL_SIZE;
                break;
            }
        }
        
        /// <summary>
        /// バックボタン押下コールバック
        /// </summary>
        public void OnClickBackButton()
        {
            //SceneManagerに遷移処理を発行
            SceneManager.instance.OnClickBackButton();
        }
        
        /// <summary>
        /// シーンイン・アウトアニメーションの開始地点にリセット
        /// </summary>
        public void SetStartPosition()
        {
            _viewInOutAnime.SetStartPosition();
        }
        
        /// <summary>
        /// シーンインアニメーション
        /// </summary>
        public void PlaySceneInAnimation()
        {
            // Init is run again with true before every play, unlike the Init(false, true) in
            // Start.
            _viewInOutAnime.Init( true, true );
            _viewInOutAnime.PlayInAnimation( true );
        }
        /// <summary>
        /// シーンアウトアニメーション
        /// </summary>
        public void PlaySceneOutAnimation()
        {
            _viewInOutAnime.Init( true, true );
            _viewInOutAnime.PlayOutAnimation( true );
        }
        
    }
//end class
}
