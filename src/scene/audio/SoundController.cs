/*
 * Plays sound effects, ambience and music by name through child AudioSources of three parent
 * sources, with static methods that reach the single scene instance. Setup waits for
 * UiController's InitializedEvent. It then subscribes to user, group and setting changes, applies
 * mixer mutes from the SOUND and MUSIC settings, marks the controller initialized and starts the
 * default ambience and music. Until then, and while the matching setting is off, the static play
 * methods return without playing. Setting handlers start the defaults or stop the affected audio,
 * then reapply the mixer mutes.
 */
using mercApp.models;
using mercApp.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio {
    public class SoundController : MonoBehaviour {

        public void Stop(AudioClass toBeStopped)
        {
            // AudioClass is tested as bit flags, so SOUND | AMBIENCE stops effects and ambience
            // while leaving music running.
            if ((toBeStopped & AudioClass.SOUND) == AudioClass.SOUND)
            {
                StopSounds();
            }

            if ((toBeStopped & AudioClass.AMBIENCE) == AudioClass.AMBIENCE)
            {
                StopAmbients();
            }

            if ((toBeStopped & AudioClass.MUSIC) == AudioClass.MUSIC)
            {
                StopMusic();
            }
        }


        /// <summary>
        /// Set only inside the InitializedEvent handler; every Play method checks it before
        /// touching _instance.
        /// </summary>
        static bool _initialized;
	    public const float VOLUME_OFF = -80f;

        /// <summary>
        /// Assigned in Awake. The static Play and Stop methods dereference it, so they need a
        /// SoundController to have woken first.
        /// </summary>
        private static SoundController _instance = null;


        public AudioSource soundSource, musicSource;
        /// <summary>
        /// Remembered so the next PlayMusic can stop the previous track before starting another.
        /// </summary>
        private AudioSource _currentMusic;

        public AudioSource ambientSource;
        private AudioSource _currentAmbient;

        public AudioMixer master;

        


        #region Initialization and cleanup
        private void Awake()
        {
            _instance = this;

            // Wait for the initialization of the UiController, which might take a while
            UiController.InitializedEvent += () =>
            {
                ChangeEventSource<Group>.Changed += OnGroupChanged;
                ChangeEventSource<User>.Changed += OnUserChanged;

                Settings.SOUND.Changed += OnSoundSettingChanged;
                Settings.MUSIC.Changed += OnMusicSettingChanged;

                // Volumes are applied before _initialized is set and the defaults start, so the
                // first playback already follows the saved settings.
                SetChannelVolumes();

                _initialized = true;

                PlayAmbient(AmbientSound.DEFAULT);
                PlayMusic(MusicTrack.DEFAULT);
            };
        }

        private void SetChannelVolumes()
        {
            // Effects and ambience share the SOUND setting; only music follows MUSIC.
            if (!Settings.SOUND.IsEnabled())
            {
                Sound.Mute(master);
                AmbientSound.Mute(master);
            }
            else
            {
                Sound.Unmute(master);
                AmbientSound.Unmute(master);
            }

            if (!Settings.MUSIC.IsEnabled())
            {
                MusicTrack.Mute(master);
            }
            else
            {
                MusicTrack.Unmute(master);
            }
        }
        #endregion

        #region Interface methods
        public static void PlaySound(Sound sound)
        {
            if (!_initialized || !Settings.SOUND.IsEnabled())
            {
                return;
            }

            // Every child whose name equals the sound's name plays, so two matching children play
            // together and an unknown name plays nothing.
            foreach (Transform child in _instance.soundSource.transform)
            {
                if (child.name != sound.name)
                {
                    continue;
                }

                child.GetComponent<AudioSource>().Play();
            }
        }

        public static void StopSounds()
        {
            StopAll(_instance.soundSource);
        }

        /// <summary>
        /// The children play, so each of them is stopped, not only the parent.
        /// </summary>
        private static void StopAll(AudioSource parent)
        {
            // GetComponentsInChildren also returns the parent's own AudioSource and, by default,
            // skips inactive children.
            foreach (var source in parent.GetComponentsInChildren<AudioSource>())
            {
                source.Stop();
            }
        }

        public void PlayButtonClickSound()
        {
            SoundController.PlaySound(Sound.BUTTON);
        }

        public static void PlayMusic(MusicTrack track)
        {
            if (!_initialized || !Settings.MUSIC.IsEnabled())
            {
                return;
            }

            // Stop the current music
            if (_instance._currentMusic != null && _instance._currentMusic.isPlaying)
            {
                _instance._currentMusic.Stop();
            }

            foreach (Transform child in _instance.musicSource.transform)
            {
                if (child.name != track.name)
                {
                    continue;
                }

                _instance._currentMusic = child.GetComponent<AudioSource>();
                _instance._currentMusic.Play();
            }
        }

        public void PlayDefaultMusic()
        {
            PlayMusic(MusicTrack.DEFAULT);
        }

        public static void StopMusic()
        {
            StopAll(_instance.musicSource);
        }

        public static void PlayAmbient(AmbientSound ambient)
        {
            if (!_initialized || !Settings.SOUND.IsEnabled())
            {
                return;
            }

            // Stop the current ambience
            if (_instance._currentAmbient != null && _instance._currentAmbient.isPlaying)
            {
                _instance._currentAmbient.Stop();
            }

            foreach (Transform child in _instance.ambientSource.transform)
            {
                if (child.name != ambient.name)
                {
                    continue;
                }

                _instance._currentAmbient = child.GetComponent<AudioSource>();
                _instance._currentAmbient.Play();
            }
        }

        public void PlayDefaultAmbient()
        {
            PlayAmbient(AmbientSound.DEFAULT);
        }

        public static void StopAmbients()
        {
            StopAll(_instance.ambientSource);
        }
        #endregion

        #region Event Handling
        public void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            // With no previous user there is nothing to compare, so the first user assignment
            // plays no sound.
            if (args.Old == null)
            {
                return;
            }

            // If the player's coins changed we play the appropriate sound
            if (args.Now.coin != args.Old.coin)
            {
                PlaySound(Sound.COINS_SPENT);
            }

            // A new message has been received
            if (args.Now.numUnreadMessages > args.Old.numUnreadMessages)
            {
                PlaySound(Sound.NEW_MESSAGE);
            }
        }

        public void OnGroupChanged(object sender, ChangedArgs<Group> args)
        {
            // Either side being null leaves no unread counts to compare; only an increase plays
            // the message sound.
            if (args.Old == null || args.Now == null)
            {
                return;
            }

            // A new message has been received
            if (args.Now.numUnreadMessages > args.Old.numUnreadMessages)
            {
                PlaySound(Sound.NEW_MESSAGE);
            }
        }

        public void OnSoundSettingChanged(object sender, Settings.SettingChangedEvent e)
        {
            // Enabling restarts only the default ambience, while disabling stops both effects and
            // ambience. Either way the mixer mutes are then reapplied.
            if (e.setting.IsEnabled())
            {
                PlayDefaultAmbient();
            }
            else
            {
                Stop(AudioClass.SOUND | AudioClass.AMBIENCE);
            }

            SetChannelVolumes();
        }

        public void OnMusicSettingChanged(object sender, Settings.SettingChangedEvent e)
        {
            // Disabling stops every child of musicSource, not just the current track.
            if (e.setting.IsEnabled())
            {
                PlayDefaultMusic();
            }
            else
            {
                Stop(AudioClass.MUSIC);
            }

            SetChannelVolumes();
        }
        #endregion
    }
}
