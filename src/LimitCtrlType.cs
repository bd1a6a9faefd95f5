/// <summary>
/// t_item_templete.property_type of props that have their own control in the battle hub (same
/// numbers as PropertyType).
/// </summary>
public enum LimitCtrlType : byte
{
    /// <summary>
    /// Nitrous boost (N2OController).
    /// </summary>
    N2O = 19
}
