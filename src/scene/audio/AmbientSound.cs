/*
 * Names an ambient sound, and toggles the mixer's exposed ambientVol parameter between
 * SoundController.VOLUME_OFF and VOLUME_MAX. Mute and Unmute are static and act on the mixer
 * parameter, not on any instance's name.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio {
	public class AmbientSound {
		private const float VOLUME_MAX = 0f;
		private const string VOLUME_NAME = "ambientVol";

		public string name;
		public AmbientSound(string name) {
			this.name = name;
		}

		public static AmbientSound DEFAULT = new AmbientSound("default");

		public static void Mute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, SoundController.VOLUME_OFF);
		}

		public static void Unmute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, VOLUME_MAX);
		}
	}
}
