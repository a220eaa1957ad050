// Stand-in for the 2D Toolkit plugin: tk2dCamera, tk2dTextMesh, tk2dTiledSprite, tk2dUIScrollPage
// and tk2dUIItem. Nothing is drawn; a click is passed on as tk2d's message to its target.
using UnityEngine;

public class tk2dCameraSettings
{
	public float orthographicSize = 10;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings { get; } = new tk2dCameraSettings();
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; }
	public Color color { get; set; } = Color.white;
}

public class tk2dTiledSprite : MonoBehaviour
{
	public Vector2 dimensions { get; set; }
}

public class tk2dUIScrollPage : MonoBehaviour
{
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "OnClick";

	// A tap on the item: the target gets the click message with this item.
	public void SimulateClick()
	{
		if (sendMessageTarget != null)
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
	}
}
