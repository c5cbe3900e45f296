/*
 * Each LateUpdate maps local Y from the areaX range onto outData as sprite alpha, clamped; areaX
 * 0..10, outData 1..0, Y 5 gives 0.5.
 */
using UnityEngine;

public class PosToAlpha : MonoBehaviour 
{
	public SpriteRenderer spriteRenderer;
	public Vector2 areaX;
	public Vector2 outData;
	
	private void Start ()
	{

	}

	private void LateUpdate ()
	{
	    if(spriteRenderer != null)
	    {
	        Color c = spriteRenderer.color;
	        c.a = Mathf.Lerp(outData.x,outData.y,Mathf.InverseLerp(areaX.x,areaX.y,transform.localPosition.y));
	        spriteRenderer.color = c;
        }
	}
}
