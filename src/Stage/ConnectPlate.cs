/*
 * Shows a connecting indicator made of a rotating icon and, when a label is assigned, text with a
 * cycling number of trailing dots. With _isUseDeltaTime set, the icon turns smoothly at one full
 * turn per second and the text is never updated. Otherwise the icon jumps 45 degrees every 36
 * frames through 8 steps, and the text changes with each step. StartAnim activates the object and
 * resets the step and text, FinishAnim deactivates it, and isAminRunning reports the object's own
 * active flag.
 */
using UnityEngine;

namespace Stage
{
    public class ConnectPlate : MonoBehaviour
    {
        private const int STEP_COUNT = 8;
		/// <summary>
		/// 36 frames per step times 8 steps gives one full turn every 288 frames.
		/// </summary>
		private const int ICON_SPEED = 36;
        private const float DELTA_ROTATE_VALUE = -360f;

        [SerializeField]
        private UILabel _text;
        
        [SerializeField]
        private UISprite _icon;

        [SerializeField]
        private bool _isUseDeltaTime = false;

        
        private int _step;

        private int _frameCounter = 0;

        public bool isUseDeltaTime
        {
            set
            {
                _isUseDeltaTime = value;
            }
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (_isUseDeltaTime)
            {
                Vector3 euler = _icon.gameObject.transform.eulerAngles;
                // At 60 frames per second, deltaTime is about 0.0167, so the icon turns about -6
                // degrees per frame.
                euler.z += DELTA_ROTATE_VALUE * Time.deltaTime;
                _icon.gameObject.transform.eulerAngles = euler;
            }
            else
            {
                _frameCounter++;
                if (_frameCounter >= ICON_SPEED)
                {
                    _step++;
                    _frameCounter = 0;
                    // Keeps _step in the range 0 to 7, so the eight 45-degree steps cover one full
                    // turn.
                    if (_step >= STEP_COUNT) _step = 0;

                    Vector3 euler = _icon.gameObject.transform.eulerAngles;
                    // Sets an absolute angle rather than adding to the current one, so step 2
                    // always gives -90 degrees.
                    euler.z = -45 * _step;
                    _icon.gameObject.transform.eulerAngles = euler;

                    if (_text != null)
                    {
                        // _step % 4 selects zero to three dots, so the dot cycle repeats twice per
                        // turn of the icon.
                        if (_step % 4 == 0)
                        {
                            _text.text = "通信中";
                        }
                        else if (_step % 4 == 1)
                        {
                            _text.text = "通信中.";
                        }
                        else if (_step % 4 == 2)
                        {
                            _text.text = "通信中..";
                        }
                        else if (_step % 4 == 3)
                        {
                            _text.text = "通信中...";
                        }
                    }
                    
                }
            }
        }

        //接続アニメ開始
        public void StartAnim()
        {
            gameObject.SetActive(true);
            // After a restart, the first visible change comes 36 frames later, when _step moves to
            // 1.
            _step = 0;
            _frameCounter = 0;
            if (_text != null)
            {
                _text.text = "通信中";
            }
            _icon.gameObject.transform.Rotate(0f, 0f, 0f, Space.Self);
        }

        //接続アニメ終了
        public void FinishAnim()
        {
            gameObject.SetActive(false);
        }

        public bool isAminRunning()
        {
            // Uses activeSelf, so this returns true even while a parent object is inactive.
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Toggles only the direct children and leaves this object's own active flag unchanged.
        /// </summary>
        public void SetChildActive(bool active)
        {
            int count = transform.childCount;
            for (int i = 0; i < count; i++)
            {
                transform.GetChild(i).gameObject.SetActive(active);
            }
        }
    }
}
