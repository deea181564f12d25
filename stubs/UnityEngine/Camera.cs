// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): the perspective camera.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera looking along its transform's forward. fieldOfView is vertical; the aspect
    /// comes from the Screen size. Screen z is the distance along forward, as in Unity.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; } = 60f;
        public float nearClipPlane { get; } = 0.3f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera, active in the scene, tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.cameras)
                {
                    if (!camera.destroyed && camera.enabled && camera.owner.tag == "MainCamera" && camera.owner.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }

        float HalfHeight { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight, z = local.z;
            return new Vector3(
                (local.x / (z * h * aspect) + 1f) * 0.5f * Screen.width,
                (local.y / (z * h) + 1f) * 0.5f * Screen.height,
                z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight, z = position.z;
            var local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * z * h * aspect,
                (position.y / Screen.height * 2f - 1f) * z * h,
                z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        /// <summary>A ray from the near plane through the screen point, as Unity gives it.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
