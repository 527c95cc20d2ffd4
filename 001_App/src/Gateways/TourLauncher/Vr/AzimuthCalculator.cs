/*
 * Ramps linearly from 0 to maxspd as time goes from 0 to 1, and clamps outside that range.
 */
using UnityEngine;

namespace App.Gateways.TourLauncher.Vr
{
    public static class AzimuthCalculator
    {
        public static float Eval(float maxspd, float time)
        {
            return Mathf.Lerp(0, maxspd, time);
        }
    }
}
