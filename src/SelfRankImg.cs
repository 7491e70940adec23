/*
 * Shows a rank badge. Assigning iRank refreshes which of four child objects is active. Ranks 1–3
 * each have their own object, and any other value is shown as text on RankT.
 */
using UnityEngine;

using UnityEngine.UI;

public class SelfRankImg : MonoBehaviour {

    int _iRank;
    public int iRank
    {
        get{ return _iRank; }
        // The setter refreshes the UI on every assignment, even when the value is unchanged.
        set{ 
            _iRank = value;
            updateUI();
        }
    }

    public GameObject Rank1;
    public GameObject Rank2;
    public GameObject Rank3;
    public GameObject RankT;

    public void updateUI()
    {
        // All four objects are hidden first, so exactly one is active afterward; all four must be
        // assigned.
        Rank1.SetActive(false);
        Rank2.SetActive(false);
        Rank3.SetActive(false);
        RankT.SetActive(false);
        if(iRank == 1)
        {
            Rank1.SetActive(true);
        }
        else if(iRank == 2)
        {
            Rank2.SetActive(true);
        }
        else if(iRank == 3)
        {
            Rank3.SetActive(true);
        }
        else
        {
            RankT.SetActive(true);
            // The Text component is optional, and RankT still shows without it.
            Text text = RankT.GetComponent<Text>();
            if(text != null)
            {
                text.text = iRank.ToString();
            }
        }
    }


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
