/*
 * Recolours every vertex of a UI graphic's mesh by its height, blending from bottomColor at the
 * lowest vertex to topColor at the highest through a midpoint colour placed at center. ModifyMesh
 * copies the vertices out, finds the vertical extent, and then writes each vertex back with a
 * colour from CenterColor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	public Color32 topColor = Color.white;
	public Color32 bottomColor = Color.black;
	[Range(0, 1)]
	public float center = 0.5f;
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;
		
		var count = vh.currentVertCount;
		if (count == 0)
			return;
		
		List<UIVertex> vertices = new List<UIVertex>();
		for (var i = 0; i < count; i++)
		{
			UIVertex vertex = new UIVertex();
			vh.PopulateUIVertex(ref vertex, i);
			vertices.Add(vertex);
		}
		
		// Both bounds start at the first vertex, so the else-if in the loop still finds the true
		// minimum.
		float topY = vertices[0].position.y;
		float bottomY = vertices[0].position.y;
		
		for (int i = 1; i < count; i ++)
		{
			float y = vertices[i].position.y;
			if (y > topY)
			{
				topY = y;
			}
			else if (y < bottomY)
			{
				bottomY = y;
			}
		}
		
		float uiElementHeight = topY - bottomY;
		
		for (int i = 0; i < count; i ++)
		{
			UIVertex vertex = vertices[i];
			// With bottomY 0, topY 100 and center 0.5, a vertex at y 25 gets t = 0.25, which is a
			// lerp from bottom to the midpoint colour at 0.5.
			Color32 color = CenterColor(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
			vertex.color = color;
			vh.SetUIVertex(vertex, i);
		}
	}
	
	private Color32 CenterColor(Color32 bc, Color32 tc, float time)
	{
		if (center == 0)
			return bc;
		else if (center == 1)
			return tc;
		
		// The midpoint colour is always the half blend, whatever the value of center.
		Color32 centerColor = Color32.Lerp(bottomColor, topColor, 0.5f);
		Color32 color = tc;
		
		if (time < center)
		{
			color = Color32.Lerp(bottomColor, centerColor, time / center);
		}
		else
		{
			color = Color32.Lerp(centerColor, topColor, ((time - center) / (1 - center)));
		}
		
		return color;
	}
}
