namespace Stage
{
	using UnityEngine;
	using static WorkLiveData;

	/// <summary>
	/// SlideNoteRibbonクラス
	/// </summary>
	public class SlideNoteRibbonClass
	{
		/// <summary>
		/// Gets or sets the 管理配列のクラスの番号
		/// </summary>
		public int index;

		/// <summary>
		/// Gets or sets the エフェクトクラスの管理用の配列
		/// </summary>
		public SlideNoteEffectClass effectClass;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Stage.SlideNoteRibbonClass"/> is life.
		/// </summary>
		public bool life;

		/// <summary>
		/// Note該当のゲームオブジェクト
		/// </summary>
		public GameObject note;

		/// <summary>
		/// Noteのtransform
		/// </summary>
		public Transform noteTransform;

		/// <summary>
		/// スライドノート初期化
		/// </summary>
		/// <param name='id'>
		/// 配列管理番号
		/// </param>
		/// <param name='obj'>
		/// スライドノートのゲームオブジェクト
		/// </param>
		public SlideNoteRibbonClass(int id, GameObject obj)
		{
			// Starts as a free pool slot; only SetSlideNote marks it live, and the id must equal
			// its position in the pool array because ResetSlideNote indexes by it.
			this.life = false;
			this.index = id;
			this.effectClass = null;
			this.note = obj;
			// The transform is cached once here, so obj must not be null and must stay the same
			// object for the slot's lifetime.
			this.noteTransform = obj.transform;
		}
	}

	/// <summary>
	/// スライドノートに使用するエフェクトのクラス
	/// </summary>
	public class SlideNoteEffectClass
	{
		/// <summary>
		/// Gets or sets the 配列管理用の番号
		/// </summary>
		public int index;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Stage.SlideNoteEffectClass"/> is life.
		/// </summary>
		public bool life;
		
		/// <summary>
		/// Gets or sets the エフェクトのプレイヤー
		/// </summary>
		public MelvefenPlayer effectPlayer;

		/// <summary>
		/// Gets or sets the エフェクトのTransform
		/// </summary>
		public Transform effectTransform;

		/// <summary>
		/// Initializes a new instance of the <see cref="Stage.SlideNoteEffectClass"/> class.
		/// </summary>
		/// <param name='id'>
		/// エフェクト管理配列の番号
		/// </param>
		/// <param name='effect'>
		/// Effect.
		/// </param>
		public SlideNoteEffectClass(int id, MelvefenPlayer effect)
		{
			// Starts free in the effect pool; index must match the slot in the effect array, since
			// ResetSlideNote looks the effect up by it.
			this.life = false;
			this.index = id;
			this.effectPlayer = effect;
			// Requires a non-null player; a prefab without a MelvefenPlayer throws here.
			this.effectTransform = this.effectPlayer.gameObject.transform;
		}
	}

	/// <summary>
	/// スライドノートの表示クラス
	/// </summary>
	public class SlideNoteRibbonImage : MonoBehaviour
	{
		/// <summary>
		/// Noteの作成数
		/// </summary>
		private const int CREATE_NUM = 20;

		/// <summary>
		/// エフェクトの作成数
		/// </summary>
		private const int CREATE_EFFECT_NUM = 5;

		/// <summary>
		/// ノートの不透明度
		/// </summary>
		private const float NOTE_ALPHA = 0.8f;

		/// <summary>
		/// The STR note image.
		/// </summary>
		private const string STR_NOTE_IMAGE_NAME = "notes_{0}_05";

		/// <summary>
		/// エフェクトのカメラのSortオフセット値
		/// </summary>
		private const int NUM_EFFECT_ORDER = 610;


		/// <summary>
		/// スライドノートのイメージ
		/// </summary>
		[SerializeField]
		private tk2dSprite _slideNote;

		/// <summary>
		/// Gets or sets the objec transform
		/// </summary>
		private Transform _selfTransform;

		/// <summary>
		/// スライドノートの格納用配列
		/// </summary>
		private SlideNoteRibbonClass[] _slideNoteArray = new SlideNoteRibbonClass[CREATE_NUM];

