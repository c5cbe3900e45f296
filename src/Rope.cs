/*
 * Builds a LineRenderer rope once at Start, as a vertical line or a curve shaped by arcCurve.
 * Samples step by 1/segment from 0 up to but not including 1. Afterwards it sways the points along
 * transform.right every third frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rope : MonoBehaviour
{
	private LineRenderer lineRenderer;
	public float height;
	public int segment;
	public float width;
	public bool arc;
	public float arcWidth;
	public Vector2 uvScale;
	public Vector2 uvOffset;
	public AnimationCurve arcCurve;
	private int vertexCount;
	private List<Vector3> vetrs;

	public float anim_power;
	public float anim_speed;
	public float anim_wave;
	public float anim_seed;
	
	private float time;
	private float time2;

	private int frameCounter;
	private static int seed;
	
	private void Start ()
	{
		lineRenderer = GetComponent<LineRenderer>();
		Make();
		seed++;
		
		// Each new rope bumps the shared seed, so consecutive instances start the counter at 0 or
		// 1 and update on different frames.
		frameCounter = (int)Mathf.Repeat(seed,2);
	}

	private void Make()
	{
		vetrs = new List<Vector3>();
		
		var unit = 1.0f/segment;
		
		for (float i = 0; i < 1; i+=unit)
		{
			if(arc)
			{
				vetrs.Add(new Vector3(Mathf.Lerp(-arcWidth*.5f,arcWidth*.5f,i),+arcCurve.Evaluate(i)*height,0));
			}
			else
				vetrs.Add(new Vector3(0,+i*height,0));
		}

		lineRenderer.startWidth = lineRenderer.endWidth = width;
		vertexCount = vetrs.Count;
		lineRenderer.positionCount= vertexCount;
		lineRenderer.SetPositions(vetrs.ToArray());

		lineRenderer.material.mainTextureOffset = uvOffset;
		// Texture tiling scales with the absolute height, keeping the pattern size on longer
		// ropes.
		lineRenderer.material.mainTextureScale = new Vector2(uvScale.x*Mathf.Abs(height),uvScale.y);
	}
	
	private void Update () 
	{
		time += Time.deltaTime*anim_speed;
		time2 += Time.deltaTime*anim_speed*1.1234565f;
		frameCounter++;
		if(frameCounter > 2)
		{
       		AnimationUpdate();
			frameCounter = 0;
		}
		
	}

	private void AnimationUpdate()
	{
		Vector3 r = transform.right;
		var unit = 1.0f/segment;
		int j = 0;
		for (float i = 0; i < 1; i+=unit)
		{
			var s = vetrs[j];
			if(arc)
			{
				// In arc mode the curve value replaces i, so sway amplitude and phase follow the
				// curve's height.
				s += arcCurve.Evaluate(i)*r*anim_power*Mathf.Sin(time*anim_speed+arcCurve.Evaluate(i)*anim_wave+anim_seed);
			}
			else
				s += i*r*anim_power*Mathf.Sin(time*anim_speed+i*anim_wave+anim_seed);
			lineRenderer.SetPosition(j,s);
			j++;
		}
	}
}
