/// <summary>
/// 游戏开发期间，用于debug的成员
/// </summary>
public static class GameDevelop
{
    /// <summary>
    /// 临时性存储需求，如一镜到底
    /// </summary>
    public static bool IsDevelop { get; set; } = false;
}