		/// <summary>
		/// スライドノートのエフェクト格納用配列
		/// </summary>
		private SlideNoteEffectClass[] _slideNoteEffectArray = new SlideNoteEffectClass[CREATE_EFFECT_NUM];

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name='collection'>
		/// Circleに使用しているコレクション
		/// </param>
		public void Init(tk2dSpriteCollectionData collection)
		{
			// スライドノートの画像を設定
			int circleType = 4;

			// Without a LiveController the image stays at type 4, so the name is "notes_4_05".
			if (!SingletonMonoBehaviour<LiveController>.IsInstanceEmpty())
			{
				if (LiveUtils.IsNoteTypeChange())
				{
					// Live note-type setting, e.g. a circle type of 2 selects the sprite
					// "notes_2_05".
					circleType = (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType();
				}
				else
				{
					// 変更しない場合はSwingで表示する
					circleType = (int)CircleType.Swing;
				}
			}

			// If the sprite name is missing from the collection, no notes or effects are created
			// and the pools stay all null, so SetSlideNote and SetNoteEffect then return null.
			if (_slideNote.SetSprite(collection, string.Format(STR_NOTE_IMAGE_NAME, circleType)) == false)
			{
				// 呼び出しに失敗したら非表示
				_slideNote.gameObject.SetActive(false);
				return;
			}

			// 画像の不透明度の更新
			Color color = _slideNote.color;
			// The alpha is set on the template before cloning, so every pooled copy inherits 0.8.
			color.a = NOTE_ALPHA;
			_slideNote.color = color;

			_selfTransform = gameObject.transform;

			// Noteの作成
			for (int i = 0; i < CREATE_NUM; i++)
			{
				// The template is cloned while it is still active; it is hidden only after the
				// loop, so the clones stay active.
				GameObject newObject = Instantiate(_slideNote.gameObject);

				_slideNote.transform.parent = _selfTransform;

				_slideNoteArray[i] = new SlideNoteRibbonClass(i, newObject);
				_slideNoteArray[i].noteTransform.parent = _selfTransform;
				// Free notes are parked at the off-screen position under this object instead of
				// being disabled.
				_slideNoteArray[i].noteTransform.localPosition = LiveDefine.outOfMonitor;
			}

			// エフェクトの作成
			if (SingletonMonoBehaviour<LocalData>.instance.option.isEffect)
			{
				// With effects off the effect array stays all null, and SetNoteEffect returns
				// null.
				GameObject newEffect = null;
				for (int i = 0; i < CREATE_EFFECT_NUM; i++)
				{
					newEffect = Instantiate(
						SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Live/Common/pf_fl_liv_longTapStar_00", true, false)) as GameObject;
					_slideNoteEffectArray[i] = new SlideNoteEffectClass(i, newEffect.GetComponent<MelvefenPlayer>());

					GameObjectUtility.SetTransformParent(newEffect.gameObject, transform);
					// Every pooled effect gets the same sort offset of 610 and starts hidden.
					_slideNoteEffectArray[i].effectPlayer.sortOffset = NUM_EFFECT_ORDER;
					_slideNoteEffectArray[i].effectPlayer.SetScale(LiveDefine.vectorOne);
					_slideNoteEffectArray[i].effectTransform.localPosition = LiveDefine.outOfMonitor;
					_slideNoteEffectArray[i].effectPlayer.gameObject.SetActive(false);
				}
			}

			// テンプルート用の非表示にする
			_slideNote.gameObject.SetActive(false);
		}

		/// <summary>
		/// スライドノートのセッティング
		/// </summary>
		/// <param name='setTransform'>
		/// スライドノートの付属するtransForm(親）
		/// </param>
		public SlideNoteRibbonClass SetSlideNote(Transform setTransform)
		{
			// Takes the first free slot in array order; with all 20 live it returns null, so
			// callers must handle running out.
			SlideNoteRibbonClass returnSlideNote = null;

			for (int i = 0; i < CREATE_NUM; i++)
			{
				if (_slideNoteArray[i] != null)
				{
					if (_slideNoteArray[i].life == false)
					{
						_slideNoteArray[i].life = true;
						// The note is reparented to the caller's transform but kept off-screen
						// until the caller positions it.
						_slideNoteArray[i].noteTransform.parent = setTransform;
						_slideNoteArray[i].noteTransform.localScale = LiveDefine.vectorOne;
						_slideNoteArray[i].noteTransform.localPosition = LiveDefine.outOfMonitor;

						returnSlideNote = _slideNoteArray[i];
						break;
					}
				}
			}

			if (returnSlideNote == null)
			{
				return null;
			}

			return returnSlideNote;
		}

		/// <summary>
		/// スライドノート上で出すエフェクトの設定
		/// </summary>
		/// <param name='slideNote'>
		/// スライドノートのイメージ（tk2d)
		/// </param>
		public SlideNoteEffectClass SetNoteEffect(SlideNoteRibbonClass slideNote)
		{
			// Claims a free effect and attaches it at the note's origin; it does not activate the
			// object or store it in slideNote.effectClass. The caller must do both, or
			// ResetSlideNote will not release it.
			if (SingletonMonoBehaviour<LocalData>.instance.option.isEffect == true)
			{
				for (int i = 0; i < CREATE_EFFECT_NUM; i++)
				{
					if (_slideNoteEffectArray[i] != null)
					{
						if (_slideNoteEffectArray[i].life == false)
						{
							// エフェクトの初期化
							_slideNoteEffectArray[i].life = true;
							_slideNoteEffectArray[i].effectTransform.parent = slideNote.noteTransform;
							_slideNoteEffectArray[i].effectTransform.localScale = LiveDefine.vectorOne;
							_slideNoteEffectArray[i].effectTransform.localPosition = LiveDefine.vectorZero;

							return _slideNoteEffectArray[i];
						}
					}
				}
			}

			// Null when effects are off or all 5 effects are in use.
			return null;
		}

		/// <summary>
		/// スライドノートのリセット
		/// </summary>
		/// <param name='slideNoteClass'>
		/// スライドノートの管理クラス
		/// </param>
		public void ResetSlideNote(SlideNoteRibbonClass slideNoteClass)
		{
			// Resets through the pool's own slot, so the argument must come from this pool and
			// only its index is read.
			int index = slideNoteClass.index;
			_slideNoteArray[index].life = false;
			_slideNoteArray[index].noteTransform.parent = _selfTransform;
			_slideNoteArray[index].noteTransform.localPosition = LiveDefine.outOfMonitor;

			// The effect is released only through the note that holds it; an effect not linked in
			// effectClass stays marked live.
			if (_slideNoteArray[index].effectClass != null)
			{
				// エフェクトが付属していたら表示を消す
				SlideNoteEffectClass effectClass = _slideNoteEffectArray[_slideNoteArray[index].effectClass.index];
				effectClass.life = false;
				effectClass.effectTransform.parent = _selfTransform;
				effectClass.effectTransform.localPosition = LiveDefine.outOfMonitor;
				effectClass.effectPlayer.gameObject.SetActive(false);

				_slideNoteArray[index].effectClass = null;
			}
		}
	}
}
