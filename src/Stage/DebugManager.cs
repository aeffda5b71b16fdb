/*
 * Singleton that owns the debug menu and debug page UI and forwards log text to the page. Start
 * waits until BootGame.IsBootCute is true, finds the components, builds both under the
 * "UIRootDebug" child and hides them. Update does nothing until isEnable is true. After that it
 * watches a top-center screen region, 40–60% of the width and the top 20% of the height. Holding
 * Fire1 there for long_tap_timer_ seconds toggles the menu or closes an open page, and a double
 * press whose second press lands in the region advances the page while the menu is closed.
 */
using System.Collections;
using Cute;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// デバッグ情報管理
	/// </summary>
	public class DebugManager : SingletonMonoBehaviour<DebugManager>
	{
        const float long_tap_timer_ = 1.0f;

		[SerializeField]
		public GameObject _uiRoot;

		#region 変数
		private bool		_isEnable = false;		// デバッグ機能の有効状態
		private bool		touch_cnt_ = false;
		private bool		doubletap_action_ = false;
		private float		delta_ = 0;
		private float		interval_ = 0.5f;

		#endregion
		/// <summary>
		/// デバッグ機能の有効状態
		/// </summary>
		public bool isEnable
		{
			get { return _isEnable; }
			set {_isEnable = value;}
		}
		/// <summary>
		/// メモリ計算コンポーネント
		/// </summary>
		public MemoryCalculation MemoryCalculation { get; set; }
        /// <summary>
        /// メインメニュー
        /// </summary>
		public DebugMenu DebugMenu { get; set; }
        /// <summary>
        /// ページ
        /// </summary>
		public DebugPage DebugPage { get; set; }
      
        private float judge_timer_;
		// Use this for initialization
		void Awake()
		{
			// Destroy(this) removes only this component, not its GameObject, when another instance
			// is already the singleton.
			if (this != SingletonMonoBehaviour<DebugManager>.instance)
			{
				Destroy(this);
				return;
			}
		}

        IEnumerator Start()
        {
            while (!BootGame.IsBootCute)
            {
                // Yields one frame at a time until boot is finished, because the components set up
                // below are needed.
                yield return 0;
            }

            //メモリ計算コンポーネント取得
            MemoryCalculation = GetComponent<MemoryCalculation>();
            DebugMenu = GetComponentInChildren<DebugMenu>();
            DebugPage = GetComponentInChildren<DebugPage>();

            var root_obj = gameObject.transform.FindChild("UIRootDebug").gameObject;
            //メインメニュー作成
            DebugMenu.CreateMenu(root_obj);
            DebugMenu.SetVisible(false);

            //ページ作成
            DebugPage.CreatePage(root_obj);
            DebugPage.SetVisible(false);

            //デバッグ表示を消す
            _isEnable = false;

            judge_timer_ = long_tap_timer_;

            _isRedy = true;
        }
		
		// Update is called once per frame
		void Update()
		{
            // デバッグ有効でないときは何もしない
            if (!_isEnable)
            {
                return;
            }

            // 長押しメニューへ展開

            // ページが開いていない場合にメニューを開く判定
            if (!DebugPage.IsEnable)
            {
                // 判定に成功したらオープン
                if (Input.GetButton("Fire1") && judge_timer_ > 0)
                {
                    if (Screen.width * 0.6f > Input.mousePosition.x && Screen.width * 0.4f < Input.mousePosition.x)
                    {
                        if (Screen.height * 0.8f < Input.mousePosition.y)
                        {
                            judge_timer_ -= Time.deltaTime;
                            if (judge_timer_ <= 0)
                            {
                                // After it triggers, the timer resets to 1 s, so keeping the
                                // button held toggles again after another second.
                                judge_timer_ = long_tap_timer_;
                                // メニューの開閉を切り替える
                                DebugMenu.SetVisible(!DebugMenu.IsEnable);
                            }
                        }
                    }
                }
            }
            if (DebugPage.IsEnable)
            {
                // 判定に成功したら閉じる
                if (Input.GetButton("Fire1") && judge_timer_ > 0)
                {
                    if (Screen.width * 0.6f > Input.mousePosition.x && Screen.width * 0.4f < Input.mousePosition.x)
                    {
                        if (Screen.height * 0.8f < Input.mousePosition.y)
                        {
                            judge_timer_ -= Time.deltaTime;
                            if (judge_timer_ <= 0)
                            {
                                judge_timer_ = long_tap_timer_;
                                DebugPage.SetVisible(false);
                            }
                        }
                    }
                }
            }

            //間隔カウンタが0より大の場合は間隔を０に近づにつれる
            if (delta_ > 0)
            {
                // Counts the double-press window down; when it drops below zero, the check below
                // clears the pending first press.
                delta_ -= Time.deltaTime;
            }

            //間隔カウンタが0未満になったらダブルタップ判定を解除する
            if (delta_ < 0)
            {
                doubletap_action_ = false;
                touch_cnt_ = false;
                delta_ = 0;
            }

            //Fire1でダブルタップを判定する
            if (!DebugMenu.IsEnable && Input.GetButtonDown("Fire1"))
			{
                // The first press counts wherever it lands; only the second press must fall inside
                // the region and come within interval_ (0.5 s) of it.
                if (touch_cnt_)
                {
                    if ( Screen.width * 0.6f > Input.mousePosition.x && Screen.width * 0.4f < Input.mousePosition.x)
                    {
                        if (Screen.height * 0.8f < Input.mousePosition.y)
                        {
                            doubletap_action_ = true;
                            touch_cnt_ = false;
                        }
                    }
                }
                else
                {
                    touch_cnt_ = true;
                    delta_ = interval_;
                }
			}

            //ダブルタップが成立したら次のページへ
            if (!DebugMenu.IsEnable && doubletap_action_ == true)
            {
                // Flags are cleared after advancing, so each double press advances exactly one
                // page.
                DebugPage.NextPage();
                doubletap_action_ = false;
                touch_cnt_ = false;
            }
		}


		/// <summary>
		/// 破棄
		/// </summary>
		void OnDestroy()
		{
		}

		/// <summary>
		/// 可視状態設定
		/// </summary>
		/// <param name="enable"></param>
		public void SetVisible(bool enable)
		{
            // Hides both the menu and the page and clears _isEnable, so Update ignores input until
            // isEnable is set true again.
            DebugMenu.SetVisible(false);
            DebugPage.SetVisible(false);

            _isEnable = false;
		}

		/// <summary>
		/// ログ出力(改行付き)
		/// </summary>
		/// <param name="text">出力するログ</param>
		public void Log(string text)
		{
			Debug.Log(text);
			
            // Channel 0 is used for normal text and 1 for warnings; the LogAppend methods below
            // write only to the page and not to the Unity console.
            DebugPage.AppendLog(0, text);
		}

		/// <summary>
		/// ログ出力(改行付き)
		/// </summary>
		/// <param name="text">出力するログ</param>
		public void LogWarning(string text)
		{
			Debug.LogWarning(text);
            
            DebugPage.AppendLog(1, text);
		}

		/// <summary>
		/// ログ追加(改行なし)
		/// </summary>
		/// <param name="text"></param>
		public void LogAppend(string text)
		{
            DebugPage.AppendLog(0, text);
		}

		/// <summary>
		/// ログ追加(改行なし)
		/// </summary>
		/// <param name="text"></param>
		public void LogAppendWarning(string text)
		{
            DebugPage.AppendLog(1, text);
		}

		/// <summary>
		/// ログ消去
		/// </summary>
		public void ClearLog()
		{
            DebugPage.ClearLog();
		}


		public void SetActiveUiRoot(bool active)
		{
			// Shows or hides the whole serialized UI root object; this does not change _isEnable.
			_uiRoot.SetActive( active );
		}
	}
}
