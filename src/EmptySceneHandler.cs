/*
 * Turns off full screen on wake, then loads the Loading scene.
 */
using UnityEngine;

public class EmptySceneHandler : MonoBehaviour
{
    private void Awake()
    {
        Screen.fullScreen = false;
    }

    private void Start()
    {
        Application.LoadLevel("Loading");
    }
}
