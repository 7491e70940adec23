/*
 * Generic base for UI views bound to one control type T. OnEnter and OnLeave run the show and hide
 * animations through an AnimationInfoHolder, and OnLeave tells the control when leaving is done.
 * Clicks pass through OnElementClicked, which may play an animation and then look up a UnityEvent
 * by name in listUnityEvents. The control is only looked up in ControlContainer, never created
 * here. The view adds itself to ViewContainer through AddSelfToViewContainer and removes itself in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseView<T> : AnimationInfoHolder where T : IControl
{
    /// <summary>
    /// Recomputed on every access from GetControl, so it is null until an instance of T has been
    /// stored in ControlContainer.
    /// </summary>
    protected T control {get{ return (T)GetControl();}}

    public bool IsLinked{get;set;}
    
    [SerializeField]
    public List<ListUnityEventItem> listUnityEvents = new List<ListUnityEventItem>();
    /// <summary>
    /// Set just before a callback from listUnityEvents is invoked, so the callback can read which
    /// objects the event came from.
    /// </summary>
    protected GameObject objParam;
    protected GameObject objParam2;

    #region IViewInterface
    [MVCSink(Name = "onEnter")]
    public void OnEnter()
    {
        // The object is activated before its animation starts, so it is visible while the enter
        // animation plays.
        if (gameObject != null && !gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        AnimationInfoHolder animationInfo = gameObject.GetComponent<AnimationInfoHolder>();
        if (animationInfo != null)
        {
            // The loop animation starts only when the enter animation's completion callback runs.
            animationInfo.PlayAnim("OnEnterEvent", () =>
            {
                animationInfo.PlayAnim("OnStartLoopEvent", null);
            });
        }
        
        //为各个界面增加的event回调
        var enteBegin = GetType().GetMethod("OnEnterBegin");
        // OnEnterBegin is found by reflection on the runtime type, so a subclass gets the hook
        // just by declaring a public method with that name. It runs right after the enter
        // animation is started, not after it ends.
        if (enteBegin != null)
            enteBegin.Invoke(this, null);

    }
	
    [MVCSink(Name = "onLeave")]
    public void OnLeave(ref float timeout)
    {
		AnimationInfoHolder component = gameObject.GetComponent<AnimationInfoHolder>();
		if (component != null)
		{
			// The loop animation is stopped first so it does not keep running under the leave
			// animation.
			component.StopAnim("OnStartLoopEvent");
			timeout = component.GetAnimationLength("OnLeaveEvent");
			// Runs when the leave animation completes: it hides the object and only then reports
			// FinishLeave to the control.
			System.Action callbackfun = delegate
			{
				if (gameObject != null && gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				if (this.control != null)
				{
					this.control.FinishLeave();
				}
			};

			component.PlayAnim("OnLeaveEvent", callbackfun);
		}
		else
		{
			// With no animation holder, leaving finishes at once and FinishLeave is called
			// synchronously.
			timeout = 0f;
			if (this.control != null)
			{
				this.control.FinishLeave();
			}
		}
    }
    #endregion

    /// <summary>
    /// When the holder marks eventName as serial, the named callback runs only after the animation
    /// ends. Otherwise the animation starts and the callback runs at once. With no holder the
    /// callback also runs at once.
    /// </summary>
    public void OnElementClicked(string eventName,GameObject objAnim, GameObject obj)
    {
        AnimationInfoHolder animationInfo = null;
        if (objAnim != null)
        {
            animationInfo = objAnim.GetComponent<AnimationInfoHolder>();
        }

        System.Action callback = () =>
        {

            OnAnimationFinish(eventName, objAnim, obj);
        };
        bool bPlayOK = false;
        if (animationInfo != null)
        {
            if (animationInfo.IsSerial(eventName))
            {
                animationInfo.PlayAnim(eventName, callback);
                bPlayOK = true;
            }
            else
            {
                animationInfo.PlayAnim(eventName, null);
            }
        }
        

        // bPlayOK stays false when there is no holder or the animation is not serial, so the
        // callback still runs exactly once.
        if (!bPlayOK)
        {
            callback();
        }
		if(UIAudioPlayer.Instance != null)
		{
			// The sound is chosen by a case-insensitive substring test: "OnCloseClicked" contains
			// "close" and gets the close sound, while any other name gets the normal one.
			string strEven = eventName.ToLower();
			if(strEven.IndexOf("close") != -1)
			{
				UIAudioPlayer.Instance.PlayEvent("UI@Button@Close",false);
			}
			else
			{
				UIAudioPlayer.Instance.PlayEvent("UI@Button@Normal",false);
			}
		}
    }

    /// <summary>
    /// Only objParam is updated here; objParam2 keeps whatever OnAnimationFinish last stored.
    /// </summary>
    public void OnAnimationEvent(string eventName, GameObject obj)
    {
        objParam = obj;

        ListUnityEventItem item = GetUnityEventItem(eventName);
        if (item != null)
        {
            item.eventCallback.Invoke();
        }
        else
        {
            Debug.Log("[Garnonia|BaseView] OnAnimationEvent error, no action cached eventName:" + eventName);
        }
    }

    public void OnAnimationFinish(string eventName,GameObject objAnim,GameObject obj)
    {
        objParam = objAnim;
        objParam2 = obj;

        ListUnityEventItem item = GetUnityEventItem(eventName);
        if (item != null)
        {
            item.eventCallback.Invoke();
        }
        else
        {
            Debug.Log("[Garnonia|BaseView] OnAnimationEnd error, no action cached eventName:" + eventName);
        }

    }


    /// <summary>
    /// Linear search with exact, case-sensitive string equality; returns null when no entry
    /// matches.
    /// </summary>
    private ListUnityEventItem GetUnityEventItem(string eventName)
    {
        ListUnityEventItem item = null;

        for (int i = 0; i < listUnityEvents.Count; i++)
        {
            ListUnityEventItem pItem = listUnityEvents[i];
            if (eventName == pItem.eventName)
            {
                item = pItem;
                break;
            }
        }

        return item;
    }

    protected void AddSelfToViewContainer(System.Type type, IView view)
    {
        ViewContainer vc = ViewContainer.Instance;
        if (vc != null)
        {
            vc.AddView(type,view);
        }
    }

    /// <summary>
    /// Uses QueryControl, which only reads ControlContainer, so this returns null when T has not
    /// been created yet.
    /// </summary>
    public IControl GetControl()
    {
        T control = default(T);
        ControlContainer cc = ControlContainer.Instance;
        if (cc != null)
        {
            control =    cc.QueryControl<T>();
        }
        return control;
    }

    public System.Type GetSinkControlType()
    {
        return typeof(T); 
    }

    /// <summary>
    /// Unlinks the control first, then removes the view entry, both keyed by T.
    /// </summary>
    public void OnDestroy()
    {
        ViewContainer vc = ViewContainer.Instance;
        if (vc != null)
        {
            vc.UnlinkControl(GetSinkControlType(), GetControl());
            vc.RemoveView(GetSinkControlType());
        }
    }
    /// <summary>
    /// 让该界面显示盖过所有UI界面
    /// </summary>
    public void ShowInFrontOfAll()
    {
        int nMaxOrder = 0;  //最大值 layer顺序
        GameObject canvasObj = GameObject.Find("Canvas");
        if (canvasObj != null)
        {
            //搜索所有Canvas 因为很多唤起的Canvas都是独立的
            Canvas[] canvasList = canvasObj.GetComponentsInChildren<Canvas>();
            for (int i = 0; i < canvasList.Length; ++i)
            {
                if (canvasList[i].sortingOrder > nMaxOrder)
                {
                    nMaxOrder = canvasList[i].sortingOrder;
                }
            }
            //搜索Canvas下的所有Renderer
            Renderer[] rList = canvasObj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rList.Length; ++i)
            {
                if (rList[i].sortingOrder > nMaxOrder)
                {
                    nMaxOrder = rList[i].sortingOrder;
                }
            }
        }
        SetRenderOrder(nMaxOrder + 1);
    }

    /// <summary>
    /// A Canvas with overrideSorting lets this object use its own sortingOrder instead of the
    /// parent's. The GraphicRaycaster is added so UI elements under that canvas still receive
    /// clicks.
    /// </summary>
    private void SetRenderOrder(int nOrder)
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = nOrder;

        GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
        if (raycaster == null)
        {
            raycaster = gameObject.AddComponent<GraphicRaycaster>();

        }
        raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
    }
}
