using UnityEngine;

public class URLScript : MonoBehaviour
{

	public Texture2D cursorTexture;
	public string URLDestination;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ClickURL(){
		Application.OpenURL(URLDestination);
	}
	
	public void OnMouseEnter() {
		// The hotspot is 4 units right of the texture's top-left corner, not its centre.
		UnityEngine.Cursor.SetCursor(cursorTexture, new Vector2(4.0f, 0.0f), CursorMode.Auto);
	}

	public void OnMouseExit() {
		// Passing null restores the default system cursor.
		UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
}
