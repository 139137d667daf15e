/*
 * Detects cycles in a directed graph given as a square adjacency matrix, where a nonzero cell [i,
 * j] marks an edge from vertex i to vertex j. CalculateCycles works on a copy of that matrix. It
 * repeatedly peels off vertices with no outgoing edges left and erases the edges into them. The
 * peeled groups form the level order, and the edges that survive belong to vertices from which a
 * cycle can be reached. IsCyclic, GetCycles and GetVertexOrder run that calculation on first use
 * and then return the cached results.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.DataSources
{
    internal sealed class OrientedGraph
    {
        /// <summary>
        /// The input matrix is never written to; all peeling happens on m_cyclsIncidenceMatrix.
        /// </summary>
        private readonly int[,] m_incidenceMatrix;
        /// <summary>
        /// Null until the first calculation, so it doubles as the cache flag for all three public
        /// members; afterwards it holds only the edges between vertices that were never peeled.
        /// </summary>
        private int[,] m_cyclsIncidenceMatrix;
        /// <summary>
        /// One array per peeling pass: the first holds the sinks, and each later one holds the
        /// vertices whose every target was removed in an earlier pass.
        /// </summary>
        private List<int[]> m_vertexOrder;
        private bool m_isCyclic;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="incidenceMatrix">Матрица инцидентности</param>
        public OrientedGraph(int[,] incidenceMatrix)
        {
            // Only the square shape is checked, not the cell values; any nonzero value counts as
            // an edge.
            if (incidenceMatrix.GetLength(0) != incidenceMatrix.GetLength(1))
            {
                throw new ArgumentException("Не верно задана матрица инцидентности", "incidenceMatrix");
            }
            m_incidenceMatrix = incidenceMatrix;
        }
        /// <summary>
        /// Есть ли циклы в ориентированном графе
        /// </summary>
        public bool IsCyclic
        {
            get
            {
                if (m_cyclsIncidenceMatrix == null)
                {
                    CalculateCycles();
                    m_isCyclic = ContainsCycles();
                }
                return m_isCyclic;
            }
        }
        /// <summary>
        /// Вычисление матрицы инцидентности циклов
        /// </summary>
        public int[,] GetCycles()
        {
            if (m_cyclsIncidenceMatrix == null)
            {
                CalculateCycles();
            }
            return m_cyclsIncidenceMatrix;
        }
        /// <summary>
        /// Получение упорядоченных вершин графа в зависимости от глубины
        /// </summary>
        public List<int[]> GetVertexOrder()
        {
            if (m_cyclsIncidenceMatrix == null)
            {
                CalculateCycles();
            }
            return m_vertexOrder;
        }
        /// <summary>
        /// Проверка на наличие хоть одной единички в матрице инцидентности циклов
        /// </summary>
        private bool ContainsCycles()
        {
            if (m_cyclsIncidenceMatrix == null)
            {
                throw new Exception("Не вычислена матрица инцидентности циклов");
            }
            for (int i = 0; i < m_cyclsIncidenceMatrix.GetLength(0); i++)
            {
                for (int j = 0; j < m_cyclsIncidenceMatrix.GetLength(1); j++)
                {
                    if (m_cyclsIncidenceMatrix[i, j] != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Вычисление матрицы инцидентности циклов
        /// </summary>
        private void CalculateCycles()
        {
            m_cyclsIncidenceMatrix = new int[m_incidenceMatrix.GetLength(0), m_incidenceMatrix.GetLength(1)];
            Array.Copy(m_incidenceMatrix, m_cyclsIncidenceMatrix, m_incidenceMatrix.Length);
            m_vertexOrder = new List<int[]>();
            List<int> existingVertexes = new List<int>();
            bool change = true;
            // For edges 0→1 and 1→2, the passes remove {2}, then {1}, then {0}, giving order
            // [[2],[1],[0]] and an all-zero matrix; for 0→1 and 1→0 no row is ever zero, so the
            // loop ends at once with both edges left.
            while (change)
            {
                change = false;
                List<int> vertexesToRemove = new List<int>();
                for (int i = 0; i < m_cyclsIncidenceMatrix.GetLength(0); i++)
                {
                    // All rows are tested before any column is cleared, so vertices freed by this
                    // pass's removals wait for the next pass and land one level later.
                    if (!existingVertexes.Contains(i) && IsRowZero(i))
                    {
                        vertexesToRemove.Add(i);
                    }
                }
                foreach (int vertexIndex in vertexesToRemove)
                {
                    // The loop continues only if some edge was erased; when a pass erases nothing,
                    // no row can change, so another pass would find nothing new.
                    if (ZeroingColumn(vertexIndex))
                    {
                        change = true;
                    }
                }
                if (vertexesToRemove.Count > 0)
                {
                    m_vertexOrder.Add(vertexesToRemove.ToArray());
                    existingVertexes.AddRange(vertexesToRemove);
                }
            }
            m_isCyclic = ContainsCycles();
        }
        /// <summary>
        /// Проверка на нулевую строку
        /// </summary>
        /// <param name="rowIndex">Индекс строки</param>
        private bool IsRowZero(int rowIndex)
        {
            for (int j = 0; j < m_cyclsIncidenceMatrix.GetLength(1); j++)
            {
                if (m_cyclsIncidenceMatrix[rowIndex, j] != 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Обнуление колонки
        /// </summary>
        /// <param name="columnIndex">Индекс колонки</param>
        private bool ZeroingColumn(int columnIndex)
        {
            bool result = false;
            for (int i = 0; i < m_cyclsIncidenceMatrix.GetLength(0); i++)
            {
                if (m_cyclsIncidenceMatrix[i, columnIndex] != 0)
                {
                    m_cyclsIncidenceMatrix[i, columnIndex] = 0;
                    result = true;
                }
            }
            return result;
        }
    }
}
