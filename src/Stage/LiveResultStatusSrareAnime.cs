/*
 * Plays an SR or SSR card reveal animation for live results, party views and galleries, and lets
 * the player tap to skip or close it. Init picks the SR or SSR prefab from _type, wraps it in a
 * MelvefenPlayer and sets its sort order, so it must run before SetCardData, which uses
 * _animePlayer. SetCardData loads the card's background, title and name textures, swaps them into
 * the animation and, for gallery types, starts playback. Motion action callbacks then set
 * _isEnableSkip, _isPlayVoice and _isNamePlateAnime, and Update reads these flags on each tap
 * release to jump ahead or finish. FinishAnimation either starts a whiteout animation for gallery
 * types or invokes the finish callback.
 */
using System.Collections.Generic;
using UnityEngine;
using MELVEFEN.Main;

namespace Stage{
/// <summary>
/// リザルトのSRガチャ演出コンポーネント
/// </summary>
public class LiveResultStatusSrareAnime : LiveResultCaravanAnimeBase {
	/// <summary>
	/// 画像差し替えのキャラクタの背景のパス
	/// </summary>
	private const string IMG_CHANGE_CHARA_BASE_NAME = "PLN_dum_card_00";
	/// <summary>
	/// 画像差し替えのカードの称号のパス
	/// </summary>
	private const string IMG_CHANGE_CARD_TITLE_NAME = "PLN_dam_katagaki_00";
	/// <summary>
    /// 画像差し替えのカードの名前のパス
    /// </summary>
	private const string IMG_CHANGE_CARD_NAME_NAME = "PLN_dam_name_00";
	
	
	/// <summary>
	/// キャラクタの背景のpath
	/// </summary>
	private const string IMG_CHANGE_CHARA_BASE_PATH = "Card/{0:000000}/bg/bg_{0:000000}";
	/// <summary>
	/// カードのタイトルのpath
	/// </summary>
	private const string IMG_CHANGE_CARD_TITLE_PATH = "Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title";
	/// <summary>
	/// カードの名前のpath
	/// </summary>
	private const string IMG_CHANGE_CARD_NAME_PATH = "Chara/{0:000}/gacha/gacha_{0:000}_name";
	
	
	/// <summary>
	/// 表示アニメーションの名前
	/// </summary>
	private const string ANIME_NAME_IN = "in";
	/// <summary>
	/// タップすると終われるようになる演出のアニメーション名
	/// </summary>
	private const string ANIME_NAME_TAP_START = "tap_start";
	/// <summary>
	/// 音声再生開始の演出のアニメーション名
	/// </summary>
	private const string ANIME_NAME_VOICE_START = "voice_start";
	/// <summary>
	/// 非表示アニメーションの名前
	/// </summary>
	private const string ANIME_NAME_OUT = "out";
	/// <summary>
	/// ネームプレートの演出名
	/// </summary>
	private const string ANIME_NAMEPLATE = "plate_in";
	/// <summary>
	/// アニメーションのモーションの名前
	/// </summary>
	private const string ANIME_NAME_MOTION_NAME = "MOT_mc_name_plate_00";
	/// <summary>
	/// アニメーションのモーションの名前
	/// </summary>
	private const string ANIME_NAME_MOTION_PATICLE = "MOT_mc_dot_particle";
	/// <summary>
	/// アニメーションのモーションの名前
	/// </summary>
	private const string ANIME_NAME_MOTION_KIRASET = "MOT_mc_SR_kiraset";
	/// <summary>
	/// アニメーションのモーションの名前
	/// </summary>
	private const string ANIME_NAME_MOTION_NAME_PLATE = "MOT_name_plate_00";
	/// <summary>
	/// 再生するアニメーションのパス
	/// </summary>
	private const string ANIME_GALLERY_SR_PATH = "Anime/Event/Common/pf_fl_eve_dropCommonSR_00";
	/// <summary>
	/// 再生するアニメーションのパス
	/// </summary>
    private const string ANIME_GALLERY_SSR_PATH = "Anime/Event/Common/pf_fl_eve_dropCommonSSR_00";
	/// <summary>
	/// キャラクタの背景の画像差し替えのパス
	/// </summary>
	private const string IMG_ASSET_CHARA_NAME_PATH = "card_bg_{0:000000}.unity3d";
	/// <summary>
	/// カードの称号の画像差し替えのパス
	/// </summary>
	private const string IMG_ASSET_TITLE_PATH = "card_gacha_{0:000000}_{1:00}_title.unity3d";
	/// <summary>
    /// カードの名前の画像差し替えのパス
    /// </summary>
    private const string IMG_ASSET_CARD_NAME_PATH = "chara_gacha_{0:000}_name.unity3d";
	
	
	
