/*
 * Draws each camera frame through the assigned material, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScanlineEffect : MonoBehaviour
{
    public Material material;
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
