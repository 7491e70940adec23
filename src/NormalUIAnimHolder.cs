/*
 * Read-only holder for a UI element's enter, loop and leave animations, each an Animation
 * component paired with the clip name to play, all set in the Inspector. Other code reads them
 * through the getters; nothing here plays them.
 */
using UnityEngine;

public class NormalUIAnimHolder : MonoBehaviour
{
    [SerializeField]
    private Animation animEnter;

    [SerializeField]
    private string strEnterAnimName;

    [SerializeField]
    private Animation animLoop;

    [SerializeField]
    private string strLoopAnimName;

    [SerializeField]
    private Animation animLeave;

    [SerializeField]
    private string strLeaveAnimName;

    public Animation AnimEnter
    {
        get
        {
            return animEnter;
        }
    }

    public string EnterAnimName
    {
        get
        {
            return strEnterAnimName;
        }
    }

    public Animation AnimLoop
    {
        get
        {
            return animLoop;
        }
    }

    public string LoopAnimName
    {
        get
        {
            return strLoopAnimName;
        }
    }

    public Animation AnimLeave
    {
        get
        {
            return animLeave;
        }
    }

    public string LeaveAnimName
    {
        get
        {
            return strLeaveAnimName;
        }
    }
}