	/// <summary>
	/// ソートオーダー値：帯演出のアニメーション
	/// </summary>
	private const int ANIME_GALLERY_SORT_ORDER = 12001;
	/// <summary>
	/// 終了時の白文アニメ
	/// </summary>
	private const int ANIME_END_WHITEOUT_SORT_ORDER = 12020;
	
	
	/// <summary>
	/// ガチャのレアリティ：SR
	/// </summary>
	private const int SR_GACHA_RARITY = 2;
	/// <summary>
	/// ガチャのレアリティ：SSR
	/// </summary>
	private const int SSR_GACHA_RARITY = 3;
	/// <summary>
	/// ネームプレートの名前変換用
	/// </summary>
	private Dictionary<int, string> _animeNameDic = new Dictionary<int, string>(){
		{1, "plate_02_cu"},
		{2, "plate_02_co"},
		{3, "plate_02_pa"}
	};
	/// <summary>
	/// このカードの音声を再生済み
	/// </summary>
	private bool _isPlayVoice = false;
	/// <summary>
	/// タップで終われるかどうか
	/// </summary>
	private bool _isEnableSkip = false;
	/// <summary>
	/// アニメーションを再生しているかどうか
	/// </summary>
	private bool _isPlayingAnime = false;
	/// <summary>
	/// 終了アニメーションを再生しているかどうか
	/// </summary>
	private bool _isPlayingFinishAnime = false;
	/// <summary>
	/// ネームプレート演出中かどうか
	/// </summary>
	private bool _isNamePlateAnime = false;
	
	/// <summary>
	/// このコンポーネントにアタッチされているアニメーション(生成済み)
	/// </summary>
	public GameObject animeObj;
	
	/// <summary>
	/// ダウンロード完了時にロードするオブジェクトのリスト
	/// </summary>
    public List<string> loadList;
	
	

	/// <summary>
	/// 差し替え用キャラクタ背景画像
	/// </summary>
	private Texture2D charaBaseTexture = null;
	
	/// <summary>
	/// 演出に使う称号テクスチャ
	/// </summary>
	private Texture2D cardTitleTexture = null;

    /// <summary>
    /// 演出に使う名前テクスチャ
    /// </summary>
    private Texture2D cardNameTexture = null;

	
	/// <summary>
	/// 終了時の白演出オブジェクト
	/// </summary>
	public GameObject _endWhiteoutObj = null;

	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Init() {
		// Returning early on a repeated call keeps a second prefab from being instantiated and the
		// playback flags from being reset mid-animation.
		if( _isInit == true ) {
			return;
		}
		_isInit = true;
		
		this._isPlayVoice = false;
		this._isEnableSkip = false;
		this._isPlayingAnime = false;
		this._isPlayingFinishAnime = false;
		ResourcesManager resourceMgr = SingletonMonoBehaviour<ResourcesManager>.instance;
		// Result, Party, GallerySR, GalleryParty and GalleryCaravan all use the SR prefab, and
		// only GallerySSR uses the SSR prefab.
		switch (this._type) {
		case ViewType.Result:
		case ViewType.Party:
		case ViewType.GallerySR:
		case ViewType.GalleryParty:
		case ViewType.GalleryCaravan:
			
			this.animeObj = GameObject.Instantiate(resourceMgr.LoadObject(ANIME_GALLERY_SR_PATH, true)) as GameObject;	// ResourceMap参照Key
			break;
			
		case ViewType.GallerySSR:
			
			this.animeObj = GameObject.Instantiate(resourceMgr.LoadObject(ANIME_GALLERY_SSR_PATH, true)) as GameObject;	// ResourceMap参照Key
			break;
		}
		
		this.animeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
		
		// A MelvefenPlayer already on the prefab is reused as it is, and only a newly added one
		// gets isOneShot set to false.
		this._animePlayer = animeObj.GetComponent<MelvefenPlayer>();
		if( this._animePlayer == null ) {
			this._animePlayer = animeObj.AddComponent<MelvefenPlayer>();
			this._animePlayer.isOneShot = false;												// true : remove default component on play complete
		}
		this._animePlayer.Init( "MOT_root" );

        // Gallery types draw at ANIME_GALLERY_SORT_ORDER (12001), while Result, Party and any
        // other type use the base class's ANIME_SORT_ORDER.
        switch (this._type) {
        case ViewType.GallerySR:
        case ViewType.GallerySSR:
        case ViewType.GalleryParty:
        case ViewType.GalleryCaravan:
            this._animePlayer.sortOffset = ANIME_GALLERY_SORT_ORDER;
            break;

        default:
            this._animePlayer.sortOffset = ANIME_SORT_ORDER;
            break;
        }

		// The animation stays hidden until PlayAnimation or a later step shows it.
		this._animePlayer.gameObject.SetActive(false);

		// モーションのリセットを止める
		this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME);
		// Each SetResetMode acts on the motion selected by the SetMotion just before it, so these
		// pairs must keep their order.
		this._animePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
		
