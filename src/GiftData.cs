/*
 * Data asset for one gift: its type, an optional item asset and a data string.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GiftData", menuName = "CustomData/GiftData",order = 1)]
public class GiftData : ScriptableObject
{
    public enum Type
    {
        Coin, Item
    }
    public Type type;
    public DataTypeBase dataItem;
    public string data;
}
