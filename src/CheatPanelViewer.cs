/*
 * Hides its own GameObject as soon as the scene starts and logs the deactivation.
 */
using UnityEngine;

public class CheatPanelViewer : MonoBehaviour {
    private void Start() {
        gameObject.SetActive(false);
        Debug.Log("Cheat mode deactivated...");
    }
}
