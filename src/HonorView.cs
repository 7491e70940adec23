/*
 * Fills an honor panel with five player statistics read from its HonorControl and passes the close
 * button on to that control. Awake registers the view in the view container and hides its object
 * until the control opens it. OnEnterBegin brings the panel to the front, and the "onUIUpdate"
 * sink refreshes the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HonorView : BaseView<HonorControl>, IView
{

    public Text _txtRoundCount;
    public Text _txtRank1Count;
    public Text _txtHighestScore;
    public Text _txtContinueKill;
    public Text _txtTotalKill;
    public void Awake()
    {
        AddSelfToViewContainer(typeof(HonorControl), this);
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnEnterBegin()
    {
        this.ShowInFrontOfAll();
    }

    /// <summary>
    /// Each text is written only when its reference is assigned, so a panel may leave out any of
    /// the five fields; nothing changes while control is null.
    /// </summary>
    [MVCSink(Name = "onUIUpdate")]
    public void OnUIUpdate()
    {
        if (control != null)
        {
            if (_txtRoundCount != null)
            {
                _txtRoundCount.text = control.GetRoundCount().ToString();
            }

            if (_txtRank1Count != null)
            {
                _txtRank1Count.text = control.GetRank1Count().ToString();
            }

            if (_txtHighestScore != null)
            {
                _txtHighestScore.text = control.GetRankHighestScore().ToString();
            }

            if (_txtTotalKill != null)
            {
                _txtTotalKill.text = control.GetTotalKill().ToString();
            }

            if (_txtContinueKill != null)
            {
                _txtContinueKill.text = control.GetContinueKill().ToString();
            }
        }
    }
    public void OnCloseClicked()
    {
        if (control != null)
        {
            control.ClosePanel();
        }
    }
}
