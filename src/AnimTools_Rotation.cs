/*
 * Spins the transform by speed degrees per second, in local or world angles; rndSeed first adds
 * speed times a random 0 to 100, offsetting the start angle.
 */
using UnityEngine;

public class AnimTools_Rotation : MonoBehaviour 
{
	public Vector3 speed;
	public bool local;
	public bool rndSeed;

	private void Start () 
	{
		if(rndSeed)
		{
			if(local)
				transform.localEulerAngles+= speed*Random.Range(0,100.0f);
			else
				transform.eulerAngles+= speed*Random.Range(0,100.0f);
		}
	}

	private void Update ()
	{
		if(local)
			transform.localEulerAngles+= speed*Time.deltaTime;
		else
			transform.eulerAngles+= speed*Time.deltaTime;
	}
}
