using UnityEngine;

public class particleRot : MonoBehaviour
{
    public Vector3 speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // speed is in degrees per second about each axis.
        transform.Rotate(speed * Time.deltaTime);
    }
}
