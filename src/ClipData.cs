/*
 * Data asset wrapping one recorded clip with the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ClipData", menuName = "CustomData/ClipData",order = 1)]
public class ClipData : DataTypeBase
{
    public OrgRecordManager.RecordClip data;
}
