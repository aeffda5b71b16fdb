/*
 * A ScriptableObject asset that holds colour-correction curves: one per red, green and blue
 * channel plus a depth variant of each. Every curve defaults to a straight line from (0,0) to
 * (1,1), so evaluating it at x in that range returns x. The parameter object is built when the
 * asset is created, and only a getter exposes it, though its curves can still be replaced through
 * their setters.
 */
using UnityEngine;

namespace Stage {
  public class PostEffectData : ScriptableObject {
    [System.Serializable]
    public class ColorCollectParameter {
      [SerializeField] AnimationCurve _ccRedChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccRedChannel {
        get { return _ccRedChannel; }
        set { _ccRedChannel = value; }
      }
      [SerializeField] AnimationCurve _ccGreenChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccGreenChannel {
        get { return _ccGreenChannel; }
        set { _ccGreenChannel = value; }
      }
      [SerializeField] AnimationCurve _ccBlueChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccBlueChannel {
        get { return _ccBlueChannel; }
        set { _ccBlueChannel = value; }
      }
      [SerializeField] AnimationCurve _ccDepthRedChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccDepthRedChannel {
        get { return _ccDepthRedChannel; }
        set { _ccDepthRedChannel = value; }
      }
      [SerializeField] AnimationCurve _ccDepthGreenChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccDepthGreenChannel {
        get { return _ccDepthGreenChannel; }
        set { _ccDepthGreenChannel = value; }
      }
      [SerializeField] AnimationCurve _ccDepthBlueChannel = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
      public AnimationCurve ccDepthBlueChannel {
        get { return _ccDepthBlueChannel; }
        set { _ccDepthBlueChannel = value; }
      }
    }
    /// <summary>
    /// Serialized so the curves are saved with the asset; the initializer keeps colorCollect
    /// non-null for a new asset.
    /// </summary>
    [SerializeField] ColorCollectParameter _colorCollect = new ColorCollectParameter();
    public ColorCollectParameter colorCollect { get { return _colorCollect; } }
  }
}
