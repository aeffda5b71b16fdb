// Stand-in for NGUI's EventDelegate: what a button, toggle or tween calls when it fires: a callback, or a method of a
// component named by its name and called with the values set in its parameters.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    // A value handed to the named method: the value set, or else the object given.
    public class Parameter
    {
        public UnityEngine.Object obj;
        private object _value;

        public Parameter() { }

        public Parameter(object value) { _value = value; }

        // The game names no member of the object (field is always null): the object itself is handed over.
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; }

        public object value
        {
            get { return _value ?? obj; }
            set { _value = value; }
        }
    }

    private readonly Callback _callback;
    private readonly MonoBehaviour _target;
    private string _methodName;
    private MethodInfo _method;
    private Parameter[] _parameters;

    public EventDelegate(Callback callback) { _callback = callback; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _methodName = methodName;
    }

    public string methodName
    {
        get { return _methodName; }
        set
        {
            _methodName = value;
            _method = null;
            _parameters = null;
        }
    }

    // One value for each parameter of the named method.
    public Parameter[] parameters
    {
        get
        {
            if (_parameters == null)
            {
                MethodInfo method = Method();
                _parameters = new Parameter[method != null ? method.GetParameters().Length : 0];
                for (int i = 0; i < _parameters.Length; i++) _parameters[i] = new Parameter();
            }
            return _parameters;
        }
    }

    // The named method of the target's class or a class it derives from, public or not.
    private MethodInfo Method()
    {
        if (_method == null && (object)_target != null)
        {
            for (System.Type type = _target.GetType(); type != null && _method == null; type = type.BaseType)
                _method = type.GetMethod(_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (_method == null) Debug.LogError("EventDelegate: " + _target.GetType() + " has no method " + _methodName);
        }
        return _method;
    }

    public void Execute()
    {
        if (_callback != null)
        {
            _callback();
            return;
        }
        if (_target == null || Method() == null) return;
        object[] values = new object[parameters.Length];
        for (int i = 0; i < values.Length; i++) values[i] = _parameters[i].value;
        try
        {
            _method.Invoke(_target, values);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    // Calls each of the list, in order; a change to the list made by a call takes effect on the next run.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate item in list.ToArray())
            if (item != null) item.Execute();
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        Set(list, new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, EventDelegate item)
    {
        list.Clear();
        list.Add(item);
    }

    // Adds the callback unless the list holds it already.
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (!list.Exists(item => item != null && item._callback == callback)) list.Add(new EventDelegate(callback));
    }

    public static void Remove(List<EventDelegate> list, Callback callback)
    {
        list.RemoveAll(item => item != null && item._callback == callback);
    }
}
