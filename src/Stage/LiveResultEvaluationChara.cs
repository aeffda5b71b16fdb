/*
 * Shows the first unit card's character image on the live result evaluation screen and animates it
 * in and out. Init hides the object, sets both tween durations and captures the opaque target
 * colour. SetData loads the card's texture and shifts it by that card's master position offset.
 * StartAnimation shows the object and plays the fade, while ForceFinishAnimation shows it and
 * jumps straight to the captured colour. Init must run before ForceFinishAnimation, because that
 * colour is only captured there; PlaySceneOutAnimation plays the position tween on its own, apart
 * from the fade.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
/// <summary>
/// 評価画面のキャラ管理
/// </summary>
public class LiveResultEvaluationChara : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// フェードアニメーションの時間
	/// </summary>
	private const float FADE_ANIME_TIME = 1.0f;

	/// <summary>
	/// 捌けていくアニメーションの時間
	/// </summary>
	private const float MOVE_ANIME_TIME = 0.4f;

	/// <summary>
	/// キャラクター画像のパス
	/// </summary>
	private const string CHARA_IMAGE_NAME = "Chara/{0}/normal/chara_{0}_{1:00}_base";

	#endregion

	public void Init()
	{
		// 非表示状態にしておく
		this.gameObject.SetActive(false);

		// アニメーションに掛かる時間を設定
		_charaAnimeTween.duration = FADE_ANIME_TIME;
		_charaAnimePositionTween.duration = MOVE_ANIME_TIME;

		// フェードアニメーションの最終色を代入しておく
		this._finishAnimeColor = _charaTexture.color;
		// Keeps the texture's current RGB but forces alpha to 1, so a forced finish ends fully
		// opaque whatever alpha the texture starts with.
		this._finishAnimeColor.a = 1.0f;
	}

	/// <summary>
	/// 評価画面のキャラクター情報を設定する
	/// </summary>
	public void SetData()
	{
		// カードデータを取得
		WorkCardData.CardData cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
		// キャラクターのテクスチャを取得
		Texture2D charaTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CHARA_IMAGE_NAME, cardData.GetCharaId(), cardData.GetPose()), true, false);
		// テクスチャの設定
		_charaTexture.mainTexture = charaTexture;
		_charaTexture.width = ResourcesManager.calcTextureSize(charaTexture.width);
		_charaTexture.height = ResourcesManager.calcTextureSize(charaTexture.height);

		// ローカルポジションを取得
		Vector3 localPosition = _charaTexture.transform.localPosition;
		// 位置設定のマスターデータを取得
		MasterCardImagePosition masterCardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
		// 現在のカードの位置設定情報を取得
		MasterCardImagePosition.CardImagePosition cardPosition = masterCardImagePosition.Get((int)cardData.GetCardId());
		// カードの位置情報が見つかった場合は位置情報設定
		if (cardPosition != null)
		{
			// The offsets are added to the position the texture already has, and the int casts
			// drop any fraction; a card with no master entry keeps its current position.
			localPosition.x += (int)cardPosition.homePositionX;
			localPosition.y += (int)cardPosition.homePositionY;
		}
		// キャラクターの位置設定
		_charaTexture.transform.localPosition = localPosition;
	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
	public void StartAnimation()
	{
		this.gameObject.SetActive(true);
		_charaAnimeTween.PlayForward();
	}

	/// <summary>
	/// アニメーション強制終了
	/// </summary>
	public void ForceFinishAnimation()
	{
		this.gameObject.SetActive(true);
		// Disabling the tween stops it from writing alpha again, so the colour set next stays in
		// place.
		_charaAnimeTween.enabled = false;
		_charaTexture.color = _finishAnimeColor;
	}

	/// <summary>
	/// シーンアウトアニメーション開始
	/// </summary>
	public void PlaySceneOutAnimation()
	{
		_charaAnimePositionTween.PlayForward();
	}

	#region フィールド変数

	// 終了アニメーション時のキャラクターの色
	private Color _finishAnimeColor;

	#endregion

	#region シリアライズ変数

	// キャラクター表示用テクスチャ
	[SerializeField]
	private UITexture _charaTexture = null;

	// キャラクターのフェードアニメーション
	[SerializeField]
	private TweenAlpha _charaAnimeTween = null;

	// キャラクターの位置アニメーション
	[SerializeField]
	private TweenPosition _charaAnimePositionTween = null;

	#endregion
}
}
