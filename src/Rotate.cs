using UnityEngine;

public class Rotate : MonoBehaviour {

	private Vector3 angle;

	// Use this for initialization
	void Start () {
		angle = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about the Y axis at 100 degrees per second whatever the frame rate; at 50 fps that
		// is 2 degrees per frame.
		angle.y += Time.deltaTime * 100;
		this.transform.eulerAngles = angle;
	}
}
