/*
 * Shows a caption frame that slides in, waits for a touch, then slides out, with the normal text
 * frame hidden while it is up. _state moves from Non to In in ExecCommand, from In to Wait when
 * the in tween finishes, from Wait to Out on a touch, and back to Non in OnCompleteCommand. The
 * tweens live on the Situation object, and DestroyAnimation removes both at each phase change. In
 * auto-play, a WaitComponent briefly blocks the touch that starts the out phase.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Story
{
    namespace Command
    {
        public class Situation : Base
        {
            /// <summary>
            /// Number of frames the auto-play block lasts, counted by WaitComponent.
            /// </summary>
            const int maxTimeCount = 20;
            

            private UISprite _frameSprite;
            private UILabel _captionLabel;
            private Regex _deleteDoubleQuotation;

            private TweenPosition _slideAnimation;
            private TweenAlpha _fadeAnimation;

            private AnimationState _state;

            private GameObject _situation;

            private bool _waitFlagForAutoPlay;

            public Situation()
            {
            }

            public override void OnLoad()
            {
                _situation = GameObject.Find("Situation");
                _frameSprite = _situation.GetComponent<UISprite>();

                _captionLabel = GameObject.Find("Caption").GetComponent<UILabel>();

                // Strips one pair of surrounding quotes, so a caption written as "Hi" becomes Hi;
                // text without both quotes stays unchanged.
                _deleteDoubleQuotation = new Regex("^\"(.*)\"$");

                _state = AnimationState.Non;

                base.OnLoad();
            }

            private void AddInAnimation()
            {
                _slideAnimation = _situation.AddComponent<TweenPosition>();
                // Slides in from 200 units to the right of its resting place to 0 over 0.4 s; only
                // the in slide calls OnCompleteInAnimation.
                _slideAnimation.from = new Vector3(200, 0, 0);
                _slideAnimation.to = new Vector3(0, 0, 0);
                _slideAnimation.duration = 0.4f;
                _slideAnimation.SetOnFinished(OnCompleteInAnimation);

                _fadeAnimation = _situation.AddComponent<TweenAlpha>();
                _fadeAnimation.from = 0;
                _fadeAnimation.duration = 0.4f;
            }

            private void AddOutAnimation()
            {
                _slideAnimation = _situation.AddComponent<TweenPosition>();
                _slideAnimation.from = new Vector3(0, 0, 0);
                _slideAnimation.to = new Vector3(-200, 0, 0);
                _slideAnimation.duration = 0.4f;
                _slideAnimation.SetOnFinished(delegate()
                {
                    SetFrameVisible(false);
                    OnCompleteCommand();
                });

                _fadeAnimation = _situation.AddComponent<TweenAlpha>();
                _fadeAnimation.to = 0;
                _fadeAnimation.duration = 0.4f;
            }

            public override void ExecCommand()
            {
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
                Manager.Instance.SetTextFrameVisible(false);

                // SetFrameVisible also zeroes the alpha, so the fade from 0 starts on an invisible
                // frame.
                SetFrameVisible(true);

                _captionLabel.text = _deleteDoubleQuotation.Replace(_args[0], "$1");

                AddInAnimation();

                _state = AnimationState.In;
            }

            void DestroyAnimation()
            {
                GameObject.Destroy(_fadeAnimation);
                GameObject.Destroy(_slideAnimation);

                _fadeAnimation = null;
                _slideAnimation = null;
            }

            public void OnCompleteInAnimation()
            {
                DestroyAnimation();
                _state = AnimationState.Wait;

                // Pins the frame at full alpha and the origin, which is the end state, once its
                // tweens are removed.
                _frameSprite.alpha = 1.0f;
                _frameSprite.transform.position = new Vector3(0, 0, 0);

                // In auto-play, touches are ignored for maxTimeCount frames; the wait's completion
                // only clears the flag, so the out phase still starts from OnTouchDelegate.
                if (Manager.Instance.IsAutoPlay())
                {
                    _waitFlagForAutoPlay = true;
                    GameObject storyScene = Manager.Instance.storyScene.gameObject;
                    WaitComponent comp = storyScene.GetComponent<WaitComponent>();

                    // Reuses the scene's WaitComponent, replacing any callback it still holds.
                    if (comp == null)
                    {
                        comp = storyScene.AddComponent<WaitComponent>();
                    }

                    comp._timeCount = 0;
                    comp._maxTimeCount = maxTimeCount;
                    comp._waitComplete = delegate()
                    {
                        _waitFlagForAutoPlay = false;
                    };
                }
            }

            protected override void OnCompleteCommand()
            {
                // Called from the out slide's finish; afterwards the frame is hidden and the state
                // returns to Non for the next caption.
                DestroyAnimation();

                _state = AnimationState.Non;

                SetFrameVisible(false);

                base.OnCompleteCommand();
            }

            void PlayOutAnimation()
            {
                AddOutAnimation();
                _state = AnimationState.Out;
            }

            public override bool OnTouchDelegate()
            {
                switch (_state)
                {
                    // Touches during either slide return true without acting.
                    case AnimationState.In:
                        break;

                    case AnimationState.Wait:
                        if (!_waitFlagForAutoPlay)
                            PlayOutAnimation();
                        break;

                    case AnimationState.Out:
                        break;

                    // Non means no caption is running, so the result follows
                    // Constants.INTERCEPT_TOUCH.
                    default:
                        return Constants.INTERCEPT_TOUCH;
                }

                return true;
            }

            private void SetFrameVisible(bool visible)
            {
                _situation.SetActive(visible);
                // Alpha is zeroed both when showing and when hiding.
                _frameSprite.alpha = 0;
            }
        }
    }
}
