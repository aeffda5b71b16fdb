/*
 * Locates one MELVEFEN animation root under a GameObject and gives index-based access to motions,
 * planes, texts and GameObjects found inside it by path. A caller sizes a cache with a Create
 * method, fills slots with the matching Search method and reads them back with the Get method. The
 * Fild methods do the lookups, either from the root motion or from a given parent. Playback and
 * label callbacks are forwarded to the root motion, and static helpers bind, clear or test
 * callbacks on every label whose name starts with a prefix. FlashOperateStage adds in, wait and
 * out labels chosen by enum, and an extension method can change the reset mode before playing a
 * stage label.
 */
using UnityEngine;
using System.Collections;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
    /// <summary>
    /// Wraps one MELVEFEN root with indexed caches of motions, planes, texts and objects found by
    /// path.
    /// </summary>
    public class FlashOperate : MonoBehaviour 
    {
        /// <summary>
        /// Null until it is assigned in the inspector or found by SetFlash; flRootMotion and every
        /// lookup read it, so they throw while it is null.
        /// </summary>
        [SerializeField]
        FlRoot _flRoot;
        
        /// <summary>
        /// Each cache array is sized by its Create method, which replaces the array and drops
        /// earlier entries. Slots are filled by index through the Search methods and read by the
        /// Get methods, and an index outside the size throws.
        /// </summary>
        [SerializeField]
        FlMotion[]     _flMotions;

        [SerializeField]
        FlPlane[]      _flPlanes;

        [SerializeField]
        FlText[]        _flTexts;

        [SerializeField]
        GameObject[]        _flObjs;

        /// <summary>
        /// Stored here and pushed to the root motion through the sortOffset setter.
        /// </summary>
        [SerializeField]
        int _sortOffset = 10000;
        
        public FlRoot flRoot 
        {
            get{ return _flRoot; }
        }

        public FlMotion flRootMotion 
        {
            get{ return _flRoot.RootMotion; }
        }

        public int sortOffset 
        {
            get
            {
                return _sortOffset;
            }
            // The value is kept even when no root exists yet; SetFlash later reassigns the
            // property, so a root found afterwards still receives it.
            set
            {
                _sortOffset = value;
                if(_flRoot != null)
                {
                    _flRoot.RootMotion.SetSortOffset(_sortOffset);
                }
            }
        }
        
        protected virtual void Start () 
        {
            // Searches only when no root was set in the inspector or by an earlier SetFlash call,
            // so such a root is kept; an override of this virtual method must call it to keep this
            // behaviour.
            if(_flRoot == null)
            {
                SetFlash();
            }
        }

        //
        // 子階層を全て検索し.
        // 最初に見つかったRootを取得するます.
        //
        protected FlRoot SearchChildRoot()
        {
            // GetComponentInChildren also checks this GameObject itself and, by default, skips
            // inactive children.
            return this.GetComponentInChildren<FlRoot>();
        }

        //
        // 子階層を全て検索し.
        // 最初に見つかったRootを取得するます.
        //
        public void SetFlash()
        {
            _flRoot = SearchChildRoot();

            if(_flRoot != null)
            {
                // Assigning the property its own value pushes the stored offset onto the newly
                // found root motion.
                sortOffset = _sortOffset;
            }
        }

        //
        // Flashを設定します.
        //
        public void SetFlash(GameObject flashObj)
        {
            // Checks flashObj itself first, then its descendants; if neither has a root, _flRoot
            // becomes null and any earlier root is dropped.
            _flRoot = flashObj.GetComponent<FlRoot>();
            
            if(_flRoot == null)
            {
                _flRoot = flashObj.GetComponentInChildren<FlRoot>();
            }
            
            if(_flRoot != null)
            {
                sortOffset = _sortOffset;
            }
        }

        //
        // FlashのMotionを複数作ります.
        //
        public void CreateMotion(int max)
        {
            _flMotions = new FlMotion[max];
        }
        
        //
        // FlashのMotionを見つけます.
        //
        public void SearchMotion(int motionIdx, string path, bool fullMatch = false)
        {
            _flMotions[motionIdx] = FildUIMotion(path, fullMatch);
        }

        
        //
        // FlashのMotionを見つけます.
        //
        public void SearchMotionChild(int motionIdx, FlBase parentObj, string pathChild, bool fullMatch = false)
        {
            // Starts the search at parentObj's GameObject but passes this wrapper's root, unlike
            // FildUIMotion with a parent, which passes parent.Root.
            _flMotions[motionIdx] = FlUtility.FindUI<FlMotion>(flRoot, parentObj.GameObject, pathChild, fullMatch); 
        }
        
        //
        // FlashのMotionを取得します.
        //
        public FlMotion GetMotion(int motionIdx)
        {
            return _flMotions[motionIdx];
        }
        
       

        //
        // FlashのPlaneを複数作ります.
        //
        public void CreatePlane(int max)
        {
            _flPlanes = new FlPlane[max];
        }
        

        //
        // FlashのPlaneを見つけます.
        //
        public void SearchPlane(int planeIdx, string path, bool fullMatch = false)
        {
            _flPlanes[planeIdx] = FildUIPlane(path, fullMatch);
        }
        
        //
        // FlashのPlaneを見つけます.
        //
        public void SearchPlaneChild(int planeIdx, FlBase parentObj, string pathChild, bool fullMatch = false)
        {
            _flPlanes[planeIdx] = FlUtility.FindUI<FlPlane>(flRoot, parentObj.GameObject, pathChild, fullMatch); 
        }

        //
        // FlashのPlaneを取得します.
        //
        public FlPlane GetPlane(int planeIdx)
        {
            return _flPlanes[planeIdx];
        }
        

        //
        // FlashのTextを複数作ります.
        //
        public void CreateText(int max)
        {
            _flTexts = new FlText[max];
        }
        

        //
        // FlashのTextを見つけます.
        //
        public void SearchText(int planeIdx, string path, bool fullMatch = false)
        {
            _flTexts[planeIdx] = FildUIText(path, fullMatch);
        }
        
        //
        // FlashのTextを見つけます.
        //
        public void SearchTextChild(int textIdx, FlBase parentObj, string pathChild, bool fullMatch = false)
        {
            _flTexts[textIdx] = FlUtility.FindUI<FlText>(flRoot, parentObj.GameObject, pathChild, fullMatch); 
        }

        //
        // FlashのTextを取得します.
        //
        public FlText GetText(int textIdx)
        {
            return _flTexts[textIdx];
        }
        

        //
        // Flashのオブジェクトを複数作ります.
        //
        public void CreateObj(int max)
        {
            _flObjs = new GameObject[max];
        }
        
        //
        // Flashのオブジェクトを見つけます.
        //
        public void SearchObj(int planeIdx, string path, bool fullMatch = false)
        {
            // Searches from flRoot's own GameObject rather than from the root motion's GameObject
            // used by the other Search methods.
            _flObjs[planeIdx] = FildUIObj(path, fullMatch);
        }
        
        //
        // Flashのオブジェクトを見つけます.
        //
        public void SearchObjChild(int ObjIdx, FlBase parentObj, string pathChild, bool fullMatch = false)
        {
            // Searches from the parent given.
            _flObjs[ObjIdx] = FlUtility.Find(parentObj.GameObject, pathChild, fullMatch); 
        }

        //
        // Flashのオブジェクトを取得します.
        //
        public GameObject GetObj(int ObjIdx)
        {
            return _flObjs[ObjIdx];
        }
        
        
        //
        // Flashのアニメーションを再生します.
        //
        public virtual void Play(string label)
        {
            // Virtual, so the enum-based Play in FlashOperateStage also goes through any override.
            flRootMotion.SetMotionPlay(label);
        }
        
        //
        // Flashの子階層のアニメーションの挙動を設定します.
        //
        public void SetResetModeTypeChild(string path, FlMotion.ResetModeTypes resetModeType)
        {
            // Uses partial matching; when no motion is found, the call does nothing.
            FlMotion find = FildUIMotion(path);
            if(find != null)
            {
                find.SetResetModeType(resetModeType);
            }
        }
        
        //
        // FlashのFlMotionを見つけます.
        //
        public FlMotion FildUIMotion(string path, bool fullMatch = false)
        {
            // The Fild overloads without a parent start at the root motion's GameObject with this
            // wrapper's root; the overloads with a parent use the parent's own Root and
            // GameObject, so they can search under a different root.
            return FlUtility.FindUI<FlMotion>(flRoot, flRootMotion.GameObject, path, fullMatch); 
        }

        //
        // FlashのFlMotionを見つけます.
        //
        public FlMotion FildUIMotion(FlBase parent, string path, bool fullMatch = false)
        {
            return FlUtility.FindUI<FlMotion>(parent.Root, parent.GameObject, path, fullMatch); 
        }

        //
        // FlashのFlPlaneを見つけます.
        //
        public FlPlane FildUIPlane(string path, bool fullMatch = false)
        {
            return FlUtility.FindUI<FlPlane>(flRoot, flRootMotion.GameObject, path, fullMatch);
        }
        
        //
        // FlashのFlPlaneを見つけます.
        //
        public FlPlane FildUIPlane(FlBase parent, string path, bool fullMatch = false)
        {
            return FlUtility.FindUI<FlPlane>(parent.Root, parent.GameObject, path, fullMatch);
        }
        
        //
        // Flashの見つけます.
        //
        public FlText FildUIText(string path, bool fullMatch = false)
        {
            return FlUtility.FindUI<FlText>(flRoot, flRootMotion.GameObject, path, fullMatch);
        }
        
        //
        // Flashの見つけます.
        //
        public FlText FildUIText(FlBase parent, string path, bool fullMatch = false)
        {
            return FlUtility.FindUI<FlText>(parent.Root, parent.GameObject, path, fullMatch);
        }
        
        //
        // Flashのオブジェクトを見つけます.
        //
        public GameObject FildUIObj(string path, bool fullMatch = false)
        {
            // Starts at flRoot's GameObject rather than at the root motion's GameObject, unlike
            // the other Fild overloads without a parent.
            return FlUtility.Find(flRoot.gameObject,path,fullMatch); 
        }

        //
        // Flashのオブジェクトを見つけます.
        //
        public GameObject FildUIObj(FlBase parent, string path, bool fullMatch = false)
        {
            return FlUtility.Find(parent.GameObject, path,fullMatch);
        }

        //
        // アニメーションのコールバックを指定関数に設定します.
        //
        public virtual void SetActionCallBack(string labelName, System.Action action , FlMotionActionTypes actiontype = FlMotionActionTypes.End)
        {
            // Defaults to End, the same default as ResetActionCallBack, so a matching pair of
            // calls without a type addresses the same slot.
            flRootMotion.SetAction(labelName, action, actiontype);
        }
        
        //
        // アニメーションのコールバックを指定関数に設定します.
        //
        public virtual void ResetActionCallBack(string labelName, FlMotionActionTypes actiontype = FlMotionActionTypes.End)
        {
            flRootMotion.SetAction(labelName, null, actiontype);
        }
        
        //
        // アニメーションのコールバックを指定関数に設定します.
        //
        public virtual void SetActionCallBack<T>(string labelName, System.Action<T> action , T arg, FlMotionActionTypes actiontype = FlMotionActionTypes.End)
        {
            // The generic overloads bind their arguments into a parameterless closure when the
            // callback is registered, so the root motion only ever receives a plain Action.
            flRootMotion.SetAction(labelName, () =>
                                   {
                                        action(arg);
                                   }, actiontype);
        }
        
        //
        // アニメーションのコールバックを指定関数に設定します.
        //
        public virtual void SetActionCallBack<T1, T2>(string labelName, System.Action<T1, T2> action , T1 arg1, T2 arg2, FlMotionActionTypes actiontype = FlMotionActionTypes.End)
        {
            flRootMotion.SetAction(labelName, () =>
                                   {
                action(arg1, arg2);
            }, actiontype);
        }
        
        //
        // アニメーションのコールバックを指定関数に設定します.
        //
        public virtual void SetActionCallBack<T1, T2, T3>(string labelName, System.Action<T1, T2, T3> action , T1 arg1, T2 arg2, T3 arg3, FlMotionActionTypes actiontype = FlMotionActionTypes.End)
        {
            flRootMotion.SetAction(labelName, () =>
                                   {
                action(arg1, arg2, arg3);
            }, actiontype);
        }
        
        
        public void SetLabelCallBackAll(System.Action<int> action, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_", int digit = 2 , bool lengthCheck = true)
        {
            // The instance form applies the static helper to this wrapper's root motion.
            SetLabelCallBackAll(flRootMotion, action, actiontype, name, digit, lengthCheck);
        }
        
        public static void SetLabelCallBackAll(FlMotion motion, System.Action<int> action, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_", int digit = 2 , bool lengthCheck = true)
        {
            // With the defaults, count is 3 + 2 = 5, so only labels exactly five characters long
            // pass when lengthCheck is true.
            int count = name.Length + digit; //se_ 

            FlMotionParameter param = motion.Parameter;
            
            foreach ( var label in param.LabelParamList) 
            {
                if(lengthCheck)
                {
                    if(label.Name.Length != count)
                    {
                        continue;
                    }
                }
                
                if (label.Name.StartsWith(name))
                {
                    // For example, label "se_07" gives "07". With lengthCheck false, a matching
                    // label shorter than name.Length + digit throws here.
                    string session_no_str = label.Name.Substring(name.Length, digit);
                    
                    // The digits must parse as an int or int.Parse throws. Because _noIdx is
                    // declared inside the loop, each closure keeps its own number, so "se_07"
                    // calls action(7).
                    int _noIdx = int.Parse(session_no_str);
                    
                    motion.SetAction(label.Name,  () =>
                                     {
                        action(_noIdx);
                    }, actiontype );
                }
            }
        }        
        
        public static void SetLabelCallBackAllStr(FlMotion motion, System.Action<string> action, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_", int removeDigit = 3)
        {
            FlMotionParameter param = motion.Parameter;
            
            foreach ( var label in param.LabelParamList) 
            {
                if (label.Name.StartsWith(name))
                {
                    // Cuts the last removeDigit characters, so "se_hit_01" with removeDigit 3
                    // gives "se_hit"; a matching label shorter than removeDigit throws.
                    string se_name = label.Name.Substring(0, label.Name.Length - removeDigit);
                    
                    motion.SetAction(label.Name,  () =>
                                     {
                        action(se_name);
                    }, actiontype );
                }
            }
        }

        public static void SetLabelCallBackAllStr(FlMotion motion, System.Action<string, string> action, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_", int removeDigit = 3)
        {
            FlMotionParameter param = motion.Parameter;

            foreach ( var label in param.LabelParamList) 
            {
                if (label.Name.StartsWith(name))
                {
                    string se_name = label.Name.Substring(0, label.Name.Length - removeDigit);
                    
                    // Both the full label and the trimmed name are passed, so one handler can tell
                    // apart labels that trim to the same name.
                    string labelName = label.Name;
                    
                    motion.SetAction(label.Name,  () =>
                        {
                            action(labelName, se_name);
                        }, actiontype );
                }
            }
        }

        public static void ClearCallback(FlMotion motion, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_")
        {
            FlMotionParameter param = motion.Parameter;

            foreach ( var label in param.LabelParamList) 
            {
                if (label.Name.StartsWith(name))
                {
                    // Clears only the table for the chosen action type, and only on labels with
                    // the prefix; any other actiontype value clears nothing.
                    switch(actiontype) 
                    {
                        case FlMotionActionTypes.Start:
                            label.ActionStartTable.Clear();
                            break;
                        case FlMotionActionTypes.Loop:
                            label.ActionLoopTable.Clear();
                            break;
                        case FlMotionActionTypes.End:
                            label.ActionEndTable.Clear();
                            break;
                    }
                }
            }
        }
        
        public static bool IsCallbackAlreadySetting(FlMotion motion, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_")
        {
            FlMotionParameter param = motion.Parameter;

            foreach ( var label in param.LabelParamList) 
            {
                // Labels without the prefix are ignored even when they hold callbacks.
                if (label.Name.StartsWith(name))
                {
                    System.Collections.Hashtable table = null;
                    
                    switch(actiontype) 
                    {
                        case FlMotionActionTypes.Start:
                            table = label.ActionStartTable;
                            break;
                        case FlMotionActionTypes.Loop:
                            table = label.ActionLoopTable;
                            break;
                        case FlMotionActionTypes.End:
                            table = label.ActionEndTable;
                            break;
                    }

                    // table stays null for action types outside the three cases, and such a label
                    // is skipped.
                    if(table != null)
                    {
                        if(table.Count >= 1)
                        {
                            // Returns at the first matching label that has at least one entry, and
                            // false when none has any.
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }
    }
    
    /// <summary>
    /// Plays and switches labels by eLabelType through a static table, and sets textures on cached
    /// planes.
    /// </summary>
    public class FlashOperateStage : FlashOperate
    { 
        /// <summary>
        /// StageFlashAnim内と同期しているため変更禁止
        /// </summary>
        public enum eLabelType
        {
            /// <summary>
            /// The enum values index _staticActionTable; Max is the table size, and passing it to
            /// Play or ChangeCheckNamingRule throws.
            /// </summary>
            In,
            Wait,
            Out,
            Max
        }

        private static string[] _staticActionTable;

		static FlashOperateStage()
		{
			// The static constructor runs once before the type is first used, so the table is
			// always filled before Play reads it.
			InitActionTable();
		}

		private static void InitActionTable()
		{
			_staticActionTable = new string[(int)eLabelType.Max];

			_staticActionTable [(int)eLabelType.In] = "in";
			_staticActionTable [(int)eLabelType.Wait] = "wait";
			_staticActionTable [(int)eLabelType.Out] = "out";
		}
        
        public void Play(eLabelType labelType)
        {
            // Goes through the virtual Play(string), so overrides also apply to enum-based
            // playback.
            Play(_staticActionTable[(int)labelType]);
        }
        
        public void ChangeCheckNamingRule(string label)
        {
            // The extension method also plays the label, so no separate Play call is needed.
            flRootMotion.ChangeCheckNamingRule(label);
        }
        
        public void ChangeCheckNamingRule(eLabelType labelType)
        {
            flRootMotion.ChangeCheckNamingRule(_staticActionTable[(int)labelType]);
        }


        /// <summary>
        /// RootsceneのStagePlaneTaxCharaCardにテクスチャを設定
        /// </summary>
        public void SetPlaneTaxCharaBase(int index, Texture2D texture)
        {
            // The slot must already be filled through CreatePlane and SearchPlane; an empty slot
            // throws on the call below.
            FlPlane flPlane = GetPlane(index);
            
            flPlane.SetOuterResizeTexture(texture, null, false, false);
        }

        /// <summary>
        /// RootsceneのStagePlaneTaxCharaCardにテクスチャを設定
        /// </summary>
        public void SetPlaneTaxCharaCard(int index, Texture2D texture)
        {
            FlPlane flPlane = GetPlane(index);
            
            // Differs from SetPlaneTaxCharaBase only in the arguments passed to
            // SetOuterResizeTexture.
            flPlane.SetOuterResizeTexture(texture, null, false, true, 0f, 0f, 0f, 0f, false);
        }

    }
    
    static public  class FlashToUnityExtension
    {
        private const string STAGE_ID = "_stg_";
        private const int VIEW_LENGTH = 3;
        private const string DEFAULT_VIEW = "";

        /// <summary>
        /// For a stage label, switches the reset mode to None; then plays the label.
        /// </summary>
        static public void ChangeCheckNamingRule(this FlMotion motion, string labelName)
        {
            // Labels without the stage prefix are played unchanged.
            if(labelName.StartsWith(STAGE_ID)) {
                // Takes the three characters after "_stg_"; a label with fewer than three
                // characters after the prefix throws.
                string front = labelName.Substring(STAGE_ID.Length, VIEW_LENGTH);
                if(front.Contains(DEFAULT_VIEW)) {
                    // The reset mode is only set here and is never restored, so it stays None for
                    // later plays of this motion.
                    motion.SetResetModeType(FlMotion.ResetModeTypes.None);
                }
                
            }
            
            // Plays in every case, after any reset-mode change.
            motion.SetMotionPlay(labelName); 
        } 
    }
}
