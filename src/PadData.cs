/*
 * Data asset adding one audio clip to the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PadData", menuName = "CustomData/PadData",order = 1)]
public class PadData : DataTypeBase
{
    public AudioClip aduioClip;
}
