using UnityEngine;

public class ClickEventRouter : MonoBehaviour
{
	//唤起的界面上的点击事件会调用这个接口；
	public void OnElementClicked(string eventName)
	{
        if (gameObject != null)
        {
            GameObject obj = gameObject.GetComponent<AnimationInfoHolder>() == null ? null : gameObject;
            IView view = gameObject.GetComponent<IView>();
            if (view != null)
            {
                view.OnElementClicked(eventName, obj, null);
            }
            else
            {
                PostToParent(eventName, obj, null);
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

	void PostToParent(string eventName,GameObject obj, GameObject obj2)
	{
		Transform tranCur = gameObject.transform.parent;
		while (tranCur != null)
		{
			GameObject gameObj = tranCur.gameObject;
			if (gameObj != null)
			{
				if (obj == null)
				{
                    obj = gameObj.GetComponent<AnimationInfoHolder>() == null ? null : gameObj;
				}
				IView view = gameObj.GetComponent<IView>();
				if (view != null)
				{
					view.OnElementClicked(eventName, obj, obj2);
					break;
				}
			}
			tranCur = tranCur.parent;
		}
	}
}
