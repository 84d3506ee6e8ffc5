/*
 * Central singleton for game audio. Clips are wrapped as SoundClips and added to named layers.
 * Play turns a clip into an AudibleSound on a GameObject, and by default uses a shared
 * DEFAULT_SOUND_PLAYER object. Every sound it starts goes into two lists: currentlyPlayingSounds
 * backs the queries and StopAll, while persistentAudibleList is the reuse pool that CleanUp sweeps
 * once it reaches MaxAudioSourceThershold. The manager is reached through getInstance, and reset
 * discards it so the next call starts over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace SelbeRio.Sound
{
	public class SoundManager {

		/// <summary>
		/// Names of the layers the constructor creates; SFX becomes defaultLayer, so clips added
		/// without a layer go there.
		/// </summary>
		public const string BACKGROUND = "BACKGROUND";
		public const string VOICE = "VOICE";
		public const string SFX = "SFX";

		private List<SoundLayer> layers = new List<SoundLayer>();
		public SoundLayer defaultLayer;

		/// <summary>
		/// Once persistentAudibleList holds this many entries, Play calls CleanUp before starting
		/// another sound.
		/// </summary>
		public int MaxAudioSourceThershold = 200;

		internal List<AudibleSound> currentlyPlayingSounds = new List<AudibleSound>();
		/// <summary>
		/// Pool that tryToReUse searches; CleanUp removes its idle entries after disposing of them.
		/// </summary>
		internal List<AudibleSound> persistentAudibleList = new List<AudibleSound>();
		/// <summary>
		/// Static, so it is shared by every instance and survives reset.
		/// </summary>
		internal static AudioMixerGroup mixer;

		public delegate void SoundManagerCreated(SoundManager sManager);
		public static event SoundManagerCreated OnSoundManagerCreated;

		private GameObject defaultGameObject;
		public GameObject DefaultGameObject {
			get{
				return this.defaultGameObject;
			}
		}

		private static SoundManager instance;

		/// <summary>
		/// Creates the singleton on first use. The player object is recreated whenever it is
		/// missing, including when it was destroyed, since Unity's == treats destroyed objects as
		/// null. The creation event fires only for a new instance, after that object exists.
		/// </summary>
		public static SoundManager getInstance() {
			bool isNew = false;
			
			if(instance == null) {
				instance = new SoundManager();
				isNew = true;
			}
			if(instance.defaultGameObject == null) {
				instance.defaultGameObject = new GameObject("DEFAULT_SOUND_PLAYER");
			}

			if(isNew && OnSoundManagerCreated != null) {
				OnSoundManagerCreated(instance);
			}

			return instance;
		}

		/// <summary>
		/// The next getInstance builds a fresh manager with only the three default layers and empty
		/// lists, and raises OnSoundManagerCreated again.
		/// </summary>
		public static void reset() {
			instance = null;
		}

		private SoundManager() {

			addLayer(BACKGROUND);
			addLayer(VOICE);
			defaultLayer = addLayer(SFX);

		}

		public SoundLayer addLayer(String name) => addLayer(new SoundLayer(name));

		/// <summary>
		/// Throws if a layer with the same name exists; names are compared with ==, so case
		/// matters.
		/// </summary>
		public SoundLayer addLayer(SoundLayer layer) {

			foreach(var f_layer in layers) {
				if(f_layer.Name == layer.Name) {
					throw new Exception("Layer names should be unique, layer with name " + layer.Name + " already exists.");
				}
			}
			layers.Add(layer);
			return layer;
		}

		// Convenience
		public SoundClip addSound(AudioClip clip) => this.addSound(clip, this.defaultLayer);
		/// <summary>
		/// The name must match an existing layer, because getLayerByName returns null for an
		/// unknown name.
		/// </summary>
		public SoundClip addSound(AudioClip clip, string layer) => this.addSound(clip, this.getLayerByName(layer));

		public SoundClip addSound(AudioClip clip, SoundLayer layer) {

			SoundClip sound = new SoundClip(clip);
			layer.addSound(sound);
			return sound;
		}

		public List<SoundClip> addSounds(AudioClip[] clips, string layer) => this.addSounds(clips, this.getLayerByName(layer));

		public List<SoundClip> addSounds(AudioClip[] clips, SoundLayer layer) {
			List<SoundClip> soundClips = new List<SoundClip>();
			foreach(var clip in clips) {
				soundClips.Add(this.addSound(clip, layer));
			}
			return soundClips;
		}

		public List<SoundClip> addSounds(List<AudioClip> clips, SoundLayer layer) => this.addSounds(clips.ToArray(), layer);

		public List<SoundClip> addSounds(AudioClip[] clips) => this.addSounds(clips, this.defaultLayer);

		public List<SoundClip> addSounds(List<AudioClip> clips) => this.addSounds(clips.ToArray(), this.defaultLayer);

		public List<SoundLayer> getLayers() {
			return new List<SoundLayer>(this.layers);
		}
		public SoundLayer getLayerByName(string name) {
			foreach(var layer in layers) {
				if(layer.Name == name) {
					return layer;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null, after a warning, for a null sound or target, a clip with no ParentLayer,
		/// or a layer whose isActive is false. Otherwise it records the AudibleSound in both lists
		/// and returns it.
		/// </summary>
		public AudibleSound Play(SoundClip sound, GameObject playOn, bool tryToReUse = false) {

			if(sound == null || playOn == null) {
				Debug.LogWarning("Invalid parameters:" + sound + "," + playOn );
				return null;
			}
			if(this.persistentAudibleList.Count >= MaxAudioSourceThershold) {
				CleanUp();
			}

			if(sound.ParentLayer == null) {
				Debug.LogWarning("Cannot play " + sound.Name + " because it's not on a layer!");
				return null;
			}

			if(sound.ParentLayer.isActive) {
				AudibleSound audibleSound = null;
				
				if(tryToReUse) {
					// The loop does not stop at the first match, so with two idle entries for the
					// same clip the later one in the list is reused.
					foreach(var listSound in persistentAudibleList) {
						if(listSound.Sound == sound) {
							if(!listSound.isPlaying) {
								audibleSound = listSound;
							}
						}
					}
				}

				// A new AudibleSound is built on playOn; a reused one is restarted with its own
				// Play.
				if(audibleSound == null) {
					audibleSound = new AudibleSound(sound, playOn);
				} else {
					audibleSound.Play();
				}

				// AudibleSound.Play has already listed it as playing, and a reused one is already pooled.
				if(!currentlyPlayingSounds.Contains(audibleSound)) {
					currentlyPlayingSounds.Add(audibleSound);
				}
				if(!persistentAudibleList.Contains(audibleSound)) {
					persistentAudibleList.Add(audibleSound);
				}
				return audibleSound;
			} else {
				Debug.LogWarning("Cannot play " + sound.Name + " because its layer is not managed by SoundManager, returning null.");
				return null;
			}
		}

		/// <summary>
		/// A coroutine, so it runs only when started, for example with StartCoroutine. After the
		/// delay it plays without reuse and drops the returned AudibleSound.
		/// </summary>
		public System.Collections.IEnumerator PlayWithDelay(SoundClip sound, GameObject playOn, float delayInSeconds) {
			yield return new WaitForSeconds(delayInSeconds);
			this.Play(sound, playOn);
		}
		public System.Collections.IEnumerator PlayWithDelay(SoundClip sound, float delayInSeconds) {
			yield return new WaitForSeconds(delayInSeconds);
			this.Play(sound, defaultGameObject);
		}

		public AudibleSound Play(SoundClip sound) => Play(sound, defaultGameObject);

		public SoundPlaylist createPlaylist(List<SoundClip> sounds) => this.createPlaylist(sounds.ToArray(), defaultGameObject);

		public SoundPlaylist createPlaylist(List<SoundClip> sounds, GameObject playOn) => this.createPlaylist(sounds.ToArray(), playOn);

		public SoundPlaylist createPlaylist(SoundClip[] sounds) => this.createPlaylist(sounds, defaultGameObject);

		public SoundPlaylist createPlaylist(SoundClip[] sounds, GameObject playOn) {
			return new SoundPlaylist(sounds, playOn);
		}

		public List<AudibleSound> getAudibleSounds() {
			return new List<AudibleSound>(this.currentlyPlayingSounds);
		}

		public List<AudibleSound> getAudibleSoundByName(string name) {
			List<AudibleSound> found = new List<AudibleSound>();
			foreach(var sound in currentlyPlayingSounds) {
				if(sound.Name == name) {
					found.Add(sound);
				}
			}
			return found;
		}

		public List<AudibleSound> getAudibleSoundsByLayer(SoundLayer layer) => getAudibleSoundsByLayer(layer.Name);

		public List<AudibleSound> getAudibleSoundsByLayer(string layerName) {
			List<AudibleSound> found = new List<AudibleSound>();
			foreach(var sound in currentlyPlayingSounds) {
				if(sound.Sound.ParentLayer.Name == layerName) {
					found.Add(sound);
				}
			}
			return found;
		}

		public void StopAll() {
			
			List<AudibleSound> sounds = new List<AudibleSound>();
			// Walks a copy, so changes to currentlyPlayingSounds made while stopping cannot break
			// the foreach.
			sounds.AddRange(currentlyPlayingSounds.ToArray());
			foreach(var sound in sounds) {
				sound.Stop();
			}
		}
		public bool IsPlaying(SoundClip soundClip) {
			bool isPlaying = false;
			List<AudibleSound> sounds = new List<AudibleSound>();
			sounds.AddRange(currentlyPlayingSounds.ToArray());
			
			foreach(var sound in sounds) {
				// Matches by SoundClip reference, so two SoundClips built from one AudioClip count
				// separately.
				if(sound.Sound == soundClip && sound.isPlaying) {
					isPlaying = true;
					break;
				}
			}
			return isPlaying;
		}

		public void CleanUp() {
			int removedSources = 0;
			// Iterates a copy because it removes entries from the list it walks; sounds still
			// playing are kept.
			List<AudibleSound> sounds = new List<AudibleSound>(persistentAudibleList);
			foreach(var sound in sounds) {
				if(!sound.isPlaying) {
					sound.CleanUp();
					persistentAudibleList.Remove(sound);
					removedSources++;
				}
			}
			Debug.Log("Cleaned " + removedSources + " audio sources");
		}

		public static void setMixer(AudioMixerGroup mixer) {
			SoundManager.mixer = mixer;
		}

		private SoundManagerEventProccessor getProcessor(GameObject target) {
			return target.GetOrAddComponent<SoundManagerEventProccessor>();
		}

	}
}
