using UnityEngine;

/// <summary>
/// Renders this camera's view as wireframe only.
/// </summary>
public class WireframeCamera : MonoBehaviour
{
    public WireframeCamera()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnPreRender()
    {
        GL.wireframe = true;
    }

    private void OnPostRender()
    {
        // Reset after rendering so other cameras draw normally.
        GL.wireframe = false;
    }
}
