/// <summary>
/// 面板类型。名字与 Resources/UIPanelType.json 的 panelTypeString 一致（UIPanelInformation 用 Enum.Parse 解析）
/// </summary>
public enum UIPanelType
{
    /// <summary>
    /// Values are implicit and count up from 0 in declaration order (NONE_PAGE is 0, START_PAGE is
    /// 1), so inserting or reordering members changes the number of every later member.
    /// </summary>
    NONE_PAGE,
    START_PAGE,
    GAME_PAGE,
    GETAWARD_PAGE,
    GETMONEY_PAGE,
    TURNTABLE_PAGE,
    TASK_PAGE,
    SIGN_PAGE,
    SETTING_PAGE,
    QUIT_PAGE,
    GET_8CARPAGE,
    CHOOSE_PAGE,
    OPENHB_PAGE,
    DOUBLEREWARD_PAGE,
    GUIDE_PAGE,
    CASH_PAGE,
    LOSE_PAGE,
    HBRAIN_PAGE,
    OFFLINE_PAGE,
    STORE_PAGE,
    BUY_GOLD,
    CARUPGRADE_PAGE,
    WINGETGOLD_PAGE,
    UNLOCKCAR_NOHB_PAGE,
}
