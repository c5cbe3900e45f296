/*
 * Marker object for a recorded note that forwards every trigger enter and exit to
 * OrgRecordManager.P, and plays its effect by setting the Animator's show flag.
 */
using UnityEngine;

public class RecordNote : MonoBehaviour
{
    public OrgRecordManager.RecordClip.Note _note;
    public float t;

    public bool pauseFlag = false;
    public bool isDone = false;

    public void SetNote(OrgRecordManager.RecordClip.Note _note)
    {
        this._note = _note;
    }

    private void OnTriggerEnter(Collider collider)
    {
        OrgRecordManager.P.OnEnterNote(this);
    }
    private void OnTriggerExit(Collider collider)
    {
        OrgRecordManager.P.OnExitNote(this);
    }

    public void ShowEffect()
    {
        GetComponent<Animator>().SetBool("show",true);
    }
}
