/*
 * Attaches an integer id to a GameObject; no behavior is defined.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OrgOctav : MonoBehaviour
{
    public int id;


}
