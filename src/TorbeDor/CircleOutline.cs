/*
 * Mesh effect that outlines a UI graphic by drawing coloured copies of its vertices on concentric
 * rings around the original. Ring k of circleCount sits at k/circleCount of effectDistance, its
 * samples are spaced evenly and start half a step round on odd rings, and each ring has
 * sampleIncrement more samples than the one inside it. The shadow copies come first in the vertex
 * stream and the untouched original comes last, so the original draws on top. The property setters
 * clamp their values and mark the graphic's vertices dirty, so ModifyMesh runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Snippet for 2019 UI Effects
/// The original shadow effect is limited to 4 shadows per image - we need more ;)
/// Attach a <see cref="CircleOutline">CircleOutline</see> to a <see cref="Graphic">Graphic (e.g. an <see cref="Text">Text</see> or an <see cref="Image">Image</see>)</see> and specify the amount of shadows and their arrangement
/// </summary>
namespace TorbeDor
{
    [AddComponentMenu("UI/Effects/Circle Outline")]
    public class CircleOutline : BaseMeshEffect
    {
        private const float MaxEffectDistance = 600f;
        
        [SerializeField]
        private int m_circleCount = 2;

        [SerializeField]
        private int m_firstSample = 4;

        [SerializeField]
        private int m_sampleIncrement = 2;

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public int circleCount
        {
            get { return m_circleCount; }
            set
            {
                // Kept at one or more, so ModifyMesh always draws at least one ring.
                m_circleCount = Mathf.Max(value,1);
                UpdateGraphic();
            }
        }

        public int firstSample
        {
            get { return m_firstSample; }
            set
            {
                // Kept at two or more samples on the first ring.
                m_firstSample = Mathf.Max(value,2);
                UpdateGraphic();
            }
        }

        public int sampleIncrement
        {
            get { return m_sampleIncrement; }
            set
            {
                m_sampleIncrement = Mathf.Max(value,1);
                UpdateGraphic();
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set
            {
                m_UseGraphicAlpha = value;
                UpdateGraphic();
            }
        }

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                UpdateGraphic();
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                
                // Each axis is clamped separately to ±600, so (700, -800) becomes (600, -600).
                if (value.x > MaxEffectDistance)
                    value.x = MaxEffectDistance;
                if (value.x < -MaxEffectDistance)
                    value.x = -MaxEffectDistance;
                if (value.y > MaxEffectDistance)
                    value.y = MaxEffectDistance;
                if (value.y < -MaxEffectDistance)
                    value.y = -MaxEffectDistance;

                // The comparison runs after clamping, so a value that clamps to the current one
                // causes no redraw.
                if (m_EffectDistance == value)
                    return;

                m_EffectDistance = value;
                UpdateGraphic();
            }
        }

        private void UpdateGraphic()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // While the effect is inactive, the mesh passes through unchanged.
            if (!IsActive())
                return;

            var output = new List<UIVertex>();
            // Reads the mesh as a flat triangle list, three vertices per triangle, which is the
            // form AddUIVertexTriangleStream takes back.
            vh.GetUIVertexStream(output);

            int originalCount = output.Count;

            // Total samples over all rings, an arithmetic series of firstSample,
            // firstSample+increment, and so on. The defaults 4, 2 and 2 give (8+2)*2/2 = 10, that
            // is 4+6.
            int indices = (m_firstSample * 2 + m_sampleIncrement * (m_circleCount - 1)) * m_circleCount / 2;

            // One copy of the vertex list per sample plus the original. Reserving this up front
            // means the appends never make the list grow.
            int size = originalCount * (indices + 1);
            if (output.Capacity < size)
                output.Capacity = size;

            int start = 0;

            int sampleCount = m_firstSample;

            // Ring k lies at k times this step, so the outermost ring reaches effectDistance. x
            // and y act as separate radii, so the ring is an ellipse when they differ.
            float xOffset = effectDistance.x / circleCount;
            float yOffset = effectDistance.y / circleCount;
            for (int circleCounter = 1; circleCounter <= m_circleCount; circleCounter++)
            {
                float x = xOffset * circleCounter;
                float y = yOffset * circleCounter;

                float radians = 2 * Mathf.PI / sampleCount;
                // Odd rings start half a step round. With the defaults, ring 1 has 4 samples
                // starting at 45° and ring 2 has 6 samples starting at 0°.
                float offset = circleCounter % 2 * radians * 0.5f;

                for (int radianCounter = 0; radianCounter < sampleCount; radianCounter++)
                {
                    int newEnd = start + originalCount;
                    // Each call turns the block from start to newEnd into shadows in place and
                    // appends an untouched copy, which the next call shadows in turn.
                    ApplyShadowZeroAlloc(output, effectColor, start, newEnd, x * Mathf.Cos(offset), y * Mathf.Sin(offset));
                    start = newEnd;
                    offset += radians;
                }

                sampleCount += m_sampleIncrement;
            }

            vh.Clear();
            // The stream ends up originalCount*(samples+1) long, a multiple of three, so every
            // triangle stays whole.
            vh.AddUIVertexTriangleStream(output);
        }

        /// <summary>
        /// For each vertex in the range, appends an unmodified copy to the end, then overwrites the
        /// slot with the shifted, recoloured shadow. Only the list grows, into capacity reserved
        /// beforehand.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            UIVertex vt;
            for (int i = start; i < end; i++)
            {
                vt = verts[i];
                verts.Add(vt);

                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                var newColor = color;
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)(newColor.a * verts[i].color.a / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }   
    }
}
