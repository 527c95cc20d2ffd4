/*
 * Rounded variant with a fixed vector in which only the fourth component is 9.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedLeftDown : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(0, 0, 0, 9);
    }
}
