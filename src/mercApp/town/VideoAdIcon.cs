/*
 * Spins the video ad icon at 81 degrees per second around its z axis and opens the rewarded-ads
 * window when tapped.
 */
using UnityEngine;

using mercApp.core;


namespace mercApp.town 
{
    public class VideoAdIcon : MonoBehaviour
    {
        void Update()
        {            
            transform.Rotate(0, 0, Time.deltaTime * 81);
        }

        public void OnClick()
        {
            prefabs.Window.Show("rewardedAds");
        }
    }
}
