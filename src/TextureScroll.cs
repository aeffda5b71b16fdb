/*
 * Scrolls the main texture of this object's shared material in discrete steps. Each time
 * accumulated time exceeds the frame-based interval plus a random extra delay chosen once in
 * Start, the UV offset advances by _Speed and is wrapped into 0 to 1.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour
{
    [SerializeField]
    [Tooltip("１回でスクロールするUV値")]
    private Vector2 _Speed;
    [Tooltip("スクロールの更新タイミングのフレーム")]
    public float _IntervalFrame = 3f;
    [Tooltip("スクロールの更新タイミングの最小のランダム幅")]
    public float _AddIntervalMin = 0.0f;
    [Tooltip("スクロールの更新タイミングの最大のランダム幅")]
    public float _AddIntervalMax = 0.0f;

	// Use this for initialization
	void Start ()
	{
	    if (_AddIntervalMin < 0.0f)
	    {
	        _AddIntervalMin = 0.0f;
	    }
	    if (_AddIntervalMax < 0.0f)
	    {
	        _AddIntervalMax = 0.0f;
	    }

	    // sharedMaterial is edited, so every renderer using this material scrolls together.
	    _Material = this.GetComponent<Renderer>().sharedMaterial;

	    _AddInterval = Random.Range(_AddIntervalMin, _AddIntervalMax);
	    _AddInterval = Live3D.Common.GetFrame2Second(_AddInterval);
	}

	// Update is called once per frame
	void Update ()
	{
        _Interval = Live3D.Common.GetFrame2Second(_IntervalFrame);
        this._Material.SetTextureOffset("_MainTex", this._Scroll);
        this._Time += Time.deltaTime;
        if (this._Time > (this._Interval + _AddInterval))
        {
            if (this._Speed.magnitude > 0.0001f)
            {
                this._Scroll += this._Speed;
            }
            // 追加の遅延
            this._Time -= this._Interval + _AddInterval;
        }
        // Wraps each axis into [0, 1): 1.2 becomes 0.2 and -0.1 becomes 0.9.
        this._Scroll.x = Mathf.Repeat(this._Scroll.x, 1f);
        this._Scroll.y = Mathf.Repeat(this._Scroll.y, 1f);
	}

    private Vector2 _Scroll;

    private float _Time;

    private float _Interval;

    private Material _Material;

    private float _AddInterval;
}
