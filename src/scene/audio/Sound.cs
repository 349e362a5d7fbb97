/*
 * Names a sound effect and holds a fixed set of shared effect instances, each created once with
 * its name. Mute and Unmute are static: they set the mixer's exposed soundVol parameter to
 * SoundController.VOLUME_OFF or VOLUME_MAX for all effects at once, with no effect on any single
 * instance.
 */
using UnityEngine;
using UnityEngine.Audio;


namespace scene.audio {
	public class Sound {
		/// <summary>
		/// -0.0f compares equal to 0f, so unmuting sets the same level as the music and ambient
		/// classes.
		/// </summary>
		private const float VOLUME_MAX = -0.0f;
		private const string VOLUME_NAME = "soundVol";

		public string name;
		public Sound(string name) {
			this.name = name;
		}

		/// <summary>
		/// These fields are readonly, unlike DEFAULT in the music and ambient classes, so they
		/// can't be reassigned.
		/// </summary>
		public static readonly Sound BUTTON = new Sound("buttonClick");
		public static readonly Sound WINDOW_OPEN = new Sound("windowOpen");
		public static readonly Sound WINDOW_CLOSE = new Sound("windowClose");
		public static readonly Sound TRANSFER_WARES = new Sound("transferWares");
		public static readonly Sound COINS_SPENT = new Sound("coinsSpent");
		public static readonly Sound NEW_MESSAGE = new Sound("newMessage");
		public static readonly Sound VOICE_ORDERS = new Sound("voiceOrders");
		public static readonly Sound VOICE_CLEAR = new Sound("voiceClear");
		public static readonly Sound VOICE_VICTORY = new Sound("voiceVictory");
		public static readonly Sound VOICE_DEFEAT = new Sound("voiceDefeat");
		public static readonly Sound VOICE_UNDER_ATTACK = new Sound("voiceUnderAttack");
		public static readonly Sound VOICE_GOT_IT = new Sound("voiceGotIt");
		public static readonly Sound VOICE_INSTRUCTIONS = new Sound("voiceInstructions");
		public static readonly Sound VOICE_YES = new Sound("voiceYes");
		public static readonly Sound VOICE_READY = new Sound("voiceReady");

		public static void Mute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, SoundController.VOLUME_OFF);
		}

		public static void Unmute(AudioMixer mixer) {
			mixer.SetFloat(VOLUME_NAME, VOLUME_MAX);
		}
	}
}
