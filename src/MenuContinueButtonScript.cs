using UnityEngine;

/// <summary>
/// The continue button (the title's, and the chapter cards' and PC chapter buttons'): selecting it
/// loads the game root on its own, which goes on where the game was left.
/// </summary>
public class MenuContinueButtonScript : ClickableGenericButton 
{
	// Use this for initialization
	protected override void Start () 
	{
		base.Start ();

		// The Continue button stays only once the gameStarted key has been saved.
		if (PlayerPrefs.HasKey ("gameStarted") == false) {
			Destroy (this.gameObject);
		}
	}

	public override bool Select()
	{
		base.Select();

		MenuLevelManager manager = Camera.main.GetComponent<MenuLevelManager>();
		if (manager)
		{
			manager.LoadNewLevel(Game.GAME_ROOT_SCENE_NAME, false);
		}
		else
		{
			Debug.LogError("Error: Missing MenuLevelManager. (" + GetType() + ")");
		}

		return true;
	}
}
