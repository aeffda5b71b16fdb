/*
 * Drives the life gauge's overlay effect on top of the inherited GaugeFor2dt gauge logic. Every
 * heal or damage copies the new target value _nextParam into TempData.liveTemp._life. It then
 * compares _nextParam / _paramMax with _cautionGaugeLevel to switch the effect between the danger
 * animation and hidden. SkillDamage raises the inherited _isSkill flag and plays the skill
 * animation; while the flag is set, danger, normal and invincible requests are ignored.
 * FinishSkill clears the flag and re-applies the right state, and the effect object is created
 * lazily, once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
  public class HpGauge : GaugeFor2dt
  {
    /// <summary>無敵条件となる秒数</summary>
    private const float NUM_INVINCIBLE_TIME = 5.0f;

    /// <summary>ライフが危機的状況の場合のアニメーションラベル</summary>
    private const string STR_DANGER = "danger";
    /// <summary>無敵状態のアニメーションラベル</summary>
    private const string STR_INVINCIBLE = "invincible";
    /// <summary>Skillアニメーションラベル</summary>
    private const string STR_SKILL = "skill";
    /// <summary>ライフが危機的状況の場合に使用するアニメーションファイルのパス</summary>
    private const string STR_ANIME_GAUGE_NAME = "Anime/Live/Common/pf_fl_liv_life_00";

    /// <summary>ライフが危機的状況の場合に出るアニメーションオブジェクト</summary>
    private MelvefenPlayer _gaugeEffect;

    // 初期化
    public void StartInit()
    {
      SetTk2DCollection();
      CreateGauge();
    }
    
    protected virtual void SetTk2DCollection()
    {
      _gaugeBgImage.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _gaugeBgName);
      _gaugeImage.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _normalGaugeName);
    }

    protected virtual void CreateGauge()
    {
      // StartInit and every InitParam call this, so the guard keeps a single effect instance.
      if (_gaugeEffect != null)
        return;
      var obj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_life_00.unity3d", STR_ANIME_GAUGE_NAME, true)) as GameObject;
      _gaugeEffect = obj.GetComponent<MelvefenPlayer>();
      GameObjectUtility.SetTransformParent(_gaugeEffect.gameObject, transform);
      // The effect sits one above the background's sorting order so it draws over it, and it
      // starts inactive.
      _gaugeEffect.sortOffset = _gaugeBgImage.SortingOrder + 1;
      _gaugeEffect.gameObject.SetActive(false);
    }

    //--------------------------------------------

    /** 初期化 */
    public override void InitParam(int param, int max)
    {
      CreateGauge();
      // For example, 300 of 1000 gives 0.3, which counts as danger whenever _cautionGaugeLevel is
      // 0.3 or more.
      float rate = (float)param / (float)max;

      if (rate <= _cautionGaugeLevel)
      {
        // Skipped when danger is already the current label on an active object, so the animation
        // is not restarted.
        if (_gaugeEffect.GetCurrentLabel() != STR_DANGER ||
          _gaugeEffect.gameObject.activeSelf == false)
        {
          DangerMode();
        }
      }
      else
      {
        NormalMode();
      }
      base.InitParam(param, max);
    }


    /** 回復 */
    public override void Heal(int heal)
    {
      base.Heal(heal);
      SingletonMonoBehaviour<TempData>.instance.liveTemp._life = _nextParam;
      float rate = (float)_nextParam / (float)_paramMax;
      // Healing can only clear the danger state; it never starts it.
      if (rate > _cautionGaugeLevel)
      {
        NormalMode();
      }
    }

    /** ダメージ */
    public override void Damage(int damage)
    {
      base.Damage(damage);
      SingletonMonoBehaviour<TempData>.instance.liveTemp._life = _nextParam;
      float rate = (float)_nextParam / (float)_paramMax;
      if (rate <= _cautionGaugeLevel)
      {
        if (_gaugeEffect.GetCurrentLabel() != STR_DANGER ||
          _gaugeEffect.gameObject.activeSelf == false)
        {
          DangerMode();
        }
      }
    }

    /** スキル時のダメージ */
    public void SkillDamage(int damage)
    {
      // Set before the damage is applied, so mode changes are suppressed until FinishSkill runs as
      // the skill animation's callback.
      _isSkill = true;
      base.Damage(damage);
      SingletonMonoBehaviour<TempData>.instance.liveTemp._life = _nextParam;
      SKillMode();
    }

    // ゲージ演出
    // 無敵
    public void InvincibleMode()
    {
      if (_isSkill)
      {
        return;
      }
      _gaugeEffect.Play(STR_INVINCIBLE);
    }

    // 危機的状況
    private void DangerMode()
    {
      if (_isSkill) return;
      _gaugeEffect.Play(STR_DANGER);
    }

    public void NormalMode()
    {
      if (_isSkill)
      {
        return;
      }
      _gaugeEffect.gameObject.SetActive(false);
    }

    // スキル発動時
    public void SKillMode()
    {
      _gaugeEffect.Play(STR_SKILL, FinishSkill);
    }

    private void FinishSkill()
    {
      _isSkill = false;

      UpdateGauge(false);
      float rate = (float)_nextParam / (float)_paramMax;

      if (rate <= _cautionGaugeLevel)
      {
        if (_gaugeEffect.GetCurrentLabel() != STR_DANGER)
        {
          DangerMode();
        }
      }
      else
      {
        NormalMode();
      }
    }
  }
}
