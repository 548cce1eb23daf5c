/// <summary>
/// Indexes of HomeManager.StatisticsImages
/// </summary>
public enum BestCategories
{
    MAX_MENT,
    MIN_MENT
}
