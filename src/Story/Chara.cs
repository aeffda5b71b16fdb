/*
 * Replaces the story character shown at a screen position with a new character ID, attribute type
 * and face. Before the swap, any object already named with the new ID is reset and given the
 * slot's name, so the ID name moves to the target slot. The target slot then either fades out,
 * swaps and fades back in, fades in from invisible, or swaps at once. Every path ends in
 * OnCompleteFadeOut, which applies the setup and finishes the command.
 */
using UnityEngine;
using Stage;

namespace Story
{
    namespace Command
    {
        public class Chara : Base
        {
            /// <summary>
            /// One-shot switch. When true, the next ExecCommand skips every tween and swaps
            /// straight away, then clears the flag back to false.
            /// </summary>
            public bool noFade;

            public Chara()
            {

            }

            public override void OnLoad()
            {

            }


            public override void ExecCommand()
            {

                // Arguments are character ID, position suffix, attribute type and face ID.
                // _args[0] is parsed here as the ID and is also used unparsed as an object name.
                int charaID = int.Parse(_args[0]);
                string position = _args[1];
                int type = int.Parse(_args[2]);
                int face = int.Parse(_args[3]);

                // 差し込むキャラを探して入れ替え
                StoryCharacter changeChara = Manager.Instance.GetCharacterWithName(_args[0]);
                if (changeChara != null)
                {
                    // A character already carrying the ID name is reset and renamed to the slot
                    // name (position "L" gives "CharaL"). This leaves only the target slot with
                    // the ID name afterwards.
                    changeChara.Setup(0, 1, 0);	//CharaID , AttributeType , FaceID
                    changeChara.name = "Chara" + position;
                }

                //入れ替え対象のキャラを探す
                StoryCharacter chara = Manager.Instance.GetCharacterWithPos(position);
                UITexture charaTexture = chara.GetComponent<UITexture>();


                Manager.Instance.SetTouchDelegate(OnTouchDelegate);

                // nofade指定などで差し込み対象が入れ替え用のオブジェクト（つまり差し込み先＝差し込みキャラ）の場合フェードアウトをしない
                if (noFade)
                {
                    noFade = false;
                    OnCompleteFadeOut(chara, charaID, type, face);
                }
                else
                {

                    // Fades run when the slot object no longer has its plain slot name, meaning it
                    // shows a character, or when it is the object renamed above. Otherwise it is
                    // an idle slot and is only set up.
                    if (chara.name != "Chara" + position || chara == changeChara) //既に表示中と想定
                    {
                        // 現在チャラフェード中だったら殺しちゃう
                        TweenAlpha tweenAlpha = chara.gameObject.GetComponent<TweenAlpha>();
                        // Only the first TweenAlpha found is stopped and destroyed, so an earlier
                        // fade on this object cannot keep running against the new one.
                        if (tweenAlpha != null)
                        {
                            tweenAlpha.enabled = false;
                            Object.Destroy(tweenAlpha);
                        }

                        // 画像ロードされていなければ画像が取れていればフェードイン、取れていなければフェードアウト・イン
                        if (charaTexture.alpha != 0f)
                        {
                            // Visible character: fade out over 0.3 s, swap the character while it
                            // is at alpha 0, then fade in over 0.3 s.
                            TweenAlpha fadeout = chara.gameObject.AddComponent<TweenAlpha>();
                            fadeout.from = 1f;	//始めの透過度
                            fadeout.to = 0f;	//最終透過度
                            fadeout.duration = 0.3f; //かかる時間予定

                            //事前に表情を0にしておく
                            chara.SetFace(0, 0f, 0f);
                            fadeout.SetOnFinished(delegate ()
                            {
                                // reservedFadein stays true from the swap until the fade-in ends.
                                // The command itself already completes inside OnCompleteFadeOut,
                                // before the fade-in has started.
                                chara.reservedFadein = true;
                                OnCompleteFadeOut(chara, charaID, type, face);
                                Object.Destroy(fadeout);

                                TweenAlpha fadein = chara.gameObject.AddComponent<TweenAlpha>();
                                fadein.from = 0f;	//始めの透過度
                                fadein.to = 1f;	//最終透過度
                                fadein.duration = 0.3f; //かかる時間予定
                                fadein.SetOnFinished(delegate ()
                                {
                                    chara.LoadFace();
                                    Object.Destroy(fadein);
                                    chara.reservedFadein = false;
                                });
                            });
                        }
                        else
                        {
                            // Already at alpha 0: the fade-in starts now and the swap below runs
                            // in the same call, so the new image rises from invisible.
                            TweenAlpha fadein = chara.gameObject.AddComponent<TweenAlpha>();
                            fadein.from = 0f;  //始めの透過度
                            fadein.to = 1f;    //最終透過度
                            fadein.duration = 0.3f; //かかる時間予定
                            fadein.SetOnFinished(delegate ()
                            {
                                chara.LoadFace();
                                Object.Destroy(fadein);
                            });

                            OnCompleteFadeOut(chara, charaID, type, face);
                        }
                    }
                    else
                    {
                        //入れ替え先と入れ替え予定が同じコマンドだった場合は入れ替えるだけ
                        OnCompleteFadeOut(chara, charaID, type, face);
                        // The face is loaded directly here because no fade-in callback exists on
                        // this path to do it.
                        chara.LoadFace();
                    }

                }

            } //end OnExecCommand


            /// <summary>
            /// Final step of every path. It gives the object the ID name from _args[0], applies ID,
            /// type and face, saves the face and completes the command. This is why it must run
            /// only once per execution.
            /// </summary>
            public void OnCompleteFadeOut(StoryCharacter chara, int charaID, int type, int face)
            {
                chara.name = _args[0];
                chara.Setup(charaID, type, face);	//CharaID , AttributeType , FaceID
                chara.SaveFace();

                base.OnCompleteCommand();
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }

        } //endclass Chara
    } //end namespace Command

} //end namespace Story
