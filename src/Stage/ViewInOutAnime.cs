/*
 * Slides its GameObject between an off-screen start position and the position it had at Init,
 * using a single TweenPosition. Init records the current local position as the finish, derives the
 * start from _selectAnimeType and by default moves the object to the start. PlayInAnimation tweens
 * start to finish and PlayOutAnimation finish to start; both do nothing before Init. When the
 * tween finishes, CallbackAnime runs the in or out delegate list chosen by _animeState, and the
 * ForceFinish methods jump straight to an end position and fire the same callbacks without
 * tweening.
 */
namespace Stage
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ViewInOutAnime : MonoBehaviour
    {
        /// <summary>
        /// Matches the duration CreateTweenPosition sets on the tween.
        /// </summary>
        public const float SLIDE_ANIME_TIME = 0.4f;
        /// <summary>
        /// Local position read at Init; the in animation ends here and the out animation starts
        /// here.
        /// </summary>
        private Vector3 _animeFinishPosition;
        private Vector3 _animeStartPosition;
        /// <summary>
        /// Direction last played or forced; CallbackAnime uses it to pick which delegate list to
        /// run.
        /// </summary>
        private eAnimeState _animeState;
        /// <summary>
        /// Header and Title_Bar start at x = -2000 + 510 = -1490.
        /// </summary>
        private float HEADER_POS_OFFSET = 510f;
        private List<EventDelegate> _inEventDelegate;
        private bool _isInit;
        private List<EventDelegate> _outEventDelegate;
        /// <summary>
        /// Type whose positions were last computed; starting at None makes the first Init compute
        /// them for any real type.
        /// </summary>
        private eAnimeType _nowSettingAnimeType = eAnimeType.None;
        /// <summary>
        /// Horizontal start distance: +2000 for From_Right_In, -2000 for From_Left_In.
        /// </summary>
        private float SLIDE_DISTANCE = 2000f;
        public eAnimeType _selectAnimeType;
        public TweenPosition _tweenPosition;

        /// <summary>
        /// Only the list for the current state runs, so an out callback never fires after an in
        /// slide.
        /// </summary>
        private void CallbackAnime()
        {
            if (this._animeState == eAnimeState.In)
            {
                EventDelegate.Execute(this._inEventDelegate);
            }
            else if (this._animeState == eAnimeState.Out)
            {
                EventDelegate.Execute(this._outEventDelegate);
            }
        }

        private void CreateInAnimation()
        {
            this.CreateTweenPosition();
            this._tweenPosition.from = this._animeStartPosition;
            this._tweenPosition.to = this._animeFinishPosition;
            this._tweenPosition.ResetToBeginning();
        }

        private void CreateOutAnimation()
        {
            this.CreateTweenPosition();
            this._tweenPosition.from = this._animeFinishPosition;
            this._tweenPosition.to = this._animeStartPosition;
            this._tweenPosition.ResetToBeginning();
        }

        /// <summary>
        /// Builds the tween on first use with an ease-in-out curve and a single play, disabled so
        /// it does not start by itself. Every call re-registers CallbackAnime as the finish handler
        /// and sets the duration to 0.4 seconds.
        /// </summary>
        private void CreateTweenPosition()
        {
            if (this._tweenPosition == null)
            {
                this._tweenPosition = TweenPosition.Begin(base.gameObject, 0f, Vector3.zero);
                this._tweenPosition.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
                this._tweenPosition.style = UITweener.Style.Once;
                this._tweenPosition.enabled = false;
                this._tweenPosition.ignoreTimeScale = false;
            }
            // The delegate refers to CallbackAnime by name, so renaming that method breaks the
            // finish callback.
            EventDelegate value = new EventDelegate(this, "CallbackAnime");
            this._tweenPosition.SetOnFinished(value);
            this._tweenPosition.duration = 0.4f;
        }

        /// <summary>
        /// Stops any running slide, snaps to the finish position and runs the in callbacks
        /// immediately.
        /// </summary>
        public void ForceFinishInAnimation()
        {
            this.CreateTweenPosition();
            this._tweenPosition.enabled = false;
            this._animeState = eAnimeState.In;
            base.gameObject.transform.localPosition = this._animeFinishPosition;
            this.CallbackAnime();
        }

        public void ForceFinishOutAnimation()
        {
            // Unlike the in version, this does not create the tween first, so _tweenPosition must
            // already be set by an earlier play, force-finish or the inspector.
            this._tweenPosition.enabled = false;
            this._animeState = eAnimeState.Out;
            base.gameObject.transform.localPosition = this._animeStartPosition;
            this.CallbackAnime();
        }

        /// <summary>
        /// A second call does nothing unless bForceInit is true. Positions are recomputed only when
        /// _selectAnimeType differs from the last computed type, so a forced Init with the same
        /// type keeps the old start and finish. Example: From_Right_In with the object at (100, 50,
        /// 0) gives start (2000, 50, 0) and finish (100, 50, 0).
        /// </summary>
        public void Init(bool bForceInit = false, bool setPos = true)
        {
            if (!bForceInit && this._isInit)
            {
                return;
            }
            this._isInit = true;
            if (this._nowSettingAnimeType != this._selectAnimeType)
            {
                this._nowSettingAnimeType = this._selectAnimeType;
                switch (this._selectAnimeType)
                {
                    case eAnimeType.Header:
                        {
                            this._animeStartPosition = new Vector3(-this.SLIDE_DISTANCE + this.HEADER_POS_OFFSET, base.gameObject.transform.localPosition.y, 0f);
                            break;
                        }
                    case eAnimeType.Title_Bar:
                        {
                            this._animeStartPosition = new Vector3(-this.SLIDE_DISTANCE + this.HEADER_POS_OFFSET, base.gameObject.transform.localPosition.y, 0f);
                            break;
                        }
                    case eAnimeType.From_Right_In:
                        {
                            this._animeStartPosition = new Vector3(this.SLIDE_DISTANCE, base.gameObject.transform.localPosition.y, 0f);
                            break;
                        }
                    case eAnimeType.From_Left_In:
                        {
                            this._animeStartPosition = new Vector3(-this.SLIDE_DISTANCE, base.gameObject.transform.localPosition.y, 0f);
                            break;
                        }
                }
                // The finish is read before SetStartPosition moves the object, so Init must run
                // while the object sits at its resting position; None has no case and leaves the
                // start as it was.
                this._animeFinishPosition = base.gameObject.transform.localPosition;
            }
            // With setPos false the object stays where it is until a play or SetStartPosition
            // moves it.
            if (setPos)
            {
                this.SetStartPosition();
            }
        }

        public void PlayInAnimation(bool isUpdateVisible = true)
        {
            if (!this._isInit)
            {
                return;
            }
            this._animeState = eAnimeState.In;
            this.CreateInAnimation();
            this._tweenPosition.PlayForward();
            // Coroutines can only start on an active object, hence the activeSelf check.
            if (base.gameObject.activeSelf && isUpdateVisible)
            {
                base.StartCoroutine(this.StartUpdateVisble());
            }
        }

        public void PlayOutAnimation(bool isUpdateVisible = true)
        {
            if (!this._isInit)
            {
                return;
            }
            this._animeState = eAnimeState.Out;
            this.CreateOutAnimation();
            this._tweenPosition.PlayForward();
            if (base.gameObject.activeSelf && isUpdateVisible)
            {
                base.StartCoroutine(this.StartUpdateVisble());
            }
        }

        /// <summary>
        /// Keeps one delegate: the first call creates the list and later calls replace element 0.
        /// </summary>
        public void SetInCallBack(EventDelegate eventDelegate)
        {
            if (this._inEventDelegate == null)
            {
                this._inEventDelegate = new List<EventDelegate>();
                this._inEventDelegate.Add(eventDelegate);
            }
            else
            {
                this._inEventDelegate[0] = eventDelegate;
            }
        }

        /// <summary>
        /// Same single-slot rule as SetInCallBack, for the out list.
        /// </summary>
        public void SetOutCallBack(EventDelegate eventDelegate)
        {
            if (this._outEventDelegate == null)
            {
                this._outEventDelegate = new List<EventDelegate>();
                this._outEventDelegate.Add(eventDelegate);
            }
            else
            {
                this._outEventDelegate[0] = eventDelegate;
            }
        }

        public void SetStartPosition()
        {
            base.gameObject.transform.localPosition = this._animeStartPosition;
        }

        /// <summary>
        /// Waits one frame, then deactivates and reactivates the object.
        /// </summary>
        private IEnumerator StartUpdateVisble()
        {
            yield return null;
            base.gameObject.SetActive(false);
            base.gameObject.SetActive(true);
        }

        public bool isInit
        {
            get
            {
                return this._isInit;
            }
        }

        private enum eAnimeState
        {
            In = 0,
            Out = 1
        }

        public enum eAnimeType
        {
            Header = 0,
            Title_Bar = 1,
            From_Right_In = 2,
            From_Left_In = 3,
            None = 4
        }
    }
}
