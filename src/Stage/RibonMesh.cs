/*
 * Draws a ribbon-shaped strip mesh between two music score keys during a live and keeps it
 * following them as the score plays. Create builds the mesh once, and Start caches the transform;
 * both must run before SetKey. SetKey attaches a pair of keys and makes the ribbon visible. While
 * the ribbon is alive, each Update calls UpdateJoint. UpdateJoint first calls SetParam, which
 * turns the current score time into normalized progress for both keys and lays 24 joints between
 * them; it then expands every joint into a left and right vertex with palette colors. When the end
 * key's progress passes 1, SetParam calls ResetJoint, which hides the ribbon, hands back any
 * slide-note object and clears the life flag.
 */
using UnityEngine;

namespace Stage {
    public class RibonMesh : MonoBehaviour {
        /// <summary>
        /// Y value below which vertex alpha fades: alpha drops 0.02 per unit below -160, so y =
        /// -180 gives 0.8 - 0.4 = 0.4, and y = -200 gives 0.
        /// </summary>
        private const float FADE_START = -160f;
        /// <summary>
        /// Each joint yields two vertices, so the mesh has 48 vertices and 23 quads between
        /// consecutive joints.
        /// </summary>
        private const int NUM_JOINT_COUNT = 24;
        private const int NUM_SORTINGORDER = 600;
        private const string LOOP_ANIME = "Loop";
        private const float _dark = 1f;
        private const float _bright = 1f;
        /// <summary>
        /// Used for the All circle type; GetRibonColor wraps indices mod 3, so colors cycle through
        /// all three entries.
        /// </summary>
        private static readonly Color[] _rainbow = new Color[] { new Color(1f, 0.65f, 0.65f, 0.8f), new Color(0.65f, 1f, 0.65f, 0.8f), new Color(0.65f, 0.65f, 1f, 0.8f) };
        /// <summary>
        /// Two-entry palettes, like the ones below; indices wrap mod 2, so the ribbon alternates
        /// between the pair.
        /// </summary>
        private static readonly Color[] _cool = new Color[] { new Color(54f / 255f, 237f / 255f, 253f / 255f, 0.8f), new Color(42f / 255f, 122f / 255f, 255f / 255f, 0.8f) };
        private static readonly Color[] _cute = new Color[] { new Color(235f / 255f, 173f / 255f, 177f / 255f, 0.8f), new Color(255f / 255f, 77f / 255f, 136f / 255f, 0.8f) };
        private static readonly Color[] _passion = new Color[] { new Color(255f / 255f, 211f / 255f, 33f / 255f, 0.8f), new Color(218f / 255f, 144f / 255f, 0f / 255f, 0.8f) };
        private static readonly Color[] _customNoteColor = new Color[] { new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.8f), new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.8f) };
        private Mesh _mesh;
        private MeshRenderer _renderer;
        private Transform _transform;
        private Vector3[] _vertexPositions;
        private Vector2[] _vertexUvs;
        private Color[] _vertexColors;
        private MusicScoreKey _startKey;
        private MusicScoreKey _endKey;
        /// <summary>
        /// True from SetKey until ResetJoint; Update skips all work while it is false.
        /// </summary>
        private bool _life;
        private bool _isSlide;
        /// <summary>
        /// Normalized progress of the start and end keys, clamped to 0..1 and recomputed every
        /// frame by SetParam.
        /// </summary>
        private float _startTime;
        private float _endTime;
        /// <summary>
        /// Set once the start key's progress exceeds 1 and cleared by SetKey; only then does the
        /// slide note follow the ribbon's first joint.
        /// </summary>
        private bool _isOver;
        /// <summary>
        /// The array is allocated here, but its entries are only created in Create.
        /// </summary>
        private RibonJoint[] _keys = new RibonJoint[NUM_JOINT_COUNT];
        private SlideNoteRibbonClass _slideNoteRibbon = null;
        /// <summary>
        /// Grows by 0.4 per second in UpdateJoint to scroll the colors; SetKey does not reset it,
        /// so the phase carries over between uses.
        /// </summary>
        private float _rainbowPow = 0f;

        public MusicScoreKey startKey {
            get { return this._startKey; }
        }

        public bool life {
            get { return this._life; }
        }

        private void Start() {
            this._transform = this.gameObject.transform;
        }

        private void Update() {
            if (this._life == false) {
                return;
            }

            this.UpdateJoint();
        }

        /// <summary>
        /// The integer part of pow picks a palette entry and the one after it, and the fractional
        /// part blends them. For example, pow = 2.25 with Cool gives a = 0 and b = 1, so the result
        /// is 25% of the way from _cool[0] to _cool[1]; with All it gives a = 2 and b = 0. A circle
        /// type matching no case returns white.
        /// </summary>
        private Color GetRibonColor(float pow) {
            Color _a = Color.white;
            Color _b = Color.white;
            int a = (int)pow;
            int b = a + 1;
            pow = pow % 1f;

            // A liveNoteType above 2 replaces the circle-type palettes with the grey-to-white
            // pair.
            int customType = SingletonMonoBehaviour<LiveController>.instance.liveNoteType;
            if (customType > 2) {
                a = a % 2;
                b = b % 2;
                _a = _customNoteColor[a];
                _b = _customNoteColor[b];
            } else {
                switch((GameDefine.eAttributeType)(int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType()) {
                case GameDefine.eAttributeType.Cool:
                    a = a % 2;
                    b = b % 2;
                    _a = _cool[a];
                    _b = _cool[b];
                    break;
                case GameDefine.eAttributeType.Cute:
                    a = a % 2;
                    b = b % 2;
                    _a = _cute[a];
                    _b = _cute[b];
                    break;
                case GameDefine.eAttributeType.Passion:
                    a = a % 2;
                    b = b % 2;
                    _a = _passion[a];
                    _b = _passion[b];
                    break;
                case GameDefine.eAttributeType.All:
                    a = a % 3;
                    b = b % 3;
                    _a = _rainbow[a];
                    _b = _rainbow[b];
                    break;
                }
            }

            return Color.Lerp(_a, _b, pow);
        }


        /// <summary>
        /// Vertex 2i is a joint's left edge and 2i+1 its right edge; left vertices get uv x 0 and
        /// right vertices x 1, and every v is 0.
        /// </summary>
        public void Create() {

            // setup mesh
            MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
            meshFilter.mesh = new Mesh();
            this._mesh = meshFilter.sharedMesh;
            this._renderer = gameObject.GetComponent<MeshRenderer>();
            this._renderer.sortingOrder = 530;
            this._renderer.enabled = false;

            for (int i = 0; i < NUM_JOINT_COUNT; i++) {
                this._keys[i] = new RibonJoint();
            }

            this._vertexPositions = new Vector3[NUM_JOINT_COUNT * 2];
            this._vertexUvs = new Vector2[NUM_JOINT_COUNT * 2];
            this._vertexColors = new Color[NUM_JOINT_COUNT * 2];
            for (int i = 0; i < NUM_JOINT_COUNT * 2; i++) {
                this._vertexPositions[i] = Vector3.zero;
                if ((i & 0x01) == 0) {
                    this._vertexUvs[i] = Vector2.zero;
                } else {
                    this._vertexUvs[i] = new Vector2(1f, 0f);
                }
            }
            this._mesh.vertices = this._vertexPositions;
            this._mesh.uv = this._vertexUvs;

            // Each pair of consecutive joints forms a quad from two triangles; for i = 0 these are
            // (0,1,3) and (3,2,0).
            int tri = NUM_JOINT_COUNT - 1;
            int[] triangles = new int[(tri) * 6];
            {
                for (int i = 0; i < tri; ++i) {
                    int idx = i * 2;
                    int triidx = i * 6;
                    triangles[triidx] = 0 + idx;
                    triangles[triidx + 1] = 1 + idx;
                    triangles[triidx + 2] = 3 + idx;
                    triangles[triidx + 3] = 3 + idx;
                    triangles[triidx + 4] = 2 + idx;
                    triangles[triidx + 5] = 0 + idx;
                }
            }
            this._mesh.triangles = triangles;
            

            this._mesh.RecalculateBounds();
            this._mesh.Optimize();
            // Vertices and colors are rewritten every frame by UpdateJoint.
            this._mesh.MarkDynamic();
            MeshRenderer rendere = gameObject.GetComponent<MeshRenderer>();
            // The final sorting order depends on quality: 501 on Low, otherwise 600, replacing the
            // 530 set above.
            LocalData.OptionData.eQualityType qulity = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
            if (qulity == LocalData.OptionData.eQualityType.Low) {
                rendere.sortingOrder = 501;
            } else {
                rendere.sortingOrder = NUM_SORTINGORDER;
            }
            GameObjectUtility.SetTransformParent(this.gameObject, SingletonMonoBehaviour<LiveController>.instance.ribonPanel.transform);
        }

        /// <summary>
        /// SetParam may call ResetJoint when the end key has passed, but the vertices are still
        /// rebuilt afterwards in this frame. Joint positions must be fresh before the edges are
        /// built from them.
        /// </summary>
        public void UpdateJoint() {
            this.SetParam();
            this._rainbowPow += Time.deltaTime * 0.4f;

            if (this._isSlide) {
                // After the start key passes, the slide note sits on joint 0. The loop effect is
                // requested only while effectClass is still null, so it is attached once; it is
                // retried on later frames if SetNoteEffect returns null.
                if (this._isOver && this._slideNoteRibbon != null) {
                    this._slideNoteRibbon.noteTransform.localPosition = this._keys[0]._position;
                    if (SingletonMonoBehaviour<LocalData>.instance.option.isEffect && this._slideNoteRibbon.effectClass == null) {
                        this._slideNoteRibbon.effectClass = SingletonMonoBehaviour<LiveController>.instance.slideNoteRibbon.SetNoteEffect(this._slideNoteRibbon);
                        if (this._slideNoteRibbon.effectClass != null) {
                            SlideNoteEffectClass effectClass = this._slideNoteRibbon.effectClass;
                            effectClass.effectPlayer.Play(LOOP_ANIME, null);
                        }
                    }
                }
                // slideの時はキー同士をつなぎ合わせます
                float keyX = LiveUtils.GetNoteX(this._endKey._startPos, this._endKey._finishPos, this._endTime);
                float keyX2 = LiveUtils.GetNoteX(this._startKey._startPos, this._startKey._finishPos, this._startTime);
                float keyY = LiveUtils.GetNoteY(this._endTime);
                float keyY2 = LiveUtils.GetNoteY(this._startTime);
                // Theta is the direction from the start key's point to the end key's point.
                // Offsetting by (-sin, cos) * scale puts the edges perpendicular to that line, so
                // a slanted strip keeps its width. With theta = 0, the left edge is (x, y + scale)
                // and the right edge is (x, y - scale).
                float theta = Mathf.Atan2((keyY - keyY2), (keyX - keyX2));
                float sintheta = Mathf.Sin(theta);
                float costheta = Mathf.Cos(theta);
                for (int i = 0; i < NUM_JOINT_COUNT; i++) {
                    int idx = i * 2;
                    RibonJoint joint = this._keys[i];
                    Vector3 pos = joint._position;
                    float scale = joint._scale;
                    // Base alpha 0.8, reduced below FADE_START using the left vertex's y only.
                    float a = 0.8f;
                    
                    Vector3 left = this._vertexPositions[idx];
                    left.x = pos.x - scale * sintheta;
                    left.y = pos.y + scale * costheta;
                    this._vertexPositions[idx] = left;
                    if (left.y < FADE_START) {
                        a += ((left.y + 160f) * 0.02f);
                    }

                    Vector3 right = this._vertexPositions[idx + 1];
                    right.x = pos.x + scale * sintheta;
                    right.y = pos.y - scale * costheta;
                    this._vertexPositions[idx + 1] = right;

                    // Cute, Cool and Passion give both edges the same color; any type not listed
                    // leaves this joint's previous colors unchanged.
                    switch ((GameDefine.eAttributeType)(int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType()) {
                    case GameDefine.eAttributeType.Cute:
                    case GameDefine.eAttributeType.Cool:
                    case GameDefine.eAttributeType.Passion:
                        Color leftColor = this.GetRibonColor((joint._time + this._rainbowPow) * 3f);
                        leftColor.a = a;
                        this._vertexColors[idx] = leftColor;
                        this._vertexColors[idx + 1]  = leftColor;
                        break;
                    case GameDefine.eAttributeType.All:
                        leftColor = this.GetRibonColor((joint._time + this._rainbowPow) * 3f);
                        leftColor.a = a;
                        this._vertexColors[idx] = leftColor;
                        Color rightColor = this.GetRibonColor((joint._time + this._rainbowPow + 2f) * 3f);
                        rightColor.a = a;
                        this._vertexColors[idx + 1]  = rightColor;
                        break;
                    }
                }
            } else {
                // Without a slide, the edges are offset only along x, giving a horizontal
                // cross-section at each joint.
                for (int i = 0; i < NUM_JOINT_COUNT; i++) {
                    int idx = i * 2;
                    RibonJoint joint = this._keys[i];
                    Vector3 pos = joint._position;
                    float scale = joint._scale;
                    float a = 0.8f;
                    
                    Vector3 left = this._vertexPositions[idx];
                    left.x = pos.x - scale;
                    left.y = pos.y;
                    this._vertexPositions[idx] = left;
                    if(left.y < FADE_START) {
                        a += ((left.y + 160f) * 0.02f);
                    }

                    Vector3 right = this._vertexPositions[idx + 1];
                    right.x = pos.x + scale;
                    right.y = pos.y;
                    this._vertexPositions[idx + 1] = right;

                    switch ((GameDefine.eAttributeType)(int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCircleType()) {
                    case GameDefine.eAttributeType.Cute:
                    case GameDefine.eAttributeType.Cool:
                    case GameDefine.eAttributeType.Passion:
                        Color leftColor = this.GetRibonColor((joint._time + this._rainbowPow) * 3f);
                        leftColor.a = a;
                        this._vertexColors[idx] = leftColor;
                        this._vertexColors[idx + 1]  = leftColor;
                        break;
                    case GameDefine.eAttributeType.All:
                        leftColor = this.GetRibonColor((joint._time + this._rainbowPow) * 3f);
                        leftColor.a = a;
                        this._vertexColors[idx] = leftColor;
                        Color rightColor = this.GetRibonColor((joint._time + this._rainbowPow + 2f) * 3f);
                        rightColor.a = a;
                        this._vertexColors[idx + 1]  = rightColor;
                        break;
                    }
                }
            }

            // The mesh only picks up the edited arrays when they are assigned here.
            this._mesh.colors = this._vertexColors;
            this._mesh.vertices = this._vertexPositions;
        }

        /// <summary>
        /// Returns the slide note to LiveController, moves the ribbon off screen, hides it and
        /// stops Update from processing it.
        /// </summary>
        public void ResetJoint() {
            if (this._slideNoteRibbon != null) {
                SingletonMonoBehaviour<LiveController>.instance.slideNoteRibbon.ResetSlideNote(this._slideNoteRibbon);
                this._slideNoteRibbon = null;
            }
            this._transform.localPosition = LiveDefine.outOfMonitor;
            this._renderer.enabled = false;
            this._life = false;
        }


        /// <summary>
        /// UpdateJoint runs before the ribbon is moved into place and shown, so its first visible
        /// frame already has correct geometry.
        /// </summary>
        public void SetKey(MusicScoreKey startKey, MusicScoreKey endKey) {
            this._startKey = startKey;
            this._endKey = endKey;
            this._life = true;
            this._startTime = 0f;
            this._endTime = 0f;
            this._slideNoteRibbon = null;

            if (this._startKey._type == MusicScoreKey.eKeyType.Slide) {
                this._isSlide = true;
                // A slide-note object is only requested when a LiveController instance exists;
                // otherwise _slideNoteRibbon stays null and the slide-note steps are skipped.
                if (!SingletonMonoBehaviour<LiveController>.IsInstanceEmpty()) {
                    this._slideNoteRibbon = SingletonMonoBehaviour<LiveController>.instance.slideNoteRibbon.SetSlideNote(this._transform);
                }
            } else {
                this._isSlide = false;
            }
            this._isOver = false;
            
            this.UpdateJoint();
            this._transform.localPosition = LiveDefine.vectorZero;
            this._renderer.enabled = true;
        }


        /// <summary>
        /// Progress = (noteUseTime - (key sec - now)) / noteUseTime. It is 0 when the key is
        /// noteUseTime seconds away and 1 at the key's time. For example, noteUseTime 1.5, key at
        /// 10 s and now 9 s give (1.5 - 1) / 1.5 ≈ 0.33.
        /// </summary>
        public void SetParam() {
            this._startTime = SingletonMonoBehaviour<LiveController>.instance.noteUseTime - (this._startKey._sec - SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime());
            this._startTime /= SingletonMonoBehaviour<LiveController>.instance.noteUseTime;
            this._endTime = SingletonMonoBehaviour<LiveController>.instance.noteUseTime - (this._endKey._sec - SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime());
            this._endTime /= SingletonMonoBehaviour<LiveController>.instance.noteUseTime;

            // A start key past 1 is pinned at 1 and marks the ribbon as over; an end key past 1
            // means the whole ribbon has passed, so it is reset.
            if (this._startTime > 1f) {
                this._isOver = true;
                this._startTime = 1f;
            } else if (this._startTime < 0f) {
                this._startTime = 0f;
            }
            if (this._endTime > 1f) {
                this.ResetJoint();
                return;
            } else if (this._endTime < 0f) {
                this._endTime = 0f;
            }

            // Joints are stepped evenly in progress from _startTime; the last joint is set exactly
            // to _endTime.
            float time = (this._endTime - this._startTime) / NUM_JOINT_COUNT;
            float t = 0f;
            if (this._isSlide) {
                Vector3 pos;
                // Fraction of the time between the two keys that has elapsed. It is negative
                // before the start key's time, so the offset below is applied only after that.
                float keyProgress = (SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime() - this._startKey._sec) / (this._endKey._sec - this._startKey._sec);
                float offsetX = 0f;
                float endX;
                float startX;
                // finishPos is used 1-based here, indexing the lane-end x tables at finishPos - 1.
                if (SingletonMonoBehaviour<LocalData>.instance.option.isSmallNoteLine) {
                    endX = LiveUtils._positionKeysSmallXEnd[_endKey._finishPos - 1];
                    startX = LiveUtils._positionKeysSmallXEnd[_startKey._finishPos - 1];
                } else {
                    endX = LiveUtils._positionKeysXEnd[_endKey._finishPos - 1];
                    startX = LiveUtils._positionKeysXEnd[_startKey._finishPos - 1];
                }
                if (keyProgress > 0f) {
                    // The start side slides toward the end key's lane as time passes; for example,
                    // keyProgress 0.5, startX -100 and endX 100 give an offset of 100.
                    offsetX = (endX - startX) * keyProgress;
                }
                
                for (int i = 0; i < NUM_JOINT_COUNT; i++) {
                    float _t = this._startTime + t;
                    if (i == NUM_JOINT_COUNT - 1) {
                        _t = this._endTime;
                    }
                    float endx = LiveUtils.GetNoteX(this._endKey._startPos, this._endKey._finishPos, _t);
                    float startx = LiveUtils.GetNoteX(this._startKey._startPos, this._startKey._finishPos, _t) + offsetX;
                    pos = this._keys[i]._position;
                    // X is interpolated by joint index, from the start key's path at joint 0 to
                    // the end key's path at joint 23.
                    pos.x = startx + ((endx - startx) / (NUM_JOINT_COUNT - 1)) * i;
                    pos.y = LiveUtils.GetNoteY(_t);
                    this._keys[i]._position = pos;

                    float _scale = LiveUtils.GetNoteScale(_t);
                    // Half of GetNoteScale * 100; UpdateJoint uses this as the distance from the
                    // joint to each edge.
                    this._keys[i]._scale = _scale * 100f * 0.5f;
                    this._keys[i]._time = _t;
                    
                    t += time;
                }
            } else {
                for (int i = 0; i < NUM_JOINT_COUNT; i++) {
                    float _t = this._startTime + t;
                    if (i == NUM_JOINT_COUNT - 1) {
                        _t = this._endTime;
                    }
                    Vector3 pos = this._keys[i]._position;
                    // Without a slide, every joint follows the start key's path, differing only in
                    // progress.
                    pos.x = LiveUtils.GetNoteX(this._startKey._startPos, this._startKey._finishPos, _t);
                    pos.y = LiveUtils.GetNoteY(_t);
                    this._keys[i]._position = pos;

                    float _scale = LiveUtils.GetNoteScale(_t);
                    this._keys[i]._scale = _scale * 100f * 0.5f;
                    this._keys[i]._time = _t;

                    t += time;
                }
            }
        }

        /// <summary>
        /// Per-joint state, written by SetParam and read by UpdateJoint in the same frame.
        /// </summary>
        private class RibonJoint {
            public Vector3 _position;
            public float _scale;
            public float _time;
        }
    }
}
