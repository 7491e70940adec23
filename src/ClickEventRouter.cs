/*
 * Receives click callbacks from UI elements and forwards each to the nearest IView on this object
 * or one of its ancestors. It also passes along the nearest object that carries an
 * AnimationInfoHolder, so the view can play that object's animation.
 */
using UnityEngine;

public class ClickEventRouter : MonoBehaviour
{
	//唤起的界面上的点击事件会调用这个接口；
	public void OnElementClicked(string eventName)
	{
        if (gameObject != null)
        {
            // This object is passed as the animation target only if it has its own
            // AnimationInfoHolder.
            GameObject objAnim = gameObject.GetComponent<AnimationInfoHolder>() == null ? null : gameObject;
            IView view = gameObject.GetComponent<IView>();
            if (view != null)
            {
                view.OnElementClicked(eventName, objAnim, null);
            }
            else
            {
                PostToParent(eventName, objAnim, null);
            }
        }
	}
	//唤起的界面上的点击事件会调用这个接口(额外增加一个参数)；
    public void OnElementClickedEx(string eventName, GameObject obj)
    {
        if (gameObject != null)
        {
            GameObject objAnim = gameObject.GetComponent<AnimationInfoHolder>() == null ? null : gameObject;
            IView view = gameObject.GetComponent<IView>();
            if (view != null)
            {
                view.OnElementClicked(eventName, objAnim, obj);
            }
            else
            {
                PostToParent(eventName, objAnim, obj);
            }
        }
    }

	/// <summary>
	/// Walks up the ancestors. The first AnimationInfoHolder met becomes the animation target if
	/// none was found yet, and the walk stops at the first IView. If no ancestor has an IView, the
	/// click is dropped.
	/// </summary>
	void PostToParent(string eventName,GameObject objAnim, GameObject obj)
	{
		Transform tranCur = gameObject.transform.parent;
		while (tranCur != null)
		{
			GameObject gameObj = tranCur.gameObject;
			if (gameObj != null)
			{
				if (objAnim == null)
				{
                    objAnim = gameObj.GetComponent<AnimationInfoHolder>() == null ? null : gameObj;
				}
				IView view = gameObj.GetComponent<IView>();
				if (view != null)
				{
					view.OnElementClicked(eventName, objAnim, obj);
					break;
				}
			}
			tranCur = tranCur.parent;
		}
	}
}
