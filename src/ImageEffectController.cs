/*
 * Post-processes the camera image through a material built from postShader, passing tint and wave
 * values, in edit mode as well.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ImageEffectController : MonoBehaviour
{

    public Shader postShader;
    private Material postEffectMaterial;
    public Color screenTint;
    public float waveNumber;
    public float waveLength;

    void Update()
    {
        // Global values reach every shader that reads these names, not only the post material.
        Shader.SetGlobalFloat("_waveLength", waveLength);
        Shader.SetGlobalFloat("_waveNumber", waveNumber);
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // The material is created on the first rendered frame and reused after that.
        if (postEffectMaterial == null)
        {
            postEffectMaterial = new Material(postShader);
        }
        // Pass 0 renders into a temporary texture of the source's size and format, which is copied
        // to dest and then released.
        RenderTexture rt1 = RenderTexture.GetTemporary(src.width, src.height, 0, src.format);
        postEffectMaterial.SetColor("_screenTint", screenTint);
        postEffectMaterial.SetFloat("_waveLength", waveLength);
        postEffectMaterial.SetFloat("_waveNumber", waveNumber);
        Graphics.Blit(src, rt1, postEffectMaterial, 0);
        Graphics.Blit(rt1, dest);
        RenderTexture.ReleaseTemporary(rt1);
    }
}
