/*
 * Runs a four-pose 2D character animation for the gallery, cycling through standing poses with
 * jump motions between them and swapping the pose textures for each card series. InitCharacter
 * loads or reuses the animation prefab, assigns the four textures, caches the root, move and dance
 * motions and the shadow plane, and routes clicks to OnClick. Update counts frames and calls
 * PlayMotion once a stand or jump has lasted long enough, and PlayMotion advances _animeState one
 * step. Pause and Resume freeze frame counting and the root motion speed together.
 */
using UnityEngine;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage {
	public class Gallery2DCharacter : MonoBehaviour {
		/// <summary>
		/// Odd values are the standing poses and even values are the jumps between them, with
		/// FourToOne leading back to One; None exists only before the first motion and right after
		/// ChangeSprite resets it.
		/// </summary>
		public enum eAnimeStatus {
			None		= 0,

			One			= 1,
			OneToTwo	= 2,
			Two			= 3,
			TwoToThree	= 4,
			Three		= 5,
			ThreeToFour	= 6,
			Four		= 7,
			FourToOne	= 8
		}

		//画像ファイルパス
		private const string LIVE2D_CHARAIMAGE_FILENAME = "Card/{0}/live/live_{0}_{1:D2}";

		//アニメプレーンパス
		private const string LIVE2D_CHARAANIME_PLANENAME = "MOT_chara_{0:D2}/PLN_replaceTex00";

		//モーション名
		private const string FLMOTION_ROOTNAME = "MOT_root";
		private const string FLMOTION_MOVENAME = "MOT_move";
		private const string FLMOTION_DANCENAME = "MOT_dance";

		//影プレーン名
		private const string FLPLANE_PATH = "MOT_dance/PLN_shadow";

		//2Dキャラファイルパス
		private const string STR_ANIME_FILE_PATH = "Anime/Live/2D/pf_fl_liv_2dChara";

		//モーション名
		private const string MOTION_ONE = "w1";
		private const string MOTION_JUMP_ONE_TWO = "j1-2";
		private const string MOTION_TWO = "w2";
		private const string MOTION_JUMP_TWO_THREE = "j2-3";
		private const string MOTION_THREE = "w3";
		private const string MOTION_JUMP_THREE_FOUR = "j3-4";
		private const string MOTION_FOUR = "w4";
		private const string MOTION_JUMP_FOUR_ONE = "j4-1";

		private const int ROOT_SORT_ORDER = 3000;
		/// <summary>
		/// Thresholds count Update calls: a stand advances once _frameRate exceeds CHANGE_FRAME
		/// (the 61st counted frame), a jump once it exceeds CHANGE_JUMP (the 31st), and OnClick
		/// also waits for _clickRate to exceed CHANGE_JUMP.
		/// </summary>
		private const int CHANGE_FRAME = 60;
		private const int CHANGE_JUMP = 30;
		private const string JUMP_SE = "se_gallery_001";

		/// <summary>
		/// When left null in the Inspector, InitCharacter instantiates the animation prefab and
		/// parents it under this object.
		/// </summary>
		[SerializeField] private GameObject _anime					= null;
		[SerializeField] private GalleryCharaClick _galleryCharaClick = null;

		private FlRoot _root;
		private FlMotion _rootMotion;
		private FlMotion _moveMotion;
		private FlMotion _danceMotion;
		private FlPlane _shadowPlane;

		private eAnimeStatus _animeState;
		/// <summary>
		/// _frameRate counts unpaused frames since the last step, and _clickRate counts unpaused
		/// frames since the last accepted click.
		/// </summary>
		private int _frameRate;
		private int _clickRate;
		private bool _pauseFlag;

		public Gallery2DCharacter() {

		}

		/// <summary>
		/// A card id of 0 returns before anything is cached, and ChangeSprite reads _root, so
		/// ChangeSprite relies on an earlier call with a non-zero id.
		/// </summary>
		public void InitCharacter( int cardMasterId ) {
			if( cardMasterId == 0 ) {
				return;
			}

			MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get( cardMasterId );
			int id = masterCardData.seriesId;

			//リソース読み込み
			if( _anime == null ) {
				string animeFileName = "anime_fl_liv_2dchara.unity3d";
				string animePath = STR_ANIME_FILE_PATH;
				_anime = ( GameObject )UnityEngine.Object.Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( animeFileName, animePath, true ) );
				GameObjectUtility.SetTransformParent( _anime, transform );
			}

			//rootを探す
			_root = _anime.transform.FindChild( FlCommon.RootName ).GetComponent<FlRoot>();

			//画像変更
			for( int num = 1; num <= 4; num++ ) {
				// Textures are found by series id and two-digit pose number: series 12, pose 3
				// loads Card/12/live/live_12_03 and places it on MOT_chara_03/PLN_replaceTex00.
				Texture2D charaImage = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( LIVE2D_CHARAIMAGE_FILENAME, id, num ), true );
				FlPlane charaAnimePlane = FlUtility.FindUI<FlPlane>( _root, _root.gameObject, string.Format( LIVE2D_CHARAANIME_PLANENAME, num ), false );
				charaAnimePlane.SetOuterResizeTexture( charaImage,null );
			}

			//モーション情報を記録
			_rootMotion = FlUtility.FindUI<FlMotion>( _root, _root.gameObject, FLMOTION_ROOTNAME, false );
			_moveMotion = FlUtility.FindUI<FlMotion>( _root, _root.gameObject, FLMOTION_MOVENAME, false );
			_danceMotion = FlUtility.FindUI<FlMotion>( _root, _root.gameObject, FLMOTION_DANCENAME, false );
			_rootMotion.SetResetModeType( FlMotion.ResetModeTypes.None );
			_moveMotion.SetResetModeType( FlMotion.ResetModeTypes.None );
			_danceMotion.SetResetModeType( FlMotion.ResetModeTypes.None );

			//影を記録
			_shadowPlane = FlUtility.FindUI<FlPlane>( _root, _root.gameObject, FLPLANE_PATH, false );
			// The shadow plane is optional: it is hidden when found and skipped when the path is
			// absent.
			if( _shadowPlane != null ) {
				_shadowPlane.SetVisible( false );
			}

			_rootMotion.SetSortOffset( ROOT_SORT_ORDER );
			_galleryCharaClick.CallbackOnClick = OnClick;
		}

		//画像だけ変更
		public void ChangeSprite( int cardMasterId ) {
			// After the four textures are swapped, the cycle restarts from None, so the PlayMotion
			// call below plays w1 at once.
			MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get( cardMasterId );
			int id = masterCardData.seriesId;

			//画像変更
			for( int num = 1; num <= 4; num++ ) {
				Texture2D charaImage = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( LIVE2D_CHARAIMAGE_FILENAME, id, num ), true );
				FlPlane charaAnimePlane = FlUtility.FindUI<FlPlane>( _root, _root.gameObject, string.Format( LIVE2D_CHARAANIME_PLANENAME, num ), false );
				charaAnimePlane.SetOuterResizeTexture( charaImage,null );
			}

			_animeState = eAnimeStatus.None;
			PlayMotion();
		}

		//モーション変更
		public void PlayMotion() {
			// Until InitCharacter has cached the dance motion, calls change neither the motion nor
			// _animeState.
			if( _danceMotion != null ) {
				switch( _animeState ) {
					// Each call moves one step: a stand starts its following jump and the jump
					// sound, and a jump lands on the next stand; e.g. Two plays j2-3 and becomes
					// TwoToThree, and the next call plays w3 and becomes Three.
					case eAnimeStatus.None:
						_danceMotion.SetMotionPlay( MOTION_ONE );
						_animeState = eAnimeStatus.One;
						break;
					case eAnimeStatus.One:
						_danceMotion.SetMotionPlay( MOTION_JUMP_ONE_TWO );
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_gallery", JUMP_SE );
						_animeState = eAnimeStatus.OneToTwo;
						break;
					case eAnimeStatus.OneToTwo:
						_danceMotion.SetMotionPlay( MOTION_TWO );
						_animeState = eAnimeStatus.Two;
						break;
					case eAnimeStatus.Two:
						_danceMotion.SetMotionPlay( MOTION_JUMP_TWO_THREE );
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_gallery", JUMP_SE );
						_animeState = eAnimeStatus.TwoToThree;
						break;
					case eAnimeStatus.TwoToThree:
						_danceMotion.SetMotionPlay( MOTION_THREE );
						_animeState = eAnimeStatus.Three;
						break;
					case eAnimeStatus.Three:
						_danceMotion.SetMotionPlay( MOTION_JUMP_THREE_FOUR );
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_gallery", JUMP_SE );
						_animeState = eAnimeStatus.ThreeToFour;
						break;
					case eAnimeStatus.ThreeToFour:
						_danceMotion.SetMotionPlay( MOTION_FOUR );
						_animeState = eAnimeStatus.Four;
						break;
					case eAnimeStatus.Four:
						_danceMotion.SetMotionPlay( MOTION_JUMP_FOUR_ONE );
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_gallery", JUMP_SE );
						_animeState = eAnimeStatus.FourToOne;
						break;
					case eAnimeStatus.FourToOne:
						_danceMotion.SetMotionPlay( MOTION_ONE );
						_animeState = eAnimeStatus.One;
						break;
				}
			}
		}

		/// <summary>
		/// The flag stops Update from counting even before initialization; the root motion speed
		/// drops to 0 only once the motion exists.
		/// </summary>
		public void Pause() {
			_pauseFlag = true;
			if( _rootMotion == null ) {
				return;
			}
			_rootMotion.SetMotionSpeed( 0f, true );
		}

		public void Resume() {
			_pauseFlag = false;
			if( _rootMotion == null ) {
				return;
			}
			_rootMotion.SetMotionSpeed( 1f, true );
		}

		/// <summary>
		/// Nothing is counted while paused, so a pose keeps its remaining time across Pause and
		/// Resume.
		/// </summary>
		public void Update() {
			if( _pauseFlag ) {
				return;
			}

			_frameRate++;
			_clickRate++;

			//ジャンプ中は0.5秒
			switch( _animeState ) {
				case eAnimeStatus.OneToTwo:
				case eAnimeStatus.TwoToThree:
				case eAnimeStatus.ThreeToFour:
				case eAnimeStatus.FourToOne:
					if( _frameRate > CHANGE_JUMP ) {
						_frameRate = 0;
						PlayMotion();
					}
					break;
				default:
					if( _frameRate > CHANGE_FRAME ) {
						_frameRate = 0;
						PlayMotion();
					}
					break;
			}
		}

		/// <summary>
		/// An accepted click snaps the state to the stand of the current pose, turning a jump in
		/// progress back into its starting stand, and PlayMotion then starts that stand's jump;
		/// e.g. during ThreeToFour it sets Three and replays j3-4 with the sound. In None no case
		/// matches, so the click plays w1.
		/// </summary>
		public void OnClick() {
			if( _clickRate > CHANGE_JUMP ) {
				switch( _animeState ) {
					case eAnimeStatus.One:
					case eAnimeStatus.OneToTwo:
						_frameRate = 0;
						_animeState = eAnimeStatus.One;
						break;
					case eAnimeStatus.Two:
					case eAnimeStatus.TwoToThree:
						_frameRate = 0;
						_animeState = eAnimeStatus.Two;
						break;
					case eAnimeStatus.Three:
					case eAnimeStatus.ThreeToFour:
						_frameRate = 0;
						_animeState = eAnimeStatus.Three;
						break;
					case eAnimeStatus.Four:
					case eAnimeStatus.FourToOne:
						_frameRate = 0;
						_animeState = eAnimeStatus.Four;
						break;
				}

				PlayMotion();
				_clickRate = 0;
			}
		}
	}
}
