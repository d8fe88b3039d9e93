// Stands in for NGUI's EventDelegate: a call wired up on a widget (a button's onClick, a tween's
// onFinished), either a C# callback or a method of a target component named as the inspector
// does, with a value for each parameter of that method (e.g. GameGUI.LoadSpecifikLevel(string)).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// One argument of a named method; its value is passed when the delegate runs.
    /// </summary>
    public class Parameter
    {
        public object value;
    }

    private MonoBehaviour mTarget;
    private MethodInfo mMethod;
    private Callback mCallback;

    /// <summary>
    /// One per parameter of the target method, made empty when the delegate is created.
    /// </summary>
    public Parameter[] parameters = new Parameter[0];

    public EventDelegate(Callback call)
    {
        this.mCallback = call;
    }

    /// <summary>
    /// The method is looked up by name on the target's type, private ones included; of overloads,
    /// the first found is taken.
    /// </summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.mTarget = target;
        if (target != null)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName)
                {
                    this.mMethod = method;
                    break;
                }
            }
        }
        if (this.mMethod != null)
        {
            this.parameters = new Parameter[this.mMethod.GetParameters().Length];
            for (int i = 0; i < this.parameters.Length; i++)
            {
                this.parameters[i] = new Parameter();
            }
        }
    }

    /// <summary>
    /// Runs the callback, or the target's method while the target exists.
    /// </summary>
    public void Execute()
    {
        if (this.mCallback != null)
        {
            this.mCallback();
            return;
        }
        if (this.mTarget == null || this.mMethod == null)
        {
            return;
        }
        object[] args = new object[this.parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = this.parameters[i].value;
        }
        this.mMethod.Invoke(this.mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>
    /// Runs every delegate of the list, in order. Delegates added or removed while it runs count
    /// from the next time.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }

    /// <summary>
    /// Makes the callback the list's only delegate.
    /// </summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}
