using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Rounded
{
    /// <summary>
    /// Rounds the corners of the graphic it sits on: a copy of the rounded-corners material of its
    /// own, with the corner radii R.
    /// </summary>
    [RequireComponent(typeof(Graphic))]
    public abstract class BaseRounded : MonoBehaviour, IRounded
    {
        private static readonly int Radii = Shader.PropertyToID("_r");
        private Material material;

        public abstract Vector4 R { get; }

        private void Awake()
        {
            Init();
            Refresh();
        }

        protected void Init() => GetComponent<Graphic>().material = material = StaticRoundedMaterialsHolder.GetIndependentRoundedMaterialCopy();

        protected void Refresh()
        {
            if (material == null) Init();
            material.SetVector(Radii, R);
        }
    }
}
