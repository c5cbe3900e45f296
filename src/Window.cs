/*
 * Base for show/hide panels: Show and Close toggle the GameObject and isOpen, then call the OnOpen
 * and OnClose hooks that subclasses override.
 */
using UnityEngine;

public abstract class Window : MonoBehaviour
{
	public virtual void Awake()
	{
		isOpen = false;
	}

	public bool isOpen;
	public virtual void Show()
	{
		gameObject.SetActive(true);
		isOpen = true;
		// Runs after activation, so overrides see the window already active.
		OnOpen();
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
		isOpen = false;
		OnClose();
	}

	public void MoveToFrontSiblingIndex()
	{
		// The last child of windowsRoot is the one MenuManager.IsOpenWindow checks.
		transform.SetAsLastSibling();
	}

	public virtual void OnOpen()
	{
		
	}

	public virtual void OnClose()
	{
		
	}
}
