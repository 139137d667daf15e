/*
 * Wraps the index-based OrientedGraph so callers can use vertices of any type, given as a sequence
 * of (from, to) pairs. The constructor numbers the vertices and builds the adjacency matrix.
 * GetCycles and GetVertexOrder then translate the inner graph's index results back into vertex
 * values through a reverse lookup.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Oriented graph with cycle detection.
    /// </summary>
    /// <typeparam name="T">The vertex type.</typeparam>
    public sealed class OrientedGraph<T>
    {
        /// <summary>
        /// Maps each vertex to its matrix row and column; only vertices that appear in some pair
        /// get an entry.
        /// </summary>
        private readonly Dictionary<T, int> m_vertexes;
        private readonly OrientedGraph m_graph;
        private readonly IEnumerable<KeyValuePair<T, T>> m_branches;
        /// <summary>
        /// Initializes a new instance of the <see cref="OrientedGraph&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="branches">The branches.</param>
        public OrientedGraph(IEnumerable<KeyValuePair<T, T>> branches)
        {
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(branches, "branches");
            m_branches = branches;
            // The pairs are enumerated twice, once to number the vertices and once to mark edges;
            // a vertex first seen on the second enumeration would be missing from m_vertexes and
            // the lookup would throw.
            m_vertexes = GetVertexes(m_branches);
            m_graph = new OrientedGraph(GetIncidenceMatrix(m_branches, m_vertexes));
        }
        /// <summary>
        /// Gets the vertexes of cycles.
        /// </summary>
        /// <returns>Vertexes of cycles.</returns>
        public List<T> GetCycles()
        {
            if (!m_graph.IsCyclic)
            {
                return new List<T>(0);
            }
            int[,] cycles = m_graph.GetCycles();
            List<T> result = new List<T>();
            for (int i = 0; i < cycles.GetLength(0); i++)
            {
                for (int j = 0; j < cycles.GetLength(1); j++)
                {
                    // Collects each vertex whose row still holds an edge after peeling, which is
                    // every vertex from which a cycle can be reached, not only vertices on a
                    // cycle; the break keeps each vertex to one entry.
                    if (cycles[i, j] == 1)
                    {
                        result.Add(GetVertex(i));
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Gets the vertexes by level order.
        /// </summary>
        /// <returns>Vertexes.</returns>
        public List<T[]> GetVertexOrder()
        {
            List<int[]> indicesOrder = m_graph.GetVertexOrder();
            List<T[]> result = new List<T[]>();
            foreach (var item in indicesOrder)
            {
                List<T> vertexOrder = new List<T>();
                foreach (int index in item)
                {
                    vertexOrder.Add(GetVertex(index));
                }
                result.Add(vertexOrder.ToArray());
            }
            return result;
        }
        /// <summary>
        /// Linear reverse lookup over the dictionary; the inner graph only returns indices assigned
        /// in GetVertexes, so the throw is reached only for an index outside that range.
        /// </summary>
        private T GetVertex(int index)
        {
            foreach (var item in m_vertexes)
            {
                if (item.Value == index)
                {
                    return item.Key;
                }
            }
            throw new ArgumentException("Нет вершины для заданного индекса");
        }
        private static int[,] GetIncidenceMatrix(IEnumerable<KeyValuePair<T, T>> branches, IDictionary<T, int> vertexes)
        {
            int[,] result = new int[vertexes.Count, vertexes.Count];
            foreach (var item in branches)
            {
                // A duplicate pair sets the same cell again, so every cell holds 0 or 1, matching
                // the == 1 test in GetCycles.
                result[vertexes[item.Key], vertexes[item.Value]] = 1;
            }
            return result;
        }
        private static Dictionary<T, int> GetVertexes(IEnumerable<KeyValuePair<T, T>> branches)
        {
            Dictionary<T, int> vertexes = new Dictionary<T, int>();
            int counter = 0;
            foreach (var item in branches)
            {
                // Indices follow first appearance, source before target: pairs (A, B) and (B, C)
                // give A=0, B=1, C=2.
                if (!vertexes.ContainsKey(item.Key))
                {
                    vertexes.Add(item.Key, counter++);
                }
                if (!vertexes.ContainsKey(item.Value))
                {
                    vertexes.Add(item.Value, counter++);
                }
            }
            return vertexes;
        }
    }
}
