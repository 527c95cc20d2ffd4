// Stand-in for the ProceduralImage asset (UnityEngine.UI.ProceduralImage.ProceduralImage, its
// modifiers, and the global UniformModifier): an Image with rounded corners and an optional border, as plain state.
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
        [SerializeField] private float borderWidth;

        /// <summary>0 fills the shape; otherwise only a border this wide is drawn.</summary>
        public float BorderWidth
        {
            get => borderWidth;
            set => borderWidth = value;
        }
    }

    [RequireComponent(typeof(ProceduralImage))]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
    }
}

/// <summary>The same radius on all four corners.</summary>
public class UniformModifier : ProceduralImageModifier
{
    [SerializeField] private float radius;

    public float Radius
    {
        get => radius;
        set => radius = value;
    }
}
