/*
 * Draws an outline around UI text by adding eight offset copies of its glyph mesh in effectColor.
 * The four diagonal copies are scaled by 0.707, so they sit as far out as the four straight ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Extended Outline script that is currently able to scale the shadow size.
/// </summary>

[AddComponentMenu("UI/ToJ Effects/Better Outline", 0)]
[RequireComponent(typeof(Text))]
public class BetterOutline : Shadow
{
	
	/// <summary>
	/// Reused across rebuilds, so a mesh pass allocates no new list.
	/// </summary>
	private List<UIVertex> m_Verts = new List<UIVertex>();

	protected BetterOutline()
	{}
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		vh.GetUIVertexStream(m_Verts);

		int initialVertexCount = m_Verts.Count;

		int start = 0;
		int end = 0;

		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				if (x != 0 && y != 0)
				{
					// Each pass shifts the block copied by the pass before. With N vertices, the
					// first pass covers 0 to N and appends copies up to 2N, and the next covers N
					// to 2N. This goes on until the unshifted text sits in the last N entries of
					// 9N.
					start = end;
					end = m_Verts.Count;
					ApplyShadowZeroAlloc(m_Verts, effectColor, start, m_Verts.Count, x * effectDistance.x * 0.707f, y * effectDistance.y * 0.707f);
				}
			}
		}

		start = end;
		end = m_Verts.Count;
		ApplyShadowZeroAlloc(m_Verts, effectColor, start, m_Verts.Count, -effectDistance.x, 0);

		start = end;
		end = m_Verts.Count;
		ApplyShadowZeroAlloc(m_Verts, effectColor, start, m_Verts.Count, effectDistance.x, 0);

		start = end;
		end = m_Verts.Count;
		ApplyShadowZeroAlloc(m_Verts, effectColor, start, m_Verts.Count, 0, -effectDistance.y);

		start = end;
		end = m_Verts.Count;
		ApplyShadowZeroAlloc(m_Verts, effectColor, start, m_Verts.Count, 0, effectDistance.y);

		if (GetComponent<Text>().material.shader == Shader.Find("Text Effects/Fancy Text"))
		{
			// Only the outline copies, which are everything before the last initialVertexCount
			// entries, get uv1 cleared when the Fancy Text shader is in use.
			for (int i = 0; i < m_Verts.Count - initialVertexCount; i++)
			{
				UIVertex vert = m_Verts[i];
				vert.uv1 = new Vector2(0, 0);
				m_Verts[i] = vert;
			}
		}

		vh.Clear(); 
		vh.AddUIVertexTriangleStream(m_Verts);
	}
}
