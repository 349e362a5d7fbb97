/*
 * Shows a localized label naming a map region, and shows or hides it by toggling its own game
 * object.
 */
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

public class RegionDetails : MonoBehaviour
{
    public Text _txtInfo;

    public void SetRegion(string name)
    {
        _txtInfo.text = Models.i18n.Get("map.targetDetails", new object[] { "name", name });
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
