/*
 * Routes each frame's touches to keyboard keys by raycasting from the camera into the chosen
 * layers, up to 40 units. A new touch not over UI sends C_TouchDown to the hit object, and a
 * moving or held touch not over UI sends C_TouchInSide. A lifted touch sends C_TouchOutSide to
 * whatever it is over and OnTouchUp to everything under _root. When the touch count drops to zero,
 * OnZeroTouch is broadcast once.
 */
using UnityEngine;

public class KeyboardTouchManager : MonoBehaviour {

    public GameObject _root;
    public Camera _camera;
    public LayerMask _layers;

    private void Start()
    {
        
    }

    void Update()
    {
        Process();

    }

    /// <summary>
    /// lastTouchCount keeps the previous frame's count, so OnZeroTouch fires only on the frame the
    /// count becomes zero, not on every frame with no touches.
    /// </summary>
    int lastTouchCount;
    int currentTouchCount;
    bool isSendZeroTouch = true;
    
    void Process()
    {
        int touchCount = Input.touchCount;

        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            Ray ray;
            ray = _camera.ScreenPointToRay(new Vector2(touch.position.x, touch.position.y));
            RaycastHit hit;

            // Touches that start over a UI element are ignored, so UI presses don't also press
            // keys.
            if (touch.phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                if (Physics.Raycast(ray, out hit, 40, _layers))
                {
                     // The fingerId is sent, not the loop index, which shifts between frames when
                     // other fingers lift.
                     hit.transform.SendMessage("C_TouchDown", touch.fingerId, SendMessageOptions.DontRequireReceiver);
                }
            }

            // There is no UI check here, so a release over UI still reaches the keys.
            if (touch.phase == TouchPhase.Ended)
            {
                if (Physics.Raycast(ray, out hit, 40, _layers))
                {
                    hit.transform.SendMessage("C_TouchOutSide", touch.fingerId, SendMessageOptions.DontRequireReceiver);
                }

                // Every key gets OnTouchUp for this finger, whether or not the ray hit anything.
                _root.BroadcastMessage("OnTouchUp", touch.fingerId, SendMessageOptions.DontRequireReceiver);
            }

            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                {
                    if (Physics.Raycast(ray, out hit, 40, _layers))
                    {
                        hit.transform.SendMessage("C_TouchInSide", touch.fingerId, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        currentTouchCount = Input.touchCount;

        if (currentTouchCount != lastTouchCount)
        {
            if (currentTouchCount == 0)
            {
                _OnZeroTouch();
            }
        }

        lastTouchCount = currentTouchCount;
    }

    void _OnZeroTouch()
    {
        _root.BroadcastMessage("OnZeroTouch", SendMessageOptions.DontRequireReceiver);
    }
}
