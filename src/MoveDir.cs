/// <summary>
/// 赛车行驶方向
/// Forward: 沿 -x 方向, 车头 y = -90 (起跑方向)
/// Right: 沿 +z 方向, 车头 y = 0
/// </summary>
public enum MoveDir
{
    Forward = 0,
    Right
}
