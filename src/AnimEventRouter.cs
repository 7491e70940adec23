/*
 * Forwards a string animation event to the nearest IView, checking this object first and then each
 * ancestor upward. The object passed with the event is the first one on that path carrying an
 * AnimationInfoHolder, or null if none is met before the view.
 */
using UnityEngine;

public class AnimEventRouter : MonoBehaviour {

	public AnimEventRouter() {}

    public void OnAnimEvent(string eventName)
    {
        if (null != gameObject)
        {
            // go is this object only when it has an AnimationInfoHolder; otherwise it is null, so
            // PostToParent can pick an ancestor's holder instead.
            var go = gameObject.GetComponent<AnimationInfoHolder>() == null ? null : gameObject;
            IView view = gameObject.GetComponent<IView>();
            if (null != view)
            {
                view.OnAnimationEvent(eventName, go);
            }
            else
            {
                PostToParent(eventName, go);
            }
        }
    }

    public void Test()
    {
    }

    private void PostToParent(string eventName, GameObject obj)
    {
        Transform parent = gameObject.transform.parent;
        for (; parent != null; parent = parent.parent)
        {        
            GameObject parentGO = parent.gameObject;
            if (null != parentGO)
            {
                if (null == obj)
                {
                    // Only the first ancestor with a holder is kept; later levels leave obj
                    // unchanged.
                    obj = parentGO.GetComponent<AnimationInfoHolder>() == null ? null : parentGO;
                }
             
                IView view = parentGO.GetComponent<IView>();
                if (null != view)
                {
                    view.OnAnimationEvent(eventName, obj);
                    // Stops at the first view found, so one view at most receives each event.
                    break;
                }
            }
        }
    }
	
}
