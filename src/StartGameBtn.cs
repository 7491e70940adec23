/*
 * Start button that switches between a normal look and a waiting look: assigning waiting shows
 * both waiting objects and hides the normal one, or does the reverse, and skips any unassigned
 * object.
 */
using UnityEngine;
public class StartGameBtn : MonoBehaviour 
{
	public GameObject objNormal;
	public GameObject objWaiting1;
	public GameObject objWaiting2;

	private bool _waiting;
	public bool waiting
	{
		set
		{
			_waiting = value;
			SetWaiting(_waiting);
		}
		get
		{
			return _waiting;
		}
	}

	private void SetWaiting(bool bWaiting)
	{
		if(bWaiting)
		{
			if(objWaiting1 != null){objWaiting1.SetActive(true);}
			if(objWaiting2 != null){objWaiting2.SetActive(true);}
			if(objNormal != null){objNormal.SetActive(false);}
		}
		else
		{
			if(objWaiting1 != null){objWaiting1.SetActive(false);}
			if(objWaiting2 != null){objWaiting2.SetActive(false);}
			if(objNormal != null){objNormal.SetActive(true);}
		}
	}
		
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
	}
}
