/*
 * Tilts the object around Z by intensity degrees per unit of local X.
 */
using UnityEngine;

public class PosToRot : MonoBehaviour 
{
	public float intensity;
	
	private void Start ()
	{
		
	}

	private void LateUpdate ()
	{
	    transform.localEulerAngles = new Vector3(0,0,intensity*transform.localPosition.x);
	}
}
