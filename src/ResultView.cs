/*
 * The result screen view bound to ResultControl. When onResultUpdated fires, it instantiates a
 * rank banner prefab chosen by the local player's rank. The Continue button stays disabled for the
 * first 1.4 seconds. Pressing it destroys the banner, hides every other canvas child except
 * UICamera, disables the main camera, and instantiates the full result panel. That panel receives
 * the local row and all rows through ResultPanelHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultView : BaseView<ResultControl>, IView
{
    GameObject m_goMyRankPanel;

    public void Awake()
	{
		// Registers under typeof(ResultControl), the same key ViewContainer uses for prefab lookup
		// and linking.
		AddSelfToViewContainer(typeof(ResultControl), this);
        transform.Find("Btn_Continue").gameObject.GetComponent<Button>().interactable = false;
        VPTimer.In(1.4f, () =>
        {
            transform.Find("Btn_Continue").gameObject.GetComponent<Button>().interactable = true;
        });
	}

	public void OnEnterBegin()
	{
		ShowInFrontOfAll();
	}

	/// <summary>
	/// ViewContainer binds this method by matching this name to ResultControl's public
	/// onResultUpdated field.
	/// </summary>
	[MVCSink(Name="onResultUpdated")]
	public void OnResultUpdated()
	{
		UpdateData();
	}

	private void UpdateData()
	{
		if (control != null)
		{
			ResultControl.ResultData dataSelf = control.GetSelfGameResult();
            // This assumes the local player has a result row. GetSelfGameResult returns null
            // otherwise.
            m_goMyRankPanel = CreateRankPrefab(dataSelf.iRandking);
            m_goMyRankPanel.transform.SetParent(transform);
            m_goMyRankPanel.transform.localScale = Vector3.one;
            m_goMyRankPanel.transform.localPosition = Vector3.zero;
            m_goMyRankPanel.transform.Find("RankNum").gameObject.GetComponent<Text>().text = dataSelf.iRandking.ToString();
		}
	}


    /// <summary>
    /// Rank 1 maps to PanelRank1 and ranks 2–3 to PanelRank2-3. Every other value, including 0 or
    /// negatives, maps to PanelRank4-8; for example, rank 5 falls through to the last branch.
    /// </summary>
    private GameObject CreateRankPrefab(int rank)
    {
        GameObject go = null;
        if (rank == 1)
        {
            go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("UI/Result/PanelRank1")) as GameObject;
        }
        else if (rank >= 2 && rank <= 3)
        {
            go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("UI/Result/PanelRank2-3")) as GameObject;
        }
        else
        {
            go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("UI/Result/PanelRank4-8")) as GameObject;
        }
        return go;
    }

	public void OnClickConfirm()
	{
		if (control != null)
		{
			control.ReturnToLobby();
		}
	}

    public void OnClickContinue()
    {
        transform.Find("Btn_Continue").gameObject.SetActive(false);
        // This requires UpdateData to have run first so the banner exists.
        m_goMyRankPanel.SetActive(false);
        GameObject.Destroy(m_goMyRankPanel);
        var canvas = transform.parent;
        if (canvas != null)
        {
            // The child count is read once. Deactivating children does not change it, so the loop
            // visits each sibling.
            var count = canvas.childCount;
            for (int i = 0; i < count; ++i)
            {
                Transform tf = canvas.GetChild(i);
                if (tf != transform && tf.name != "UICamera")
                {
                    tf.gameObject.SetActive(false);
                }
            }
        }
        // Camera.main is the camera tagged MainCamera; the call requires one to be active.
        Camera.main.gameObject.SetActive(false);

        // The panel is parented under this view, which stays active while its siblings are hidden.
        var go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("UI/Result/PanelResult3"), gameObject.transform) as GameObject;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

		ResultControl.ResultData dataSelf = control.GetSelfGameResult();
		ResultControl.ResultData[] arrDataAll = control.GetGameResult();
        var panelHandler = go.GetComponent<ResultPanelHandler>();
        panelHandler.SetRankData(dataSelf, arrDataAll);
    }
}
