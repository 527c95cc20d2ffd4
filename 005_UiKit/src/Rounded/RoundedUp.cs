/*
 * Rounded variant with a fixed vector: 9 in the first two components and 0 in the last two.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedUp : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(9, 9, 0, 0);
    }
}
