/*
 * Plays one configured sound step on a GameObject and tracks the AudioSource it used. Execute
 * picks a clip by the action's Type and hands it to PlayClip. PlayClip registers the action with
 * rcObjectMgr.eventMgr, reuses an idle AudioSource or creates one up to a cap of eight, sets its
 * base volume and starts it. Update, UpdateVolume, UpdatePanning, Fade, Pause, Resume and Stop
 * then act on that stored currentSrc, and most of them do nothing while it is null. UserParams
 * holds the clips and the source template, and an action shares it by reference with its copies.
 */
using UnityEngine;

[System.Serializable]
public class rcAction
{
	/// <summary>
	/// For the two AndWait types, done stays false after Execute until Update sees the source stop;
	/// every other type is done as soon as Execute returns.
	/// </summary>
	public bool done;
	public bool pause;
	public UserParams userParams;
	public bool foldout;
	private bool playedOnce;
	private int currentSoundIndex;
	public AudioSource currentSrc;
	private bool isPaused;
	private float pausedPitch = 1.0f;
	private float pausedVolume = 1.0f;
	private float pausedTime;
	/// <summary>
	/// Per-action volume factor set through SetVolume; UpdateVolume multiplies it with
	/// initialVolume and the mixer volume.
	/// </summary>
	float sourceVolume; 
	/// <summary>
	/// Base volume chosen in PlayClip, either from playbackVolume or from the custom template's
	/// volume.
	/// </summary>
	float initialVolume = 1.0f;
	/// <summary>
	/// Cap on AudioSources per sound object for default types, or per matching child name for the
	/// custom type; once it is reached and none is idle, nothing plays.
	/// </summary>
	const int MAX_SIMULTANEOUS_SOUNDS = 8;

	public rcAction ()
	{
		userParams = new UserParams();
	}

	public rcAction Clone ()
	{
		rcAction copy = new rcAction ();
		// The copy shares this UserParams instance, so editing clips or volumes on either one
		// affects both.
		copy.userParams = userParams;

		copy.done = done; 
		copy.type = type;
		copy.foldout = foldout;
		copy.playedOnce = playedOnce;
		copy.currentSoundIndex = currentSoundIndex;
		copy.currentSrc = currentSrc;
		copy.isPaused = isPaused;
		copy.sourceVolume = sourceVolume;
		return copy;
	}

	public rcAction InitialiseCopy()
	{
		// Builds a fresh copy for a new play-through: type and clip-selection state carry over,
		// while done, the source, the pause state and the volume factor start cleared.
		rcAction copy = new rcAction ();
		copy.userParams = userParams;

		copy.type = type;
		copy.foldout = foldout;
		copy.playedOnce = playedOnce;
		copy.currentSoundIndex = currentSoundIndex;
		copy.done = false;
		copy.currentSrc = null;
		copy.isPaused = false;
		copy.sourceVolume = 0f;
		return copy;
	}

	public void Update()
	{
		switch( type ) {
		case Type.PlaySoundAndWait:
		case Type.PlayRandomSoundAndWait:
			// A missing source also counts as finished, so an action whose clip could not start
			// does not wait forever.
			if (currentSrc == null || !currentSrc.isPlaying) {
				done = true;
			}
			break;
		}
	}

	public void UpdatePanning() {
		if (currentSrc != null) {
			float distanceToListener = rcObjectMgr.audioManager.DistanceToListener (currentSrc.gameObject ) ;
			// Worked example: with maxDistance 500 and the listener 100 away this gives 500 - 200
			// = 300, so spatialBlend = 1 - 0.6 = 0.4; at 250 or more away the ratio clamps to 0
			// and the sound is fully 3D, and at the listener it is fully 2D.
			distanceToListener = currentSrc.maxDistance - (distanceToListener*2);
			currentSrc.spatialBlend = 1f - Mathf.Clamp01 (distanceToListener / currentSrc.maxDistance);
		}
	}

	public void UpdateVolume() {
		if (currentSrc) {
			// Example: initialVolume 0.8, sourceVolume 1 and a mixed volume of 0.5 for this
			// audioType give a source volume of 0.4.
			currentSrc.volume = initialVolume * sourceVolume * rcObjectMgr.eventMgr.GetMixedVolume( userParams.audioType );
		}
	}

