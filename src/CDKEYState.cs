/// <summary>
/// cdkey兑换状态
/// </summary>
public enum CDKEYState:int
{
    /// <summary>
    /// 无
    /// </summary>
    None=0,

    /// <summary>
    /// 兑换成功
    /// </summary>
    ExchangeSucceed=1,

    /// <summary>
    /// 已经兑换过
    /// </summary>
    OwnAlreadyExchange=2703,

    /// <summary>
    /// 过期CDkey
    /// </summary>
    OverdueCDKEY=2701,

    /// <summary>
    /// 其他人已经兑换过
    /// </summary>
    OtherAlreadyExChange=2702,

    /// <summary>
    /// CDkey错误
    /// </summary>
    CDKEYError=2700
}
