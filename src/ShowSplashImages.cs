/*
 * Shows a sequence of splash materials on this object's renderer, each for its own duration, then
 * loads nextScene. Update times the current image; when its duration passes, Update advances
 * imageIndex, pauses timing and starts a fade. FadeChange waits for the fade-out to finish. Then
 * it either swaps in the next image and resumes timing or, after the last image, loads the scene.
 */
using UnityEngine;

public class ShowSplashImages : MonoBehaviour 
{
    [SerializeField] private string nextScene = "game_start";
    [SerializeField] private SplashImages[] imagesToShow;

    private int imageIndex = 0;
    private float passedTime = 0;
    private FadeController fadeController;
    private bool shouldCalculateTime = true;
    private FadeController.State lastState = FadeController.State.IDLE;
    private Vector3 startPos = Vector3.zero;

    private void Awake()
    {
        // Captured once, so each image's transformPosAdjust is applied from the same base instead
        // of adding up.
        startPos = transform.position;
    }

    private void Start() 
	{
        HelperFuncs.Assert(this, (GetComponent<Renderer>() != null), "Missing a renderer!");
        HelperFuncs.Assert(this, (imagesToShow.Length > 0), "Needs one or more textures to show!");

        fadeController = GameObject.FindObjectOfType<FadeController>();
        HelperFuncs.Assert(this, (fadeController != null), "Unable to find a FadeController!");
        fadeController.AddFadeChangeListener(FadeChange);

        AssignNewImage();
	}

	private void Update() 
	{
        if (shouldCalculateTime)
        {
            passedTime += Time.deltaTime;

            if (passedTime > imagesToShow[imageIndex].displayDuration)
            {
                imageIndex++;
                passedTime = 0;
                shouldCalculateTime = false;
                fadeController.Fade();
            }
        }
	}

    private void FadeChange(float fadePercent)
    {
        // lastState still holds the state from the previous callback, so this fires when a
        // FADE_OUT reaches 1. With two images, imageIndex becomes 2 after the second duration,
        // which equals Length, so the scene loads.
        if (lastState == FadeController.State.FADE_OUT && fadePercent == 1)
        {
            if (imageIndex == imagesToShow.Length)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
            else
            {
                shouldCalculateTime = true;
                AssignNewImage();
            }
        }
        lastState = fadeController.state;
    }

    private void AssignNewImage()
    {
		GetComponent<Renderer>().material = imagesToShow[imageIndex].image;
        // transformSize maps to the x and z axes, with y fixed at 1.
        transform.localScale = new Vector3(imagesToShow[imageIndex].transformSize.x, 1f, imagesToShow[imageIndex].transformSize.y);
        transform.position = startPos + imagesToShow[imageIndex].transformPosAdjust;
    }

	[System.Serializable] private class SplashImages
	{
		public Material	image;
		public float	displayDuration = 3f;
        public Vector2  transformSize = Vector2.one;
        /// <summary>
        /// Defaults to zero, so an image with no adjustment stays at the start position.
        /// </summary>
        public Vector3  transformPosAdjust = Vector3.zero;
	}
}
