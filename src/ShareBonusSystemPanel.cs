/*
 * Tags a panel object with its type so ShareBonusSystemPanelMgr can key it.
 */
using UnityEngine;

public class ShareBonusSystemPanel : MonoBehaviour
{
    public ShareBonusPanelType Type;
}
