using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Script for controlling the display logic for a login script
/// </summary>
public class LoginController : MonoBehaviour {

	// Inspector assigned
	#pragma warning disable 649
	/*
	 * Requests could be made to the company's own domain, but this may change in the future and have to be redone every time then.
	 * It is much easier to simply define it here to prevent such a problem.
	 */
	[SerializeField] private string serverURL;
	[SerializeField] private ClickableObject emailTitle;
	[SerializeField] private TextField emailTextField;
	[SerializeField] private ClickableObject passTitle;
	[SerializeField] private TextField passTextField;
	[SerializeField] private TextMesh successTextMesh;
	[SerializeField] private TextMesh failTextMesh;
	[SerializeField] private ClickableObject tintBackground;
	[SerializeField] private ClickableGenericButton openPopupButton;
	[SerializeField] private ClickableGenericButton loginButton;
	[SerializeField] private ClickableGenericButton closePopupButton;
	[SerializeField] private Transform loginSpinner;
	[SerializeField] private ClickableObject[] objectsToDeactivateOnOpenPopup;
	[SerializeField] private float timeout = 5f;	//In seconds
	#pragma warning restore 649

	/// <summary>
	/// The third reply field must be one of these values; any other integer counts as a failure.
	/// </summary>
	private enum WWWResponseCodes{ SUCCESS = 42, FAIL = 2 };

	private void Awake () {

		// The server address is a setting (GameSettings), not the inspector's value.
		serverURL = GameSettings.Get(GameSettings.LOGIN_URL);

		// Checks the references
		if (!emailTextField || !passTextField) {
			if (Game.DEBUG_BUILD) Debug.LogError("(" + GetType() + ") - Error: Not all TextFields have been assigned!", this);
			gameObject.SetActive(false);
			return;
		}
		if (!loginSpinner) {
			if (Game.DEBUG_BUILD) Debug.LogError("(" + GetType() + ") - Error: Missing the login spinner!", this);
			gameObject.SetActive(false);
			return;
		}
		if (!successTextMesh || !failTextMesh) {
			if (Game.DEBUG_BUILD) Debug.LogError("(" + GetType() + ") - Error: Not all text meshes have been assigned!", this);
			gameObject.SetActive(false);
			return;
		}

		// Does not show the result texts by default
		failTextMesh.GetComponent<Renderer>().enabled = false;
		successTextMesh.GetComponent<Renderer>().enabled = false;

		// Checks the buttons
		if (!loginButton || !openPopupButton || !closePopupButton) {
			if (Game.DEBUG_BUILD) Debug.LogError("Error: Not all Buttons have been assigned (" + GetType() + ")", this);
			gameObject.SetActive(false);
			return;
		}
	}

	private void OnEnable() {
		// Events, added again each time the object is enabled, as OnDisable removes them
		loginButton.onClickedCallback += OnLoginClicked;
		openPopupButton.onClickedCallback += OnOpenPopupClicked;
		closePopupButton.onClickedCallback += OnClosePopupClicked;
	}

	private void OnDisable() {
		// Events
		loginButton.onClickedCallback -= OnLoginClicked;
		openPopupButton.onClickedCallback -= OnOpenPopupClicked;
		closePopupButton.onClickedCallback -= OnClosePopupClicked;
	}

	/// <summary>
	/// Disables all objects that needs to be hidden while the login is shown
	/// </summary>
	private void OnOpenPopupClicked() {

		// Disables buttons
		loginButton.Activate(false);
		closePopupButton.Activate(false);

		// Hides buttons
		emailTitle.Activate(false);
		emailTextField.Activate(false);
		passTitle.Activate(false);
		passTextField.Activate(false);
		tintBackground.Activate(false);

		// Hides other objects
		foreach (ClickableObject objs in objectsToDeactivateOnOpenPopup) {
			objs.Deactivate(false);
		}

	}

	/// <summary>
	/// Re-enables all objects that were hidden due to the login window being opened
	/// </summary>
	private void OnClosePopupClicked() {
		
		// Disables text results
		failTextMesh.GetComponent<Renderer>().enabled = false;
		successTextMesh.GetComponent<Renderer>().enabled = false;

		// Disables buttons
		loginButton.Deactivate(false);
		closePopupButton.Deactivate(false);
		
		// Shows buttons
		emailTitle.Deactivate(false);
		emailTextField.Deactivate(false);
		passTitle.Deactivate(false);
		passTextField.Deactivate(false);
		tintBackground.Deactivate(false);
		
		// Shows other objects
		foreach (ClickableObject objs in objectsToDeactivateOnOpenPopup) {
			objs.Activate(false);
		}

	}

	private void OnLoginClicked() {

		string em = string.Empty;
		string ps = string.Empty;

		// Locates the two text fields
		TextField[] tfObjs = FindObjectsOfType(typeof(TextField)) as TextField[];
		foreach (TextField tf in tfObjs) {
			switch (tf.name) {
			case "email_textfield":
				// Lowercased here; the check against the reply compares this lowercased form.
				em = tf.Text.ToLower();
				break;
			case "password_textfield":
				ps = tf.Text;
				break;
			default:
				if (Game.DEBUG_BUILD) Debug.LogError("(" + GetType() + ") - Error: Unknown Textfield in scene: \""+tf.name+"\"!", this);
				return;
			}
		}

		// Generates the random integer
		int rn;
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
			byte[] bytes = new byte[4];
			rng.GetBytes(bytes);
			// Clearing the sign bit keeps the nonce in 0..int.MaxValue, so its decimal form has no
			// minus sign. For example, random bytes reading as -5 become 2147483643. The reply
			// must echo this exact value.
			rn = BitConverter.ToInt32(bytes, 0) & int.MaxValue;
		}

