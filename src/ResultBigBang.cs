/*
 * Shows a finishing rank from 1 to 8 by turning on one number image and one word image; setting
 * iRank refreshes them at once.
 */
using UnityEngine;

public class ResultBigBang : MonoBehaviour {

	public GameObject[] imgNumber;
	public GameObject[] imgWord;

	private int _iRank;
	public int iRank { 
		get { 
			return _iRank;
		} 
		set { 
			_iRank = value;

			updateUI ();
		} 
	}

	public void updateUI()
	{
		// Ranks outside 1 to 8 leave every image as it was.
		if (iRank >= 1 && iRank <= 8) {
            for(int k = 0; k < imgNumber.Length; k++)
            {
                if((iRank-1) == k)
                {
                    imgNumber[k].SetActive(true);
                }
                else
                {
                    imgNumber[k].SetActive(false);
                }
            }



            // Word image by rank: rank 1 uses index 0, ranks 2 to 5 index 1, and ranks 6 to 8
            // index 2; rank 4, for example, shows imgNumber[3] with imgWord[1].
            int j = 0;
            if(iRank < 2)
            {
               j = 0;
            }
            else if(iRank < 6)
            {
               j = 1;
            }
            else
            {
               j = 2;
            }
            for(int k = 0; k < imgWord.Length; k++)
            {
               if(j == k)
               {
                  imgWord[k].SetActive(true);
               }
               else
               {
                  imgWord[k].SetActive(false);
               }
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
