/*
 * An empty component with no fields or methods of its own.
 */
using UnityEngine;
using Deema;
public class AdManager : MonoBehaviour
{

}
