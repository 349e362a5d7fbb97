/*
 * Announces newly unlocked research, with a voice on enable. The same icon and thumbnail each go
 * to a normal image and a mirrored image, and the attacking unit's title is shown upper-cased.
 */
using System;
using mercApp;
using mercApp.models.types;
using mercApp.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class UnlockResearchFeedback : MonoBehaviour
    {
        public Image iconImage;
        public Image mirroredIcon;
        public Text titleText;
        public Image unitImage;
        public Image mirroredImage;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_GOT_IT);
        }

        public void SetData(mercApp.models.Constants.Research research)
        {
            // The chained assignment gives both images the identical sprite.
            iconImage.sprite = mirroredIcon.sprite = research.GetUnitIcon();
            titleText.text = research.GetAttackerUnit().GetTitle().ToUpper();
            unitImage.sprite = mirroredImage.sprite = research.GetThumbnail();
        }
    }
}
