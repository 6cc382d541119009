// Stand-in for the maker's SDK popup library (WombatPopupLib, PopupResult): no ad inventory, so it offers only the popup and promotions a caller hands to Offered and CrossPromos.
using System.Collections.Generic;
using Android.Util;

namespace Wombat
{
    public class PopupResult
    {
        public int id;
        public string marketId;
        // JSON objects with a "text" field.
        public string titleTextData;
        public string subtitleTextData;
        public byte[] imageBytes;
    }

    public static class WombatPopupLib
    {
        // The popup the next check answers with; null: nothing to show.
        public static PopupResult Offered { get; set; }

        // The promotions the cross-promotion screen lists.
        public static List<PopupResult> CrossPromos { get; } = new List<PopupResult>();

        public static PopupResult CheckIfPopupShouldBeShown(bool debugForceShow) => Offered;

        public static void MarkThatPopupHasBeenShown(PopupResult popup)
        {
            Offered = null;
            Log.Info("Wombat", "Popup shown: " + popup.id);
        }

        public static void InvalidatePopupImage(PopupResult popup) => Log.Error("Wombat", "Popup image unusable: " + popup.id);

        public static void DoPopupClick(PopupResult popup) => WombatLib.DetectAndLaunchStoreUsingFullMarketURL("market://details?id=" + popup.marketId);
    }
}
