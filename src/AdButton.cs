/*
 * Wraps the Button on the same GameObject so callers reach its click event and enabled state
 * through this component; changing the enabled state also tints the ad image.
 */
using scene.audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using mercApp;
using scene.ui;
using mercApp.core;
using mercApp.models;
using static mercApp.models.Constants;
using mercApp.models.types;
using mercApp.core.actions;

public class AdButton : MonoBehaviour 
{
    public UnityEngine.UI.Image _imgAd;

    public UnityEngine.UI.Button.ButtonClickedEvent onClick
    {
        get { return GetComponent<UnityEngine.UI.Button> ().onClick; }
    }

    public bool interactable 
    {
        get { return GetComponent<UnityEngine.UI.Button>().interactable; }
        set { GetComponent<UnityEngine.UI.Button> ().interactable = value;
             // Enabled leaves the image untinted; disabled dims it to dark grey at half opacity.
             _imgAd.color = value ? Color.white : new Color(0.2f,0.2f,0.2f, 0.5f);
        }
    }   
}
