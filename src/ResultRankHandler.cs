/*
 * Fills one result row from a ResultData: rank, hero name and portrait chosen by hero id, player
 * name, kills, deaths, combo kills and score. nRank is read by the panel's scroll callback, and
 * isLocalPlayer is read by OnAnimEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultRankHandler : MonoBehaviour
{
    public int nRank;
    public bool isLocalPlayer = false;
    [SerializeField]
    private Text _txtRank;
    [SerializeField]
    private Text _txtHeroName;
    [SerializeField]
    private Text _txtPlayerName;
    [SerializeField]
    private Text _txtKill;
    [SerializeField]
    private Text _txtDeath;
    [SerializeField]
    private Text _txtContinueKill;
    [SerializeField]
    private Text _txtScore;
    [SerializeField]
    private Image _ImgHead;

    private void SetHeroName(int heroId)
    {
        // Only ids 1001 to 1003 are mapped. Any other id leaves the label as it was.
        switch (heroId)
        {
            case (int)CharactorType.BLADE_PANTHER:
                _txtHeroName.text = "BLADE";
                break;
            case (int)CharactorType.ROSA_FRY:
                _txtHeroName.text = "ROSA";
                break;
            case (int)CharactorType.SKULL_SAMURAI:
                _txtHeroName.text = "SAMURAI";
                break;
        }
    }

    private void SetHeroHead(int heroId)
    {
        string headResPath = "UI/Result/";
        switch (heroId)
        {
            case (int)CharactorType.BLADE_PANTHER:
                headResPath += "Head_Blade";
                break;
            case (int)CharactorType.ROSA_FRY:
                headResPath += "Head_Rosa";
                break;
            case (int)CharactorType.SKULL_SAMURAI:
                headResPath += "Head_Samurai";
                break;
            default:
                return; // as with the name, any other id leaves the portrait as it was
        }
        if (_ImgHead != null)
        {
            // The portrait sprite is taken from the Image component of a loaded prefab rather than
            // loaded as a sprite directly.
            Sprite sprite = Resources.Load<GameObject>(headResPath).GetComponent<Image>().sprite;
            _ImgHead.sprite = sprite;
        }
    }

    public void SetRankInfo(ResultControl.ResultData data)
    {
        // nRank must be set here, because ResultPanelHandler compares it to find the player's row.
        nRank = data.iRandking;
        _txtRank.text = data.iRandking.ToString();
        SetHeroName(data.iHeroId);
        SetHeroHead(data.iHeroId);
        _txtPlayerName.text = data.name;
        _txtKill.text = data.iKill.ToString();
        _txtDeath.text = data.iDeath.ToString();
        _txtContinueKill.text = data.iComboKill.ToString();
        _txtScore.text = data.iScore.ToString();
    }



    public void OnAnimEnd()
    {
        // Only the local player's row gets the highlight effect, placed at the row's origin at
        // unit scale.
        if(isLocalPlayer)
        {
            GameObject effect = (Instantiate(Resources.Load("UI/Result/Effect_selfHero")) as GameObject);
            effect.transform.SetParent(transform);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
               
        }
    }

}
