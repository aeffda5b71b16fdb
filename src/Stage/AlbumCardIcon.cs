namespace Stage
{
	using UnityEngine;

	/// <summary>
	/// アイドルカードアイコンクラス
	/// </summary>
	public class AlbumCardIcon : MonoBehaviour
	{
		/// <summary>
		/// リソース管理クラス
		/// </summary>
		private IconDownloadManager _iconDownloadManager = null;

		/// <summary>
		/// Gets or sets the sprite chara icon.
		/// </summary>
		[SerializeField]
		public UITexture _spriteCharaIcon;

		/// <summary>
		/// Gets or sets the sprite hatena icon.
		/// </summary>
		[SerializeField]
		public UISprite _spriteHatenaIcon;

		/// <summary>
		/// Gets or sets カードデータ.
		/// </summary>
		public MasterCardData.CardData _cardData;

		/// <summary>
		/// Gets or sets a value indicating whether this押下判定 <see cref="Stage.AlbumCardIcon"/> press flag.指押したままに押下判定
		/// </summary>
		private bool _pressFlag;

		/// <summary>
		/// Gets or sets the timer.押下判定のタイマー
        /// </summary>
		private float _timer;

		/// <summary>
		/// 長押しでクリック済みの判定
		/// </summary>
		private bool _longPressFired;

		/// <summary>
		/// キャラクタアイコンが押された時処理
		/// </summary>
		private System.Action<MasterCardData.CardData> _callbackClick;

		public IconDownloadManager iconDownloadManager
		{
			get
			{
				// Lazily found by the scene object name "IconDownloadManager" and cached; if that
				// object is missing, this throws.
				return _iconDownloadManager ?? (_iconDownloadManager = GameObject.Find("IconDownloadManager").GetComponent<IconDownloadManager>());
			}
		}


		/// <summary>
		/// アイドルのアイコン情報セット
		/// </summary>
		/// <param name="cardData">カードデータ</param>
		/// <param name="hasCard">カードを持っている判定</param>
		/// <param name="callbackClick">キャラクタアイコンが押された時処理</param>
		public void SetShowIcon(MasterCardData.CardData cardData, bool hasCard, System.Action<MasterCardData.CardData> callbackClick, IconDownloadManager iconDownloadManager = null)
		{
			_callbackClick = callbackClick;
			// Passing null clears any cached manager, so the next access searches the scene again.
			_iconDownloadManager = iconDownloadManager;

			_cardData = cardData;
			if (hasCard)
			{
				_spriteCharaIcon.gameObject.SetActive(true);
				_spriteHatenaIcon.gameObject.SetActive(false);

				// Clears the previous texture so a reused icon does not show the old card while
				// the download is pending.
				_spriteCharaIcon.mainTexture = null;

				this.iconDownloadManager.RequestGetTexture((int)_cardData.id, IconDownloadManager.DownloadType.CardIconS, (UnityEngine.Texture2D texture, int id) =>
				{
					// The icon may have been reassigned before the download finished; the id check
					// drops textures for an old card.
					if ((int)_cardData.id == id)
					{
						_spriteCharaIcon.mainTexture = texture;
					}
				});
			}
			else
			{
				_spriteCharaIcon.gameObject.SetActive(false);
				_spriteHatenaIcon.gameObject.SetActive(true);
			}
		}


		/// <summary>
		/// Called when [click].
		/// </summary>
		private void OnClick()
		{
			if (_longPressFired)
			{
				_longPressFired = false;
				return;
			}
			// Taps on the hidden-card icon are ignored, with no sound and no callback.
			if (_spriteCharaIcon.gameObject.activeSelf)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);

				if (_callbackClick != null)
				{
					if (_cardData != null)
					{
						_callbackClick(_cardData);
					}
				}
				// Clearing the press state stops Update from firing again for the same hold.
				_pressFlag = false;
				_timer = 0.0f;
			}
		}


		/// <summary>
		/// Raises the press event.長押しを押下（押下中のみ更新される）
		/// </summary>
		/// <param name="flag">Flag.</param>
		private void OnPress(bool flag)
		{
			_pressFlag = flag;
			_timer = 0.0f;
			if (flag)
			{
				_longPressFired = false;
			}
		}



		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			if (_pressFlag)
			{
				_timer += Time.deltaTime;
				// A hold of one second or longer counts as a click, then OnClick resets the timer.
				if (_timer >= 1)
				{
					OnClick();
					_longPressFired = true;
				}
			}
		}

		/// <summary>
		/// Raises the drag start event.
		/// </summary>
		private void OnDragStart()
		{
			// Dragging cancels a pending long press.
			_pressFlag = false;
			_timer = 0.0f;
		}

		/// <summary>
		/// Raises the drag out event.
		/// </summary>
		private void OnDragOut()
		{
			_pressFlag = false;
			_timer = 0.0f;
		}
	}
}
