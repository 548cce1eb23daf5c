/// <summary>
/// Kind of a booster button; Action and Category are also the indexes of the shop's item panels
/// </summary>
public enum BoosterButtonType
{
    Action = 0,
    Category = 1,
    None,
    Equipment
}
