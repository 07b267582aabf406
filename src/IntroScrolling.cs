/*
 * Each fixed step, every object moves sideways by its matching scrollingSpeed entry. Once its left
 * edge passes x = 53, it is put back behind its start position, so the strip loops.
 */
using UnityEngine;

public class IntroScrolling : MonoBehaviour {
	public GameObject[] scrollingObjects;
	public float[] scrollingSpeed;

	private float[] initialPosX;
	private float leftMargin = 53f;
	private float offset = 150f;

	public void OnDestroy() {
		scrollingObjects = null;
	}

	// Use this for initialization
	void Start () {
		initialPosX = new float[scrollingObjects.Length];
		int i = 0;
		foreach (GameObject obj in scrollingObjects) {
			initialPosX[i] = obj.transform.position.x;
			i++;
		}
	}
	
	void FixedUpdate () {
		int i = 0;
		foreach (GameObject obj in scrollingObjects) {
			obj.transform.position = new Vector3(obj.transform.position.x + scrollingSpeed[i], obj.transform.position.y, obj.transform.position.z);
			if (obj.transform.position.x - obj.GetComponent<Renderer>().bounds.size.x/2f > leftMargin) {
		  		print("Moving object left...");
				// Example: a start x of 0 and a width of 20 give a new x of 0 - (150 + 10) = -160.
				obj.transform.position = new Vector3(initialPosX[i] - (offset + obj.GetComponent<Renderer>().bounds.size.x/2f), obj.transform.position.y, obj.transform.position.z);
			}
			i++;
		}
	}
}
