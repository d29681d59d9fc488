using ChartAndGraph;
using UnityEngine;

public class testMarker : MonoBehaviour
{
    public GameObject Place;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Looked up every frame, so the object must carry a RadarChart and Place must be assigned.
	    RadarChart chart = GetComponent<RadarChart>();
        string cat;
        double value;
        // The marker only moves while the mouse snaps to a chart item; otherwise it stays where it
        // was.
        if (chart.SnapWorldPointToPosition(Input.mousePosition, out cat, out value))
        {
            // position the marker
            Vector3 pos;
            if (chart.ItemToWorldPosition(cat, value, out pos))
                Place.transform.position = pos;
        }
	}
}
