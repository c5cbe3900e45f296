/*
 * Sways body and head around Z from their starting local angles, using sine and cosine products of
 * time phased by the starting world X, plus a slight head pulse.
 */
using UnityEngine;

public class AnimTools_Tree : MonoBehaviour 
{
	public Transform body;
	public Transform head;

	public float power;
	public float speed;
	private Vector3 rot;
	private Vector3 fHeadrot;
	private Vector3 fPos;
	private int i;
	
	private void Start ()
	{
		if(body!=null)
			rot = body.localEulerAngles;
		if(head != null)
			fHeadrot = head.localEulerAngles;
		fPos = transform.position;
	}
	
	private void Update () 
	{
		// i counts frames; when it reaches 2 the pose updates and it resets, so updates run every
		// second frame.
		i++;
		if(i>=2)
		{
			if(body!=null)
				body.transform.localEulerAngles = rot+new Vector3(0,0,Mathf.Sin(Time.time*speed + fPos.x)*Mathf.Cos(Time.time*speed*1.2324f)*power);
			if(head != null)
				head.localEulerAngles = fHeadrot+new Vector3(0,0,Mathf.Sin(Time.time*speed +0.3f+ fPos.x)*Mathf.Sin(Time.time*speed*1.2324f)*power);
			if(head != null)
				head.localScale = new Vector3(1.0f+Mathf.Sin(Time.time*speed*6)*0.01f,1,1);
		
			i = 0;
		}
	}
}
