/*
 * DestroyMe removes the entire GameObject this component is attached to.
 */
using UnityEngine;

public class DestroySprite : MonoBehaviour
{
    void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