		// Starts the login process
		// In the editor, a fixed test account is used
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			StartCoroutine(LoginUser("tester@login.example", rn, "123456"));
		} else {
			StartCoroutine(LoginUser(em, rn, ps));
		}
	}

	private IEnumerator LoginUser(string em, int rn, string ps) {
		
		// Disables the buttons
		loginButton.Deactivate(false);

		// Shows the spinner and any previous texts
		loginSpinner.GetComponent<Renderer>().enabled = true;
		successTextMesh.GetComponent<Renderer>().enabled = false;
		failTextMesh.GetComponent<Renderer>().enabled = false;

		// Field order is email, nonce, password, device model, device id, joined by ';'.
		string origMsg = em + ";" + rn + ";" + ps + ";" + SystemInfo.deviceModel + ";" + SystemInfo.deviceUniqueIdentifier;
		string encMsg = Encryption.Encrypt(origMsg);
		// The bundle id is sent only in AES mode.
		string bundleParam = Game.ENCRYPTION_MODE == EncryptionMode.AES ? "&bundle=" + Game.bundleID : String.Empty;
		#pragma warning disable 612
		WWW request = new WWW(serverURL + encMsg + bundleParam);
		#pragma warning restore 612

		// Begins waiting for a response from the website
		float startTime = Time.time;

		if (Game.DEBUG_BUILD) {
			// Same fields as the sent message, with the password masked.
			string loggedMsg = em + ";" + rn + ";***;" + SystemInfo.deviceModel + ";" + SystemInfo.deviceUniqueIdentifier;
			Debug.Log("Message sent to server:\nOriginal: " + loggedMsg + "\nEncoded(" + (Game.ENCRYPTION_MODE == EncryptionMode.AES ? "AES" : "Rijndael") + "): " + encMsg);
		}

		// Polls every 0.2 s, so the real wait can pass the timeout by up to one poll.
		while(!request.isDone && (Time.time - startTime) < timeout) {
			
			// Waits for 0.2 seconds
			yield return new WaitForSeconds(0.2f);
		}

		// Checks whether the request finished
		if(!request.isDone) {
			
			// Request timed out
			if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Failed to retrive coupon verification: Connection timeout", this);
			// Every failure branch disposes the request before calling OnFailedLogin.
			request.Dispose();
			request = null;
			OnFailedLogin();

		} else if (!string.IsNullOrEmpty(request.error)) {
			
			if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: " + request.error, this);
			request.Dispose();
			request = null;
			OnFailedLogin();

		} else if(request.text == string.Empty) {

			if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Failed to retrive coupon verification: Empty response", this);
			request.Dispose();
			request = null;
			OnFailedLogin();

		} else {

			// Decodes it
			byte[] plainMsg = Encryption.Base64UrlDecode(request.text);

			// Splits it
			string[] res = Encoding.UTF8.GetString(plainMsg, 0, plainMsg.Length).Split(';');

			if (Game.DEBUG_BUILD) Debug.Log("Returned:\nEncoded string: " + request.text + "\nDecoded string: " + Encoding.UTF8.GetString(plainMsg, 0, plainMsg.Length), this);

			request.Dispose();
			request = null;

			// The decoded reply must be exactly "email;nonce;code". Any other field count fails.
			if (res.Length != 3) {
				// Error! Length not 3!
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Results length incorrect!", this);
				OnFailedLogin();
				yield break;
			}

			// Email
			string m = res[0];
			// The reply must echo the lowercased email and the nonce that were sent, so a reply
			// meant for another request is rejected.
			if(m != em) {
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Emails not matching!", this);
				OnFailedLogin();
				yield break;
			}

			// Number
			int n1 = -1;
			bool nIsValid = int.TryParse(res[1], out n1);
			if(!nIsValid) {
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Unable to Parse n!", this);
				OnFailedLogin();
				yield break;
			}
			if(n1 != rn) {
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Numbers not matching!", this);
				OnFailedLogin();
				yield break;
			}

			// Response
			int r1 = -1;
			bool vIsValid = int.TryParse(res[2], out r1);
			if(!vIsValid) {
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Unable to Parse r!", this);
				OnFailedLogin();
				yield break;
			}

			// Casting an int to an enum never fails, so unknown codes reach the default branch.
			WWWResponseCodes r = (WWWResponseCodes) r1;

			switch(r) {
			case WWWResponseCodes.SUCCESS:
				successTextMesh.GetComponent<Renderer>().enabled = true;
				// The episode is unlocked even when the main camera has no MenuLevelManager and no
				// scene is loaded.
				Game.UnlockEpisode(Episode.EPISODE_TWO);
				MenuLevelManager mlm = Camera.main.GetComponent<MenuLevelManager>();
				if((bool)mlm) {
					mlm.LoadNewLevel(Game.episodes[Episode.EPISODE_TWO].titleScene, true);
				}
				break;
			case WWWResponseCodes.FAIL:
				OnFailedLogin();
				break;
			default:
				if (Game.DEBUG_BUILD) Debug.LogError("(" + this.GetType() + ") - Error: Unknown response: " + r.ToString(), this);
				OnFailedLogin();
				break;
			}


		}

		yield break;
	}

	/// <summary>
	/// Shared by timeouts, transport errors and rejected replies. It re-enables the login button
	/// and hides the spinner.
	/// </summary>
	private void OnFailedLogin() {
		failTextMesh.GetComponent<Renderer>().enabled = true;
		loginButton.Activate(false);
		loginSpinner.GetComponent<Renderer>().enabled = false;
	}
}
