using UnityEngine;

public class ForceScreenRatio : MonoBehaviour
{
    private float desiredAspect = 16.0f / 9.0f;
    private Camera myCamera;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame so the 16:9 viewport follows window resizes. Example: a 4:3
        // window gives scaleWidth 0.75 and x 0.125, which leaves bars of 0.125 at the top and
        // bottom.
        var windowAspect = (float)Screen.width / (float)Screen.height;
        var scaleWidth = windowAspect / desiredAspect;
        var x = Mathf.Abs(scaleWidth - 1) / 2.0f;

        // A wider window gets side bars. Dividing x by scaleWidth turns the excess into a fraction
        // of the full width, so 2560x1080 gives a centred width of 0.75.
        if (scaleWidth > 1.0f)
        {
            x /= scaleWidth;
            Camera.main.rect = new Rect(x, 0, 1.0f - 2.0f * x, 1.0f);
        }
        else
        {
            Camera.main.rect = new Rect(0f, x, 1f, 1.0f - 2.0f * x);
        }
    }
}
