using UnityEngine;
using UnityEngine.EventSystems;

public class MouseCollidertest : MonoBehaviour, IPointerDownHandler
{
    // Start is called before the first frame update
    void Start(){
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fires only if this object has a collider.
    /// </summary>
    void OnMouseEnter()
    {
        Debug.Log("Test");
    }

    private void OnPointerDown(){
        Debug.Log("Test");
    }

    /// <summary>
    /// Needs an EventSystem and a raycaster in the scene. Only this public overload implements the
    /// interface.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData){
        Debug.Log("Test");
    }
}
