/// <summary>
/// Banner placement values, top or bottom, with explicit numbers 1 and 2.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
