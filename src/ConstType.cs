/// <summary>
/// ConstConfig ids read by name.
/// </summary>
public enum ConstType
{
    /// <summary>红包雨抢红包概率（百分比）</summary>
    RACIO = 2,
    /// <summary>重置获得的祈福点数</summary>
    RESET_GET_POINT = 6,
}
