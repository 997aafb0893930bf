using UnityEngine;

/// <summary>
/// On-screen touch button. VehicleStandardInput.AddInterface creates one per button and gives it
/// RealRect, its rectangle in pixels with the origin at the top-left.
/// </summary>
public class Joystick : MonoBehaviour
{
	public bool touchPad;
	public int PosIndex;
	public int Mode;
	public Rect RealRect;
	public Texture2D overlayTexture;

	// True while a finger lies on the button.
	public bool IsFingerDown;

	private bool WasFingerDown;
	private bool PressPending;

	public void Enable()
	{
		Restart();
	}

	public void Restart()
	{
		IsFingerDown = false;
		WasFingerDown = false;
		PressPending = false;
	}

	/// <summary>
	/// True once for each new press, for buttons that act once however long they are held.
	/// </summary>
	public bool IsPressed()
	{
		bool Pressed = PressPending;
		PressPending = false;
		return Pressed;
	}

	void Update()
	{
		IsFingerDown = false;
		foreach (Touch touch in Input.touches)
		{
			// Touches count from the bottom-left, RealRect from the top-left.
			if (RealRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
			{
				IsFingerDown = true;
			}
		}
		if (IsFingerDown && !WasFingerDown)
		{
			PressPending = true;
		}
		WasFingerDown = IsFingerDown;
	}
}
