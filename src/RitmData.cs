/*
 * Data asset adding start and loop clips to the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RitmData", menuName = "CustomData/RitmData",order = 1)]
public class RitmData : DataTypeBase
{
    public AudioClip start, loop;
}
