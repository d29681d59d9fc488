/*
 * Hides the object this component sits on when its method is called.
 */
using UnityEngine;

public class SetActiveScript : MonoBehaviour
{
    public void SetActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
