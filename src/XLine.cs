/*
 * Each frame casts a ray along the forward axis, stretching Line's Y scale to the hit distance, or
 * 500 on a miss, and showing FXef at the hit point only on a hit.
 */
using UnityEngine;

public class XLine : MonoBehaviour
{
    public GameObject Line;
    public GameObject FXef;

    void Update ()
    {
        // Setup the ray we'd like to cast.
        RaycastHit hit;
        Vector3 scale;
        // Y is assigned in both branches below, so the struct is fully set before use.
        scale.x = 0.5f; scale.z = 0.5f;
        if (Physics.Raycast(transform.position, transform.forward, out hit))
        {
            Debug.DrawLine(transform.position, hit.point);
         
            scale.y = hit.distance;
            FXef.transform.position = hit.point;
            FXef.SetActive(true);
        }
        else
        {
            scale.y = 500;
            FXef.SetActive(false);
        }
        Line.transform.localScale = scale;


    }

}
