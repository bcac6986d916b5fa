namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the positioning of an ad.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Positions the ad at the top of the screen, centered horizontally.
        /// </summary>
        Top,

        /// <summary>
        /// Positions the ad at the bottom of the screen, centered horizontally.
        /// </summary>
        Bottom,

        /// <summary>
        /// Positions the ad at the top-left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Positions the ad at the top-right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// Positions the ad at the bottom-left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Positions the ad at the bottom-right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Positions the ad at the center of a screen.
        /// </summary>
        Center,
    }
}
