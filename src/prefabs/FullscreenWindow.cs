/*
 * Base for fullscreen windows. Show asks the overlay to open the window registered under this
 * GameObject's tag.
 */
using System;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
  public class FullscreenWindow : MonoBehaviour {
    public void Show() {
      UiController.overlay.ShowFullscreen(tag);
    }
  }
}
