// Stand-in for the ChartAndGraph asset, which can't be had here: a graph that keeps the points of
// each category (shown from EndBatch on when batched), and a radar chart whose categories are
// spokes around its centre. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartAndGraph
{
    public class GraphData
    {
        readonly Dictionary<string, List<Vector2>> m_pending = new Dictionary<string, List<Vector2>>();
        readonly Dictionary<string, List<Vector2>> m_shown = new Dictionary<string, List<Vector2>>();
        bool m_batching;

        /// <summary>
        /// The categories on show and their points.
        /// </summary>
        public IReadOnlyDictionary<string, List<Vector2>> Shown
        {
            get { return m_shown; }
        }

        public void StartBatch()
        {
            m_batching = true;
        }

        public void EndBatch()
        {
            m_batching = false;
            m_shown.Clear();
            foreach (KeyValuePair<string, List<Vector2>> category in m_pending)
            {
                m_shown[category.Key] = new List<Vector2>(category.Value);
            }
        }

        public void ClearCategory(string category)
        {
            m_pending[category] = new List<Vector2>();
            if (!m_batching)
            {
                EndBatch();
            }
        }

        public void AddPointToCategory(string category, double x, double y)
        {
            if (!m_pending.ContainsKey(category))
            {
                m_pending[category] = new List<Vector2>();
            }
            m_pending[category].Add(new Vector2((float)x, (float)y));
            if (!m_batching)
            {
                EndBatch();
            }
        }
    }

    public class GraphChart : MonoBehaviour
    {
        public GraphData DataSource = new GraphData();
    }

    public class RadarChart : MonoBehaviour
    {
        /// <summary>
        /// The spokes, the first pointing up, the rest clockwise at even angles.
        /// </summary>
        public List<string> categories = new List<string>();
        public float radius = 100f;
        public double maxValue = 10.0;

        Vector3 Spoke(int index)
        {
            double angle = Math.PI / 2 - index * 2 * Math.PI / categories.Count;
            return new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
        }

        public bool ItemToWorldPosition(string category, double value, out Vector3 worldPosition)
        {
            int index = categories.IndexOf(category);
            worldPosition = transform.position;
            if (index < 0)
            {
                return false;
            }
            worldPosition += Spoke(index) * (float)(value / maxValue * radius);
            return true;
        }

        /// <summary>
        /// The spoke nearest the point, and the value where the point falls along it; false off the
        /// chart.
        /// </summary>
        public bool SnapWorldPointToPosition(Vector3 worldPoint, out string category, out double value)
        {
            category = null;
            value = 0;
            Vector3 offset = worldPoint - transform.position;
            offset.z = 0f;
            if (categories.Count == 0 || offset.magnitude > radius)
            {
                return false;
            }
            float best = float.MinValue;
            for (int i = 0; i < categories.Count; i++)
            {
                Vector3 spoke = Spoke(i);
                float along = spoke.x * offset.x + spoke.y * offset.y;
                if (along > best)
                {
                    best = along;
                    category = categories[i];
                }
            }
            value = Math.Max(0f, best) / radius * maxValue;
            return true;
        }
    }
}
