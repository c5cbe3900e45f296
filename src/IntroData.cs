/*
 * Data asset adding start and loop clips to the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntroData", menuName = "CustomData/IntroData",order = 1)]
public class IntroData : DataTypeBase
{
    public AudioClip start, loop;
}
