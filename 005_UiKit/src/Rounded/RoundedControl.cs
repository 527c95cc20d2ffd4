/*
 * Rounded element whose corner vector is set at runtime or from the inspector instead of being
 * fixed. Each setter stores the vector and calls Refresh straight away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Rounded
{
    public class RoundedControl : BaseRounded
    {
        [SerializeField]
        private Vector4 _r = new Vector4(0, 0, 0, 0);

        public override Vector4 R => _r;

        public void SetRound(Vector4 r)
        {
            _r = r;
            Refresh();
        }
        
        public void SetRound(float r)
        {
            // One value goes into all four components: SetRound(5) stores (5,5,5,5).
            _r = new Vector4(r, r, r, r);
            Refresh();
        }

        [ContextMenu("Refresh")]
        private void RefreshInInspector()
        {
            StaticRoundedMaterialsHolder.indMat = new Material(Shader.Find("UI/RoundedCorners/IndependentRoundedCorners"));
            Init();
            Refresh();
        }
        
    }
}
