/*
 * Lazily created singleton that holds at most one control per concrete type. Initial registers
 * factories for nine control types. GetControl creates a missing control from its factory and
 * calls its Initial, while QueryControl only reads what already exists. AddControl stores a
 * control made elsewhere. Both creation paths can link the control to its view through
 * ViewContainer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class ControlContainer 
{
	private ControlContainer()
	{
	}

    static ControlContainer _instance = null;
	/// <summary>
	/// Keyed by the control's runtime type; holds at most one instance per type.
	/// </summary>
	public Dictionary<Type, IControl> dicAllControls = new Dictionary<Type, IControl>();

	public Dictionary<Type, CrontrolCreator> dicAllControlFactories = new Dictionary<Type, CrontrolCreator>();
	public static ControlContainer Instance {
		get {
			if (_instance == null)
			{
				_instance = new ControlContainer();
				// Factories are registered the first time Instance is read.
				_instance.Initial();
			}
			return _instance;
		}
	}

	void Initial()
	{
		RegistControllCreator<LobbyControl>();
        RegistControllCreator<SettingControl>();
        RegistControllCreator<FeedbackControl>();
        RegistControllCreator<LoginControl>();
        RegistControllCreator<ConnectionControl>();
		RegistControllCreator<ResultControl>();
        RegistControllCreator<WarningControl>();
        RegistControllCreator<HonorControl>();
        RegistControllCreator<DebugControl>();

    }

    void RegistControllCreator<T>() where T : IControl , new()
    {
        // If a type is registered twice, the first factory is kept.
        if (!dicAllControlFactories.ContainsKey(typeof(T)))
        {
            dicAllControlFactories[typeof(T)] = GetControlCreator<T>();
        }
    }

    public delegate IControl CrontrolCreator(bool bAutoCreateView);
    CrontrolCreator GetControlCreator<T>() where T : IControl , new()
    {
        return new CrontrolCreator((bAutoCreateView) =>
        {
            T t = new T();
            // When bAutoCreateView is set, the control is linked to its view before GetControl
            // stores it and calls its Initial.
            if (t != null && bAutoCreateView)
            {
                TryLinkControlWithView(t);
            }
            return t;
        });
    }

    /// <summary>
    /// Never creates anything; returns null when no control of type T has been stored.
    /// </summary>
    public T QueryControl<T>() where T : IControl
    {
        Type controlType = typeof(T);
        IControl xControl = null;
        //先看看已经存在没
        if (dicAllControls.ContainsKey(controlType))
        {
            xControl = dicAllControls[controlType];
        }
        return (T)xControl;
    }

    public T GetControl<T>(bool bAutoCreateView = false) where T : IControl
	{
        Type controlType = typeof(T);
        IControl xControl = null;
        //先看看已经存在没
        if (dicAllControls.ContainsKey(controlType))
        {
            xControl = dicAllControls[controlType];
        }

        //已经存在了（单例）直接返回之
        //不存在但是有注册新建函数则调用新建函数新建之
        if (xControl == null && dicAllControlFactories.ContainsKey(controlType))
        {
            xControl = dicAllControlFactories[controlType](bAutoCreateView);
            if (xControl != null)
            {
                dicAllControls[controlType] = xControl;
                xControl.Initial();
            }
        }
		return (T)xControl;

	}

	public void ReleaseControl<T>() where T:IControl
	{
	}

	/// <summary>
	/// If the type is already stored, the existing instance is kept, but the passed instance is
	/// still linked with its view.
	/// </summary>
	public void AddControl(IControl control)
	{
        if (control != null)
        {
            Type controlType = control.GetType();
            if (!dicAllControls.ContainsKey(controlType))
            {
                dicAllControls[controlType] = control;
            }
            TryLinkControlWithView(control);
           
        }
	}

    void TryLinkControlWithView(IControl control)
    {
        if (control != null)
        {
            Type latestControlType = control.GetType();
            ViewContainer vc = ViewContainer.Instance;
            if (vc != null )
            {
                vc.LinkControl(latestControlType, control);
            }
        }
    }
}
