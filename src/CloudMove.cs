using UnityEngine;

public class CloudMove : MonoBehaviour
{
    public float Cloud_V = 10;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        transform.position = transform.position + new Vector3(Cloud_V * Time.deltaTime, 0, 0);
        // Once past x 34 the cloud jumps back to x 1.3 and its y and z are reset to 0.
        if (transform.position.x >= 34)
            transform.position = new Vector3(1.3F, 0, 0);
    }
}
