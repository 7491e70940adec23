/*
 * A singleton registry pairing control types with views. The constructor fixes a prefab path per
 * control type. Views are cached per control type and created on demand under the scene's "Canvas"
 * object. LinkControl wires a control to its view by reflection: each public view method tagged
 * MVCSink(Name=x) becomes a delegate stored in the control's public field named x. UnlinkControl
 * sets those fields to null and calls the control's OnUIUnlinked. AddView is the path for views
 * that register themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class ViewContainer
{
	public enum ViewCreateType
	{
		enumViewCreateType_Prefab,
	}

	public class ViewCreator
	{
		public ViewCreateType viewCreateType;
		public string strPrefabPath;

		public ViewCreator(string str)
		{
			viewCreateType = ViewCreateType.enumViewCreateType_Prefab;
			strPrefabPath = str;
		}
	}

	private static ViewContainer _instance = null;
	/// <summary>
	/// Keyed by control type, not view type; each entry gives the prefab path that
	/// CreateSpecialView loads.
	/// </summary>
	public Dictionary<Type, ViewCreator> dicViewFactory = new Dictionary<Type, ViewCreator>();
	/// <summary>
	/// Holds at most one view per control type; caching again overwrites the entry.
	/// </summary>
	public Dictionary<Type, IView> dicAllViews = new Dictionary<Type, IView>();

	public static ViewContainer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ViewContainer();
			}
			return _instance;
		}
	}

	public ViewContainer()
	{
		dicViewFactory[typeof(SettingControl)] = new ViewCreator("UI/Setting/PanelSetting");
		dicViewFactory[typeof(FeedbackControl)] = new ViewCreator("UI/Setting/PanelFeedback");
		dicViewFactory[typeof(LoginControl)] = new ViewCreator("UI/Login/PanelEnterance");
		dicViewFactory[typeof(LobbyControl)] = new ViewCreator("UI/Lobby/PanelLobby");
		dicViewFactory[typeof(ResultControl)] = new ViewCreator("UI/Result/PanelResult");
		dicViewFactory[typeof(WarningControl)] = new ViewCreator("UI/Warning/PanelWarning2");
		dicViewFactory[typeof(HonorControl)] = new ViewCreator("UI/Honor/PanelHonor");
		dicViewFactory[typeof(DebugControl)] = new ViewCreator("UI/Debug/PanelDebug");
	}

	public bool LinkControl(Type type, IControl control)
	{
		var bLinked = false;
		if (control != null)
		{
			// Reuses a cached view and only instantiates a prefab when none is cached.
			var view = GetSpecialView(type);
			if (view == null)
			{
				view = CreateSpecialView(type);
			}
			if (view != null)
			{
				var controlFieldInfo = control.GetType().GetFields();
				var viewMethods = view.GetType().GetMethods();

				// fetch control field infos
				Dictionary<string, FieldInfo> dicControlFieldSinkInfo = new Dictionary<string, FieldInfo>();
				for (int i = 0; i < controlFieldInfo.Length; ++i)
				{
					// Only public fields returned by GetFields can be sink targets; they are
					// indexed by name for the match below.
					dicControlFieldSinkInfo.Add(controlFieldInfo[i].Name, controlFieldInfo[i]);
				}

				// link control event.
				for (int i = 0; i < viewMethods.Length; ++i)
				{
					var viewMethod = viewMethods[i];
					MVCSinkAttribute attr = Attribute.GetCustomAttribute(viewMethod, typeof(MVCSinkAttribute)) as MVCSinkAttribute;
					if (attr != null)
					{
						string strSinkName = attr.Name;
						// Sink names with no matching control field are skipped silently.
						if (dicControlFieldSinkInfo.ContainsKey(strSinkName))
						{
							try
							{
								// For example, WarningView.OnShowWarning(string) binds to
								// WarningControl.onShowWarning of type OnShowWarningReq. A
								// mismatched signature throws ArgumentException, which is logged
								// while the remaining sinks still link. SetValue replaces any
								// delegate already in the field.
								var delegateSink = System.Delegate.CreateDelegate(dicControlFieldSinkInfo[strSinkName].FieldType, view, viewMethods[i]);
								dicControlFieldSinkInfo[strSinkName].SetValue(control, delegateSink);
							}
							catch (ArgumentException)
							{
								Debug.Log("[Garnonia|ViewContainer] fail to link control:" + dicControlFieldSinkInfo[strSinkName].Name + " to view:" + viewMethods[i].Name);
							}
						}
					}
				}
				// Reports success once a view exists, even when no sink matched.
				bLinked = true;
			}
		}
		return bLinked;
	}

	public void UnlinkControl(Type type, IControl control)
	{
		if (control != null)
		{
			// No view is created here. Without a cached view the fields are left alone, but
			// OnUIUnlinked still runs.
			var view = GetSpecialView(type);
			if (view != null)
			{
				var controlFieldInfo = control.GetType().GetFields();
				var viewMethods = view.GetType().GetMethods();

				// fetch control field infos
				Dictionary<string, FieldInfo> dicControlFieldSinkInfo = new Dictionary<string, FieldInfo>();
				for (int i = 0; i < controlFieldInfo.Length; ++i)
				{
					dicControlFieldSinkInfo.Add(controlFieldInfo[i].Name, controlFieldInfo[i]);
				}

				// unlink control event.
				for (int i = 0; i < viewMethods.Length; ++i)
				{
					var viewMethod = viewMethods[i];
					MVCSinkAttribute attr = Attribute.GetCustomAttribute(viewMethod, typeof(MVCSinkAttribute)) as MVCSinkAttribute;
					if (attr != null)
					{
						string strSinkName = attr.Name;
						if (dicControlFieldSinkInfo.ContainsKey(strSinkName))
						{
							try
							{
								// Clears the whole field, which also drops any handlers added
								// outside this container.
								dicControlFieldSinkInfo[strSinkName].SetValue(control, null);
							}
							catch (ArgumentException)
							{
								Debug.Log("[Garnonia|ViewContainer] fail to unlink control:" + dicControlFieldSinkInfo[strSinkName].Name + " from view:" + viewMethods[i].Name);
							}
						}
					}
				}
			}
			control.OnUIUnlinked();
		}
	}

	public IView GetSpecialView(Type type)
	{
		IView view = null;
		if (dicAllViews.ContainsKey(type))
		{
			view = dicAllViews[type];
		}
		return view;
	}

	public void CacheSpecialView(Type type, IView view)
	{
		dicAllViews[type] = view;
	}

	public IView CreateSpecialView(Type type)
	{
		IView view = null;
		if (dicViewFactory.ContainsKey(type))
		{
			var creator = dicViewFactory[type];
			if (creator != null)
			{
				ViewContainer.ViewCreateType viewCreateType = creator.viewCreateType;
				switch (viewCreateType)
				{
				case ViewCreateType.enumViewCreateType_Prefab:
					{
						view = CreateViewFromPrefab(creator.strPrefabPath);
					}
					break;
				}
			}
		}
		// Only views that were actually created are cached.
		if (view != null)
		{
			CacheSpecialView(type, view);
		}
		return view;
	}

	public IView CreateViewFromPrefab(string path)
	{
		IView view = null;
		// Requires an active object named "Canvas". Without one, this returns null and nothing is
		// instantiated.
		GameObject canvasObj = GameObject.Find("Canvas");
		if (canvasObj != null)
		{
			Transform parent = canvasObj.transform;
			if (parent != null)
			{
				GameObject viewObj = GameObject.Instantiate(ResourcesManager.ResourcesLoad(path), parent) as GameObject;
				if (viewObj != null)
				{
					// IView is looked up on the prefab's root object only.
					view = viewObj.GetComponent<IView>();
				}
			}
		}
		return view;
	}

	public bool AddView(Type type, IView view)
	{
		var bHasAdd = false;
		if (view != null)
		{
			CacheSpecialView(type, view);

			IControl control = view.GetControl();
			if (control != null)
			{
				// An already linked view is only logged, and linking still proceeds.
				if (view.IsLinked)
				{
					Debug.Log("[Garnonia|ViewContainer]AddView try to add a view");
				}
				LinkControl(type, control);
			}

			bHasAdd = true;
		}
		return bHasAdd;
	}

	public void RemoveView(Type type)
	{
		// Drops the cached view only; the control's sink fields are left unchanged.
		if (dicAllViews.ContainsKey(type))
		{
			dicAllViews.Remove(type);
		}
	}
}
