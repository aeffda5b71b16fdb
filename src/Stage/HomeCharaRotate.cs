/*
 * Turns the home character picture sideways and back behind a darkening mask fade. Init caches the
 * background and finish positions, and SetChara supplies the character texture.
 * PlayRotateAnimation or PlayFakeRotateAnimation then start the fade. At full mask, Update applies
 * SetRotate, which scales and turns both images 90 degrees, or SetFakeRotate, which swaps to the
 * vertical background through HomeCharaPlate, and then fades back out. A tap ending after the
 * first quarter of the fade time, either during the fade or after it, plays a cancel sound and
 * restores the normal layout through SetNormal, which then calls the callback set by
 * SetNormalAnimeCallback.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class HomeCharaRotate : MonoBehaviour
	{
		// マスク（暗転イメージ）
		[SerializeField]
		private UISprite _mask;

		// 回転中心軸
		[SerializeField]
		private GameObject _rotateBaseObject;

		// 回転中心位置合わせ用オブジェクト
		[SerializeField]
		private GameObject _bottomAnchorObject;

		// アニメーション時間
		private const float ANIMATION_TIME = 0.3f;

		// キャラを縮小させて表示させる
		private float BASE_CHARA_SCALE = 0.8f;

		// キャラ大きさ
		private float FINISH_SCALE = 1.6f;

		// 回転角度
		private Vector3 FINISH_ROTATION = new Vector3( 0.0f, 0.0f, 90.0f);

		//アニメーション遅延回転時間
		private const float ANIMATION_TIME_SCALE = 4f;

		//! 拡大回転アニメーション終了通知
		//回転方向を横（戻すとき縦）の状態にしたので、タップして戻ったときの通知を受け取らないと、タップ回転のボタンを押せなくなった
		//そのため、途中で通知を受け取る仕様にした
		public delegate void OnAnimeFinishNotification();

		// アニメーション終了後コール（フェードイン（暗転解除）終了時）
		private System.Action _finishChangeNormalCallback;

		// 状態
		public enum State
		{
			// 通常
			Normal,
			// 回転
			Rotate,
			// 通常→回転（省略版）
			FakeRotate
		}
		/// <summary>
		/// Stays Rotate or FakeRotate after the animation ends, which is what lets a later tap
		/// return to Normal in Update.
		/// </summary>
		private State _state;

		// キャラテクスチャ
		private UITexture _charaTexture;

		// フィルタ画像のテクスチャ
		private UITexture _bgTexture;

		// アニメーション発動フラグ
		private bool _isPlayAnimation;

		// 累計アニメーション時間
		private float _animationTime;

		// 初期化時のキャラテクスチャ位置(初期化)
		private Vector3 _startCharaPosition;

		// 初期化時の背景テクスチャ位置(初期化)
		private Vector3 _startBgPosition;

		// キャラ修正位置
		private MasterCardImagePosition.CardImagePosition _masterCharaImagePosition;

		// ホームのキャラプレート
		private HomeCharaPlate _homeCharaPlate;

		// フェードイン（暗転開始）かどうかのフラグ、
		private bool _fadeInFlag = true;

		// 回転させるとき（終了時点）のキャラクター座標
		private Vector3 _finishBasePosition;

		// 回転させるときの背景座標
		private Vector3 _finishBgPosition;

		// 終着座標
		private Vector3 _finishPosition;

		// 手抜きアニメーションかどうか
		private bool _isFakeRotate;


		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(){
			// Must run before any animation: it caches the scene background and the finish
			// positions derived from _rotateBaseObject and _bottomAnchorObject.
			_animationTime = 0.0f;
			_isPlayAnimation = false;
			_fadeInFlag = true;
			_state = State.Normal;
			_bgTexture = SingletonMonoBehaviour<SceneManager>.instance.GetBg();
			_startBgPosition = _bgTexture.transform.localPosition;
			_mask.gameObject.SetActive(false);

			// 写真回転時のキャラクター位置のキャッシュ(終着点の物）
			_finishBasePosition = _rotateBaseObject.transform.localPosition;

			// 縦長仕様に変更したので背景の座標を取る位置（同じところから回転させる）
			_finishBgPosition = _finishBasePosition;

			// X座標にスケールの影響を適用させる
			_finishBasePosition.x *= BASE_CHARA_SCALE;

			// 回転の軸を地面を軸にすると、下から出るような動きになる
			_finishBasePosition.y -= _bottomAnchorObject.transform.localPosition.y;
			// The background's finish point takes the anchor-adjusted y before the 0.8 scale
			// below. For example, base (100, 200) with anchor y 50 gives background (100, 150) and
			// character (80, 120).
			_finishBgPosition.y = _finishBasePosition.y;

			// Y座標にスケールの影響を適用させる
			_finishBasePosition.y *= BASE_CHARA_SCALE;

			// キャラ修正位置
			_masterCharaImagePosition = null;
		}

		/// <summary>
		/// 対象の画像をセット
		/// </summary>
		/// <param name="texture"></param>
		public void SetChara(UITexture charaTexture)
		{
			_charaTexture = charaTexture;
			// This start position is what SetNormal restores, so SetChara must be called before a
			// rotation.
			_startCharaPosition = _charaTexture.transform.localPosition;
		}

		/// <summary>
		/// ノーマルアニメーション終了時のコールバックをセット
		/// </summary>
		/// <param name="callback"></param>
		public void SetNormalAnimeCallback(System.Action callback)
		{
			_finishChangeNormalCallback = callback;
		}

		/// <summary>
		/// 回転アニメーション開始
		/// <param name="cardId"></param>
		/// </summary>
		public void PlayRotateAnimation( int cardId)
		{
			_isFakeRotate = false;
			_isPlayAnimation = true;
			_fadeInFlag = true;
			_state = State.Rotate;

			_mask.gameObject.SetActive(true);
			_animationTime = 0;

			// 終着座標計算
			_finishPosition = _finishBasePosition;

			MasterCardData.CardData masterCardData = MasterDataManager.instance.masterCardData.dictionary[cardId];

			MasterCardImagePosition masterCardImagePosition = MasterDataManager.instance.masterCardImagePosition;
			// The entry is kept so SetNormal can re-apply the same offset unrotated.
			_masterCharaImagePosition = masterCardImagePosition.Get(cardId);
			
			// ★の場合のみ、座標を調整する
			if (((int)masterCardData.rarity < (int)eCardRarityType.SR) && _masterCharaImagePosition != null)
			{
				// ★はキャラごとに縦長画像の表示バランスが異なるのでここで位置調整をする
				_finishPosition.x -= (int)_masterCharaImagePosition.homePositionY * FINISH_SCALE;
				_finishPosition.y += (int)_masterCharaImagePosition.homePositionX * FINISH_SCALE;
			}
		}

		/// <summary>
		/// 手抜き回転アニメーション開始（縦置きにはなるがフレームを再生しない方法）
		/// </summary>
		/// <param name="homePlate"></param>
		public void PlayFakeRotateAnimation( HomeCharaPlate homePlate)
		{
			// The fake variant keeps the plate so SetFakeRotate and SetNormal can swap its
			// background; no per-card offset is used.
			_isFakeRotate = true;
			_isPlayAnimation = true;
			_fadeInFlag = true;
			_state = State.FakeRotate;

			_mask.gameObject.SetActive(true);

			_animationTime = 0;

			// 終着座標計算
			_finishPosition = _finishBasePosition;

			// 特に座標修正しない。そのまま回転させる
			_masterCharaImagePosition = null;

			// 素材位置再調整
			_homeCharaPlate = homePlate;
		}

		void Update()
		{
			// 通常→回転の移行中、前面フィルタが全部表示されていないときタッチして回転を戻したときの処理
			if (_state == State.Rotate || _state == State.FakeRotate)
			{
				// フェードイン(暗転開始)した後、フェードアウト（暗転解除）終了するまでの間で
				if (_animationTime > (ANIMATION_TIME / 4.0f))
				{
					if (IsTapUp())
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
						_state = State.Normal;
						// Setting _isPlayAnimation lets the lines below call SetNormal in this
						// same frame.
						_isPlayAnimation = true;
					}
				}
			}

			if (!_isPlayAnimation)
			{
				return;
			}

			if (_state == State.Normal)
			{
				SetNormal();
				_isPlayAnimation = false;
				return;
			}

			_animationTime += Time.deltaTime;

			if (_fadeInFlag)
			{
				// フェードイン
				_mask.alpha = _animationTime / ANIMATION_TIME;

				if (_mask.alpha >= 1.0f)
				{
					// フェードイン処理終了
					_animationTime = 0;
					_fadeInFlag = false;

					if (_state == State.Rotate)
					{
						SetRotate();
					}
					else if (_state == State.FakeRotate)
					{
						SetFakeRotate();
					}
				}
			}
			else
			{
				// フェードアウト
				_mask.alpha = (ANIMATION_TIME - _animationTime) / ANIMATION_TIME;

				if (_mask.alpha <= 0.0f)
				{
					// フェードアウト処理終了
					_isPlayAnimation = false;
					return;
				}
			}
		}

		/// <summary>
		/// タップ検知
		/// </summary>
		/// <returns></returns>
		private bool IsTapUp(TouchPhase checkPhase = TouchPhase.Ended)
		{
			// Only the first touch is read, and only touch input counts.
			if (Input.touchCount > 0)
			{
				bool result = false;
				if (Input.GetTouch(0).phase == checkPhase)
				{
					result = true;
				}

				return result;
			}

			// タッチ無し
			return false;
		}

		/// <summary>
		/// 通常状態のセット
		/// </summary>
		public void SetNormal()
		{
			_isPlayAnimation = false;
			_mask.gameObject.SetActive(false);

			// The fake rotation only moved the background, so only the background is restored,
			// after swapping back to the normal image and resizing it; the character texture is
			// not touched.
			if( _isFakeRotate){
				//背景画像の差し替え
				_homeCharaPlate.SetNormalBackGround();
				_bgTexture.MakePixelPerfect();
				// The resize mirrors SetFakeRotate: native pixel size first, then calcTextureSize.
				_bgTexture.width = ResourcesManager.calcTextureSize( _bgTexture.width);
				_bgTexture.height = ResourcesManager.calcTextureSize( _bgTexture.height);

				//座標のリセット
				_bgTexture.transform.localPosition = _startBgPosition;
				_bgTexture.transform.localRotation = Quaternion.Euler(Vector3.zero);

				//アニメーション終了のコールバック
				if (_finishChangeNormalCallback != null)
				{
					_finishChangeNormalCallback();
				}

				return;
			}

			// 元の画像の座標などをセット
			// 座標、角度、大きさ
			_bgTexture.transform.localPosition = _startBgPosition;
			_bgTexture.transform.localRotation = Quaternion.Euler(Vector3.zero);
			_bgTexture.transform.localScale = Vector3.one;

			// キャラクター		
			Vector3 charaPosition = _startCharaPosition;

			// Adds the per-card offset kept by PlayRotateAnimation, unrotated and unscaled; it is
			// null after Init and after a fake rotation.
			if( _masterCharaImagePosition != null){
				charaPosition.x += (int)_masterCharaImagePosition.homePositionX;
				charaPosition.y += (int)_masterCharaImagePosition.homePositionY;
			}

			_charaTexture.transform.localPosition = charaPosition;
			_charaTexture.transform.localRotation = Quaternion.Euler(Vector3.zero);
			_charaTexture.transform.localScale = Vector3.one;

			// アニメーション終了のコールバック
			if (_finishChangeNormalCallback != null)
			{
				_finishChangeNormalCallback();
			}
		}

		/// <summary>
		/// 回転のセット
		/// </summary>
		private void SetRotate()
		{
			// キャラ大きさを拡大
			Vector3 finishScale = Vector3.one;
			// Both images get the same uniform 1.6 scale and 90-degree z rotation, the background
			// at _finishBgPosition and the character at _finishPosition.
			finishScale.x = FINISH_SCALE;
			finishScale.y = FINISH_SCALE;
			finishScale.z = FINISH_SCALE;

			_bgTexture.transform.localPosition = _finishBgPosition;
			_bgTexture.transform.localRotation = Quaternion.Euler(FINISH_ROTATION);
			_bgTexture.transform.localScale = finishScale;
			
			_charaTexture.transform.localPosition = _finishPosition;
			_charaTexture.transform.localRotation = Quaternion.Euler(FINISH_ROTATION);
			_charaTexture.transform.localScale = finishScale;
		}

		/// <summary>
		/// 回転させるとき（縦長になる）の専用画像差し替え等
		/// </summary>
		private void SetFakeRotate()
		{
			// 背景画像の差し替え
			_homeCharaPlate.SetVerticalBackGround();
			_bgTexture.MakePixelPerfect();
			_bgTexture.height = ResourcesManager.calcTextureSize(_bgTexture.height);
			_bgTexture.width = ResourcesManager.calcTextureSize(_bgTexture.width);
			Vector3 bgPosition = _bgTexture.transform.localPosition;

			bgPosition.x = _rotateBaseObject.transform.localPosition.x;
			// The background is placed at the pivot's x and the negated anchor height, then turned
			// 90 degrees but not scaled; the character texture is not moved.
			bgPosition.y = -_bottomAnchorObject.transform.localPosition.y;
			_bgTexture.transform.localRotation = Quaternion.Euler(FINISH_ROTATION);
			_bgTexture.transform.localPosition = bgPosition;
		}

		// 以上手抜き
	}
}
