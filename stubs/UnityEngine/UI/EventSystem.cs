// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): no UI raycasts, so the pointer is never over
// UI; current is the enabled EventSystem of the scene.

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public bool IsPointerOverGameObject(int pointerId) => false;

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (ReferenceEquals(current, this)) current = null; }
    }
}
