using UnityEngine;

namespace Stage
{
	/// <summary>
	/// テンプレートで使用するカードアイコン.
	/// </summary>
	public class NameCardCardIcon : MonoBehaviour
	{
		[SerializeField] private UITexture  _spriteCharaIcon	= null;	// カードイラスト
		[SerializeField] private UISprite 	_spriteChoiceFrame	= null;	// 選択中マーク
		[SerializeField] private UISprite	_spriteSetIcon		= null;

		private int 					_realIndex;					// テンプレート配置Index
		/// <summary> index取得 </summary>
		public int realIndex { get { return _realIndex; } set { _realIndex = value; } }

		private MasterCardData.CardData			_cardData;		// マスターカードデータ取得
		/// <summary> Getter </summary>
		public MasterCardData.CardData cardData { get { return _cardData; } }

		// ダウンロード処理
		private IconDownloadManager		_iconDownloadManager;

		/// <summary>
		/// Long-press state: Update adds up the hold time while this is set, and any tap, drag or
		/// release resets it.
		/// </summary>
		private bool				_pressFlag;
		private float				_timer	= 0.0f;
		private bool				_longPressed;

		System.Action<MasterCardData.CardData>	_callbackClick;
		System.Action<NameCardCardIcon>			_callback2;

		/// <summary>
		/// アイコン表示.
		/// </summary>
		/// <param name="cardData">カードデータ.</param>
		/// <param name="hasCard">カード所持判定.</param>
		public void SetShowIcon(MasterCardData.CardData cardData, bool hasCard, System.Action<MasterCardData.CardData> callbackClick, IconDownloadManager iconDownloadManager = null, System.Action<NameCardCardIcon> callback = null )
		{
			_callbackClick		= callbackClick;
			_iconDownloadManager= iconDownloadManager;

			_cardData = cardData;

			// 所持済
			if(hasCard)
			{
				// 表示を戻す
				this._spriteCharaIcon.gameObject.SetActive(true);

				// カードアイコン取得 事前にテクスチャの初期化をするために先にnullにしている
				this._spriteCharaIcon.mainTexture = null;
				// With the default of null, the download manager is found by its scene object name,
				// as the album's card icons do.
				if (this._iconDownloadManager == null)
				{
					this._iconDownloadManager = GameObject.Find("IconDownloadManager").GetComponent<IconDownloadManager>();
				}
				this._iconDownloadManager.RequestGetTexture((int)_cardData.id, IconDownloadManager.DownloadType.CardIconS, (texture, id)=>
				{
					// id判定で綺麗に処理しないとアトラスでぐちゃぐちゃになります
					if ((int)_cardData.id == id)
					{
						this._spriteCharaIcon.mainTexture = texture;
						SetIconVisible(false);
						ChoiceFrameVisible(false);
						// The callback is stored and fired only after a matching texture arrives,
						// so it never runs for unowned cards.
						_callback2 = callback;
						if (_callback2 != null)
						{
							_callback2(this);
						}
					}
				});
			}
			// カード未所持
			else
			{
				// 表示を落とす
				this._spriteCharaIcon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// アイコン設定表示判定.
		/// </summary>
		/// <param name="visible">表示判定.</param>
		public void SetIconVisible(bool visible)
		{
			this._spriteSetIcon.gameObject.SetActive(visible);
		}

		/// <summary>
		/// 選択中マーク
		/// </summary>
		/// <param name="visible"></param>
		public void ChoiceFrameVisible(bool visible)
		{
			_spriteChoiceFrame.gameObject.SetActive(visible);
		}


		/// <summary>
		/// On click.
		/// </summary>
		private void OnClick()
		{
			// Hidden icons, meaning unowned cards, ignore taps and long presses.
			if (_longPressed)
			{
				_longPressed = false;
				return;
			}
			if (_spriteCharaIcon.gameObject.activeSelf)	// 表示されていない場合は何も処理しない
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
				if (_callbackClick != null && _cardData != null)
				{
					_callbackClick(_cardData);
				}
				// Clearing the press flag stops a long press from firing OnClick again every
				// frame.
				_pressFlag = false;
				_timer = 0.0f;
			}
		}

		/// <summary>
		/// 長押し判定.
		/// </summary>
		/// <param name="flag">フラグ.</param>
		private void OnPress(bool flag)
		{
			_pressFlag = flag;
			_timer = 0.0f;
			if (flag)
			{
				_longPressed = false;
			}
		}

		/// <summary>
		/// 1秒でClick
		/// </summary>
		private void Update()
		{
			if(_pressFlag)
			{
				_timer += Time.deltaTime;
				// Holding for one second fires a click. OnClick then resets the flag, so it fires
				// once per press.
				if(_timer >= 1f)
				{
					OnClick ();
					_longPressed = true;
				}
			}
		}

		private void OnDragStart()
		{
			// Starting a drag cancels a pending long press so scrolling does not select the card.
			_pressFlag = false;
			_timer = 0.0f;
		}

		/// <summary>
		/// ドラッグ.
		/// </summary>
		private void OnDragOut()
		{
			_pressFlag = false;
			_timer = 0.0f;
		}		
	}
}
