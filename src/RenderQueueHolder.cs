/*
 * Applies a fixed draw order once, in Start. UI objects get their own sorting canvas, and other
 * objects have the sortingOrder of every child renderer set to the same value.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenderQueueHolder : MonoBehaviour {

	/// <summary>
	/// 渲染队列中的顺序
	/// </summary>
	public int order = 0;
	/// <summary>
	/// 是否是UI
	/// </summary>
	public bool isUI = true;

	// Use this for initialization
	void Start () 
	{
		if (isUI) {			
			Canvas canvas = GetComponent<Canvas> ();
			if (canvas == null) {
				canvas = gameObject.AddComponent<Canvas> ();
			}
			// overrideSorting makes this canvas ignore its parent's order, and the raycaster is
			// added so its elements still receive clicks.
			canvas.overrideSorting = true;
			canvas.sortingOrder = order;

			GraphicRaycaster graphicRaycaster = GetComponent<GraphicRaycaster> ();
			if (graphicRaycaster == null) {
				graphicRaycaster = gameObject.AddComponent<GraphicRaycaster> ();
			}
			graphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
		} else {
			Renderer[] renderers = GetComponentsInChildren<Renderer> ();
			foreach (Renderer renderer in renderers) {				
				renderer.sortingOrder = order;
			}
		}

	}
}
