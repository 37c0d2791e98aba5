/*
 * Reads the user's two-letter region code afresh on each access; IsInChina compares it in lower
 * case against cn and hk.
 */
using System;
using System.Linq;
using Windows.Globalization;

namespace Com.Lego.Flipper.Windows.Util
{
    internal static class RegionHelper
    {
        public static string Region => new GeographicRegion().CodeTwoLetter;

        private static readonly string[] _chinaRegions = { "cn", "hk"};

        public static bool IsInChina => _chinaRegions.Contains(Region.ToLower());
    }
}
