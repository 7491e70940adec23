/*
 * Builds the end-of-match screen from the local player's result and the results of all players.
 * SetRankData spawns the player's hero model, creates one row per result under _nodeParent with
 * staggered entry animations, and sizes the scroll view. When the player ranks below fourth,
 * Adjust attaches an AutoHideGridLayoutGroup. Its OnShow callback toggles the pinned _myRank row,
 * so the player's own result stays visible while its list row is scrolled away.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPanelHandler : MonoBehaviour
{
    [SerializeField]
    private Transform _nodeParent;

    [SerializeField]
    private RectTransform _viewPort;
    [SerializeField]
    private RectTransform _contentTransform;

    [SerializeField]
    private GridLayoutGroup _gridLayout;
    /// <summary>
    /// Viewport height used when the list scrolls. SetRankData sets it before Adjust reads it.
    /// </summary>
    private float _gridLayoutHeight;

    [SerializeField]
    private ResultRankHandler _myRank;

    private void CreateHero(ResultControl.ResultData myData)
    {
        // Hero 1001 loads a fixed result model. Other ids look up their prefab through
        // CharacterManager, and nothing is spawned if that lookup returns null.
        if(myData.iHeroId == (int)CharactorType.BLADE_PANTHER)
        {
            GameObject hero = Instantiate(ResourcesManager.ResourcesLoad("Hero/Model/Pc_BladeResult")) as GameObject;
            hero.transform.parent = transform.Find("Panel_Module");
            hero.transform.localPosition = Vector3.zero;
            hero.transform.localRotation = Quaternion.identity;
            // The model sits inside UI space, hence the scale of 300, and is moved onto this
            // panel's layer along with all its children.
            hero.transform.localScale = new Vector3(300, 300, 300);
            Utils.SetLayerRecursively(hero, transform.gameObject.layer);
        }
        else
        {
            Lockstep.CharacterManager mgr = Lockstep.CharacterManager.Instance;
            Lockstep.Character heroRes = mgr.GetCharacter(myData.iHeroId, 1);
            if (heroRes != null)
            {
                GameObject hero = Instantiate(ResourcesManager.ResourcesLoad(heroRes.modePrefab)) as GameObject;
                hero.transform.parent = transform.Find("Panel_Module");
                hero.transform.localPosition = Vector3.zero;
                hero.transform.localRotation = Quaternion.identity;
                hero.transform.localScale = new Vector3(300, 300, 300);
                Utils.SetLayerRecursively(hero, transform.gameObject.layer);
            }
        }
    }

    public void SetRankData(ResultControl.ResultData myData, ResultControl.ResultData[] AllData)
    {
        if(myData == null || AllData == null)
        {
            return;
        }
        CreateHero(myData);
        float f_Delay = 0.1f;
        for(int i = 0; i < AllData.Length; ++i)
        {           
            GameObject go = null;

            // Rows are matched to the local player by equal rank, so rank acts as the identifier.
            // The matching row gets the highlighted prefab and also fills the pinned _myRank row.
            if(AllData[i].iRandking == myData.iRandking)
            {
                go = Instantiate(ResourcesManager.ResourcesLoad("UI/Result/Img_SelfHeroItem"),_nodeParent) as GameObject;
                _myRank.SetRankInfo(AllData[i]);
            }
            else
            {
                go = Instantiate(ResourcesManager.ResourcesLoad("UI/Result/Panel_HeroInfo"),_nodeParent) as GameObject;
            }
           
            ResultRankHandler rankHandler = go.GetComponent<ResultRankHandler>();
            if (AllData[i].iRandking == myData.iRandking)
            {
                rankHandler.isLocalPlayer = true;
            }
            rankHandler.SetRankInfo(AllData[i]);
            // Each row's animation starts 0.1 s after the one before it: row 0 starts at once and
            // row 3 at 0.3 s.
            VPTimer.In(f_Delay * i,()=> { rankHandler.GetComponent<Animation>().Play("UI_jiesuan_zhandoujieguo"); });
        }
        float itemHeight = 102;

        // Ranks above 4 get a viewport three rows high (306) over content of Length × 102, so 8
        // rows give 816. The scrolling setup runs shortly afterwards in Adjust.
        if(myData.iRandking > 4)
        {
            _gridLayoutHeight = itemHeight * 3;
            _viewPort.sizeDelta = new Vector2(_viewPort.sizeDelta.x, _gridLayoutHeight);
            _contentTransform.sizeDelta = new Vector2(773, AllData.Length * 102);
            VPTimer.In(0.01f, () => { Adjust(); });
        }
        else
        {
            // Otherwise the viewport is fixed at 408, which is four rows of 102, and the pinned
            // row is hidden.
            itemHeight = AllData.Length * itemHeight;
            _contentTransform.sizeDelta = new Vector2(773, itemHeight);
            _viewPort.sizeDelta = new Vector2(_viewPort.sizeDelta.x, 408);
            _myRank.gameObject.SetActive(false);
        }
    }

    private void Adjust()
    {      
        _viewPort.sizeDelta = new Vector2(773, _gridLayoutHeight);
        AutoHideGridLayoutGroup autoHideGrid = _gridLayout.GetComponent<AutoHideGridLayoutGroup>();

        if (null == autoHideGrid)
        {
            autoHideGrid = _gridLayout.gameObject.AddComponent<AutoHideGridLayoutGroup>();
        }
        autoHideGrid.onShow = OnShow;
        autoHideGrid.scrollRect = transform.Find("Scroll View").gameObject.GetComponent<ScrollRect>();
        autoHideGrid.Init();
    }

    private void OnShow(Transform trans , bool show)
    {
        ResultRankHandler rankHandler = trans.gameObject.GetComponent<ResultRankHandler>();
        // Only the row whose rank equals the pinned row's rank matters. While that row is visible
        // the pinned copy is hidden, and when it scrolls out the copy is shown.
        if(rankHandler.nRank == _myRank.nRank)
        {         
            if(show)
            {            
                _myRank.gameObject.SetActive(false);
            }
            else
            {               
                _myRank.gameObject.SetActive(true);
            }
        }
    }
}
