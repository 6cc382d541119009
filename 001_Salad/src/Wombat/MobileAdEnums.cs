/*
 * Enumerations for the Wombat ad layer: device platforms, server response kinds, ad types named by
 * width and height, and whether the library only tracks sessions or also advertises.
 */
using System.Collections.Concurrent;

namespace Wombat
{
    public enum PlatformType
    {
        WindowsPhone7,
        WindowsPhone7Emulator,
        Windows8,
        Windows8Emulator,
        AndroidAmazon,
        AndroidGooglePlay
    }

    /// <summary>
    /// Unlike the other enums here, this one has internal accessibility, so it is visible only
    /// inside its own assembly.
    /// </summary>
    enum ResponseType
    {
        Unknown = 0,
        Fallback = 1,
        AdsHidden = 2,
        StandardWPBanner = 3,
        FallbackToStandardWPBanner = 4
    }

    public enum WombatAdType
    {
        /// <summary>
        /// The explicit values 0 to 18 keep each ad type's number fixed; Unknown is 0, so an unset
        /// field maps to it.
        /// </summary>
        Unknown = 0,
        Regular480x80 = 1,
        Incentivized480x80 = 2,
        TopLeftCorner200x200 = 3,
        TopRightCorner200x200 = 4,
        BottomLeftCorner200x200 = 5,
        BottomRightCorner200x200 = 6,
        Button250x80 = 7,

        // Web banners
        Web728x90 = 8,
        Web500x130 = 9,
        Web300x250 = 10,
        Web292x60 = 11,
        Web250x250 = 12,
        Web250x125 = 13,
        Web160x600 = 14,
        AnimatedCorner200x200 = 15,
        Win8SmallFlag180x240 = 16,
        Win8LargeFlag210x280 = 17,
        Web300x600 = 18
    }

    public enum AdWombatMode
    {
        SessionTracking,
        Advertising
    }
}
