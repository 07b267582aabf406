// Stands in for the gamepad library (Rewired) behind ConsoleController.Rewired, which can't be had here: one player's
// stick and buttons, read each frame from the engine's joystick input. The host drives it like the other input:
// Host.SetAxis("Horizontal" / "Vertical", -1..1) for the stick (up is positive) and
// Host.SetButton("joystick button 0", down) for the action button and "joystick button 1" for the back button (buttons 0
// to 3 all count as gamepad input).
using UnityEngine;

public class RewiredInput
{
	public const string HORIZONTAL_AXIS = "Horizontal";
	public const string VERTICAL_AXIS = "Vertical";
	public const string ACTION_BUTTON = "joystick button 0";
	public const string BACK_BUTTON = "joystick button 1";

	// A stick nearer the centre than this counts as centred.
	private const float DEAD_ZONE = 0.3f;
	private const int BUTTON_COUNT = 4;

	/// <summary>
	/// The stick this frame; zero inside the dead zone.
	/// </summary>
	public Vector2 Stick { get; private set; }

	/// <summary>
	/// True on the frame the action button goes down.
	/// </summary>
	public bool ActionDown { get; private set; }

	/// <summary>
	/// True on the frame the back button goes down.
	/// </summary>
	public bool BackDown { get; private set; }

	/// <summary>
	/// True on a frame with gamepad input: the stick out of the dead zone or a button held.
	/// </summary>
	public bool DetectedConsoleInput { get; private set; }

	/// <summary>
	/// Reads the input of this frame; called once a frame by its owner before the values are used.
	/// </summary>
	public void Poll()
	{
		Vector2 stick = new Vector2(Input.GetAxis(HORIZONTAL_AXIS), Input.GetAxis(VERTICAL_AXIS));
		Stick = stick.magnitude < DEAD_ZONE ? Vector2.zero : stick;
		ActionDown = Input.GetButtonDown(ACTION_BUTTON);
		BackDown = Input.GetButtonDown(BACK_BUTTON);

		bool anyButton = false;
		for (int i = 0; i < BUTTON_COUNT; i++)
		{
			anyButton |= Input.GetButton("joystick button " + i);
		}

		DetectedConsoleInput = Stick != Vector2.zero || anyButton;
	}

	// Lets callers test the input the way they test engine objects: "if (controller.Rewired && ...)".
	public static implicit operator bool(RewiredInput input)
	{
		return !ReferenceEquals(input, null);
	}
}
