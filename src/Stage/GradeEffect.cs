/*
 * Plays a short pop-and-fade of a judgement grade icon, with an optional skill board behind it.
 * StartInit must run first to bind the sprite collection and resolve grade sprite ids by name.
 * Appear then shows the icon for a grade level, and Update animates scale and alpha along two
 * curves for 0.4 seconds before hiding it. Showing and hiding move the object between a fixed
 * position and off screen instead of deactivating it.
 */
using UnityEngine;

namespace Stage
{
  public class GradeEffect : MonoBehaviour
  {
    [SerializeField]
    private tk2dSprite _skillBoard; ///< S.K.I.L.L background

    [SerializeField]
    private string[] _gradeSprites; ///< icon sprite name

    [SerializeField]
    private tk2dSprite _image; ///< icon

    private const float NUM_ANIME_TIME = 0.4f;

    private bool _show; ///< active

    private float _scaleAnime; ///< scale animation

    private Transform _thisTransform;
    private int _playIconId = -1; ///< play skill number(if no skill it is -1)
    /// <summary>
    /// Indexed by (int)Note.eGradeLevel; StartInit fills it from the first five names in
    /// _gradeSprites.
    /// </summary>
    private int[] _gradeSpriteId = new int[5];
    private Vector3 _defaultPos = new Vector3(0, 226, 0);

    /// <summary>
    /// Grows from 0.6 to full size in the first 0.125 s and holds at 1 afterwards.
    /// </summary>
    private AnimationCurve _scaleCurve = new AnimationCurve(new Keyframe[]{
      new Keyframe(0f, 0.6f), new Keyframe(0.125f, 1f)
    });
    // 表示時点からでも 0.4 秒は見えてる。
    private AnimationCurve _alphaCurve = new AnimationCurve(new Keyframe[]{
      new Keyframe(0f, 1f), new Keyframe(NUM_ANIME_TIME * 0.8f, 1f), new Keyframe(NUM_ANIME_TIME, 0f)
    });

    /** 初期化 */
    void Awake()
    {
      _thisTransform = transform;
      Enable(false);
    }

    public void StartInit(tk2dSpriteCollectionData collection)
    {
      SetTk2DCollection(collection);

      for(int i = 0;i < 5;i++)
      {
        //アニメに表示されるスプライト名が決まっているためIDではなく名前から取る
		_gradeSpriteId[i] = _image.GetSpriteIdByName(_gradeSprites[i]);
      }
    }

    protected virtual void SetTk2DCollection(tk2dSpriteCollectionData collection)
    {
      _image.SetSprite(collection, _gradeSprites[0]);

      if (_skillBoard != null)
      {
        string skillName = "skill_{0:D2}_2";
        if (SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() == false &&
            SingletonMonoBehaviour<LiveController>.instance.GetMaxSkillBoostButtonId() >= 0)
        {
          skillName = "skill_{0:D2}_3";
        }

        _skillBoard.SetSprite(collection, string.Format(skillName, 1));
      }
    }

    /** 演出開始 */
    public void Appear(Note.eGradeLevel level, int iconId)
    {
      Enable(true);
      _playIconId = iconId;

      _image.SetSprite(_gradeSpriteId[(int)level]);
      Vector3 scale = _image.scale;
      scale.x = 0.6f;
      scale.y = 0.6f;
      _image.scale = scale;

      _scaleAnime = 0;

      if (_skillBoard != null)
      {
        // A negative icon id means no skill, so the board is shrunk to nothing instead of hidden.
        if (_playIconId < 0)
        {
          _skillBoard.scale = Vector3.zero;
        }
        else
        {
          _skillBoard.scale = scale;
          string skillName = "skill_{0:D2}_2";
          if (SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() == false &&
              SingletonMonoBehaviour<LiveController>.instance.GetMaxSkillBoostButtonId() >= 0)
          {
            skillName = "skill_{0:D2}_3";
          }

          // An iconId of 7 gives skill_07_2, or skill_07_3 when LiveController reports a max skill
          // boost button id of 0 or more.
          _skillBoard.SetSprite(string.Format(skillName, _playIconId));
        }
      }
    }

    /** 更新 */
    void Update()
    {
      if (_show == false) return;

      _scaleAnime += Time.deltaTime;
      // Past 0.4 s the effect hides itself; by then the alpha curve has already gone from 1 at
      // 0.32 s to 0.
      if (NUM_ANIME_TIME < _scaleAnime)
      {
        _scaleAnime = NUM_ANIME_TIME;
        Enable(false);
        return;
      }

      float scale = _scaleCurve.Evaluate(_scaleAnime);
      Vector3 baseScale = _image.scale;
      baseScale.x = scale;
      baseScale.y = scale;
      _image.scale = baseScale;

      float color = _alphaCurve.Evaluate(_scaleAnime);
      Color cc = _image.color;
      cc.a = color;
      _image.color = cc;

      // The board copies the icon's scale and alpha only while a skill is shown.
      if (_skillBoard != null && _playIconId >= 0)
      {
        _skillBoard.scale = baseScale;
        _skillBoard.color = cc;
      }
    }

    private void Enable(bool enable)
    {
      _show = enable;
      if (_show)
      {
        _thisTransform.localPosition = _defaultPos;
        return;
      }
      _thisTransform.localPosition = LiveDefine.outOfMonitor;
    }
  }
}
