/*
 * Tracks a UI control through three states, waiting, active and leaving, and runs the enter and
 * leave hooks a subclass assigns. EnterUI moves from waiting to active through onEnter. LeaveUI
 * moves from active to leaving, lets onLeave adjust the timeout, and stores an action that
 * FinishLeave schedules for the next frame. Update must be called each frame so the timeout can
 * end a leave that nothing finishes. LinkModel binds control methods marked with
 * MVCModelSinkAttribute to same-named delegate fields of a model taken from ModelContainer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class BaseControl
{
	public delegate void OnEnter();
	/// <summary>
	/// The timeout is passed by ref so the leave hook can change how long Update waits before
	/// forcing FinishLeave.
	/// </summary>
	public delegate void OnLeave(ref float timeout);
	public OnEnter onEnter;
	public OnLeave onLeave;

    private enum UIState
    {
        UIStateWaiting,
        UIStateActive,
        UIStateLeaving,
    }
    
    private UIState uiState = UIState.UIStateWaiting;

    protected const float INFINITTIME = 100.0f;
    
    private Action leaveAction = null;

    private float fLeaveTimeout = 0;

    protected BaseControl()
    {
    }

    public void FinishLeave()
    {
        // Outside the leaving state this does nothing, so a manual finish followed by the timeout
        // runs the action once.
        if ( UIState.UIStateLeaving == uiState )
        {
            uiState = UIState.UIStateWaiting;
			if(null != leaveAction)
			{
				Action act = leaveAction;
				// Cleared before scheduling so the action cannot be scheduled twice.
				leaveAction = null;
            	Utils.RunNextFrame(this, act);
			}
		}
        else
        {
        }
    }

    protected bool EnterUI()
    {
        bool bSucc = false;
        if (UIState.UIStateWaiting == uiState)
        {
            // With no onEnter the state stays waiting, yet true is still returned.
            if ( onEnter != null)
            {
                onEnter();
                uiState = UIState.UIStateActive;
            }
			bSucc = true;
        }
        else
        {
        }
        return bSucc;
    }

    protected void LeaveUI(Action action, float timeout)
    {
        // From waiting, or while already leaving, the call is ignored and action is never run.
        if (uiState == UIState.UIStateActive)
        {
            if ( onLeave != null)
            {
                uiState = UIState.UIStateLeaving;
                onLeave(ref timeout);
			
				// Saved after the hook runs, so the timeout value the hook wrote is the one Update
				// counts down.
				leaveAction = action;
                fLeaveTimeout = timeout;

            }
            else
            {
                // With no leave hook, the control returns to waiting at once and the action runs
                // next frame.
                uiState = UIState.UIStateWaiting;
                Utils.RunNextFrame(this, action);
            }
        }
        else if (uiState == UIState.UIStateLeaving)
        {
        }
    }

    // to solve ui leaving timeout problem
    public void Update ()
    {
        if (uiState == UIState.UIStateLeaving)
        {
            // Example: a 0.5 s timeout at 60 fps loses about 0.0167 per frame and reaches zero
            // after roughly 30 frames; FinishLeave runs on the next Update.
            if ( fLeaveTimeout <= 0f )
            {
                FinishLeave();
            }
            else
            {
                fLeaveTimeout -= Time.deltaTime;
            }
        }
    }

    public void OnUIUnlinked()
    {
		// Resets to waiting without running any stored leave action.
		uiState = UIState.UIStateWaiting;
    }

    protected void AddSeltToControlContainer(IControl control)
    {
        ControlContainer c = ControlContainer.Instance;
        if (null != c)
        {
            c.AddControl(control);
        }
    }

    protected void WakeUpUI(IControl control)
    {
        AddSeltToControlContainer(control);
        EnterUI();
    }

    /*****************************
     * Connect from Control to Model
     * return value: true for success, false for failed
     * ***************************/
    protected bool LinkModel<T>() where T : IModel
    {
        bool bSucc = false;
        ModelContainer mc = ModelContainer.Instance;
        if(null != mc)
        {
            T model = mc.GetModel<T>();

            if (null != model)
			{
	            // Public fields of the model's runtime type are matched by name against public
	            // control methods.
	            FieldInfo[] infosModelField = model.GetType().GetFields();
	            MethodInfo[] infoControlMethod = this.GetType().GetMethods();
	
	            // 收集 model 中的所有字段
	            Dictionary<string, FieldInfo> dicConnectField = new Dictionary<string, FieldInfo>();
	            for (int i = 0; i < infosModelField.Length; ++i)
	            {
                    dicConnectField.Add(infosModelField[i].Name, infosModelField[i]);
	            }
	
	            // 按 MVCModelSinkAttribute 的名字，将 model 中的同名字段与 control 中的函数绑定
	            for (int i = 0; i < infoControlMethod.Length; ++i)
	            {
                    // 取 Control 中函数的 MVCModelSinkAttribute
                    MVCModelSinkAttribute custom = (MVCModelSinkAttribute)(Attribute.GetCustomAttribute(
                        infoControlMethod[i], typeof(MVCModelSinkAttribute)));
                    if(null != custom)
                    {
                        string modelFieldName = custom.Name;
                        if (dicConnectField.ContainsKey(modelFieldName))
                        {
                            // CreateDelegate throws ArgumentException when the method does not fit
                            // the field's delegate type; that pair is logged and skipped.
                            try
                            {
                                // 赋值
                                Delegate d = Delegate.CreateDelegate(dicConnectField[modelFieldName].FieldType, this, infoControlMethod[i]);
                                dicConnectField[modelFieldName].SetValue(model, d);
                            }
                            catch (System.ArgumentException)
                            {
                                Log.Debug("[BaseControl] fail to link Model:" + dicConnectField[modelFieldName].Name + " to control:" + infoControlMethod[i].Name);
                            }
                        }
                    }
	            }
				// True once the model is found, even if no field was bound.
				bSucc = true;
			}
        }
        return bSucc;
    }

    protected T GetModel<T>() where T : IModel
    {
        T t = default(T);
        ModelContainer mc = ModelContainer.Instance;
        if(null != mc)
        {
            t = mc.GetModel<T>();
        }
        return t;
    }
}
