/*
 * A popup view that shows a warning text: Awake registers it in the view container under
 * WarningControl, the message arrives through the onShowWarning sink, and the close button asks
 * the control to close the view. The explicit IView members forward to the BaseView
 * implementations.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WarningView2 : BaseView<WarningControl>, IView
{
    public Text txtWarning;

    public WarningView2()
    {
    }

    public void Awake()
    {
        this.AddSelfToViewContainer(typeof(WarningControl), this);
    }

    public void OnEnterBegin()
    {
        base.ShowInFrontOfAll();
    }

    public void OnCloseClicked()
    {
        // Without a control the click is ignored.
        if (base.control != null)
        {
            base.control.CloseView();
        }
    }

    [MVCSink(Name="onShowWarning")]
    public void OnShowWarning(string str)
    {
        if (this.txtWarning != null)
        {
            this.txtWarning.text = str;
        }
    }

    Type IView.GetSinkControlType()
    {
        return base.GetSinkControlType();
    }

    bool IView.IsLinked
    {
        get
        {
            return base.IsLinked;
        }
        set
        {
            base.IsLinked = value;
        }
    }

    IControl IView.GetControl()
    {
        return base.GetControl();
    }

    void IView.OnElementClicked(string eventName, GameObject objAnim, GameObject obj)
    {
        base.OnElementClicked(eventName, objAnim, obj);
    }

    void IView.OnAnimationEvent(string eventName, GameObject obj)
    {
        base.OnAnimationEvent(eventName, obj);
    }
}
