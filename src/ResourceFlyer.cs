/*
 * Keeps a flyer object hidden from Awake until Show activates it.
 */
using UnityEngine;

public class ResourceFlyer : MonoBehaviour {

	private void Awake () {
	    Hide();
	}

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
