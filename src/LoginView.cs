/*
 * Login screen view: button and dropdown handlers start a login or a rename through LoginControl,
 * and the methods tagged MVCSink react to the control's delegate fields of the same name. Those
 * methods show or hide the enter button, the test entry panel, the rename panel and the nickname
 * alert. The IView members at the end forward to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class LoginView : BaseView<LoginControl>, IView
{
    [SerializeField]
    InputField _inputField;

    /// <summary>
    /// Always -1, so every login from this view requests env=-1.
    /// </summary>
    private int nServerIndex
    {
        get
        {
            return -1;
        }
    }

    public GameObject _EnterBtn;
    public GameObject _NicknameAlertField;
    public GameObject _testEnterView;

    public GameObject _ServerListDropdown;
    public Text _txtChangeNameWarning;
    public void Awake()
    {
        // Registers under LoginControl's type in the view container, so the control and these
        // sinks can be linked.
        AddSelfToViewContainer(typeof(LoginControl), this);
    }

    public void OnEnterBegin()
    {
        if(control != null)
            control.Login(null, nServerIndex);
    }

    public void OnChangeNameClicked()
    {
        if(_inputField != null)
        {
            string newName = _inputField.text;
            if(control != null)
                control.ChangeName(newName);
        }
    }

    /// <summary>
    /// The selected option's text is passed as the special ID, which replaces the device-based user
    /// ID in the CGI login.
    /// </summary>
    public void OnDebugLoginClicked()
    {
        GameObject goLoginByTest = Utils.GetChild(gameObject, "LoginByTest");
        if(goLoginByTest != null)
        {
            GameObject goDrop = Utils.GetChild(goLoginByTest, "Dropdown");
            if(goDrop != null)
            {
                Dropdown drop = goDrop.GetComponent<Dropdown>();
                if(drop != null)
                {
                    if(control != null)
                    {
                        control.Login(drop.options[drop.value].text, nServerIndex);
                    }
                }
            }
        }
        if(_testEnterView != null)
        {
            _testEnterView.SetActive(false);
        }
    }
    public void OnLoginClicked()
    {
        if(control != null)
            control.Login(null, nServerIndex);

        if(_EnterBtn != null)
        {
            _EnterBtn.SetActive(false);
        }

    }

    [MVCSink(Name="onShowChangeNameUI")]
    public void OnShowChangeNameUI()
    {
        if(gameObject != null)
        {
            GameObject goChangeNameUI = Utils.GetChild(gameObject, "Panel_ChangeName");
            if(goChangeNameUI != null)
            {
                goChangeNameUI.SetActive(true);
            }
        }
        if(_testEnterView != null)
        {
            _testEnterView.SetActive(false);
        }
        if(_EnterBtn != null)
        {
            _EnterBtn.SetActive(false);
        }

    }

    [MVCSink(Name="onNameInvalid")]
    public void OnNameInvalid(string strError)
    {
        if(_NicknameAlertField != null)
        {
            _NicknameAlertField.SetActive(true);
            if(_txtChangeNameWarning != null)
            {
                _txtChangeNameWarning.text = strError;
            }
            // Each call schedules its own hide half a second later.
            VPTimer.In(0.5f, ()=>{
                    _NicknameAlertField.SetActive(false);
            });
        }
    }

    [MVCSink(Name="onShowLoadingUI")]
    public void OnShowLoadingUI()
    {
        if(_testEnterView != null)
        {
            _testEnterView.SetActive(false);
        }
        if(_EnterBtn != null)
        {
            _EnterBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Restores a way to start again after a timeout: the test panel if it exists, otherwise the
    /// enter button, and never both.
    /// </summary>
    [MVCSink(Name="onShowWaitingUI")]
    public void OnShowWaitingUI()
    {
        if(_testEnterView != null)
        {
            _testEnterView.SetActive(true);
        }
        else if(_EnterBtn != null)
        {
            _EnterBtn.SetActive(true);
        }
        
    }

    #region IView implementation

    Type IView.GetSinkControlType()
    {
        return GetSinkControlType();
    }

    bool IView.IsLinked 
    {
        set {
            this.IsLinked = value;
        }

        get {
            return this.IsLinked;
        }
    }

    IControl IView.GetControl ()
    {
        return GetControl();
    }

    void IView.OnElementClicked (string eventName, GameObject objAnim, GameObject obj)
    {
        OnElementClicked(eventName, objAnim, obj);
    }

    void IView.OnAnimationEvent (string eventName, GameObject obj)
    {
        OnAnimationEvent(eventName, obj);
    }
    #endregion

}
