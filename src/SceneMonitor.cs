/*
 * Maps scene names to control types. When a scene loads, it gets each registered control through
 * ControlContainer.GetControl<T>(true) via reflection and wakes its view. When a scene unloads, it
 * calls ReleaseControl<T> for the same types. Scene changes are also forwarded to BGMAudioPlayer,
 * except that entering MainScene is not forwarded. The mappings are registered in Awake before the
 * scene events are subscribed.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Lockstep;

public class SceneMonitor : MonoBehaviour
{
	/// <summary>
	/// One scene can own several control types; LobbyScene has two.
	/// </summary>
	private Dictionary<string, List<Type>> dicScene2Controls = new Dictionary<string, List<Type>>();

	public void Awake()
	{
		RegistControl("LoginScene", typeof(LoginControl));
		RegistControl("LobbyScene", typeof(LobbyControl));
		RegistControl("LobbyScene", typeof(DebugControl));

		SceneManager.sceneLoaded += OnSceneLoaded;
		SceneManager.sceneUnloaded += OnSceneUnloaded;
	}

	/// <summary>
	/// Appends to the scene's list and does not filter out duplicates.
	/// </summary>
	private void RegistControl(string sceneName, Type controlType)
	{
		if (dicScene2Controls.ContainsKey(sceneName))
		{
			dicScene2Controls[sceneName].Add(controlType);
		}
		else
		{
			List<Type> listControlTypes = new List<Type>();
			listControlTypes.Add(controlType);
			dicScene2Controls.Add(sceneName, listControlTypes);
		}
	}

	public void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
	{
		LoadControls(scene.name);
		// Entering MainScene is skipped, but leaving it is still forwarded to BGMAudioPlayer.
		if (BGMAudioPlayer.Instance != null && scene.name != "MainScene")
		{
			BGMAudioPlayer.Instance.EnterScene(scene.name);
		}
	}

	public void OnSceneUnloaded(Scene scene)
	{
		ReleaseControls(scene.name);
		if (BGMAudioPlayer.Instance != null)
		{
			BGMAudioPlayer.Instance.LeaveScene(scene.name);
		}
	}

	private void LoadControls(string sceneName)
	{
		if (!string.IsNullOrEmpty(sceneName) && dicScene2Controls.ContainsKey(sceneName))
		{
			ControlContainer container = ControlContainer.Instance;
			if (container != null)
			{
				// The method is looked up by name and then closed over each runtime Type with
				// MakeGenericMethod, because the control types are only known as Type values.
				var method = typeof(ControlContainer).GetMethod("GetControl");
				if (method != null)
				{
					var listControlTypes = dicScene2Controls[sceneName];
					for (int i = 0; i < listControlTypes.Count; ++i)
					{
						var controlType = listControlTypes[i];
						var genericMethod = method.MakeGenericMethod(controlType);
						if (genericMethod != null)
						{
							// The single argument true is passed to GetControl. Each resulting
							// IControl then has its view woken.
							var control = genericMethod.Invoke(container, new object[] { true }) as IControl;
							if (control != null)
							{
								control.WakeUpView();
							}
						}
					}
				}
			}
		}

		// WakeUp global controls, eg. WarningControl...
		ControlContainer.Instance.GetControl<WarningControl>(false);
	}

	private void ReleaseControls(string sceneName)
	{
		// Scenes with no registered controls release nothing.
		if (string.IsNullOrEmpty(sceneName))
		{
			return;
		}
		if (!dicScene2Controls.ContainsKey(sceneName))
		{
			return;
		}

		ControlContainer container = ControlContainer.Instance;
		if (container != null)
		{
			var method = typeof(ControlContainer).GetMethod("ReleaseControl");
			if (method != null)
			{
				var listControlTypes = dicScene2Controls[sceneName];
				for (int i = 0; i < listControlTypes.Count; ++i)
				{
					var controlType = listControlTypes[i];
					var genericMethod = method.MakeGenericMethod(controlType);
					if (genericMethod != null)
					{
						// Invoked with no arguments for each type registered to the scene.
						genericMethod.Invoke(container, null);
					}
				}
			}
		}
	}
}
