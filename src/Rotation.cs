using UnityEngine;

//Rotates things around y
public class Rotation : MonoBehaviour
{
    /// <summary>
    /// Degrees per second, so 500 is about 1.4 turns.
    /// </summary>
    public float t = 500.0f;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scaling by deltaTime keeps the spin independent of frame rate.
        transform.Rotate(0, t * Time.deltaTime, 0, Space.Self);
    }
}
