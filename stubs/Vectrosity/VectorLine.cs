// Stand-in for the Vectrosity line-drawing plugin: keeps a line's points, widths and colour, makes Catmull-Rom splines, keeps the line's edge collider.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        static Canvas s_canvas;

        // One canvas for every line, its transform at the middle of the screen.
        public static Canvas canvas
        {
            get
            {
                if (s_canvas == null)
                {
                    GameObject go = new GameObject("VectorCanvas");
                    go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                    s_canvas = go.AddComponent<Canvas>();
                }
                return s_canvas;
            }
        }

        readonly Vector2[] m_points2;
        readonly float[] m_widths;
        readonly RectTransform m_rectTransform;
        float m_lineWidth;
        bool m_active = true;

        readonly string name;
        public Vector2[] points2 { get { return m_points2; } }
        public Material material { get; private set; }
        public Color color { get; set; }
        public bool useViewportCoords { get; set; }
        public int drawDepth { get; set; }
        public Transform drawTransform { get; set; }
        public bool smoothWidth { get; set; }
        public bool collider { get; set; }
        public RectTransform rectTransform { get { return m_rectTransform; } }
        public float[] widths { get { return m_widths; } } // per segment
        // Points of the last Draw: points2 plus drawTransform's position, in the points' own units.
        public Vector2[] drawnPoints { get; private set; }

        public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            m_points2 = points ?? new Vector2[0];
            this.material = material != null ? material : new Material();
            color = Color.white;
            int segments = lineType == LineType.Points ? m_points2.Length : lineType == LineType.Discrete ? m_points2.Length / 2 : m_points2.Length - 1;
            m_widths = new float[Mathf.Max(1, segments)];
            lineWidth = width;
            drawnPoints = new Vector2[0];
            GameObject go = new GameObject(name);
            m_rectTransform = go.AddComponent<RectTransform>();
            go.transform.SetParent(canvas.transform, true);
        }

        // Setting it sets every segment's width; reading it gives the last width set this way.
        public float lineWidth
        {
            get { return m_lineWidth; }
            set { m_lineWidth = value; for (int i = 0; i < m_widths.Length; i++) m_widths[i] = value; }
        }

        public bool active
        {
            get { return m_active; }
            set { m_active = value; if (m_rectTransform != null) m_rectTransform.gameObject.SetActive(value); }
        }

        public void SetWidth(float width, int index)
        {
            if (index >= 0 && index < m_widths.Length) m_widths[index] = width;
            else Debug.LogError("VectorLine " + name + ": SetWidth index " + index + " out of range");
        }

        /// <summary>
        /// Only the stored colour changes here, unlike Vectrosity, where SetColor recolours the
        /// line's drawn segments.
        /// </summary>
        public void SetColor(Color color) { this.color = color; }

        // Fills points2 with a Catmull-Rom spline through splinePoints, spread evenly over points2 (the ends repeat their end points).
        public void MakeSpline(Vector2[] splinePoints)
        {
            int n = splinePoints.Length, count = m_points2.Length;
            if (n < 2 || count < 2) { Debug.LogError("VectorLine " + name + ": MakeSpline needs at least 2 points each way"); return; }
            for (int i = 0; i < count; i++)
            {
                float u = (float)i / (count - 1) * (n - 1);
                int k = Mathf.Min((int)u, n - 2);
                float t = u - k;
                Vector2 p0 = splinePoints[Mathf.Max(k - 1, 0)], p1 = splinePoints[k], p2 = splinePoints[k + 1], p3 = splinePoints[Mathf.Min(k + 2, n - 1)];
                float t2 = t * t, t3 = t2 * t;
                m_points2[i] = 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            }
        }

        // Computes the drawn points; with collider on, the EdgeCollider2D on rectTransform's object takes them in world units.
        public void Draw()
        {
            // Nothing is rendered here, unlike Vectrosity, where Draw builds and shows the line's
            // mesh; only drawnPoints and the edge collider change.
            Vector2 offset = Vector2.zero;
            if (drawTransform != null) offset = new Vector2(drawTransform.position.x, drawTransform.position.y);
            Vector2[] drawn = new Vector2[m_points2.Length];
            for (int i = 0; i < drawn.Length; i++) drawn[i] = m_points2[i] + offset;
            drawnPoints = drawn;

            if (m_rectTransform == null) return;
            EdgeCollider2D edge = m_rectTransform.GetComponent<EdgeCollider2D>();
            if (collider)
            {
                if (edge == null) edge = m_rectTransform.gameObject.AddComponent<EdgeCollider2D>();
                Vector2[] world = new Vector2[drawn.Length];
                for (int i = 0; i < drawn.Length; i++)
                    world[i] = useViewportCoords ? new Vector2(drawn[i].x * Screen.width, drawn[i].y * Screen.height) : drawn[i];
                edge.points = world;
                edge.enabled = true;
            }
            else if (edge != null) edge.enabled = false;
        }
    }
}
