using UnityEngine;

/// <summary>
/// Moves the object at a constant speed per second in the chosen space.
/// </summary>
public class AnimMove : MonoBehaviour
{
	public Vector3 speed;
	public Space space;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(speed*Time.deltaTime,space);
	}
}
