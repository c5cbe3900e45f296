/*
 * Marker object holding a recorded event; any trigger entering it reports this marker to
 * OrgRecordManager.P.OnEnterEvent.
 */
using UnityEngine;

public class RecordEvent : MonoBehaviour
{
    public TextMesh TextMesh;
    public OrgRecordManager.RecordClip.Event _event;

    public void Set(OrgRecordManager.RecordClip.Event _event)
    {
        this._event = _event;

    }
    private void OnTriggerEnter(Collider collider)
    {
        OrgRecordManager.P.OnEnterEvent(this);
    }
}
