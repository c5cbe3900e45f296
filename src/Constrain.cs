/*
 * In LateUpdate, copies the parent transform's world position whenever pos is set.
 */
using UnityEngine;

public class Constrain : MonoBehaviour 
{
	public Transform parentTransform;
	public bool pos;
	public bool rot;

	private void Start ()
	{

	}

	private void LateUpdate ()
	{
		if(parentTransform!=null && pos)
			transform.position = parentTransform.position;
	}
}
