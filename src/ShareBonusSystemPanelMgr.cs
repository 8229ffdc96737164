/*
 * Keeps a static instance that switches between share-bonus panels. Awake maps each object in
 * UIPanelList to the type on its ShareBonusSystemPanel, ShowPanel leaves at most one of them
 * active, and HideShowingPanel turns them all off.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class ShareBonusSystemPanelMgr : MonoBehaviour
{
    public static ShareBonusSystemPanelMgr Instance;

    [Header("分红系统UI界面列表")]
    public GameObject[] UIPanelList;


    Dictionary<ShareBonusPanelType, GameObject> mDic_Type_Gameobject;

    private void Awake()
    {
        Instance = this;
        Init();
    }

    public void Init()
    {
        mDic_Type_Gameobject = new Dictionary<ShareBonusPanelType, GameObject>(UIPanelList.Length);
        for (int i = 0; i < UIPanelList.Length; i++)
        {
            GameObject obj = UIPanelList[i];
            // Every listed object needs that component and a distinct type; a repeated type makes
            // Dictionary.Add throw.
            mDic_Type_Gameobject.Add(obj.GetComponent<ShareBonusSystemPanel>().Type, obj);
        }
    }

    public bool IsShowPanel{get;private set;}

    public void ShowPanel(ShareBonusPanelType type)
    {
        foreach (KeyValuePair<ShareBonusPanelType, GameObject> pair in mDic_Type_Gameobject)
        {
            if (pair.Key == type)
            {
                pair.Value.SetActive(true);
                // When no panel matches, all are hidden and IsShowPanel keeps its earlier value.
                IsShowPanel = true;
            }
            else
            {
                pair.Value.SetActive(false);
            }
        }
    }

    public void HideShowingPanel()
    {
        IsShowPanel = false;
        foreach (KeyValuePair<ShareBonusPanelType, GameObject> pair in mDic_Type_Gameobject)
        {
            pair.Value.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void TestContral()
    {
       
    }
}
