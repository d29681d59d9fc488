/*
 * Loads the scene whose name is passed in, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour
{
    public void Change(string sceneName)
    {
        SceneManager.LoadScene(sceneName);        
    }
}
