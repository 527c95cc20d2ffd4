/*
 * Hands out a new rounded-corner material on each call. It copies the shared indMat when that is
 * set and otherwise builds the material from the shader.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class StaticRoundedMaterialsHolder
    {
        public static Material indMat;

        public static Material GetIndependentRoundedMaterialCopy()
        {
            return indMat != null ? new Material(indMat) 
                : new Material(Shader.Find("UI/RoundedCorners/IndependentRoundedCorners"));
        }
    }
}
