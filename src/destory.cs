using UnityEngine;

public class destory : MonoBehaviour
{
    public float Timer;
    public float CD_Timer = 3;
    // Start is called before the first frame update
    void Start()
    {
        Timer = 0;    
    }

    // Update is called once per frame
    void Update()
    {
        Timer += Time.deltaTime;
        // Removes the object CD_Timer seconds after Start, three seconds by default.
        if (Timer >= CD_Timer)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        // Touching a wall removes it early.
        if (col.gameObject.tag == "wall")
        {
            Destroy(gameObject);
        }
    }
}
