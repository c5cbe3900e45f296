/*
 * Data asset adding a looping audio clip to the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AcordData", menuName = "CustomData/AcordData",order = 1)]
public class AcordData : DataTypeBase
{
    public AudioClip audioClipLoop;
}
