/*
 * Wraps the Image on the same GameObject, exposing its sprite and dimming it to 20% opacity when
 * unavailable. Awake must run before either member is used.
 */
using UnityEngine;
using UnityEngine.UI;


public class UnitImage : MonoBehaviour
{

  Image _image;

  public Sprite sprite
  {
    get { return _image.sprite; }
    set { _image.sprite = value; }
  }

  private void Awake ()
  {
    _image = GetComponent<Image>();
  }

  public void SetAvailability(bool available)
  {
    Color color = _image.color;
    color.a = available ? 1 : 0.2f;
    _image.color = color;
  }
}
