using UnityEngine;

/// <summary>
/// Sets only position from PlayerPos each frame; rotation is never copied.
/// </summary>
public class aa : MonoBehaviour
{
    public Transform PlayerPos;
    public Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = offset + PlayerPos.position;
    }
}
