using UnityEngine;

/// <summary>
/// This class is used to disable "Animator" component by event
/// Use this class by animation's event in unityEditor
/// </summary>
public class AnimatorDeactiveByEvent : MonoBehaviour
{
	//calling in an event inside of animation in editor
	public void DeActive()
	{
		// Requires an Animator on the same object.
		GetComponent<Animator>().enabled = false;
	}
}
