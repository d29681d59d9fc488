/*
 * Loads integer series into a ChartAndGraph GraphChart, one point per array element with the
 * element's index as x. PopulateData draws one series in the Data category and MultipleGraph draws
 * three, in Data, Data2 and Data3; both clear all three categories first so no older series stays
 * behind. OnSelectGraph reads the dropdown's current index.
 */
using System;
using ChartAndGraph;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class EndGraphController : MonoBehaviour
{
    public int TotalPoints = 10;

    public GraphChart m_graph;
    public TMP_Dropdown m_graphSelector;

    public void PopulateData(int[] data)
    {
        // Without an assigned chart, both methods return before touching any data.
        if (m_graph == null)
        {
            return;
        }

        // Batching the clears and additions lets the chart apply them together at EndBatch, so
        // StartBatch and EndBatch must stay paired.
        m_graph.DataSource.StartBatch();

        m_graph.DataSource.ClearCategory("Data");
        m_graph.DataSource.ClearCategory("Data2");
        m_graph.DataSource.ClearCategory("Data3");
       

        for (int i = 0; i < data.Length; i++)
        {
            m_graph.DataSource.AddPointToCategory("Data", i, data[i]);
        }

        m_graph.DataSource.EndBatch();
    }

    public void MultipleGraph(int[] data1, int[] data2, int[] data3)
    {
        if (m_graph == null)
        {
            return;
        }

        m_graph.DataSource.StartBatch();

        m_graph.DataSource.ClearCategory("Data");
        m_graph.DataSource.ClearCategory("Data2");
        m_graph.DataSource.ClearCategory("Data3");

        for (int i = 0; i < data1.Length; i++)
        {
            m_graph.DataSource.AddPointToCategory("Data", i, data1[i]);
        }
        for (int i = 0; i < data2.Length; i++)
        {
            m_graph.DataSource.AddPointToCategory("Data2", i, data2[i]);
        }

        for (int i = 0; i < data3.Length; i++)
        {
            m_graph.DataSource.AddPointToCategory("Data3", i, data3[i]);
        }

        m_graph.DataSource.EndBatch();
    }

    public void OnSelectGraph()
    {
        Debug.Log("Select Graph: " + m_graphSelector.value);
        switch (m_graphSelector.value)
        {

        }
    }
}
