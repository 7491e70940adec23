using UnityEngine;

public class ResultBigBang : MonoBehaviour {

	public GameObject[] imgNumber;
	public GameObject[] imgWord;

	private int _i;
	public int i { 
		get { 
			return _i;
		} 
		set { 
			_i = value;

			updateUI ();
		} 
	}

	public void updateUI()
	{
		if (i >= 1 && i <= 8) {
            for(int k = 0; k < imgNumber.Length; k++)
            {
                if((i-1) == k)
                {
                    imgNumber[k].SetActive(true);
                }
                else
                {
                    imgNumber[k].SetActive(false);
                }
            }



            int j = 0;
            if(i < 2)
            {
               j = 0;
            }
            else if(i < 6)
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
