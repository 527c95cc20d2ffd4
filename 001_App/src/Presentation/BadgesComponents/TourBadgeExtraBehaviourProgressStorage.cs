/*
 * Keeps each tour's saved download progress in PlayerPrefs, keyed by the tour id written as text.
 * Get returns the default, zero unless one is given, when nothing is stored.
 */
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
    public static class TourBadgeExtraBehaviourProgressStorage
    {
        public static void Set(int tourid, int value)
        {
            PlayerPrefs.SetInt(tourid.ToString(), value);
            // Set saves straight away, while Del leaves saving to PlayerPrefs.
            PlayerPrefs.Save();
        }

        public static int Get(int tourid, int defaultvalue = 0)
        {
            return PlayerPrefs.GetInt(tourid.ToString(), defaultvalue);
        }

        public static void Del(int tourid)
        {
            PlayerPrefs.DeleteKey(tourid.ToString());
        }
    }
}
