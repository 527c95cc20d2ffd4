// Stand-in for the ProceduralImage asset (UnityEngine.UI.ProceduralImage.ProceduralImage, its
// modifiers, and the global UniformModifier): an Image with rounded corners and an optional border, as plain state.
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

namespace UnityEngine.UI.ProceduralImage
{
    [ExecuteInEditMode]
    public class ProceduralImage : Image
    {
        [SerializeField] private float borderWidth;
        [SerializeField] private float falloffDistance = 1f;

        /// <summary>0 fills the shape; otherwise only a border this wide is drawn.</summary>
        public float BorderWidth
        {
            get => borderWidth;
            set
            {
                borderWidth = value;
                SetVerticesDirty();
            }
        }

        public float FalloffDistance
        {
            get => falloffDistance;
            set
            {
                falloffDistance = value;
                SetVerticesDirty();
            }
        }

        /// <summary>The modifier on this object that decides the corner radii.</summary>
        public ProceduralImageModifier Modifier => GetComponent<ProceduralImageModifier>();

        /// <summary>The corner radii (top-left, top-right, bottom-right, bottom-left) for the current rect.</summary>
        public Vector4 CornerRadii
        {
            get
            {
                var m = Modifier;
                return m == null ? Vector4.zero : m.CalculateRadius(rectTransform != null ? rectTransform.rect : Rect.zero);
            }
        }
    }

    [RequireComponent(typeof(ProceduralImage))]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }
}

/// <summary>The same radius on all four corners (at most half the rect's shorter side).</summary>
public class UniformModifier : ProceduralImageModifier
{
    [SerializeField] private float radius;

    public float Radius
    {
        get => radius;
        set
        {
            radius = value;
            GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>()?.SetVerticesDirty();
        }
    }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        var r = Mathf.Min(radius, Mathf.Min(imageRect.width, imageRect.height) * 0.5f);
        return new Vector4(r, r, r, r);
    }
}
