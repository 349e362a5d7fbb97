/*
 * Names a music track, and toggles the mixer's exposed musicVol parameter between
 * SoundController.VOLUME_OFF and VOLUME_MAX. Mute and Unmute are static and act on the mixer
 * parameter, not on any instance's name.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio {
	public class MusicTrack {
		private const float VOLUME_MAX = 0f;
		private const string VOLUME_NAME = "musicVol";

		public string name;
		public MusicTrack(string name) {
			this.name = name;
		}

		public static MusicTrack DEFAULT = new MusicTrack("default");

		public static void Mute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, SoundController.VOLUME_OFF);
		}

		public static void Unmute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, VOLUME_MAX);
		}
	}
}
