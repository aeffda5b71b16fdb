/*
 * Draws a ribbon between two notes as one four-vertex quad whose ends follow the notes down the
 * lane. SetKey stores the start and end keys and shows the ribbon; Update then calls UpdateJoint
 * each frame, where SetParam turns each key's remaining time into a joint position and
 * half-height, and the vertex positions and colors are rewritten. GetRibonColor blends palette
 * entries chosen from the live note type or circle attribute. ResetJoint hides the ribbon when the
 * end note passes the judgement line or when CheckEraseKey matches a removed key, and Create must
 * run before SetKey.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
  public class FlickMesh : MonoBehaviour
  {
    private class RibonJoint
    {
      public Vector3 _position;
      public float _scale;
      public float _time;
    };

    /// <summary>
    /// Two joints give four vertices and one quad; every array size in Create follows from this.
    /// </summary>
    private const int NUM_JOINT_COUNT = 2;
    private const int NUM_SORTINGORDER = 600;
    private const float _dark   = 1.0f;
    private const float _bright = 1.0f;
    /// <summary>
    /// Vertices below this y lose 0.02 alpha per unit from the base 0.8: y = -180 gives 0.8 + (-20
    /// × 0.02) = 0.4, and y = -200 gives 0.
    /// </summary>
    private const float FADE_START = -160f;

    // vertice
    private Mesh _mesh;
    private MeshRenderer _renderer;
    private Vector3[] _vertexPositions;
    private Vector2[] _vertexUvs;
    private Color[] _vertexColors;
    private RibonJoint[] _keys = new RibonJoint[NUM_JOINT_COUNT];

    /// <summary>
    /// Used for the All attribute; GetRibonColor cycles through its three entries with modulo 3,
    /// while the other palettes use modulo 2.
    /// </summary>
    private readonly static Color[] _rainbow = new Color[]{
      new Color(1.0f, 0.65f, 0.65f, 0.8f),
      new Color(0.65f, 1.0f, 0.65f, 0.8f),
      new Color(0.65f, 0.65f, 1.0f, 0.8f)
    };

    // CYAN
    private readonly static Color[] _cool = new Color[]{
      new Color(0.21176471f, 0.92941177f, 0.99215686f, 0.8f),
      new Color(0.16470589f, 0.47843137f, 1.0f, 0.8f)
    };

    // PINK
    private readonly static Color[] _cute = new Color[]{
      new Color(0.92156863f, 0.6784314f, 0.69411767f, 0.8f),
      new Color(1.0f, 0.3019608f, 0.53333336f, 0.8f)
    };

    // YELLOW
    private readonly static Color[] _passion = new Color[]{
      new Color(1.0f, 0.827451f, 0.12941177f, 0.8f),
      new Color(0.85490197f, 0.5647059f, 0.0f, 0.8f)
    };

    private readonly static Color[] _customNoteColor = new Color[]{
      new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.8f),
      new Color(1.0f, 1.0f, 1.0f, 0.8f)
    };

    /**
     * プロパティ
     */
    private Transform _transform;

    private MusicScoreKey _startKey;
    public MusicScoreKey startKey { get { return _startKey; } }
    private MusicScoreKey _endKey;
    /// <summary>
    /// True from SetKey until ResetJoint; Update does nothing while it is false, and CheckEraseKey
    /// ignores the ribbon.
    /// </summary>
    private bool _life;
    public bool life { get { return _life; } }

    /// <summary>
    /// Color phase that grows by 0.4 per second in UpdateJoint and is never reduced, so colors keep
    /// drifting along the palette while the ribbon lives.
    /// </summary>
    private float _rainbowPow;

    void Start()
    {
      _transform = gameObject.transform;
    }
    void Update()
    {
      if (!_life)
      {
        return;
      }
      UpdateJoint();
    }

    /// <summary>
    /// The integer part of pow picks a palette entry, the next entry follows with wrap-around, and
    /// the fraction blends between them. With Cool and pow 2.5, the indices are 2 % 2 = 0 and 3 % 2
    /// = 1 with blend 0.5; with All, the same pow blends entry 2 into entry 0. Other attributes
    /// with note type 2 or less stay white.
    /// </summary>
    Color GetRibonColor(float pow)
    {
      Color first = Color.white;
      Color second = Color.white;
      int firstIndex = (int)pow;
      int secondIndex = firstIndex + 1;
      pow = pow % 1f;
      int noteType = SingletonMonoBehaviour<LiveController>.instance.liveNoteType;
      if(noteType > 2)
      {
        firstIndex = firstIndex % 2;
        secondIndex = secondIndex % 2;
        first = _customNoteColor[firstIndex];
        second = _customNoteColor[secondIndex];
      }
      else
      {
        switch ((GameDefine.eAttributeType)(int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType())
        {
        case GameDefine.eAttributeType.Cool:
          firstIndex = firstIndex % 2;
          secondIndex = secondIndex % 2;
          first = _cool[firstIndex];
          second = _cool[secondIndex];
          break;
        case GameDefine.eAttributeType.Cute:
          firstIndex = firstIndex % 2;
          secondIndex = secondIndex % 2;
          first = _cute[firstIndex];
          second = _cute[secondIndex];
          break;
        case GameDefine.eAttributeType.Passion:
          firstIndex = firstIndex % 2;
          secondIndex = secondIndex % 2;
          first = _passion[firstIndex];
          second = _passion[secondIndex];
          break;
        case GameDefine.eAttributeType.All:
          firstIndex = firstIndex % 3;
          secondIndex = secondIndex % 3;
          first = _rainbow[firstIndex];
          second = _rainbow[secondIndex];
          break;
        }
      }
      return Color.Lerp(first, second, pow);
    }

    /** 初期化 */
    public void Create()
    {
      var mf = gameObject.AddComponent<MeshFilter>();
      mf.mesh = new Mesh();
      _mesh = mf.sharedMesh;
      _renderer = GetComponent<MeshRenderer>();
      _renderer.sortingOrder = 530;
      _renderer.enabled = false;
      for (int i = 0; i < NUM_JOINT_COUNT; i++)
      {
        _keys[i] = new RibonJoint();
      }

      _vertexPositions = new Vector3[NUM_JOINT_COUNT * 2];
      _vertexUvs = new Vector2[NUM_JOINT_COUNT * 2];
      _vertexColors = new Color[NUM_JOINT_COUNT * 2];
      // Even indices are a joint's lower edge and odd indices its upper edge, matching
      // UpdateJoint, so u runs from 0 to 1 across the ribbon height while v stays 0.
      for (int i = 0; i < NUM_JOINT_COUNT * 2; i++)
      {
        _vertexPositions[i] = Vector3.zero;
        if ((i & 1) == 0)
        {
          _vertexUvs[i] = Vector2.zero;
        }
        else
        {
          _vertexUvs[i] = new Vector2(1.0f, 0.0f);
        }
      }

      _mesh.vertices = _vertexPositions;
      _mesh.uv = _vertexUvs;

      // With one cell and m = 0, the indices are (0, 1, 3) and (3, 2, 0), which join joint 0's
      // lower and upper vertices to joint 1's pair.
      int cellCount = NUM_JOINT_COUNT - 1;
      int[] triangles = new int[cellCount * 6];
      for (int i = 0; i < cellCount; i++)
      {
        int m = i << 1;
        int n = i * 6;
        triangles[n    ] = 0 + m;
        triangles[n + 1] = 1 + m;
        triangles[n + 2] = 3 + m;
        triangles[n + 3] = 3 + m;
        triangles[n + 4] = 2 + m;
        triangles[n + 5] = 0 + m;
      }
      _mesh.triangles = triangles;
      _mesh.RecalculateBounds();
      _mesh.Optimize();
      _mesh.MarkDynamic();

      var mr = GetComponent<MeshRenderer>();
      // This sets the final sorting order, replacing the 530 assigned above.
      mr.sortingOrder = NUM_SORTINGORDER;

      GameObjectUtility.SetTransformParent(gameObject, SingletonMonoBehaviour<LiveController>.instance.ribonPanel.transform);
    }

    /** 更新 */
    public void UpdateJoint()
    {
      // SetParam can call ResetJoint when the end note has passed; it then returns without moving
      // the joints, and the mesh below is rewritten from their previous values.
      SetParam();
      _rainbowPow += Time.deltaTime * 0.4f;
      for (int i = 0; i < NUM_JOINT_COUNT; i++)
      {
        int m = i << 1;
        RibonJoint key = _keys[i];
        Vector3 n = key._position;
        float scale = key._scale;
        float fadeAlpha0 = 0.8f;
        float fadeAlpha1 = 0.8f;

        Vector3 o0 = _vertexPositions[m];
        o0.x = n.x;
        o0.y = n.y - scale;
        _vertexPositions[m + 0] = o0;
        if (o0.y < FADE_START)
          fadeAlpha0 += (o0.y + 160f) * 0.02f;

        Vector3 o1 = _vertexPositions[m + 1];
        o1.x = n.x;
        o1.y = n.y + scale;
        _vertexPositions[m + 1] = o1;
        if (o1.y < FADE_START)
          fadeAlpha1 += (o1.y + 160f) * 0.02f;

        switch ((GameDefine.eAttributeType)(int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType())
        {
        case GameDefine.eAttributeType.Cute:
        case GameDefine.eAttributeType.Cool:
        case GameDefine.eAttributeType.Passion:
          // Progress times 3 spans three palette steps over a note's travel; the fade alphas then
          // replace the palette alpha.
          var color = GetRibonColor((key._time + _rainbowPow) * 3f);
          _vertexColors[m] = color;
          _vertexColors[m + 0].a = fadeAlpha0;
          _vertexColors[m + 1] = color;
          _vertexColors[m + 1].a = fadeAlpha1;
          break;
        case GameDefine.eAttributeType.All:
          color = GetRibonColor((key._time + _rainbowPow) * 3f);
          _vertexColors[m] = color;
          _vertexColors[m + 0].a = fadeAlpha0;
          color = GetRibonColor((key._time + _rainbowPow + 2f) * 3f);
          _vertexColors[m + 1] = color;
          _vertexColors[m + 1].a = fadeAlpha1;
          break;
        }
      }
      _mesh.colors = _vertexColors;
      _mesh.vertices = _vertexPositions;
    }

    /** 消してモニタの外に出す */
    public void ResetJoint()
    {
      _transform.localPosition = LiveDefine.outOfMonitor;
      _renderer.enabled = false;
      _life = false;
    }

    /**
     * @brief 各点格納
     */
    public void SetKey(MusicScoreKey startKey, MusicScoreKey endKey)
    {
      _startKey = startKey;
      _endKey = endKey;
      _life = true;
      // Geometry is computed before the renderer is turned on, so the first visible frame already
      // shows the ribbon in place.
      UpdateJoint();
      _transform.localPosition = LiveDefine.vectorZero;
      _renderer.enabled = true;
    }

    /** キーの削除 */
    public bool CheckEraseKey(MusicScoreKey eraseKey)
    {
      if (!_life || _startKey == null || _endKey == null) return false;
      if (_startKey._id == eraseKey._id || _endKey._id == eraseKey._id)
      {
        ResetJoint();
        return true;
      }
      return false;
    }

    /** 位置更新 */
    public void SetParam()
    {
      // Normalized travel progress: 0 when the note appears, 1 at the judgement line. With
      // noteUseTime 1.0 and a note 0.25 s away, startTime = 0.75.
      float startTime = SingletonMonoBehaviour<LiveController>.instance.noteUseTime - (_startKey._sec - SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime());
      startTime /= SingletonMonoBehaviour<LiveController>.instance.noteUseTime;

      float endTime = SingletonMonoBehaviour<LiveController>.instance.noteUseTime - (_endKey._sec - SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime());
      endTime /= SingletonMonoBehaviour<LiveController>.instance.noteUseTime;

      // A start value above 1 is passed on unclamped, so LiveUtils places the start joint past the
      // judgement line.
      if (startTime > 1.0f) // 本来なら、ここに来るラベルについては考慮しない（出さないので）
      {
      }
      else if (startTime < 0.0f)
      {
        startTime = 0.0f;
      }

      // The ribbon ends when its end note passes the judgement line. A negative value means the
      // end note has not appeared yet, so that joint is held at the spawn point: with noteUseTime
      // 1.0 and the end note 1.5 s away, endTime is -0.5 and becomes 0.
      if (endTime > 1.0f)
      {
        ResetJoint();
        return;
      }
      else if (endTime < 0.0f)
      {
        endTime = 0.0f;
      }

      Vector3 pos;
      RibonJoint startJoint = _keys[0];
      RibonJoint endJoint = _keys[1];

      pos = startJoint._position;
      pos.x = LiveUtils.GetNoteX(_startKey._startPos, _startKey._finishPos, startTime);
      pos.y = LiveUtils.GetNoteY(startTime);
      startJoint._position = pos;
      float scale = LiveUtils.GetNoteScale(startTime);
      // The note scale becomes a half-height, so a scale of 1 gives 25 units on each side and an
      // edge 50 units tall.
      startJoint._scale = scale * 100.0f * 0.25f;
      startJoint._time = startTime;

      pos = endJoint._position;
      pos.x = LiveUtils.GetNoteX(_endKey._startPos, _endKey._finishPos, endTime);
      pos.y = LiveUtils.GetNoteY(endTime);
      endJoint._position = pos;
      scale = LiveUtils.GetNoteScale(endTime);
      endJoint._scale = scale * 100.0f * 0.25f;
      endJoint._time = endTime;
    }
  }
}
