/*
 * Scrolls the renderer's main texture offset by speed per second, stepped in FixedUpdate and
 * wrapped into 0 to 1 on each axis.
 */
using UnityEngine;

public class AnimTools_MaterialOffset : MonoBehaviour 
{
	public Vector2 speed;

	private Vector2 offset;

	private Renderer renderer;

	private void Start ()
	{
		renderer = GetComponent<Renderer>();
	}

	private void FixedUpdate ()
	{
		offset += speed*Time.fixedDeltaTime;
		offset.x = Mathf.Repeat(offset.x,1);
		offset.y = Mathf.Repeat(offset.y,1);
		renderer.material.mainTextureOffset = offset;
	}
}
