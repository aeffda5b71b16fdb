/*
 * Controls one story choice button. SetupButton puts the player's name in place of each literal
 * "{0}", converts line breaks, stores the jump tag and shows the button. SetVisible runs the
 * serialized scale and alpha tweens in either direction and, after a 0.01 s timer, reports to
 * StoryChoiceController: CheckAndUnlockAllButton once shown, CompleteInvisibleButton once hidden.
 * The button is disabled at each visibility change and is enabled again only through UnlockButton.
 * Presses add a short scale tween, and selection fades the button while growing it. A tag of -1
 * means no jump target.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage {
	/// <summary>
	/// ストーリー内で表示される選択肢ボタンの制御猫
	/// </summary>
	public class StoryChoiceButton : MonoBehaviour {
		private const float DEFAULT_SCALE	= 1.0f;
		private const float PRESSED_SCALE	= 1.1f;
		private const float SELECTED_SCALE	= 1.3f;

		private const float PRESSED_DURATION	= 0.1f;
		private const float SELECTED_DURATION	= 0.2f;
		private const float ALPHA_DURATION		= 0.3f;
		private const float INVISIBLE_SCALE		= 0.0f;

		[SerializeField]
		private StageButton2D _button;			// ボタン部
		[SerializeField]
		private UISprite _buttonSprite;			// ボタンスプライト
		[SerializeField]
		private UILabel _choiceLabel;			// ボタンテキスト

		[SerializeField]
		private TweenScale	_scaleInOut;		// 表示時と非表示時に使うアニメーション
		[SerializeField]
		private TweenAlpha	_alphaInOut;

		private TweenScale	_animationSelected;	// 選ばれたときに使うアニメーション
		private TweenAlpha	_alphaSelected;

		private int _tagId = -1;							// 飛ばし先ラベルのタグ番号

		private Regex _userNameImplement;					// ユーザネーム判定用正規表現
		private bool _isVisible;							// 表示中かどうか
		private bool _isPlayingStartAnime;					// ボタン表示のアニメーション中かどうか

		/// <summary>
		/// ボタンの飛ばし先タグ番号
		/// </summary>
		public int TagId {
			get {
				return _tagId;
			}
		}

		/// <summary>
		/// 表示中かどうか
		/// </summary>
		public bool isVisible {
			get {
				return _isVisible;
			}
		}

		/// <summary>
		/// ボタン表示のアニメーション中かどうか
		/// </summary>
		public bool isPlayingStartAnime {
			get {
				return _isPlayingStartAnime;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start() {
			// Matches the literal text "{0}"; Start must run before SetupButton uses it.
			_userNameImplement		= new Regex( "\\{0\\}" );
			_button.onPressCallback = OnPressed;	// コールバック応答で制御
		}

		/// <summary>
		/// ボタンのラベルとタグ番号をセットする
		/// </summary>
		/// <param name="labelText">ラベル</param>
		/// <param name="tag">タグ番号</param>
		public void SetupButton( string labelText, int tag ) {
			string userName	= (string)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.userName;

			string text		= StageUtil.ReplaceNewLine( _userNameImplement.Replace( labelText, userName ) );
			_choiceLabel.text	= text;
			_tagId				= tag;
			SetVisible( true );
		}

		/// <summary>
		/// ボタンの表示切替
		/// </summary>
		/// <param name="visible">表示するかどうか</param>
		public void SetVisible( bool visible ) {
			// Disabled even when the call turns out to be a no-op; only the controller's
			// UnlockButton enables it again.
			_button.isEnabled = false;

			// 同じ状態だった場合は処理を通さない
			float toScale = ( visible ) ? DEFAULT_SCALE : INVISIBLE_SCALE;
			// The sprite's current x scale is the state check: 1 when shown and 0 when hidden. A
			// matching scale returns at once, and no callback fires.
			if( toScale == _buttonSprite.transform.localScale.x ) {
				return;
			}

			// Press or select tweens are removed so they cannot fight the in/out tweens.
			DestorySelectedAnimation();

			if( visible ) {
				// 表示
				_isPlayingStartAnime = true;
				//  アニメーション完了後に無敵時間を設ける
				_scaleInOut.SetOnFinished( delegate {
					// The controller unlocks every button only once no button is still animating
					// in, so the last button to finish unlocks them all.
					NGUISurpport.Timer( this, 0.01f, delegate {
						_isVisible				= true;
						_isPlayingStartAnime	= false;
						StoryChoiceController.Instance.CheckAndUnlockAllButton();
						// 次のゲーム内フレームまでにコールバックが消えないと
						// なぜか2回コールバックが呼ばれてしまうので Nullにしない
						_scaleInOut.SetOnFinished( delegate {} );
					} );
				} );
			} else {
				// 非表示
				_tagId = -1;
				// The tag was cleared first, so OnPressed ignores presses during the fade-out.
				_scaleInOut.SetOnFinished( delegate {
					// 表示完了を前後フレームで実行すると傾向として後処理が先に実行されてしまうので
					// この時点で一度ゲーム内フレームを挟む
					NGUISurpport.Timer( this, 0.01f, delegate {
						_isVisible = false;
						StoryChoiceController.Instance.CompleteInvisibleButton();
						// 次のゲーム内フレームまでにコールバックが消えないと
						// なぜか2回コールバックが呼ばれてしまうので Nullにしない
						_scaleInOut.SetOnFinished( delegate {} );
					} );
				} );
			}

			// ベースとするコンポーネントに値を設定
			float fromScale = ( visible ) ? INVISIBLE_SCALE : DEFAULT_SCALE;
			// Showing runs scale 0 to 1 and alpha 0 to 1; hiding runs the reverse.
			float fromAlpha = ( visible ) ? 0.0f : 1.0f;
			float toAlpha	= ( visible ) ? 1.0f : 0.0f;

			// 大きさ
			_scaleInOut.from = Vector3.one * fromScale;
			_scaleInOut.to = Vector3.one * toScale;
			
			// 透過
			_alphaInOut.from = fromAlpha;
			_alphaInOut.to = toAlpha;

			// 表示のアニメーション開始
			_scaleInOut.ResetToBeginning();
			_alphaInOut.ResetToBeginning();
			_scaleInOut.enabled = true;
			_alphaInOut.enabled = true;
		}

		/// <summary>
		/// ボタンをタップできるようにする
		/// </summary>
		public void UnlockButton() {
			_button.isEnabled = true;
		}

		/// <summary>
		/// ボタンが押下された時に反応する
		/// </summary>
		/// <param name="isPressed">タップ中かどうか</param>
		public void OnPressed( bool isPressed ) {
			// Only an enabled button that has a tag reacts, and a new press replaces any running
			// press tween.
			if( _button.isEnabled && _tagId != -1 ) {
				DestorySelectedAnimation();
				_animationSelected = CreateAnimationPressed( isPressed );
			}
		}

		/// <summary>
		/// タップ中のアニメーションを作成して返す
		/// </summary>
		/// <param name="isPressed">タップ中かどうか</param>
		private TweenScale CreateAnimationPressed( bool isPressed ) {
			// Returns null while the in/out tween runs or before the button is visible, which
			// leaves _animationSelected null.
			if( _scaleInOut.enabled || !_isVisible ) {
				return null;
			}

			TweenScale animation = gameObject.AddComponent<TweenScale>();
			// A press grows the button from 1.0 to 1.1 and a release shrinks it back, each over
			// 0.1 s; the tween destroys itself when it finishes.
			animation.from		= Vector3.one * ( isPressed ? DEFAULT_SCALE : PRESSED_SCALE );
			animation.to		= Vector3.one * ( isPressed ? PRESSED_SCALE : DEFAULT_SCALE );
			animation.duration	= PRESSED_DURATION;
			animation.SetOnFinished( DestorySelectedAnimation );

			return animation;
		}

		/// <summary>
		/// アニメーションコンポーネントを削除する
		/// </summary>
		private void DestorySelectedAnimation() {
			// Duration is zeroed and the tween disabled first because Unity's Destroy only takes
			// effect at the end of the frame.
			if( _animationSelected != null ) {
				_animationSelected.duration = 0.0f;
				_animationSelected.enabled = false;
				Destroy( _animationSelected );
				_animationSelected = null;
			}

			if( _alphaSelected != null ) {
				_alphaSelected.duration= 0.0f;
				_alphaSelected.enabled = false;
				Destroy( _alphaSelected );
				_alphaSelected = null;
			}
		}

		/// <summary>
		/// このボタンが選ばれた時に呼ばれる
		/// </summary>
		public void OnSelected() {
			// A selection during the show or hide tween is ignored.
			if( _scaleInOut.enabled ) {
				return;
			}

			_button.isEnabled = false;
			// Disabling the button and clearing the tag first makes any further presses do
			// nothing.
			_tagId = -1;
			DestorySelectedAnimation();

			// 透過を減らしていく
			_alphaSelected = gameObject.AddComponent<TweenAlpha>();
			_alphaSelected.from		= 1.0f;
			_alphaSelected.to		= 0.0f;
			_alphaSelected.duration = ALPHA_DURATION;
			// After the 0.3 s fade the sprite is scaled to zero, so a later SetVisible(false)
			// returns early. The button is then marked hidden and the controller is told.
			_alphaSelected.SetOnFinished( delegate() {
				_buttonSprite.transform.localScale = Vector3.zero;
				_isVisible = false;
				// 次のゲーム内フレームまでにコールバックが消えないと
				// なぜか2回コールバックが呼ばれてしまうので Nullにしない
				_alphaSelected.SetOnFinished( delegate() {} );
				StoryChoiceController.Instance.CompleteInvisibleButton();
				DestorySelectedAnimation();
			} );

			// 拡大しながら消滅するように
			_animationSelected = gameObject.AddComponent<TweenScale>();
			_animationSelected.from		= Vector3.one * PRESSED_SCALE;
			_animationSelected.to		= Vector3.one * SELECTED_SCALE;
			_animationSelected.duration = SELECTED_DURATION;
		}

		/// <summary>
		/// ストーリーのタブ移動を行わせる際に
		/// ボタンをタップしたら行われる
		/// </summary>
		public void OnClickChoice() {
			// Sends this button's current tag, which is -1 once hidden or selected; the controller
			// keeps only the first tap.
			StoryChoiceController.Instance.ChoiceButton( _tagId, this );
		}
	}
}
