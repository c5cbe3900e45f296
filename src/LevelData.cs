/*
 * Data asset adding a description text to the shared item fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelData", menuName = "CustomData/LevelData",order = 1)]
public class LevelData : DataTypeBase
{
    public string desc;
}
