/*
 * Shows the lobby: the player's nickname, a row of hero heads, each with a matching portrait, and
 * the start, settings and honor buttons that call into LobbyControl. A coroutine started from a
 * head-animation event creates one hero every 0.1 s. Two dictionaries map head objects to hero IDs
 * and hero IDs to portraits, and objCurrentSelectedHero tracks the choice. Starting a game sets
 * the start button's waiting flag, which blocks selection until the onJoinGameResult sink clears
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyView : BaseView<LobbyControl>,IView
{
    [SerializeField]
    public GameObject objName;

    
    public StartGameBtn startGameBtnScript;

    int[] iCharactorIDs; //英雄ID
    GameObject objCurrentSelectedHero; //玩家选中的英雄的obj

    /// <summary>
    /// A portrait entry is null when its prefab failed to load, so readers of dicHeroDraw must
    /// allow null values.
    /// </summary>
    Dictionary<GameObject, int> dicHeroHeads = new Dictionary<GameObject, int>();

    Dictionary<int, GameObject> dicHeroDraw = new Dictionary<int, GameObject>(); //英雄立绘缓存 


    public void Awake()
    {
        AddSelfToViewContainer(typeof(LobbyControl),this);
    }

    /// <summary>
    /// objName must carry a Text component; the nickname comes from GameStateCenter through the
    /// control and the model.
    /// </summary>
    public void OnEnterBegin()
    {
        if(control!=null && objName != null)
        {
            Text txtName = objName.GetComponent<Text>();
            txtName.text = control.GetNickName();
        }
    }

    
    /// <summary>
    /// Builds one hero's head and portrait from paths derived from its name; ROSA_FRY gives
    /// "UI/Lobby/Lobby_RosaHead" and "UI/Lobby/Lobby_Rosa". The first head created becomes the
    /// default selection. Each hero ID may be added only once, since Dictionary.Add throws on a
    /// repeated key.
    /// </summary>
    void AddHero(int iCharactorID)
    {
        string strType = CharactorIndex2Name(iCharactorID);//英雄类型
        //生成头像
        string strLoadPath = "UI/Lobby/Lobby_" + strType + "Head";
        GameObject headPrefab = ResourcesManager.ResourcesLoad(strLoadPath) as GameObject;
        if (headPrefab != null)
        {
            GameObject headObj = GameObject.Instantiate<GameObject>(headPrefab);
            headObj.transform.parent = base.gameObject.transform;

            RectTransform rectTransNow =  headObj.GetComponent<RectTransform>();
            RectTransform rectTransPre =  headPrefab.GetComponent<RectTransform>();
            // Setting transform.parent keeps world placement, so the prefab's scale and anchored
            // position are copied back onto the instance.
            if(rectTransNow != null && rectTransPre != null)
            {
                rectTransNow.localScale = rectTransPre.localScale;
                rectTransNow.anchoredPosition = rectTransPre.anchoredPosition;
            }

            dicHeroHeads.Add(headObj, iCharactorID);
            Utils.PlayUIAnim(headObj, UIAnimEvents.OnShowEvent);
            if (objCurrentSelectedHero == null)
            {
                objCurrentSelectedHero = headObj;
            }
        }

        //生成立绘
        string strDrawLoadPath = "UI/Lobby/Lobby_" + strType;
        GameObject drawPrefab = ResourcesManager.ResourcesLoad(strDrawLoadPath) as GameObject;
        if(drawPrefab != null)
        {
            GameObject drawObj = GameObject.Instantiate<GameObject>(drawPrefab);
            // Portraits sit under the child named P_heroDraw and start hidden; only the selected
            // one is shown.
            drawObj.transform.parent = gameObject.transform.Find("P_heroDraw");
            RectTransform rectTransNow = drawObj.GetComponent<RectTransform>();
            RectTransform rectTransPre = drawPrefab.GetComponent<RectTransform>();
            if (rectTransNow != null && rectTransPre != null)
            {
                rectTransNow.localScale = rectTransPre.localScale;
                rectTransNow.anchoredPosition = rectTransPre.anchoredPosition;
                rectTransNow.anchoredPosition3D = rectTransPre.anchoredPosition3D;
                rectTransNow.offsetMax = rectTransPre.offsetMax;
                rectTransNow.offsetMin = rectTransPre.offsetMin;
            }
            drawObj.SetActive(false);
            dicHeroDraw.Add(iCharactorID, drawObj);
            
        }
        else
        {
            dicHeroDraw.Add(iCharactorID, null);
        }

        
    }


    /// <summary>
    /// 选择英雄
    /// </summary>
    public void OnChooseHero()
    {
        // Selection is ignored while the start button waits for a join result, when objParam is
        // null, or when the selected head is clicked again.
        bool startWaiting  =true;
        if (startGameBtnScript != null)
        {
            startWaiting = !startGameBtnScript.waiting;
        }
        if (objParam != null && startWaiting && objParam != objCurrentSelectedHero)
        {
            AnimationInfoHolder preInfoHolder = objCurrentSelectedHero.GetComponent<AnimationInfoHolder>();
            AnimationInfoHolder nowInfoHolder = objParam.GetComponent<AnimationInfoHolder>();

            int iTag_Pre = dicHeroHeads[objCurrentSelectedHero];
            int iTag_Now = dicHeroHeads[objParam];

            GameObject heroPre = dicHeroDraw[iTag_Pre];
            GameObject heroNow = dicHeroDraw[iTag_Now];

            // The heads swap animations at once. The portrait swap waits for the old portrait's
            // leave animation, then hides the old one and shows and animates the new one.
            preInfoHolder.PlayAnim(UIAnimEvents.OnLeaveEvent,delegate(){
                
            });
            nowInfoHolder.PlayAnim(UIAnimEvents.OnEnterEvent);

            Utils.PlayUIAnim(heroPre, UIAnimEvents.OnLeaveEvent, delegate()
            {
                if (heroPre != null)
                {
                    heroPre.SetActive(false);
                }
                if (heroNow != null)
                {
                    heroNow.SetActive(true);
                }
                Utils.PlayUIAnim(heroNow, UIAnimEvents.OnEnterEvent);
            });
            // The selection changes immediately, before the portrait animation finishes, so a
            // start during the animation uses the new hero.
            objCurrentSelectedHero = objParam;
        }
    }


    /// <summary>
    /// Throws if head is not a key in dicHeroHeads.
    /// </summary>
    GameObject GetHeroByHead(GameObject head)
    {
        int iTag = dicHeroHeads[head];
        return dicHeroDraw[iTag];
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void OnStartGame()
    {
        // A start needs a selected head. When the button script exists, a button that is already
        // waiting blocks the request; otherwise it is set waiting before StartQueue, so repeated
        // clicks send one request until OnJoinGameResult clears the flag.
        bool startWaiting = objCurrentSelectedHero != null;
        if (startGameBtnScript != null && startWaiting)
        {
            startWaiting = !startGameBtnScript.waiting;
            startGameBtnScript.waiting = true;
        }
        if (control != null && startWaiting)
        {
            control.StartQueue(dicHeroHeads[objCurrentSelectedHero]);
        }
    }

    public void OnSettingClicked()
    {
        if(control != null)
        {
            control.ShowSetting();
        }
    }

    public void OnHonorClicked()
    {
        if (control != null)
        {
            control.ShowHonor();
        }
    }

    /// <summary>
    /// 作为头部动画结束后表现时，添加英雄预制件
    /// </summary>
    public void OnLoadHeroHeadEvent()
    {
        StartCoroutine(AsynLoadHero());
    }

    /// <summary>
    /// After all heroes are added, the default head and its portrait play their enter animation;
    /// without a control nothing is added and no hero is selected.
    /// </summary>
    IEnumerator AsynLoadHero()
    {
        if (control != null)
        {
            iCharactorIDs = control.GetHero();
            for (int i = 0; i < iCharactorIDs.Length; i++)
            {
                AddHero(iCharactorIDs[i]);
                yield return new WaitForSeconds(0.1f);
            }
        }
        if (objCurrentSelectedHero != null)
        {
            Utils.PlayUIAnim(objCurrentSelectedHero, UIAnimEvents.OnEnterEvent);

            GameObject heroObj = GetHeroByHead(objCurrentSelectedHero);
            if (heroObj != null)
            {
                heroObj.SetActive(true);
                Utils.PlayUIAnim(heroObj, UIAnimEvents.OnEnterEvent);
            }
        }
    }



    /// <summary>
    /// IDs outside the three cases return an empty string, so their resource paths carry no hero
    /// name.
    /// </summary>
    string CharactorIndex2Name(int heroId)
    {
        string strBack = string.Empty;
        switch (heroId)
        {
            case (int)CharactorType.BLADE_PANTHER:
                strBack =  "Blade";
                break;
            case (int)CharactorType.ROSA_FRY:
                strBack = "Rosa";
                break;
            case (int)CharactorType.SKULL_SAMURAI:
                strBack = "Samurai";
                break;
        }
        return strBack;
    }

    //【界面】show join game result

    #region VIEW INTERFACE

	[MVCSink(Name="onJoinGameResult")]
	public void OnJoinGameResult(bool bResult)
	{
        // LobbyControl raises this with false on each failure path; only the waiting flag is
        // cleared, so the selected hero stays.
        if(startGameBtnScript != null)
        {
            startGameBtnScript.waiting = false;
        }
	}
    #endregion

}
