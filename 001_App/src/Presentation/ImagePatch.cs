/*
 * An Image whose sliced mode builds its own mesh. The other image types, and a missing sprite, go
 * to the base Image. In the custom sliced mesh, the left and right columns are each half the
 * rect's height wide, whatever the sprite's left and right borders are. The bottom and top rows
 * use the sprite's borders, scaled by GetAdjustedBorders. Vertex and UV boundaries are written
 * into shared static scratch arrays and then emitted as a 3×3 grid of quads by AddQuad.
 */
using System;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace App.Presentation
{
    // Модифицированная версия класса ImagePath

    /// <summary>
    /// Image that can display simple textures or use advanced tiling features.
    /// </summary>
    public class ImagePatch : Image
    {
        /// <summary>
        /// With no sprite there are no borders or UVs to slice, so the base mesh is used.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill) {
            if (overrideSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }

            switch (type)
            {
                case Type.Sliced:
                    GenerateSlicedSprite_Custom(toFill);
                    break;

                default:
                    base.OnPopulateMesh(toFill);
                    break;
            }
        }

        private void GenerateSlicedSprite_Custom(VertexHelper toFill)
        {
            // Without sprite borders it logs and returns, and adds no quads.
            if (!hasBorder)
            {
                Debug.LogError("Boreder required!");
                return;
            }

            Vector4 outer, inner, border;

            if (overrideSprite != null)
            {
                outer = UnityEngine.Sprites.DataUtility.GetOuterUV(overrideSprite);
                inner = UnityEngine.Sprites.DataUtility.GetInnerUV(overrideSprite);
                border = overrideSprite.border;
            }   
            else
            {
                outer = Vector4.zero;
                inner = Vector4.zero;
                border = Vector4.zero;
            }
            
            Rect rect = GetPixelAdjustedRect();
            // Sprite borders are in pixels, so dividing by pixelsPerUnit converts them into rect
            // units before they are fitted.
            Vector4 adjustedBorders = GetAdjustedBorders(border / pixelsPerUnit, rect);


            s_VertScratch[0] = Vector2.zero;
            s_VertScratch[3] = new Vector2(rect.width, rect.height);

            // Horizontal boundaries come from the rect height, not the sprite border. For a 200×40
            // rect, the x stops are 0, 20, 180 and 200. The y stops use the adjusted bottom (y)
            // and top (w) borders, so the left and right borders (x, z) are not used for
            // positions.
            s_VertScratch[1].x = rect.height / 2;
            s_VertScratch[1].y = adjustedBorders.y;

            s_VertScratch[2].x = rect.width - rect.height / 2;
            s_VertScratch[2].y = rect.height - adjustedBorders.w;


            // The corners are computed from 0, then shifted by the rect's origin so the mesh sits
            // where the pixel-adjusted rect is relative to the pivot.
            for (int i = 0; i < 4; ++i)
            {
                s_VertScratch[i].x += rect.x;
                s_VertScratch[i].y += rect.y;
            }

            // The UV stops are outer min, inner min, inner max and outer max. The sprite's border
            // regions are stretched onto the half-height end columns, and its centre is stretched
            // onto the middle column.
            s_UVScratch[0] = new Vector2(outer.x, outer.y);
            s_UVScratch[1] = new Vector2(inner.x, inner.y);
            s_UVScratch[2] = new Vector2(inner.z, inner.w);
            s_UVScratch[3] = new Vector2(outer.z, outer.w);

            toFill.Clear();
            // Quad (x, y) spans stop x to x+1 on each axis. The centre quad (1, 1) is skipped when
            // fillCenter is off, which leaves 8 quads instead of 9.
            for (int x = 0; x < 3; ++x)
            {
                int x2 = x + 1;
                for (int y = 0; y < 3; ++y)
                {
                    if (!fillCenter && x == 1 && y == 1)
                        continue;

                    int y2 = y + 1;

                    AddQuad(toFill,
                    new Vector2(s_VertScratch[x].x, s_VertScratch[y].y),
                    new Vector2(s_VertScratch[x2].x, s_VertScratch[y2].y),
                    color,
                    new Vector2(s_UVScratch[x].x, s_UVScratch[y].y),
                    new Vector2(s_UVScratch[x2].x, s_UVScratch[y2].y));
                }
            }
        }

        /// <summary>
        /// Works one axis at a time: axis 0 uses border x and z, and axis 1 uses y and w. The
        /// borders are first scaled by how much the pixel-adjusted rect differs from the original.
        /// If they still add up to more than the rect, they are shrunk in proportion to fit. For
        /// example, a height of 40 with borders 30 and 30 gives a ratio of 40/60, so the borders
        /// become 20 and 20.
        /// </summary>
        private Vector4 GetAdjustedBorders(Vector4 border, Rect adjustedRect)
        {
            Rect originalRect = rectTransform.rect;

            for (int axis = 0; axis <= 1; axis++)
            {
                float borderScaleRatio;

                // The adjusted rect (adjusted for pixel correctness)
                // may be slightly larger than the original rect.
                // Adjust the border to match the adjustedRect to avoid
                // small gaps between borders (case 833201).
                if (originalRect.size[axis] != 0)
                {
                    borderScaleRatio = adjustedRect.size[axis] / originalRect.size[axis];
                    border[axis] *= borderScaleRatio;
                    border[axis + 2] *= borderScaleRatio;
                }

                // If the rect is smaller than the combined borders, then there's not room for the borders at their normal size.
                // In order to avoid artefacts with overlapping borders, we scale the borders down to fit.
                float combinedBorders = border[axis] + border[axis + 2];
                if (adjustedRect.size[axis] < combinedBorders && combinedBorders != 0)
                {
                    borderScaleRatio = adjustedRect.size[axis] / combinedBorders;
                    border[axis] *= borderScaleRatio;
                    border[axis + 2] *= borderScaleRatio;
                }
            }

            return border;
        }

        /// <summary>
        /// These scratch arrays are shared by every instance. They are filled and read inside one
        /// GenerateSlicedSprite_Custom call, so nothing in them is relied on between calls.
        /// </summary>
        private static readonly Vector2[] s_VertScratch = new Vector2[4];
        private static readonly Vector2[] s_UVScratch = new Vector2[4];

        static void AddQuad(VertexHelper vertexHelper, Vector3[] quadPositions, Color32 color, Vector3[] quadUVs)
        {
            int startIndex = vertexHelper.currentVertCount;

            for (int i = 0; i < 4; ++i)
                vertexHelper.AddVert(quadPositions[i], color, quadUVs[i]);

            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        /// <summary>
        /// Vertices go in min-min, min-max, max-max, max-min order, and the triangles 0-1-2 and
        /// 2-3-0 cover the rectangle.
        /// </summary>
        static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int startIndex = vertexHelper.currentVertCount;

            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));

            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }
    }
}
