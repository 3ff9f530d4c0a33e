// Stand-in for Unity's uGUI graphics (UnityEngine.UI): Graphic, Text, Image (no art: a sprite is a
// blank placeholder), CanvasScaler, GraphicRaycaster, BaseMeshEffect and VertexHelper.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color;
        public bool raycastTarget;
    }

    public class Text : Graphic
    {
        private string _text = "";

        /// <summary>null is kept as "".</summary>
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>A mesh as a vertex list and a triangle index list.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public void Clear()
        {
            _vertices.Clear();
            _indices.Clear();
        }

        /// <summary>Fills stream with three vertices per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices)
                stream.Add(_vertices[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
                return;
            int start = _vertices.Count;
            for (int i = 0; i < verts.Count; i++)
            {
                _vertices.Add(verts[i]);
                _indices.Add(start + i);
            }
        }
    }
}
