using UnityEngine;

/// <summary>
/// Sits on the camera that draws the game layer.
/// </summary>
public class RenderLayers : MonoBehaviour
{
    public static RenderLayers instance;

    void Awake()
    {
        instance = this;
    }
}
