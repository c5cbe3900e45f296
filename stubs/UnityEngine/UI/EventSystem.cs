// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): no UI raycasts; current is the enabled
// EventSystem of the scene, and the pointer is over UI only when the driver sets pointerOverGameObject.
using System;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        [NonSerialized] public bool pointerOverGameObject;

        public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (ReferenceEquals(current, this)) current = null; }
    }
}
