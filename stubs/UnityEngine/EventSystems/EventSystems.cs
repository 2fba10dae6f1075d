// Stand-in for UnityEngine.EventSystems: pointer event data the host hands to the scene's handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
        public Vector2 scrollDelta;
        public List<GameObject> hovered = new List<GameObject>();
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; set; }
    }
}