	public bool Paused() {
		return isPaused;
	}

	/// <summary>
	/// Saves pitch, volume and playback time, then silences the source by zeroing pitch and volume
	/// rather than calling AudioSource.Pause; a second call while paused is ignored, so the saved
	/// values are not overwritten with zeros.
	/// </summary>
	public void Pause() {
		if (!isPaused && currentSrc != null) {
			pausedPitch = currentSrc.pitch;
			pausedVolume = currentSrc.volume;
			pausedTime = currentSrc.time;

			currentSrc.pitch = 0.0f;
			currentSrc.volume = 0.0f;
			currentSrc.time = 0f;
			isPaused = true;
		}
	}

	public void Resume() 
	{
		// Restores the saved values and calls Play again, because the pause left the source at
		// zero pitch and volume.
		if (isPaused && currentSrc != null) {
			currentSrc.pitch = pausedPitch;
			currentSrc.volume = pausedVolume;
			currentSrc.time = pausedTime;
			currentSrc.Play();
			isPaused = false;
		}
	}

	/// <summary>
	/// Drops a pause without resuming: the source is stopped and its pitch and volume restored, so
	/// a later reuse does not start silent.
	/// </summary>
	public void ReleasePaused() 
	{
		if (isPaused) {
			if (currentSrc != null) {
				currentSrc.Stop();
				currentSrc.pitch = pausedPitch;
				currentSrc.volume = pausedVolume;
				currentSrc.time = 0f;
			}
			isPaused = false;
		}
	}

	public void Stop() 
	{
		// Clearing the pause first restores pitch and volume before the source stops.
		ReleasePaused();
		if (currentSrc != null) {
			currentSrc.Stop();
		}
		done = true;
	}

	/// <summary>
	/// Steps the source volume by amount and reports whether the fade has reached its end: zero for
	/// a non-positive amount, playbackVolume for a positive one. It returns false when there is no
	/// source.
	/// </summary>
	public bool Fade( float amount )
	{
		if (currentSrc != null) {
			currentSrc.volume += amount;
			if( amount <= 0f ) {
				if( currentSrc.volume <= 0f ) {
					return true;
				}
			}
			else {
				if( currentSrc.volume >= userParams.playbackVolume ) {
					return true;
				}
			}
		}
		return false;
	}

	public virtual void Execute( GameObject soundObject )
	{
		// Defaults to finished; only the AndWait cases clear it, so that Update can track
		// playback.
		done = true;
		
		switch( type )
		{
			case Type.PlaySound:
				PlayClip( soundObject, userParams.clips[0]);
				break;
			
			case Type.PlaySoundAndWait:
				done = false;
				PlayClip( soundObject, userParams.clips[0]);
			break;
			
			case Type.PlayRandomSoundAndWait:
				done = false;
				// Random.Range with integer bounds excludes the upper bound, so any index from 0
				// to clips.Length - 1 can come out.
				PlayClip( soundObject, userParams.clips[UnityEngine.Random.Range(0,userParams.clips.Length)] );
			break;
			
			case Type.PlayRandomSound:
				PlayClip( soundObject, userParams.clips[UnityEngine.Random.Range(0,userParams.clips.Length)] );
			break;
			
			// The first call always plays clips[0]; later calls pick any clip at random, clip 0
			// included.
			case Type.PlayRandomAfterFirstSound:
				if( playedOnce ) {
					PlayClip( soundObject, userParams.clips[UnityEngine.Random.Range(0,userParams.clips.Length)] );
				}
				else {
					PlayClip( soundObject, userParams.clips[0] );
					playedOnce = true;
				}
			break;
			
			case Type.PlayCycledSound:
				// Plays the clips in order and wraps around: with three clips the indices run 0,
				// 1, 2, 0, ...
				PlayClip( soundObject, userParams.clips[currentSoundIndex] );
				if( ++currentSoundIndex >= userParams.clips.Length ) {
					currentSoundIndex = 0;
				}
			break;

			case Type.PlayButNotAlways:
				float roll = UnityEngine.Random.value;
				// Random.value lies in [0, 1], so a playbackProbability of 0.5 plays about half
				// the time and 1 always plays.
				if( 0f <= roll && roll <= userParams.playbackProbability ) {
					PlayClip( soundObject, userParams.clips[0] );
				}
			break;
		}
	}
	
