// Placement in relation to content
public enum FlurryAdPlacement
{
    /// <summary>
    /// Banner placements sit at an edge of the content; FullScreen covers it.
    /// </summary>
    BannerBottom,
    BannerTop,
    FullScreen
}
