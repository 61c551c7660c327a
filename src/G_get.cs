using UnityEngine;

public class G_get : MonoBehaviour
{
    public int p_prge = 0;
    public int p_Maxprge = 1;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnCollisionEnter(Collision col)
    {
        // Each touched object tagged prge is destroyed and counted. The count wraps to zero at
        // p_Maxprge.
        if (col.gameObject.tag== "prge")
        {
            Destroy(col.gameObject);
            p_prge++;
            if(p_prge == p_Maxprge)
            {
                p_prge = 0;
            }
        }
    }
}
