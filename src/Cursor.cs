/*
 * Sprite cursor with an on/off flag. SetSize picks a sprite by index, clamped to the list's range,
 * and Show sets the flag and enables or disables the child renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cursor : MonoBehaviour
{
	/// <summary>
	/// The list index is the size value passed to SetSize.
	/// </summary>
	[SerializeField]
	[Tooltip("Array Position Corresponds to aoe range size")]
	private List<Sprite> cursorSprites;

	private SpriteRenderer spriteRenderer;

	private bool _activated;

	/// <summary>
	/// Looked up again on every access.
	/// </summary>
	public Location Location { get { return GetComponent<Location>(); } }

	private void Awake()
	{
		if(cursorSprites.Count < 1)
		{
			Debug.LogWarning("Cursor should have at least one sprite listed.");
		}

		spriteRenderer = GetComponentInChildren<SpriteRenderer>();

		// The cursor starts hidden.
		Show(false);
	}

	private void Update()
	{
		if(!_activated)
			return;
	}

	public void SetSize(int size)
	{
		// For example, a size of 5 with three sprites clamps to index 2.
		size = Mathf.Clamp(size, 0, cursorSprites.Count-1);

		spriteRenderer.sprite = cursorSprites[size];

		if(!spriteRenderer.sprite)
		{
			Debug.LogWarning("Invalid cursor sprite selected");
		}
	}

	public void Show(bool activated)
	{
		_activated = activated;
		// Showing or hiding always resets the cursor to the first sprite.
		SetSize(0);

		if(spriteRenderer)
		{
			spriteRenderer.enabled = _activated;
		}
	}

	public bool IsActivated()
	{
		return _activated;
	}
}
