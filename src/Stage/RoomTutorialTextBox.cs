/*
 * Runs a four-step tutorial dialog that shows a page text, a "current/total" counter and an
 * optional illustration for each step. Init hides the box and preloads the illustrations listed in
 * RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE; it must run before any state is shown, because the
 * lookups read that cache. StartFirstState and StartSecondState open the dialog at the first or
 * second step. Button presses then advance from SECOND to THIRD to FOURTH, or close the box from
 * FIRST. Each press also calls the callback registered for the state that was current when it was
 * pressed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// チュートリアルテキストボックス演出クラス
	/// </summary>
	public class RoomTutorialTextBox : MonoBehaviour
    {
		// テキストの種別タイプ数
		public enum eState
        {
            FIRST   = 0,	// 最初の状態
            SECOND,         // 動きの説明をした後ちょっとだけ見えるよう状態
            THIRD,          // 消さないでくださいの説明をした後のちょっとだけみえる状態
            FOURTH,         // 最後の状態

            MAX,
        }

        /// <summary>
        /// Callbacks take no arguments; one can be stored per state in pushButtonStateCallbacks.
        /// </summary>
        public delegate void PushButton();

        /// <summary>
        /// Filled with the 1-based state number and the state count; for example, THIRD gives
        /// "3/4".
        /// </summary>
        private const string TEXT_STATE_COUNT = "{0}/{1}";
        // マスクのアルファ値
        private const float MASK_ALPHA = 0.5f;

        // 状態
        private eState _state;

		// メインテキスト
		[SerializeField]
        private UILabel _labelMainText;
        // ステート数テキスト
        [SerializeField]
        private UILabel _labelStateCount;
        // マスク
        [SerializeField]
        private UISprite _spriteMask;
        // 画像
        [SerializeField]
        private UITexture _infoTexture;

        // ボタン押下時コールバック関数群
        private PushButton[] _pushButtonStateCallbacks = new PushButton[(int)eState.MAX] ;
        // 画像テーブル
        private Dictionary<int, Texture2D> _infoTextureTable = new Dictionary<int, Texture2D>();

        /// <summary>
        /// The array itself is exposed so callers can assign a callback per state by index;
        /// unassigned entries are null and skipped.
        /// </summary>
        public PushButton[] pushButtonStateCallbacks { get { return _pushButtonStateCallbacks; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
            // Loads each distinct page index only once; a negative index is stored as null, which
            // SetInfoTexture treats as "no image" and hides the picture for.
            for (int i = 0; i < RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE.Length; ++i)
            {
                int pageIndex = RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE[i];
                if( _infoTextureTable.ContainsKey(pageIndex) )
                {
                    continue;
                }
                if( pageIndex < 0 )
                {
                    _infoTextureTable.Add(pageIndex, null);
                }
                else
                {
                    Texture2D texture2D = SingletonMonoBehaviour<ResourcesManager>.instance.
                        LoadObject<Texture2D>(string.Format("Tutorial/Common/individual_tutorial_{0:00000}_{1:00}", 20001, pageIndex), true, false);
                    _infoTextureTable.Add(pageIndex, texture2D);
                }
            }
        }
        
        /// <summary>
        /// 最初の状態として起動
        /// </summary>
        public void StartFirstState()
		{
			// 状態切替
			_state	= eState.FIRST;
			// テキスト設定
			SetInfoTexture(_state);
			SetMainText();
			// 表示
			gameObject.SetActive(true);
		}

        /// <summary>
        /// 2つめの状態として起動
        /// </summary>
		public void StartSecondState()
		{
			// 状態切替
			_state = eState.SECOND;

			gameObject.SetActive(true);
		
			// テキスト設定
			SetInfoTexture(_state);
			SetMainText();
			// マスクの取得、処理分けしやすいように特別アルファー値
			Color InvisibleAlpha		= _spriteMask.color;
			InvisibleAlpha.a			= 0.01f;
			_spriteMask.color			= InvisibleAlpha;
		}

        /// <summary>
        /// 画像の設定
        /// </summary>
        /// <param name="state"></param>
        private void SetInfoTexture(eState state)
        {
            // The table is read at the state's position, so it needs an entry for each of the four
            // states, and each of those entries must have been cached by Init or the dictionary
            // lookup throws.
            int texIndex = RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE[(int)state];
            Texture2D texture = _infoTextureTable[texIndex];
            if( texture == null )
            {
                _infoTexture.gameObject.SetActive(false);
            }
            else
            {
                _infoTexture.mainTexture = texture;
                // Textureのサイズに合わせる
                _infoTexture.MakePixelPerfect();

				// Widthで必要なサイズを取り出す
                int w = ResourcesManager.calcTextureSize(_infoTexture.width);
                // Heightで必要なサイズを取り出す
                int h = ResourcesManager.calcTextureSize(_infoTexture.height);
                // The size set by MakePixelPerfect is replaced with the values calcTextureSize
                // returns for the width and the height.
                _infoTexture.SetDimensions(w, h);

                _infoTexture.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// メインテキストの設定
        /// </summary>
		private void SetMainText()
        {
            switch (_state)
            {
                case eState.FIRST:
                    _labelMainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0080);
                    break;
                case eState.SECOND:
                    _labelMainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0081);
                    break;
                case eState.THIRD:
                    _labelMainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0082);
					break;
                case eState.FOURTH:
                    _labelMainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0099);
					break;
            }
            // The counter is refreshed whenever the main text is, so it always matches _state.
            _labelStateCount.text = string.Format(TEXT_STATE_COUNT, (int)_state+1, (int)eState.MAX);
        }

        public void OnClickButton()
        {
			// The callback is read before _state changes below, so a press in SECOND invokes the
			// SECOND callback even though the dialog has already moved to THIRD.
			PushButton pushButon = _pushButtonStateCallbacks[(int)_state];

			switch (_state)
			{
                case eState.FIRST:
                    // オブジェクト削除
                    gameObject.SetActive(false);
                    break;
                case eState.SECOND:
                    {
                        // マスクの取得
                        Color maskColor = _spriteMask.color;
                        // アルファ値変更
                        maskColor.a = MASK_ALPHA;
						// 次の状態へ移行
						_state = eState.THIRD;

						// テキスト設定
						SetInfoTexture(_state);
						// Restores the mask to half transparency, replacing the 0.01 alpha that
						// StartSecondState set.
						_spriteMask.color = maskColor;
						_spriteMask.gameObject.SetActive(true);

                        gameObject.SetActive(true);

                        // テキスト設定
						SetMainText();
                    }
                    break;
                case eState.THIRD:
					// 次の状態へ移行
					_state = eState.FOURTH;

					// テキスト設定
					SetInfoTexture(_state);
					SetMainText();
					break;
                case eState.FOURTH:
                    // The last state neither changes nor hides anything; only its callback, if one
                    // is set, runs.
                    break;
            }

			if( pushButon != null )
			{
				pushButon();
			}
        }
    }
}
