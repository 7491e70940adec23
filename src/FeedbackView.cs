/*
 * Feedback panel view. Awake registers it with ViewContainer and hides it when its control already
 * exists. Entering brings it in front of all other UI, and the close button hands off to
 * FeedbackControl.ClosePanel. The IView members forward to BaseView.
 */
using UnityEngine;
using UnityEngine.UI;
public class FeedbackView : BaseView<FeedbackControl>,IView
{
	public FeedbackView()
	{
	}

    public void Awake()
    {
        AddSelfToViewContainer(typeof(FeedbackControl), this);
        
        // Hides itself only if FeedbackControl already exists; a view created before its control
        // stays active.
        if (control != null && gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnEnterBegin()
    {
        ShowInFrontOfAll();
    }

    #region First Floor Control
    public void OnFeedbackClicked()
    {
      
    }

    /// <summary>
    /// If the control does not exist yet, the click does nothing.
    /// </summary>
    public void OnCloseClicked()
    {
        if (control !=null)
        {
            control.ClosePanel();
        }
    }
    #endregion

    #region IView
    System.Type IView.GetSinkControlType()
    {
        return GetSinkControlType();
    }

    IControl IView.GetControl()
    {
        return GetControl();
    }

    bool IView.IsLinked{
		get{
			return IsLinked;
		}

		set{
			IsLinked = value;
		}
	}

	void IView.OnElementClicked(string eventName,GameObject objAnim, GameObject obj)
	{
		OnElementClicked (eventName,objAnim, obj);
	}

	void IView.OnAnimationEvent(string eventName, GameObject obj)
	{
		OnAnimationEvent (eventName, obj);
	}
	#endregion
}
