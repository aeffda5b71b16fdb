// Stand-in for NGUI's EventDelegate: a callback or a target's method found by name, with its parameters, and lists of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        [NonSerialized] private object mValue;

        public Parameter() { }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        public Parameter(object val)
        {
            mValue = val;
        }

        // A value set directly wins; otherwise the named property or field of obj, or obj itself.
        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if (obj != null && !string.IsNullOrEmpty(field))
                {
                    Type t = obj.GetType();
                    PropertyInfo p = t.GetProperty(field);
                    if (p != null) return p.GetValue(obj, null);
                    FieldInfo f = t.GetField(field);
                    if (f != null) return f.GetValue(obj);
                }
                if (obj != null) return obj;
                return null;
            }
            set
            {
                mValue = value;
            }
        }
    }

    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    [SerializeField] private Parameter[] mParameters;
    public bool oneShot = false;

    [NonSerialized] private Callback mCachedCallback;
    [NonSerialized] private bool mRawDelegate;
    [NonSerialized] private MethodInfo mMethod;
    [NonSerialized] private bool mCached;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public string methodName
    {
        get { return mMethodName; }
        set { Set(mTarget, value); }
    }

    public Parameter[] parameters
    {
        get
        {
            if (!mCached) Cache();
            return mParameters;
        }
    }

    public bool isValid
    {
        get { return mRawDelegate ? mCachedCallback != null : (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    private void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mParameters = null;
        mCachedCallback = null;
        mRawDelegate = false;
        mMethod = null;
        mCached = false;
    }

    // A callback on a MonoBehaviour is kept as its target and method name, as NGUI does; any other callback is kept raw.
    private void Set(Callback call)
    {
        Clear();
        if (call == null) return;
        mCachedCallback = call;
        mTarget = call.Target as MonoBehaviour;
        mRawDelegate = ReferenceEquals(mTarget, null);
        mMethodName = mRawDelegate ? null : call.Method.Name;
        mParameters = new Parameter[0];
        mCached = true;
    }

    private void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    // Finds the named method on the target (public or not, on the class or a base class) and gives each of its parameters a slot.
    private void Cache()
    {
        mCached = true;
        if (mCachedCallback != null) return;
        mMethod = null;
        if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
        {
            if (mParameters == null) mParameters = new Parameter[0];
            return;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == mMethodName && !m.IsGenericMethodDefinition) { mMethod = m; break; }
            }
        }
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            if (mParameters == null) mParameters = new Parameter[0];
            return;
        }
        ParameterInfo[] infos = mMethod.GetParameters();
        if (mParameters == null || mParameters.Length != infos.Length)
        {
            Parameter[] old = mParameters;
            mParameters = new Parameter[infos.Length];
            for (int i = 0; i < infos.Length; i++)
                mParameters[i] = old != null && i < old.Length && old[i] != null ? old[i] : new Parameter();
        }
        for (int i = 0; i < infos.Length; i++)
            if (mParameters[i] == null) mParameters[i] = new Parameter();
    }

    public bool Execute()
    {
        if (!mCached) Cache();
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mMethod == null || mTarget == null) return false;
        object[] args = new object[mParameters.Length];
        for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] != null ? mParameters[i].value : null;
        try
        {
            mMethod.Invoke(mTarget, args);
        }
        catch (ArgumentException e)
        {
            Debug.LogError("Failed to call " + mTarget.GetType() + "." + mMethodName + ": " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback)
        {
            Callback callback = (Callback)obj;
            if (callback.Equals(mCachedCallback)) return true;
            if (mRawDelegate) return false;
            return mTarget == callback.Target as MonoBehaviour && string.Equals(mMethodName, callback.Method.Name);
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
        {
            if (ReferenceEquals(this, del)) return true;
            if (mRawDelegate || del.mRawDelegate) return mRawDelegate == del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

    // Runs every delegate of the list; one-shot delegates are removed after they run.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list)
            if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (ev == null) return;
        if (ev.mCachedCallback != null && (ev.mRawDelegate || ev.mTarget == null))
        {
            Add(list, ev.mCachedCallback, oneShot);
            return;
        }
        if (list == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        // The copy shares the original's parameter objects, so values set on them later still reach the call.
        EventDelegate copy = new EventDelegate(ev.mTarget, ev.mMethodName);
        copy.mCachedCallback = ev.mCachedCallback;
        copy.mCached = ev.mCachedCallback != null;
        if (ev.mParameters != null && ev.mParameters.Length > 0)
        {
            copy.mParameters = new Parameter[ev.mParameters.Length];
            for (int i = 0; i < ev.mParameters.Length; i++) copy.mParameters[i] = ev.mParameters[i];
        }
        else if (copy.mCached)
        {
            copy.mParameters = new Parameter[0];
        }
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
