// Stand-in for Cinemachine: virtual cameras, their framing transposer and the brain hold what the game
// sets; nothing moves a camera.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;

        public Transform Follow { get; set; }

        /// <summary>The pipeline component of that type: the one on this object, added on first need.</summary>
        public T GetCinemachineComponent<T>() where T : Component
        {
            return GetComponent<T>() ?? gameObject.AddComponent<T>();
        }
    }

    public class CinemachineFramingTransposer : MonoBehaviour
    {
        public float m_ScreenX = 0.5f;
    }

    /// <summary>Blends are not simulated: IsBlending is what the host sets (false by default).</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public bool IsBlending { get; set; }
    }
}