		// モーションのリセットを止める
		this._animePlayer.SetMotion(ANIME_NAME_MOTION_PATICLE);
		this._animePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
		
		// モーションのリセットを止める
		this._animePlayer.SetMotion(ANIME_NAME_MOTION_KIRASET);
		this._animePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
		
		// ルートのモーションに戻す
		this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
		// Base initialisation runs only after _animePlayer exists and the root motion is selected
		// again.
		base.Init();
	}
	
	/// <summary>
	/// 演出用カードのIDからカードデータセット
	/// </summary>
	/// <param name="cardId">Card identifier.</param>
	public override void SetCardData(int cardId) {
		
		// The gallery and Party branches load textures through this ResourcesManager, and the
		// default branch reads them from LiveResultDownloadManager instead.
		ResourcesManager resourceMgr = SingletonMonoBehaviour<ResourcesManager>.instance;
		
		// Paths come from zero-padded format strings: card 100123 gives "Card/100123/bg/bg_100123"
		// and, with SR rarity 2, "Card/100123/gacha/gacha_100123_02_title", and chara 45 gives
		// "Chara/045/gacha/gacha_045_name". The attribute (1, 2 or 3) picks the plate label from
		// _animeNameDic, and any other attribute makes the lookup throw KeyNotFoundException.
		// Textures are swapped into the animation only inside the plate-label branch.
		switch (this._type) {
		case ViewType.GallerySR:
		case ViewType.GalleryParty:
		case ViewType.GalleryCaravan:
			// 受け取ったカードIDからマスターデータをとる
			this._cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			
			// キャラクタの背景差し転換
			this.charaBaseTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CHARA_BASE_PATH, this._cardData.id), true) as Texture2D;
			
