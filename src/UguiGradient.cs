/*
 * Recolors a UI graphic's mesh with a vertical gradient from bottomColor at the lowest vertex to
 * topColor at the highest. ModifyMesh extracts the triangle stream, recolors it in ModifyVertices
 * and rebuilds the mesh from it, replacing the vertex colors the graphic produced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class UguiGradient : BaseMeshEffect {
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive())
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);
        ModifyVertices(vertexList);
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList) {
        if (!IsActive())
            return;

        int count = vertexList.Count;
        if (count > 0) {
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;
            for (int i = 1; i < count; i++) {
                float y = vertexList[i].position.y;
                if (y > topY) {
                    topY = y;
                } else if (y < bottomY) {
                    bottomY = y;
                }
            }

            float height = topY - bottomY;
            for (int i = 0; i < count; i++) {
                UIVertex vertex = vertexList[i];
                // The blend spans the whole mesh, not each quad: with bottomY 0 and topY 100, a
                // vertex at y 25 gets 25 percent of the way from bottomColor to topColor.
                vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
                vertexList[i] = vertex;
            }
        }
    }
}
