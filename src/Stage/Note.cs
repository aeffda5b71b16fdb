/*
 * Drives one rhythm-game note: its sprite, its movement toward the judge point, the joint bar
 * linking it to a same-timing partner, and the grade it earns. CreateNote must run once after
 * Awake to cache renderers and resolve sprite ids. SetMusicScoreKey then activates the note for
 * one score key, and EndKey deactivates it and parks it off-screen. While the note is active, a
 * caller feeds the song time into UpdateNote; it places the note from the fraction of its travel
 * time that has passed and reports a miss once the note passes its animation window. Grades
 * compare the time offset against per-difficulty window tables, or, for slide keys, the note's Y
 * distance against thresholds held by LiveController.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	public class Note : MonoBehaviour {

		/// <summary>
		/// Equals eNoteType.Max: seven values, from None through Slide_Middle.
		/// </summary>
		private const int NOTE_TYPE_MAX = 7;
		/// <summary>
		/// Half-width in seconds of the pushable window when IsPushableKey gets no difficulty row
		/// (difficulty 0 or below), the sound gap test case.
		/// </summary>
		private const float NUM_GAPTEST_PUSHABLETIME = 0.59f;
		
		private const string STR_NOTE = "notes";
		/// <summary>
		/// Particle prefab that CreateParticle loads through ResourcesManager.
		/// </summary>
		private const string STR_PARTICLE_NAME = @"Anime/Live/Common/pf_fl_liv_notes_star_00";
		/// <summary>
		/// Right joint sprite. The left joint uses the _03 variant and the stretched middle bar
		/// uses _02.
		/// </summary>
		private const string STR_JOINTSIDE_IMAGENAME = "button_doubletap_01";
		private const string STR_JOINTSIDE_L_IMAGENAME = "button_doubletap_03";
		private const string STR_JOINTMIDDLE_IMAGENAME = "button_doubletap_02";
		
		/// <summary>
		/// Divisor in LateUpdate that turns the gap between two partner notes into the middle
		/// joint's x scale.
		/// </summary>
		private const int NUM_SYNCBAR_SIZE = 8;
		private const float _frameTime = 0.016666668f;
		
		/// <summary>
		/// Formats to, for example, "notes_1_03" for image type 1 and eNoteType.Long. The last
		/// field is the eNoteType index padded to two digits.
		/// </summary>
		private const string STR_NOTE_IMAGE_NAME = "{0}_{1}_{2:D2}";

		//=====================================================
		// GameObjectの取得
		//=====================================================
		[SerializeField] private tk2dSprite _noteImage = null;
		[SerializeField] private tk2dSprite _leftJoint = null;
		[SerializeField] private tk2dSprite _rightJoint = null;
		[SerializeField] private tk2dSprite _middleJoint = null;

		//=====================================================
		// ノートの見た目の種類
		//=====================================================
		private enum eNoteType {
			/// <summary>
			/// These values index _noteSpriteId and are the last number in each sprite name, so
			/// their order must match the sprite names in the collection. Slot 0 is never filled.
			/// </summary>
			None = 0,
			
			Flick_L = 1,
			Flick_R,
			Long,
			Normal,
			Long_Slide,
			Slide_Middle,
			
			/// <summary>
			/// Sizes _noteSpriteId and ends the fill loop in CreateNote.
			/// </summary>
			Max,
		};
		
		// 演奏時の判定結果
		public enum eCheckLevelIndex
		{
			/// <summary>
			/// Column indexes into _checkTime and _checkTimeLongFlick. In each row the windows grow
			/// from Perfect to Nice, so Nice is the widest column.
			/// </summary>
			None = -1,
		
			Perfect = 0,	// ぴったり
			Great,			// ごく近い
			Bad,			// あまり近くはない
			Nice,			// 微妙
		};


		/// <summary>
		/// Rows are difficulty minus one, so difficulty 1 reads row 0. Columns are
		/// eCheckLevelIndex. Used for normal taps; long and flick keys use _checkTimeLongFlick.
		/// </summary>
		private static readonly float[,] _checkTime = new float[5,4] {
			// ぴったり, ごく近い, あまり近くない, 微妙
			{0.08f, 0.12f, 0.15f, 0.18f},	// エキスパート以上
			{0.08f, 0.12f, 0.15f, 0.18f},	// ハード
			{0.07f, 0.09f, 0.11f, 0.14f},	// ノーマル
			{0.06f, 0.08f, 0.1f, 0.13f},	// イージー
			{0.06f, 0.08f, 0.1f, 0.13f},	// エキスパート以上
		};

		// 流し用の判定時間
		public static readonly float[,] _checkTimeLongFlick = new float[5,4] {
			// ぴったり, ごく近い, あまり近くない, 微妙
			{0.15f, 0.18f, 0.19f, 0.20f},	// エキスパート以上
			{0.15f, 0.18f, 0.19f, 0.20f},	// ハード
			{0.15f, 0.18f, 0.19f, 0.20f},	// ノーマル
			{0.15f, 0.18f, 0.19f, 0.20f},	// イージー
			{0.15f, 0.18f, 0.19f, 0.20f},	// エキスパート以上
		};

		// スライド判定の最大時間
		public static readonly float[] _checkTimeSlide = new float[5]
		{
			//	エキスパート以上,	ハード,	ノーマル,	イージー
			0.2f, 0.2f, 0.2f, 0.2f, 0.2f,
		};

		//=====================================================
		// 判定結果
		//=====================================================
		public enum eGradeLevel
		{
			/// <summary>
			/// None means no grade is registered; _alreadyJudgeGrade holds it between judgements.
			/// </summary>
			None = -1,
			
			/// <summary>
			/// CheckGrade assigns grades by window width, not by matching names: column Bad yields
			/// grade Nice and column Nice yields grade Bad.
			/// </summary>
			Miss = 0,
			
			Bad,	// Bad以下でないといけない。
			Nice,
			Great,
			Perfect,

			Max,	// 最後尾にしてください。
			/// <summary>
			/// Placed after Max, so it lies outside any range that stops at Max.
			/// </summary>
			Yokoyari,
		};
	

		/// <summary>
		/// Joint rest positions captured in Awake. LateUpdate restores a joint to these to show it
		/// and moves it to LiveDefine.outOfMonitor to hide it.
		/// </summary>
		private Vector3 _leftJointPosition = LiveDefine.vectorZero;
		private Vector3 _middleJointPosition = LiveDefine.vectorZero;
		private Vector3 _rightJointPosition = LiveDefine.vectorZero;

		//=====================================================
		// ノートが持つ固有の時間情報
		//=====================================================
		private MusicScoreKey _musicScoreKey = null;
		public MusicScoreKey musicScoreKey {
			get { return _musicScoreKey; }
		}

		/// <summary>
		/// Note sharing this note's timing, set from outside. LateUpdate draws the joint bar toward
		/// it, and HideJoint or EndKey clears it.
		/// </summary>
		private Note _sameTimingPartnerNote = null;
		public Note sameTimingPartnerNote {
			get { return _sameTimingPartnerNote;}
			set { _sameTimingPartnerNote = value;}
		}

		private RibonMesh _startRibon = null;
		public RibonMesh startRibon
		{
			get { return _startRibon; }
		}
		
		private RibonMesh _endRibon = null;
		public RibonMesh endRibon {
			get { return _endRibon;}
		}

		/// <summary>
		/// True from SetMusicScoreKey until EndKey. UpdateNote, LateUpdate, MissKey and
		/// IsPushableKey do nothing while it is false.
		/// </summary>
		private bool _life = false;
		public bool life {
			get { return _life;}
		}

		/// <summary>
		/// Stays null unless CreateParticle ran with a quality other than LOW, so every use is
		/// null-checked.
		/// </summary>
		private MelvefenPlayer _particle = null;
		
		/// <summary>
		/// Seconds the note takes to reach its judge point. Timing runs from 0 at key time minus
		/// this value to 1 at key time. _noteAnimeTime is the elapsed travel time after which
		/// UpdateNote stops moving the note and misses it.
		/// </summary>
		private float _noteUseTime = 0;
		private float _noteAnimeTime = 0;
		
		/// <summary>
		/// Last timing seen while still below 1. It lets UpdateNote report the judge-point crossing
		/// only once per activation.
		/// </summary>
		private float _lastTiming = 0;

		/// <summary>
		/// Set once UpdateNote has positioned the note for the current key. Slide checks wait for
		/// it so they never read the position left over from a previous key.
		/// </summary>
		private bool _isFirstSetTransform = false;
		
		private float _myCurrentTime = 0;

		//=====================================================
		// ノートの見た目のスプライトの名前を格納するパラメータ
		//=====================================================
		private int[] _noteSpriteId = new int[(int)eNoteType.Max];

		public Transform noteTransForm {
			get{ return _noteTransForm; }
		}
		
		// 判定に使用するパラメータ
		private eGradeLevel _alreadyJudgeGrade = eGradeLevel.None;

		private Transform _noteTransForm;
		private Transform _thisTransform;
		private Transform _leftJointTransform;
		private Transform _rightJointTransform;
		private Transform _middleJointTransform;

		//パフォーマンス改善終端用
		private MeshRenderer _noteRenderer;
		/// <summary>
		/// Cached by CreateNote. SetEnableNoteRenderer toggles all four, so it must not run before
		/// CreateNote.
		/// </summary>
		private MeshRenderer _noteRightRenderer;
		private MeshRenderer _noteMiddleRenderer;
		private MeshRenderer _noteLeftRenderer;
		
		/// <summary>
		/// Difficulty passed to CreateNote; UpdateNote uses it for the slide joint check.
		/// </summary>
		private int _difficulty = 0;
		
		void Awake()
		{
			 // Caches transforms and joint rest positions once. HideJoint and LateUpdate rely on
			 // these, so SetMusicScoreKey must not run before Awake.
			 _thisTransform = transform;
			if( _leftJoint != null){
				_leftJointTransform = _leftJoint.transform;
				_leftJointPosition = _leftJoint.transform.localPosition;
				
			}
			if( _middleJoint != null){
				_middleJointTransform = _middleJoint.transform;
				_middleJointPosition = _middleJointTransform.localPosition;
			}
			
			if( _rightJoint != null){
				_rightJointTransform = _rightJoint.transform;
				_rightJointPosition = _rightJoint.transform.localPosition;
			}
		}
		
		/// <summary>
		/// Shows or hides the note and all three joints together. Needs the renderers cached by
		/// CreateNote.
		/// </summary>
		public void SetEnableNoteRenderer(bool b)
		{
			_noteRenderer.enabled = b;
			_noteRightRenderer.enabled = b;
			_noteMiddleRenderer.enabled = b;
			_noteLeftRenderer.enabled = b;
		}




		//=====================================================
		// CreateNote
		//=====================================================
		// ノートのスプライトの初期化
		//=====================================================
		public void CreateNote(tk2dSpriteCollectionData collection, int difficulty)
		{
			// Must run once before SetMusicScoreKey: it caches the renderers SetEnableNoteRenderer
			// needs and fills _noteSpriteId. The note starts hidden.
			_alreadyJudgeGrade = eGradeLevel.None;

			_difficulty = difficulty;
			// Binds the joint sprites. The note image sprite set here is replaced for each key in
			// SetMusicScoreKey.
			SetTk2DCollection(collection);
			_noteTransForm = _noteImage.transform;
			_noteRenderer = this.gameObject.GetComponent<MeshRenderer>();
			_noteRightRenderer = _rightJoint.gameObject.GetComponent<MeshRenderer>();
			_noteMiddleRenderer = _middleJoint.gameObject.GetComponent<MeshRenderer>();
			_noteLeftRenderer = _leftJoint.gameObject.GetComponent<MeshRenderer>();
			SetEnableNoteRenderer(false);

			// Image set number for the sprite names: 4 with no LiveController, the live data's
			// circle type when LiveUtils.IsNoteTypeChange allows it, otherwise 1.
			int noteImageType = 4;
			if( !SingletonMonoBehaviour<LiveController>.IsInstanceEmpty())
			{
				if( LiveUtils.IsNoteTypeChange())
				{
					noteImageType = (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType();
				}
				else
				{
					noteImageType = 1;
				}
			}
			// Looks up "notes_{type}_{index}" for each type from Flick_L to Slide_Middle. Only the
			// two slide types fall back to the Normal sprite when the lookup gives zero or less.
			// That works because Normal (4) is filled before Long_Slide (5) and Slide_Middle (6).
			for(int i = (int)eNoteType.Flick_L; i < (int)eNoteType.Max; i++)
			{
				_noteSpriteId[i] = _noteImage.GetSpriteIdByName(string.Format(STR_NOTE_IMAGE_NAME,STR_NOTE, noteImageType, i));
				if( _noteSpriteId[i] <= 0 && i >= (int)eNoteType.Long_Slide)
				{
					_noteSpriteId[i] = _noteSpriteId[(int)eNoteType.Normal];
				}
			}
		}

		/// <summary>
		/// Coroutine that waits one frame and then, unless quality is LOW, loads the star particle.
		/// It sorts the particle with the note image, sets its z to 0.0001, hides it and parents it
		/// under this note. SetMusicScoreKey and EndKey then toggle its visibility.
		/// </summary>
		private IEnumerator CreateParticle()
		{
			yield return null;
			LocalData.OptionData.eQualityType quality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			if( quality != LocalData.OptionData.eQualityType.LOW )
			{
				GameObject obj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_notes_star_00.unity3d",STR_PARTICLE_NAME,true)) as GameObject;
				_particle = obj.GetComponent<MelvefenPlayer>();
				_particle.sortOffset = _noteImage.SortingOrder;
				Vector3 pos = _particle.transform.localPosition;
				pos.z = 0.0001f;
				_particle.transform.localPosition = pos;
				_particle.SetVisible(false);
				GameObjectUtility.SetTransformParent(_particle.gameObject,transform);
			}
		}

		//=====================================================
		// UpdateNote
		//=====================================================
		// ノートの移動処理
		//=====================================================
		// この中では時間の判定はしない。
		// 時間の判定はサウンドの再生時間で判定を行う。
		// この情報は、描画に使うためのデータ兼、タイミングを取るクラスから呼ばれる。
		//=====================================================
		public bool UpdateNote(float currentTime, bool forceFlag = false)
		{
			// Returns true only on the frame the note first reaches its judge point (timing 1). It
			// returns false otherwise, including for inactive notes.
			if( _life == false)
			{
				return false;
			}
			bool isTiming = false;
			
			_myCurrentTime = currentTime;
			
			// Elapsed travel time. Example: _noteUseTime 1.0 and a key at 10.0 s with currentTime
			// 9.5 give usetime 0.5 and timing 0.5; at 10.0 s timing is 1.
			float usetime = _noteUseTime - (_musicScoreKey._sec - _myCurrentTime);
			if( usetime < _noteAnimeTime)
			{
				float timing = usetime / _noteUseTime;
				// _lastTiming is only updated while below 1. After the frame that sees timing >=
				// 1, this block is skipped and isTiming stays false until SetMusicScoreKey resets
				// _lastTiming.
				if( _lastTiming < 1.0f)
				{
					if( timing >= 1.0f)
					{
						isTiming = true;
					}
					_lastTiming = timing;
				}

				Vector3 pos;
				pos.x = LiveUtils.GetNoteX( _musicScoreKey._startPos, _musicScoreKey._finishPos, timing);
				pos.y = LiveUtils.GetNoteY( timing);
				// z falls as timing rises, from 0 at spawn to -1 at the judge point.
				pos.z = -1 * timing;
				_noteTransForm.localPosition = pos;

				float scale = LiveUtils.GetNoteScale( timing);
				Vector3 localScale = _noteTransForm.localScale;
				localScale.x = scale;
				localScale.y = scale;
				_noteTransForm.localScale = localScale;
				
				_isFirstSetTransform = true;
				
				// A grade already registered for this note is delivered at the just frame.
				// Otherwise, an unjudged slide joint inside its window is checked against the
				// current touch through noteLine, starting from the slide's start key.
				if( _alreadyJudgeGrade != eGradeLevel.None)
				{
					CheckAlreadyJudge(isTiming);
				}
				else
				{
					if(IsCheckSlideJudge(currentTime, _difficulty) && !_musicScoreKey._isSlideJudged)
					{
						LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
						MusicScoreKey slideStartKey = controller.musicScore.GetStartSlideKey(_musicScoreKey);
						controller.noteLine.CheckTouchSlide(slideStartKey, _musicScoreKey);
					}
				}
			}
			else
			{
				// Past the animation window the note is normally a miss. With forceFlag, the key
				// goes to LiveController.EraseLongKey instead of MissKey.
				if( !forceFlag)
				{
					MissKey();
				}
				else
				{
					if( !SingletonMonoBehaviour<LiveController>.IsInstanceEmpty())
					{
						SingletonMonoBehaviour<LiveController>.instance.EraseLongKey(_musicScoreKey,true);
					}
				}
			}
			return isTiming;
		}
		
		/// <summary>
		/// Runs after Unity's Update pass and places this note's joint sprites relative to its
		/// partner. Each note of a pair runs this, so the left note shows its right and middle
		/// joints and the right note shows its left joint.
		/// </summary>
		private void LateUpdate()
		{
			if( _life == false)
			{
				return;
			}

			if( _sameTimingPartnerNote != null)
			{
				// Partners closer than 50 local units in x hide all joints.
				if( Mathf.Abs(_noteTransForm.localPosition.x - _sameTimingPartnerNote.noteTransForm.localPosition.x) < 50)
				{
					_rightJointTransform.localPosition = LiveDefine.outOfMonitor;
					_middleJointTransform.localPosition = LiveDefine.outOfMonitor;
					_leftJointTransform.localPosition = LiveDefine.outOfMonitor;
				}
				
				else if( _noteTransForm.localPosition.x < _sameTimingPartnerNote.noteTransForm.localPosition.x)
				{
					_rightJointTransform.localPosition = _rightJointPosition;
					_middleJointTransform.localPosition = _middleJointPosition;
					_leftJointTransform.localPosition = LiveDefine.outOfMonitor;
					
					// Only positive scales are used, which keeps the division below finite.
					if(_noteTransForm.localScale.x > 0)
					{
						// Middle bar length is the world x gap minus 128 times the note's x scale,
						// divided by that scale and by NUM_SYNCBAR_SIZE. Example: gap 400 and
						// scale 0.5 give 400 - 64 = 336, then 672, then an x scale of 84.
						float unScaleTileX = Mathf.Abs(_noteTransForm.position.x - _sameTimingPartnerNote.noteTransForm.position.x) - (128.0f * _noteTransForm.localScale.x);
						float middleLocalScaleX = unScaleTileX *( 1.0f/_noteTransForm.localScale.x);
						Vector3 scale = _middleJointTransform.localScale;
						scale.x = middleLocalScaleX/NUM_SYNCBAR_SIZE;
						_middleJoint.transform.localScale = scale;
					}
				}
				else
				{
					_rightJointTransform.localPosition = LiveDefine.outOfMonitor;
					_middleJointTransform.localPosition = LiveDefine.outOfMonitor;
					_leftJointTransform.localPosition = _leftJointPosition;
				}
			}
		}

		//=====================================================
		// SetTk2DCollection
		//=====================================================
		// tk2dSpriteCollectionの切り替え
		//=====================================================
		protected virtual void SetTk2DCollection(tk2dSpriteCollectionData collection)
		{
			// Virtual, so a subclass can change how sprites are bound. Calling GetNoteImageName
			// with no key yields the Normal entry of _noteSpriteId as it currently stands.
			_noteImage.SetSprite(collection,GetNoteImageName());
			_leftJoint.SetSprite(collection, STR_JOINTSIDE_L_IMAGENAME);
			_rightJoint.SetSprite(collection, STR_JOINTSIDE_IMAGENAME);
			_middleJoint.SetSprite(collection, STR_JOINTMIDDLE_IMAGENAME);
			_leftJoint.scale = Vector3.one;
		}




		//=====================================================
		// SetMusicScoreKey
		//=====================================================
		// キーデータの設置
		//=====================================================
		public void SetMusicScoreKey(MusicScoreKey key,float noteUseTime)
		{
			// Activates the note for one key; Awake and CreateNote must have run. Every per-key
			// field is reset here, so a note that went through EndKey can take a new key.
			_isFirstSetTransform = false;
			SetEnableNoteRenderer(true);
			_noteUseTime = noteUseTime;
			// Comes from LiveUtils and bounds how long UpdateNote keeps moving the note.
			_noteAnimeTime = LiveUtils.GetNoteAnimeTime(noteUseTime);
			_thisTransform.localPosition = Vector3.zero;
			
			_alreadyJudgeGrade = eGradeLevel.None;
			
			_life = true;
			
			_myCurrentTime = -1;

			_musicScoreKey = key;
			_startRibon = null;
			_endRibon = null;
			_lastTiming = 0;
			_noteImage.SetSprite(GetNoteImageName(_musicScoreKey));
			// Clears the partner link and hides the joints, so any partner must be assigned after
			// this call.
			HideJoint();

			if( _particle != null)
			{
				_particle.SetVisible(true);
			}
		}

		/// <summary>
		/// Stores a grade for CheckAlreadyJudge to deliver at the just frame. Until then,
		/// IsPushableKey and IsCheckSlideJudge return false.
		/// </summary>
		public void RegistAlreadyJudge(eGradeLevel level)
		{
			_alreadyJudgeGrade = level;
		}

		
		//=====================================================
		// CheckAlreadyJudge
		//=====================================================
		// 既に判定結果が送られていたら、ジャストタイミングを取得して、送る
		// ただしスライダーのときだけ
		//=====================================================
		public void CheckAlreadyJudge(bool isJust)
		{
			// Acts only on the just frame, for slide keys with a registered grade.
			// controller.CheckGrade takes the grade by ref, so the touch effect gets the value it
			// may have changed. The grade is cleared afterwards in both branches.
			if(!isJust || _alreadyJudgeGrade == eGradeLevel.None || _musicScoreKey._type != MusicScoreKey.eKeyType.Slide) {
				return;
			}
			if(!_life)
			{
				_alreadyJudgeGrade = eGradeLevel.None;
			}
			else{
				LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
				controller.CheckGrade( this, ref _alreadyJudgeGrade, _musicScoreKey);

				controller.noteLine.CheckSlideTouchEffect(_alreadyJudgeGrade, _musicScoreKey);
				_alreadyJudgeGrade = eGradeLevel.None;
			}
		}
		
		//=====================================================
		// GetNoteImageName
		//=====================================================
		// 設定されてないスタイルは-1を返す
		//=====================================================
		private int GetNoteImageName(MusicScoreKey musicScoreKey = null)
		{
			// With no key, status None and type Normal apply, giving the Normal sprite. Slide
			// start and finish keys get Long_Slide and inner keys get Slide_Middle; with no
			// LiveController every slide gets Long_Slide. Other types with no status get Long,
			// flick statuses get the flick sprites, and any other status returns -1.
			MusicScoreKey.eStatusType statusType = MusicScoreKey.eStatusType.None;
			MusicScoreKey.eKeyType keyType = MusicScoreKey.eKeyType.Normal;
			if( musicScoreKey != null)
			{
				statusType = (MusicScoreKey.eStatusType)musicScoreKey._status;
				keyType = musicScoreKey._type;
			}
			
			switch( statusType)
			{
				case MusicScoreKey.eStatusType.None:
				{
					if( keyType == MusicScoreKey.eKeyType.Normal)
					{
						return _noteSpriteId[(int)eNoteType.Normal];
					}
					else if( keyType == MusicScoreKey.eKeyType.Slide)
					{
						// スライド型判定
						if( !SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() && musicScoreKey != null)
						{
							MusicScore score = SingletonMonoBehaviour<LiveController>.instance.musicScore;
							if( score.IsStartSlideKey(musicScoreKey._groupId,musicScoreKey._id) ||
								score.IsFinishSlideKey(musicScoreKey._groupId,musicScoreKey._id))
							{
								return _noteSpriteId[(int)eNoteType.Long_Slide];
							}
							else
							{
								// 中間
								return _noteSpriteId[(int)eNoteType.Slide_Middle];
							}
						}
						else
						{
							return _noteSpriteId[(int)eNoteType.Long_Slide];
						}
					}
					else{
						return _noteSpriteId[(int)eNoteType.Long];
					}
				}
				case MusicScoreKey.eStatusType.Left:
				{
					return _noteSpriteId[(int)eNoteType.Flick_L];
				}
				case MusicScoreKey.eStatusType.Right:
				{
					return _noteSpriteId[(int)eNoteType.Flick_R];
				}
			}
			return -1;
		}
		
		//=====================================================
		// HideJoint
		//=====================================================
		// スライドでのジョイントを押した時、過去のジョイントを消す。
		//=====================================================
		public void HideJoint()
		{
			// Moves all three joints off-screen and drops the partner link. EndKey calls this on
			// the partner, so the surviving note stops drawing a bar toward an ended one.
			_rightJointTransform.localPosition = LiveDefine.outOfMonitor;
			_middleJointTransform.localPosition = LiveDefine.outOfMonitor;
			_leftJointTransform.localPosition = LiveDefine.outOfMonitor;
			_sameTimingPartnerNote = null;
		}
		
		//=====================================================
		// MissKey
		//=====================================================
		// 判定場所も通り過ぎてしまったとき。
		// Liveにキー情報を持ってってもらえるように依頼
		//=====================================================
		public void MissKey()
		{
			// Notes that have already ended are ignored.
			if( _life == false)
			{
				return;
			}
			
			if( !SingletonMonoBehaviour<LiveController>.IsInstanceEmpty()) {
	
				// ここで、判定結果を送ってもらいに行く。
				if(_musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
				{
					// Marks the slide key as judged, so IsPushableKey and UpdateNote's slide check
					// skip it from now on.
					_musicScoreKey._isSlideJudged = true;
				}
				else if( _musicScoreKey._type == MusicScoreKey.eKeyType.Long && _musicScoreKey.IsLongStartKey() == false)
				{
					LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
					// For a long key that is not its start key, the controller resets its long-key
					// entry at _finishPos minus one.
					controller.ResetLongMusicScoreKeyArray( _musicScoreKey._finishPos - 1 );
				}


				// Reports Miss through the controller. This branch leaves _life unchanged.
				eGradeLevel level = eGradeLevel.Miss;
				SingletonMonoBehaviour<LiveController>.instance.CheckGrade( this, ref level,_musicScoreKey);
			}
			else
			{
				// サウンドギャップテスト
				if( !SingletonMonoBehaviour<SoundGapTestController>.IsInstanceEmpty())
				{
					// With no LiveController but a sound gap test running, the note is ended
					// directly.
					EndKey();
				}
			}
		}
		
		//=====================================================
		// EndKey
		//=====================================================
		// 普通の終わり方。
		// 判定終了後に正常な位置に戻ってもらい、各種パラメータを初期化する。
		//=====================================================
		public void EndKey()
		{
			// Tells the controller the note is finished. If this key is the score's last key, or
			// its last sync key with an id above 0, the score ends unless the same-timing partner
			// is still alive.
			if( !SingletonMonoBehaviour<LiveController>.IsInstanceEmpty())
			{
				if(_musicScoreKey!=null && SingletonMonoBehaviour<LiveController>.instance.musicScore != null){
					LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
					controller.EndNotCheckEndNote(this);
					if( _musicScoreKey._id == controller.musicScore.lastKeyId){
						if(_sameTimingPartnerNote == null || !_sameTimingPartnerNote._life){
							controller.endMusicScore = true;
							controller.EnablePauseButton(false);
						}
					}else if(_musicScoreKey._id == controller.musicScore.lastSyncKeyId && _musicScoreKey._id>0){
						if(_sameTimingPartnerNote == null || !_sameTimingPartnerNote._life){
							controller.endMusicScore = true;
							controller.EnablePauseButton(false);
						}
					}
				}
			}
		
			// Hides the note and parks it off-screen. Clearing _life turns UpdateNote, LateUpdate
			// and MissKey into no-ops until the next SetMusicScoreKey.
			SetEnableNoteRenderer(false);
			
			_life = false;
			_thisTransform.localPosition = LiveDefine.outOfMonitor;
			
			if( _sameTimingPartnerNote != null)
			{
				_sameTimingPartnerNote.HideJoint();
			}
			if( _endRibon != null)
			{
				_endRibon.ResetJoint();
			}

			_sameTimingPartnerNote = null;
			if( _particle != null)
			{
				_particle.SetVisible(false);
			}
		}
		

		//=====================================================
		// IsPushableKey
		//=====================================================
		// キーを押して良い座標にいるか。
		//=====================================================
		public bool IsPushableKey(float currentTime ,int difficulty)
		{
			// 有効状態でなければ判定は行わない
			if( _life == false || _alreadyJudgeGrade != eGradeLevel.None)
			{
				return false;
			}

			// difficulty becomes a zero-based table row. Values of 0 or below select the sound gap
			// test window of NUM_GAPTEST_PUSHABLETIME.
			difficulty = difficulty - 1;
			
			//ギャップテスト
			float range = 0;
			if( difficulty < 0)
			{
				float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
				range = NUM_GAPTEST_PUSHABLETIME;
				if( diffTime < range)
				{
					return true;
				}
			}
			else{
				// Slide keys use screen position. Start and finish keys pass when the Y distance
				// to the finish line is under the controller's Perfect entry. Inner joints need
				// both the joint Y threshold and the _checkTimeSlide window.
				if( _musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
				{
					// 判定が終わっていたらfalse
					if( !_isFirstSetTransform || _musicScoreKey._isSlideJudged)
					{
						return false;
					}
					LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
					float diffY = LiveUtils.GetNoteFinishPosDiffY(_noteTransForm.localPosition.y);
					
					// 始点終点は通常と同じ扱い
					if( SingletonMonoBehaviour<LiveController>.instance.musicScore.IsStartSlideKey( _musicScoreKey._groupId, _musicScoreKey._id) ||
						SingletonMonoBehaviour<LiveController>.instance.musicScore.IsFinishSlideKey( _musicScoreKey._groupId, _musicScoreKey._id))
					{
						if( diffY < controller.slideJudgeCheckPosYArray[(int)eGradeLevel.Perfect])
						{
							return true;
						}
					}
					else
					{
						if( diffY < controller.slideJudgeJointCheckPosY)
						{
							float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
							range =_checkTimeSlide[difficulty];
							if( diffTime < range)
							{
								return true;
							}
						}
					}
				}
				else if( _musicScoreKey._type == MusicScoreKey.eKeyType.Long || _musicScoreKey._status == (int)MusicScoreKey.eKeyStatus.FlickL || _musicScoreKey._status == (int)MusicScoreKey.eKeyStatus.FlickR)
				{
					// 時間の判定
					float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
					// Pushable anywhere inside the widest (Nice) column, which is 0.20 s for long
					// and flick keys in every row.
					range = _checkTimeLongFlick[difficulty,(int)eCheckLevelIndex.Nice];
					if( diffTime < range)
					{
						return true;
					}
				}
				else
				{
					// 時間の判定
					float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
					// Example: difficulty 3 reads row 2, so a tap is pushable within 0.14 s of the
					// key time.
					range = _checkTime[difficulty,(int)eCheckLevelIndex.Nice];
					if( diffTime < range)
					{
						return true;
					}
				}
			}
			return false;
		}

		//=====================================================
		// IsCheckSlideJudge
		//=====================================================
		// スライドの判定を行えるか。
		//=====================================================
		public bool IsCheckSlideJudge(float currentTime, int difficulty)
		{
			// Only inner slide joints qualify. The key must not be difficulty 0, have no
			// registered grade, have been positioned at least once, be neither a start nor a
			// finish key, be within _checkTimeSlide, and be below the joint Y threshold.
			if( _musicScoreKey._type != MusicScoreKey.eKeyType.Slide || difficulty == 0 || _alreadyJudgeGrade != eGradeLevel.None || !_isFirstSetTransform)
			{
				return false;
			}
			// 始点終点は通常と同じ扱い
			if( SingletonMonoBehaviour<LiveController>.instance.musicScore.IsStartSlideKey( _musicScoreKey._groupId, _musicScoreKey._id) ||
				SingletonMonoBehaviour<LiveController>.instance.musicScore.IsFinishSlideKey( _musicScoreKey._groupId, _musicScoreKey._id))
			{
				return false;
			}
			difficulty = difficulty - 1;
			
			// 時間の判定
			float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
			float range = _checkTimeSlide[difficulty];
			if( diffTime >= range)
			{
				return false;
			}
			
			LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
			float judgeY = LiveUtils.GetNoteFinishPosDiffY(_noteTransForm.localPosition.y);
			if( judgeY < controller.slideJudgeJointCheckPosY)
			{
				return true;
			}
			return false;
		}
		
		//=====================================================
		// CheckGrade
		//=====================================================
		// 判定を取る
		// 普通の判定と押した際の判定
		//=====================================================
		public eGradeLevel CheckGrade(float currentTime , int difficulty)
		{
			// Convenience overload that drops the signed offset.
			float time = 0;
			return CheckGrade( currentTime, difficulty, out time);
		}
		public eGradeLevel CheckGrade(float currentTime , int difficulty, out float subTime)
		{
			// Signed offset, positive when late: a key at 10.0 s and input at 10.05 s give 0.05.
			subTime = currentTime - _musicScoreKey._sec;
			difficulty = difficulty - 1;
			if( _musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
			{
				// Slides are graded by position, ignoring currentTime and difficulty.
				return CheckSlideNotePos();
			}
			else if( _musicScoreKey._type == MusicScoreKey.eKeyType.Long || _musicScoreKey._status == (int)MusicScoreKey.eKeyStatus.FlickL || _musicScoreKey._status == (int)MusicScoreKey.eKeyStatus.FlickR)
			{
				float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
				// Long and flick keys use _checkTimeLongFlick: 0.15, 0.18, 0.19 and 0.20 s in
				// every row.
				if( diffTime < _checkTimeLongFlick[difficulty,(int)eCheckLevelIndex.Perfect])
				{
					return eGradeLevel.Perfect;
				}
				if( diffTime < _checkTimeLongFlick[difficulty,(int)eCheckLevelIndex.Great])
				{
					return eGradeLevel.Great;
				}
				if( diffTime < _checkTimeLongFlick[difficulty,(int)eCheckLevelIndex.Bad])
				{
					return eGradeLevel.Nice;
				}
				if( diffTime < _checkTimeLongFlick[difficulty,(int)eCheckLevelIndex.Nice])
				{
					return eGradeLevel.Bad;
				}
			}
			else
			{
				float diffTime = Mathf.Abs(_musicScoreKey._sec - currentTime);
				// Windows are checked from narrowest to widest, so the first match is the best
				// grade; past the widest the result falls through to Miss. Example: row 2 and a
				// 0.10 s offset fail 0.07 and 0.09 but pass 0.11, giving Nice.
				if( diffTime < _checkTime[difficulty,(int)eCheckLevelIndex.Perfect])
				{
					return eGradeLevel.Perfect;
				}
				if( diffTime < _checkTime[difficulty,(int)eCheckLevelIndex.Great])
				{
					return eGradeLevel.Great;
				}
				if( diffTime < _checkTime[difficulty,(int)eCheckLevelIndex.Bad])
				{
					return eGradeLevel.Nice;
				}
				if( diffTime < _checkTime[difficulty,(int)eCheckLevelIndex.Nice])
				{
					return eGradeLevel.Bad;
				}
			}
			
			return eGradeLevel.Miss;
		}

		// スライド判定

		public eGradeLevel CheckSlideNotePos()
		{
			// Recomputes the position from the controller's current score time rather than the
			// last UpdateNote, so the Y check matches the moment of judging. As a side effect, it
			// moves the note.
			LiveController controller = SingletonMonoBehaviour<LiveController>.instance;
			float usetime = _noteUseTime - (_musicScoreKey._sec - controller.GetCurrentMusicScoreTime());

			float timing = usetime / _noteUseTime;
			Vector3 pos;
			pos.x = LiveUtils.GetNoteX( _musicScoreKey._startPos, _musicScoreKey._finishPos, timing);
			pos.y = LiveUtils.GetNoteY( timing);
			pos.z = -1 * timing;
			
			_noteTransForm.localPosition = pos;
			
			// 始点終点は通常と同じ扱い
			if( controller.musicScore.IsStartSlideKey( _musicScoreKey._groupId, _musicScoreKey._id) ||
				controller.musicScore.IsFinishSlideKey( _musicScoreKey._groupId, _musicScoreKey._id))
			{
				// Start and finish keys step through slideJudgeCheckPosYArray, indexed by
				// eGradeLevel. Inner joints get only Perfect within slideJudgeJointCheckPosY, or
				// Miss.
				float diffY = LiveUtils.GetNoteFinishPosDiffY(_noteTransForm.localPosition.y);
				if( diffY < controller.slideJudgeCheckPosYArray[(int)eGradeLevel.Perfect])
				{
					return eGradeLevel.Perfect;
				}
				if( diffY < controller.slideJudgeCheckPosYArray[(int)eGradeLevel.Great])
				{
					return eGradeLevel.Great;
				}
				if( diffY < controller.slideJudgeCheckPosYArray[(int)eGradeLevel.Nice])
				{
					return eGradeLevel.Nice;
				}
				if( diffY < controller.slideJudgeCheckPosYArray[(int)eGradeLevel.Bad])
				{
					return eGradeLevel.Bad;
				}
			}
			else
			{
				float diffY = LiveUtils.GetNoteFinishPosDiffY(_noteTransForm.localPosition.y);
				if( diffY < controller.slideJudgeJointCheckPosY)
				{
					return eGradeLevel.Perfect;
				}
			}
			return eGradeLevel.Miss;
		}
		
		//=====================================================
		// GetSlideNoteJudgePos
		//=====================================================
		// 指定された判定の演技に画面のどこにあったら良いかを返す
		//=====================================================
		public float GetSlideNoteJudgePos(float noteUseTime ,int difficulty, eGradeLevel level)
		{
			// Turns a time window into a Y distance from the finish line, using timing =
			// (noteUseTime - window) / noteUseTime.
			int checkLevelIndex = 0;
			difficulty = difficulty - 1;
			// Grades map to table columns the same way as in CheckGrade: Nice uses column 2 and
			// Bad uses column 3.
			switch( level)
			{
				case eGradeLevel.Great:
				{
					checkLevelIndex = 1;
					break;
				}
				case eGradeLevel.Nice:
				{
					checkLevelIndex = 2;
					break;
				}
				case eGradeLevel.Bad:
				{
					checkLevelIndex = 3;
					break;
				}
				case eGradeLevel.Perfect:
				default:
				{
					checkLevelIndex = 0;
					break;
				}
			}
			// Example: noteUseTime 1.0 and Great's 0.18 s give timing 0.82. This always reads
			// _checkTimeLongFlick, so every difficulty row gives the same result.
			float timing = noteUseTime - _checkTimeLongFlick[difficulty,checkLevelIndex];
			timing = timing / noteUseTime;
			return LiveUtils.GetNoteFinishPosDiffYByTime( timing);
		}
		
		//=====================================================
		// GetSlideNoteJointJudgePos
		//=====================================================
		// 指定された判定の演技に画面のどこにあったら良いかを返す
		//=====================================================
		public float GetSlideNoteJointJudgePos( float noteSpeed, int difficulty)
		{
			difficulty = difficulty - 1;
			// Same conversion with the _checkTimeSlide window: noteSpeed 1.0 and 0.2 s give 0.8.
			float time = noteSpeed - _checkTimeSlide[difficulty];
			time = time / noteSpeed;
			return LiveUtils.GetNoteFinishPosDiffYByTime( time);
		}


		//===============================================================
		// CheckTimingForSoundGapTest
		//===============================================================
		// タイミング補正用の差分時間を取得。
		//===============================================================
		public float CheckTimingForSoundGapTest( float currentTime)
		{
			// Same signed offset as CheckGrade's subTime, returned for timing correction.
			return currentTime - _musicScoreKey._sec;
		}

		/// <summary>
		/// _checkTimeLongFlick の添字 (eCheckLevelIndex)
		/// </summary>
		public enum eCheckTimeLongFlick
		{
			/// <summary>
			/// Column 3 of _checkTimeLongFlick, the column IsPushableKey uses for long and flick
			/// keys.
			/// </summary>
			VIEW = (int)eCheckLevelIndex.Nice,	// the widest window
		}
	}
}