			// 称号の取得
			this.cardTitleTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_TITLE_PATH, cardId, SR_GACHA_RARITY), true) as Texture2D;
			
            // 名前の取得
            this.cardNameTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_NAME_PATH, this._cardData.charaId), true) as Texture2D;

			// ネームプレートが使われるカードは
			if(this._animePlayer.IsExistLabel(this._animeNameDic[(int)this._cardData.attribute], ANIME_NAME_MOTION_NAME_PLATE, false))
			{
				// ネームプレートのアニメーションの部分を設定して
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME_PLATE);
				// 再生
				this._animePlayer.Play(this._animeNameDic[(int)this._cardData.attribute]);
				
				// ネームプレートアニメを再設定
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME);
				
				// ネームプレートの演出開始時はスキップ不可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.SetNotEnableSkip, FlMotionActionTypes.Start);
				
				// ネームプレートの演出終了でスキップ可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.EndNamePlate, FlMotionActionTypes.End);
				
				
				// ルートのモーションに戻す
				this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
				
				// キャラクタ背景差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CHARA_BASE_NAME, this.charaBaseTexture, true, 0.0f, 0.0f);
				// 称号差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_TITLE_NAME, this.cardTitleTexture, true, 0.0f, 0.0f);
                // 名前差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_NAME_NAME, this.cardNameTexture, true, 0.0f, 0.0f);
				
				// ネームプレートアニメが終わっているので再度非表示にしておく
				this._animePlayer.gameObject.SetActive(false);
			}
			
			// 演出再生開始
			this.PlayAnimation();
			// These three gallery types start playback immediately once the textures are in place.
			break;
			
		// This branch differs from the SR gallery branch only in the title rarity: 3 gives a
		// "_03_title" path.
		case ViewType.GallerySSR:
			// 受け取ったカードIDからマスターデータをとる
			this._cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			
			// キャラクタの背景差し転換
			this.charaBaseTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CHARA_BASE_PATH, this._cardData.id), true) as Texture2D;
			
			// 称号の取得
			this.cardTitleTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_TITLE_PATH, cardId, SSR_GACHA_RARITY), true) as Texture2D;
			
			// 名前の取得
            this.cardNameTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_NAME_PATH, this._cardData.charaId), true) as Texture2D;

			// ネームプレートが使われるカードは
			if(this._animePlayer.IsExistLabel(this._animeNameDic[(int)this._cardData.attribute], ANIME_NAME_MOTION_NAME_PLATE, false))
			{
				// ネームプレートのアニメーションの部分を設定して
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME_PLATE);
				// 再生
				this._animePlayer.Play(this._animeNameDic[(int)this._cardData.attribute]);
				
				// ネームプレートアニメを再設定
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME);
				
				// ネームプレートの演出開始時はスキップ不可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.SetNotEnableSkip, FlMotionActionTypes.Start);
				
				// ネームプレートの演出終了でスキップ可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.EndNamePlate, FlMotionActionTypes.End);
				
				
				// ルートのモーションに戻す
				this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
				
				// キャラクタ背景差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CHARA_BASE_NAME, this.charaBaseTexture, true, 0.0f, 0.0f);
				// 称号差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_TITLE_NAME, this.cardTitleTexture, true, 0.0f, 0.0f);
                // 名前差し転換
                this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_NAME_NAME, this.cardNameTexture, true, 0.0f, 0.0f);

				// ネームプレートアニメが終わっているので再度非表示にしておく
				this._animePlayer.gameObject.SetActive(false);
			}
			
			// 演出再生開始
			this.PlayAnimation();
			break;
			
		// Party builds the background path from cardId itself rather than _cardData.id, and does
		// not call PlayAnimation here.
		case ViewType.Party:
			// 受け取ったカードIDからマスターデータをとる
			this._cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			
			// キャラクタの背景差し転換
			this.charaBaseTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CHARA_BASE_PATH, cardId), true) as Texture2D;
			
			// 称号の取得
			this.cardTitleTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_TITLE_PATH, cardId, SR_GACHA_RARITY), true) as Texture2D;
			
            // 名前の取得
            this.cardNameTexture = resourceMgr.LoadObject(string.Format(IMG_CHANGE_CARD_NAME_PATH, this._cardData.charaId), true) as Texture2D;

			// The plate's start and end callbacks are registered on the name motion and not on the
			// plate motion, which is why SetMotion switches between them before the callbacks and
			// again before the texture swap.
			if(this._animePlayer.IsExistLabel(this._animeNameDic[(int)this._cardData.attribute], ANIME_NAME_MOTION_NAME_PLATE, false))
			{
				// ネームプレートのアニメーションの部分を設定して
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME_PLATE);
				// 再生
				this._animePlayer.Play(this._animeNameDic[(int)this._cardData.attribute]);
				
				// ネームプレートアニメを再設定
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME);
				
				// ネームプレートの演出開始時はスキップ不可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.SetNotEnableSkip, FlMotionActionTypes.Start);
				
				// ネームプレートの演出終了でスキップ可
				this._animePlayer.SetActionCallBack(ANIME_NAMEPLATE, this.EndNamePlate, FlMotionActionTypes.End);
				
				
				// ルートのモーションに戻す
				this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
				
				// キャラクタ背景差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CHARA_BASE_NAME, this.charaBaseTexture, true, 0.0f, 0.0f);
				// 称号差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_TITLE_NAME, this.cardTitleTexture, true, 0.0f, 0.0f);
                // 名前差し転換
                this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_NAME_NAME, this.cardNameTexture, true, 0.0f, 0.0f);

				// ネームプレートアニメが終わっているので再度非表示にしておく
				this._animePlayer.gameObject.SetActive(false);
			}			
			
			break;
			
			
		//スキャン取得分はこちらの処理になる。
		default:
			
			// Cards from a scan take their textures from LiveResultDownloadManager under the same
			// path strings. This branch registers no plate callbacks, does not hide the object
			// again and does not start playback.
			LiveResultDownloadManager lrdMgr = SingletonMonoBehaviour<LiveResultDownloadManager>.instance;
			
			// 受け取ったカードIDからマスターデータをとる
			this._cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			
			// キャラクタの背景差し転換
			this.charaBaseTexture = lrdMgr.GetTextureByName(string.Format(IMG_CHANGE_CHARA_BASE_PATH, this._cardData.id));
			
			// 称号の取得
			this.cardTitleTexture = lrdMgr.GetTextureByName(string.Format(IMG_CHANGE_CARD_TITLE_PATH, cardId, SR_GACHA_RARITY));
			
			// 名前の取得
            this.cardNameTexture = lrdMgr.GetTextureByName(string.Format(IMG_CHANGE_CARD_NAME_PATH, this._cardData.charaId));
			
			// ネームプレートが使われるカードは
			if(this._animePlayer.IsExistLabel(this._animeNameDic[(int)this._cardData.attribute], ANIME_NAME_MOTION_NAME_PLATE, false))
			{
				// ネームプレートのアニメーションの部分を設定して
				this._animePlayer.SetMotion(ANIME_NAME_MOTION_NAME_PLATE);
				// 再生
				this._animePlayer.Play(this._animeNameDic[(int)this._cardData.attribute]);
				
				// ルートのモーションに戻す
				this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
				
				// キャラクタ背景差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CHARA_BASE_NAME, this.charaBaseTexture, true, 0.0f, 0.0f);
				// 称号差し転換
				this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_TITLE_NAME, this.cardTitleTexture, true, 0.0f, 0.0f);
                // 名前差し転換
                this._animePlayer.SetTextureWithNotResize(IMG_CHANGE_CARD_NAME_NAME, this.cardNameTexture, true, 0.0f, 0.0f);
			}			
			break;
		}
		
		
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update(){
		
		// アニメーションを再生していなかったらもしくは終了アニメーションを再生中だったら何もしない
		if( this._isPlayingAnime == false || this._isPlayingFinishAnime == true )
		{
			// Taps are ignored before PlayAnimation, after FinishAnimation and during a finish
			// animation, and base.Update is skipped too.
			return;
		}
		
		// A tap release after tap_start calls SkipAnimation, which clears _isEnableSkip and marks
		// the voice as played. The next tap then takes the else branch and finishes, unless the
		// plate animation is still running. A tap before tap_start and before voice_start does
		// nothing.
		if (SingletonMonoBehaviour<TouchManager>.instance.IsUp()) {
			
			// スキップ可能だったら
			if(this._isEnableSkip == true){
				// スキップ
				this.SkipAnimation();
			}
			// スキップ不可で音声は再生済みでネームプレート演出中も動いてなかったら
			else if(this._isPlayVoice == true && this._isNamePlateAnime == false)
			{
				// 終了
				this.FinishAnimation();	
			}
		}
		
		// The base update runs on every frame that passes the guard above, whether or not a tap
		// happened.
		base.Update();	
	}
	
	
	/// <summary>
	/// アニメーションを再生
	/// </summary>
	public override void PlayAnimation() {
		// The flags are cleared so a replay cannot be skipped or finished until its own tap_start
		// and voice_start actions fire again.
		this._isPlayVoice = false;
		this._isEnableSkip = false;
		// アニメーションを再生中
		this._isPlayingAnime = true;
		// 終了アニメーションを再生中
		this._isPlayingFinishAnime = false;
		
		// アニメーションを再生
		this._animePlayer.Play(ANIME_NAME_IN);
		// タップスタートの開始時にタップでスキップ可能に
		this._animePlayer.SetActionCallBack(ANIME_NAME_TAP_START, this.SetEnableSkip, FlMotionActionTypes.Start);
		// 音声スタートの開始時に演出の音声を再生
		this._animePlayer.SetActionCallBack(ANIME_NAME_VOICE_START, this.PlayVoice, FlMotionActionTypes.Start);		
		return;
	}
	
	/// <summary>
	/// アニメーションスキップ
	/// </summary>
	public void SkipAnimation()
	{
		// タップでスキップ不可に
		this._isEnableSkip = false;
		// The voice plays before the jump; if voice_start's callback also fires on the jump, the
		// _isPlayVoice guard stops a second playback.
		this.PlayVoice();
		
		// 音声再生開始に演出を飛ばす
		this._animePlayer.Play(ANIME_NAME_VOICE_START);
	}
	
	/// <summary>
	/// このカードの音声再生
	/// </summary>
	public void PlayVoice()
	{
		// このカードの音声を再生済みだったら何もしない
		if(this._isPlayVoice == true)
		{
			// The guard keeps the voice to one playback per PlayAnimation, whether it is reached
			// through the voice_start action or through SkipAnimation.
			return;
		}
		
		// 音声の再生フラグを立てて
		this._isPlayVoice = true;
		// タップでスキップ不可に
		this._isEnableSkip = false;
		
		// このカードの音声を再生
        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard((int)this._cardData.id, SoundDefine.eCardVoiceCueId.Home_Comment2, false);
	}
	
	/// <summary>
	/// アニメーションの終了
	/// </summary>
	public void FinishAnimation() {
		
		//フラグを解除
		this._isPlayingAnime = false;
		// ボイス停止
		SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		// アニメーション停止
		this._animePlayer.gameObject.SetActive(false);
		
		// どのタイプか
		switch (this._type) {
		// For gallery types _callbackFinish is not called here; the whiteout is built instead, and
		// completion is reported through OnEventAnimeFinish once the whiteout's "in" animation
		// ends.
		case ViewType.GallerySR:
		case ViewType.GallerySSR:
		case ViewType.GalleryParty:
		case ViewType.GalleryCaravan:
			
			// イベントの中で再生していたら終了後の白がある
			// 白演出出して
			this.animeObj.SetActive(true);
			// The whiteout is parented to _galleryParent, so that parent must be set before a
			// gallery finish.
			this.InitEndWhiteOutAnime();
			break;

		// Result, Party and any other type report completion directly, and nothing happens if no
		// callback is set.
		case ViewType.Result:
        case ViewType.Party:
		default:
            if (this._callbackFinish != null)
			{
				// コールバックがあったら実行
                this._callbackFinish();
			}
			break;
		}
	}
		
	/// <summary>
	/// タップでスキップしたり終わったりすることが出来るようになる
	/// </summary>
	private void SetEnableSkip()
	{
		// This runs when the tap_start action starts and lets the next tap release skip to the
		// voice.
		this._isEnableSkip = true;
	}
	
	/// <summary>
	/// ネームプレート演出中は画面タップでもスキップ出来ない
	/// </summary>
	private void SetNotEnableSkip()
	{
		// This runs when the plate_in action starts. It blocks finishing by tap but leaves
		// _isEnableSkip as it is.
		this._isNamePlateAnime = true;	
	}
	
	/// <summary>
	/// ネームプレート演出終わっていいよ
	/// </summary>
	private void EndNamePlate()
	{
		// Clearing the flag at plate_in's end lets a tap finish the animation once the voice has
		// played.
		this._isNamePlateAnime = false;	
	}
	
	
	
	/// <summary>
	/// ちょっと特殊な再生方法は新しく作る
	/// </summary>
	public override void InitEventAnime(){
		// Init must come first because SetCardData uses _animePlayer. For gallery types
		// SetCardData also starts playback, before the object is reparented.
		this.Init();
		this.SetCardData(this._galleryCardId);
		this.SetParent(this._galleryParent.gameObject);
	}
	
	/// <summary>
	/// 白文
	/// </summary>
	public void InitEndWhiteOutAnime()
	{
		// ANIME_WHITEOUT_PATH is a base-class constant, and a new whiteout object is instantiated
		// on each gallery finish.
		this._endWhiteoutObj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_WHITEOUT_PATH, true)) as GameObject;
		
		this._endWhiteoutObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
		
		// プレイヤーのアクセサ
		MelvefenPlayer player = _endWhiteoutObj.GetComponent<MelvefenPlayer>();	
		// 取得出来なかったらコンポーネントを作る
		if(player == null)
		{
			// As with the card prefab, isOneShot is set to false only when the component had to be
			// added.
			player = _endWhiteoutObj.AddComponent<MelvefenPlayer>();
			player.isOneShot = false;												// true : remove default component on play complete
		}
		// ルートネームを設定
		player.Init( "MOT_root" );

		//初期は非表示にしておく
		this._endWhiteoutObj.SetActive(false);
		// This offset (12020) is larger than the 12001 used for the gallery card animation.
		player.sortOffset = ANIME_END_WHITEOUT_SORT_ORDER;

		//親オブジェクトを設定
		GameObjectUtility.SetTransformParent(this._endWhiteoutObj, this._galleryParent);
		
		// ルートのモーションをメインモーションに設定
		player.SetMotion(ANIME_ROOT_MOTION);
		
		// Playing the whiteout's "in" label ends in OnEventAnimeFinish, which is the gallery
		// counterpart of _callbackFinish.
		player.Play(ANIME_NAME_IN, this.OnEventAnimeFinish);
		
	}	
}
}
