/*
 * Debug panel that shows each bool debug property of GameStateCenter as a toggle. Awake registers
 * the view under DebugControl. OnEnterBegin, called by BaseView.OnEnter through reflection, brings
 * the panel to the front and builds one toggle per bool property from a prefab. Changing a toggle
 * writes the new value back through DebugControl.SetValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugView : BaseView<DebugControl>,IView
{
    public DebugView()
    {
    }

    public void Awake()
    {
        // Registered under the control type, which is also the key OnDestroy uses to remove it.
        AddSelfToViewContainer(typeof(DebugControl),this);
    }

    /// <summary>
    /// Toggles are added on each call; the ones already present are not removed.
    /// </summary>
    public void OnEnterBegin()
    {
        ShowInFrontOfAll();
        DebugControl debugControl = GetControl() as DebugControl;
        if (debugControl != null)
        {
            DebugControl.ValueInfo[] values = debugControl.GetDebugProperties();
            for (int i = 0, length = values.Length; i < length; i++)
            {
                DebugControl.ValueInfo value = values[i];
                // 只是用bool类型的
                if (value.type == typeof(bool))
                {
                    AddBoolControl(value);
                }
            }
        }
    }

    void AddBoolControl(DebugControl.ValueInfo value)
    {
        // Prefab loaded by path; if it fails to load, no toggle is added for this property.
        GameObject obj = ResourcesManager.ResourcesLoad("UI/Debug/BoolControl") as GameObject;
        if(obj != null)
        {
            GameObject boolControl = GameObject.Instantiate<GameObject>(obj);
            Utils.AddTo(boolControl, gameObject);

            RectTransform newRT = boolControl.GetComponent<RectTransform>();
            RectTransform objRT = obj.GetComponent<RectTransform>();

            if (newRT != null && objRT != null)
            {
                // After Utils.AddTo parents the new instance, its size and position values are
                // copied again from the prefab.
                newRT.localScale = objRT.localScale;

                newRT.anchoredPosition = objRT.anchoredPosition;
                newRT.anchoredPosition3D = objRT.anchoredPosition3D;
                newRT.offsetMax = objRT.offsetMax;
                newRT.offsetMin = objRT.offsetMin;
            }

            Text t = boolControl.GetComponentInChildren<Text>();
            if(t != null)
            {
                t.text = value.name;
            }

            Toggle toggle = boolControl.GetComponent<Toggle>();
            if (toggle != null)
            {
                // The initial state is set before the listener is added, so setting it does not
                // write the value straight back.
                toggle.isOn = (bool)value.objectVale;
                toggle.onValueChanged.AddListener((bool bNewValue) =>
                {
                    // The closure captures this property's name, so each toggle writes only its
                    // own property.
                    this.SetBoolDebugConfigs(value.name, bNewValue);
                });
            }
        }
    }


    #region MVC Interface
    void SetBoolDebugConfigs(string name, bool bValue)
    {
        DebugControl debugControl = GetControl() as DebugControl;
        if (debugControl != null)
        {
            debugControl.SetValue<bool>(name, bValue);
        }
    }
    #endregion

    #region IView
    /// <summary>
    /// The explicit IView members below only forward to the BaseView members with the same names.
    /// </summary>
    System.Type IView.GetSinkControlType()
    {
        return GetSinkControlType();
    }

    IControl IView.GetControl()
    {
        return GetControl();
    }

    bool IView.IsLinked
    {
        get
        {
            return IsLinked;
        }

        set
        {
            IsLinked = value;
        }
    }

    void IView.OnElementClicked(string eventName, GameObject objAnim, GameObject obj)
    {
        OnElementClicked(eventName, objAnim, obj);
    }

    void IView.OnAnimationEvent(string eventName, GameObject obj)
    {
        OnAnimationEvent(eventName, obj);
    }
    #endregion
}