	/// <summary>
	/// Returns the source that started playing, or null when a Voice sound is already playing or no
	/// source is free.
	/// </summary>
	private AudioSource PlayClip( GameObject soundObject, AudioClip clip )
	{
		AudioSource src = null;
		rcAction alreadyPlayingAction;
		// Only one Voice sound may play at a time; a second Voice request is dropped before the
		// action is registered or its source is changed.
		if (userParams.audioType == AudioType.Voice
		    && rcObjectMgr.eventMgr.AreAnyCurrentlyPlayingSoundsOfType (AudioType.Voice, out alreadyPlayingAction)) {
			if (rcObjectMgr.eventMgr.ShowVOClashes) {
			}
			return null;
		}
		
		// Registers the action with the event manager before a source is found, so the action is
		// listed even when no source ends up free.
		rcObjectMgr.eventMgr.currentAudioActions.Add (this);
		
		if (userParams.IsDefaultType ()) {
			AudioSource[] sources = soundObject.GetComponents<AudioSource>();
			if( sources == null ) {
				src = soundObject.AddComponent<AudioSource>();
				src.dopplerLevel = 0f;
			}
			else 
			{
				// Takes the first enabled idle source on the object, and tells RecycleAudioSource
				// before reusing it.
				foreach( AudioSource asrc in sources )
				{
					if( asrc.enabled && asrc.isPlaying == false )
					{
						rcObjectMgr.eventMgr.RecycleAudioSource( asrc );
						src = asrc;
						break;
					}
				}
				if( src == null && sources.Length < MAX_SIMULTANEOUS_SOUNDS ) {
					src = soundObject.AddComponent<AudioSource>();
					src.dopplerLevel = 0f;
				}
				else {
				}
			}
			if( src != null ) {
				rcObjectMgr.eventMgr.ApplyDefaultAudioSourceSettings (userParams.playbackType, src);
			}
		}
		else {
			if( userParams.playbackType == PlaybackType.Custom ) {
				int countSimultaneousSounds = 0;

				string	audioSourceName = string.Empty;
				if( userParams.playbackPrefab != null ) {
					audioSourceName = userParams.playbackPrefab.name;
				}
				else {
					audioSourceName = userParams.audioSourceName;
				}

				// Custom sources live on child objects named after the template. Every matching
				// child is counted toward the cap, and the last idle match found is the one
				// reused.
				foreach (Transform child in soundObject.transform) {
					if( child.name == audioSourceName ) {
						countSimultaneousSounds++;
						AudioSource asrc = child.GetComponent<AudioSource>();
						if (asrc.enabled && asrc.isPlaying == false) {
							rcObjectMgr.eventMgr.RecycleAudioSource( asrc );
							src = asrc;
						}
					}
				}
				
				// A new source is made only when no idle one was found and fewer than
				// MAX_SIMULTANEOUS_SOUNDS children share the name.
				if( src == null && countSimultaneousSounds < MAX_SIMULTANEOUS_SOUNDS ) {
					GameObject custom = userParams.CreateAudioSource();
					// Resets the local transform so the new source sits exactly on soundObject.
					custom.transform.parent = soundObject.transform;
					custom.transform.localPosition = Vector3.zero;
					custom.transform.localRotation = Quaternion.identity;
					custom.transform.localScale = Vector3.one;
					src = custom.GetComponent<AudioSource>();
				}
				else {
				}
			}
		}
		
		currentSrc = src;
		if (currentSrc != null) {
			initialVolume = 1.0f;

			if (userParams.IsDefaultType () == true) {
				initialVolume = userParams.playbackVolume;
			} else {
				// Custom types use the volume of their template source as their base.
				initialVolume = userParams.playbackPrefab != null
					? userParams.playbackPrefab.GetComponent<AudioSource>().volume
					: userParams.volume;
			}
			
			// A looping 3D default sound starts with a volume factor of 0, so it stays silent
			// until SetVolume or Fade raises it.
			if (userParams.IsLooping3DDefaultType ()) {
				SetVolume (0.0f);
			} else {
				SetVolume (1.0f);
			}
			
			float distanceToListener = rcObjectMgr.audioManager.DistanceToListener( currentSrc.gameObject ) ;
			distanceToListener = currentSrc.maxDistance - (distanceToListener*2);
			
			isPaused = false;

			// Pitch and time are reset because a reused source may still carry a pause or an
			// earlier pitch.
			currentSrc.pitch = 1f;
			currentSrc.time = 0f;
			currentSrc.clip = clip;
			currentSrc.Play ();
		}
		
		return src;
	}

