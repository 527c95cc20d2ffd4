// Stand-in for UnityEngine.Sprite and UnityEngine.Sprites.DataUtility: a rectangle of a texture
// with a pivot, pixels-per-unit and 9-slice border, and the UVs that follow from them.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        /// <summary>The sprite's rectangle in the texture, in pixels.</summary>
        public Rect rect { get; private set; }

        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>Left, bottom, right, top border widths in pixels.</summary>
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

        /// <summary>pivot is given relative to the rect (0..1), as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = Vector2.Scale(pivot, rect.size),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
                name = texture.name
            };
        }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        private static Vector2 TextureSize(Sprite sprite) =>
            sprite.texture == null ? Vector2.one : new Vector2(Mathf.Max(1, sprite.texture.width), Mathf.Max(1, sprite.texture.height));

        /// <summary>The UVs of the sprite's rect: (xMin, yMin, xMax, yMax) over the texture size.</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null) return Vector4.zero;
            var s = TextureSize(sprite);
            var r = sprite.rect;
            return new Vector4(r.xMin / s.x, r.yMin / s.y, r.xMax / s.x, r.yMax / s.y);
        }

        /// <summary>The UVs of the rect inside the border.</summary>
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite == null) return Vector4.zero;
            var s = TextureSize(sprite);
            var r = sprite.rect;
            var b = sprite.border;
            return new Vector4((r.xMin + b.x) / s.x, (r.yMin + b.y) / s.y, (r.xMax - b.z) / s.x, (r.yMax - b.w) / s.y);
        }
    }
}
