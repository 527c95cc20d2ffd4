/*
 * Rounded variant with a fixed corner vector of (0, 0, 9, 9).
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedDown : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(0, 0, 9, 9);
    }
}
