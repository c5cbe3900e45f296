/*
 * Data asset holding an ordered list of level assets with the shared item fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ChapterData", menuName = "CustomData/ChapterData",order = 1)]
public class ChapterData : DataTypeBase
{
    public List<LevelData> levels;
}
