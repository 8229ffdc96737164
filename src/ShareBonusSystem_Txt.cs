/*
 * Help text panel whose close button returns to the main share-bonus panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareBonusSystem_Txt : MonoBehaviour
{
    public Button CloseBtn;

    private void Start()
    {
        CloseBtn.onClick.AddListener(() => 
        {
            ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Main);
        });
    }
}