	public void SetCurrentSoundIndex( int index ) 
	{
		currentSoundIndex = index;
	}

	public void SetVolume(float volume) 
	{
		sourceVolume = volume;
		UpdateVolume ();
	}

	public void SetPitch(float pitch) {
		if (currentSrc) {
			currentSrc.pitch = pitch;
		}
	}

	public float GetVolume() {
		// Reports 0 when no source is attached; otherwise it returns the factor last passed to
		// SetVolume.
		return currentSrc ? sourceVolume : 0f;
	}

	public float GetPlaybackVolume ()
	{
		return userParams.playbackVolume;
	}

	public override string ToString() 
	{
		return currentSrc != null ? currentSrc.ToString() : string.Empty;
	}

	public rcAction.Type type;

	public enum Type
	{
		PlaySound,
		PlayRandomSound,
		PlayRandomAfterFirstSound,
		PlayCycledSound,
		PlayButNotAlways,
		PlaySoundAndWait,
		PlayRandomSoundAndWait,
	};

	public enum PlaybackType
	{
		Default,
		DefaultLooping,
		Default3D,
		DefaultLooping3D,
		Default3DLowVolume,
		Custom
	};

	public enum AudioType
	{
		Undefined,
		SFX,
		Voice,
		Music,
		Ambience,
		CarEngine,
		NUM_AUDIO_TYPES
	};
	
[System.Serializable]
public class UserParams {
	public AudioClip[] clips;

	public PlaybackType playbackType;
	public GameObject playbackPrefab;
	public AudioType audioType;

	// property store
	[HideInInspector]
	public string audioSourceName = string.Empty;	
	[HideInInspector]
	public bool playOnAwake;
	[HideInInspector]
	public bool loop;
	[HideInInspector]
	public int priority;
	[HideInInspector]
	public float volume;
	[HideInInspector]
	public float pitch;
	[HideInInspector]
	public float spatialBlend;

	// Main sound playback volume (custom & sfx)
	public float playbackProbability = 0.5f;
	public float playbackVolume = 1.0f;

	public UserParams () {
	}

	public bool IsDefaultType() {
		return playbackType != PlaybackType.Custom ? true : false;
	}

	public bool IsLooping3DDefaultType() {
		return playbackType == PlaybackType.DefaultLooping3D ? true : false;
	}

	/// <summary>
	/// Records the name and settings of an existing AudioSource, so CreateAudioSource can build a
	/// matching source when no playbackPrefab is set.
	/// </summary>
	public void SetAudioSourceAttributs( GameObject audioSourceObj ) {
		AudioSource audioSource = audioSourceObj.GetComponent<AudioSource>();
		audioSourceName = audioSourceObj.name;
		playOnAwake = audioSource.playOnAwake;
		loop = audioSource.loop;
		priority = audioSource.priority;
		volume = audioSource.volume;
		pitch = audioSource.pitch;
		spatialBlend = audioSource.spatialBlend;
	}

	public GameObject CreateAudioSource() {
		GameObject instance = null;
		if( playbackPrefab != null ) {
			instance = GameObject.Instantiate( playbackPrefab );
			// Instantiate appends "(Clone)" to the name; restoring the prefab's name lets PlayClip
			// find and reuse this child by name later.
			instance.name = playbackPrefab.name;
		}
		else {
			instance = new GameObject( audioSourceName );
			instance.name = audioSourceName;
			AudioSource src = instance.AddComponent<AudioSource>();
			src.playOnAwake = playOnAwake;
			src.loop = loop;
			src.priority = priority;
			src.volume = volume;
			src.pitch = pitch;
			src.spatialBlend = spatialBlend;
		}
		return instance;
	}
}
}
