public partial class OpenHBPage
{
    /// <summary>
    /// 红包来源 顺序与imgsTitle一致
    /// </summary>
    public enum TypeHB
    {
        NewPlayer,
        BlendCar,
        Cell,
        Win
    }
}
