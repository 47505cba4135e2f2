/*
 * Destroys its GameObject once every ParticleSystem found at Start has stopped, checking through a
 * TimedAction ticked from Update.
 */
using UnityEngine;
using GameBasic;

/// <summary>
/// 当所有粒子系统播放完成后,删除该物体
/// </summary>
public class ParticleAutoDestruction : MonoBehaviour
{
    private ParticleSystem[] particleSystems;
    private TimedAction checkDestroy;

    private void Start()
    {
        // Collected once, from this object and its children; systems added later are not checked,
        // and with none found the first check destroys the object.
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        checkDestroy = new TimedAction(CheckDestroy, 0, 0.2f);
    }

    private void Update()
    {
        checkDestroy.Update();
    }

    private void CheckDestroy()
    {
        bool allStopped = true;
        foreach (var ps in particleSystems)
        {
            if (!ps.isStopped)
            {
                allStopped = false;
            }
        }

        if (allStopped)
        {
            Destroy(gameObject);
        }
    }
}
