namespace GoogleMobileAds.Api
{
    // Represents the positions at which banner ads can be located in
    // the screen.
    public enum AdPosition
    {
        // Top of the screen.
        Top = 0,

        // Bottom of the screen.
        Bottom = 1,

        // Top left of the screen.
        TopLeft = 2,

        // Top right of the screen.
        TopRight = 3,

        // Bottom left of the screen.
        BottomLeft = 4,

        // Bottom right of the screen.
        BottomRight = 5,

        // Center of the screen.
        Center = 6
    }
}
