/*
 * Drives a laser beam built from three objects: a start point, a line stretched along its local X
 * scale, and an end point. Update only ticks a TimedAction wrapping Shoot, so Shoot's timing
 * follows that action. Shoot toggles the parts by the shooting flag, raycasts in 2D or 3D against
 * layerMask up to maxLength, and sizes the line to the hit distance or the full length.
 */
using UnityEngine;
using GameBasic;

namespace Jalderio
{
    /// <summary>
    /// 激光射线
    /// </summary>
    public class LaserBeanGun : MonoBehaviour
    {
        public const float DEFAULT_LENGTH = 200f;

        public float maxLength = DEFAULT_LENGTH;

        public bool shooting;

        [Header("Physics")]
        public LayerMask layerMask;
        public bool usePhysics2D;

        [Header("Sub Components")]
        public GameObject startPoint;
        public GameObject lineRender;
        public GameObject endPoint;

        private Vector3 scale;
        private TimedAction shootUpdater;

        void Start()
        {
            // Y and Z stay 0.5; x is overwritten on every shot, so later changes to maxLength
            // still apply.
            scale = new Vector3(maxLength, 0.5f, 0.5f);
            shootUpdater = new TimedAction(Shoot, 0, 0.0625f);
        }

        void Update()
        {
            shootUpdater.Update();
        }

        void Shoot()
        {
            // All three parts follow shooting; when it is false nothing else is updated.
            startPoint.SetActive(shooting);
            lineRender.SetActive(shooting);
            endPoint.SetActive(shooting);

            if (!shooting) {
                return;
            }

            bool hit = false;
            Vector3 hitPoint = Vector3.zero;
            float hitDistance = 0f;
            // 2D mode casts along transform.right while 3D mode casts along transform.forward, so
            // the object must be oriented for the chosen mode.
            if (usePhysics2D) {
                RaycastHit2D hit2d = Physics2D.Raycast(transform.position, transform.right, maxLength, layerMask);
                hit = hit2d.collider != null;
                if (hit) {
                    hitPoint = hit2d.point;
                    hitDistance = hit2d.distance;
                }
            } else {
                RaycastHit hitInfo;
                hit = Physics.Raycast(transform.position, transform.forward, out hitInfo, maxLength, layerMask);
                if (hit) {
                    hitPoint = hitInfo.point;
                    hitDistance = hitInfo.distance;
                }
            }

            // A hit 12 units away gives scale.x = 12, with the end point moved to the contact;
            // with no hit the line spans maxLength and the end point is hidden.
            if (hit) {
                scale.x = hitDistance;
                endPoint.transform.position = hitPoint;
                endPoint.SetActive(true);
            } else {
                scale.x = maxLength;
                endPoint.SetActive(false);
            }
            lineRender.transform.localScale = scale;
        }
    }
}
