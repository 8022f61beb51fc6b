/*
 * Plays effects on this object's audio source at a volume shared by all instances through a static
 * field, applied at each play.
 */
using UnityEngine;
using System;

public class SoundPlayer : MonoBehaviour {
	public bool firstTime = true;

	public static float AudioVolume = 1f;

	void OnEnable () {
		// The first enable only applies the shared volume; later enables play.
		if(!firstTime){
			PlaySound();}
		else{
			audio.volume = AudioVolume;		
			firstTime = false;}
	}
	
	void Start () {
		
	}

	void Update () {
		
	}

	public void SetSoundMute(bool mute) {
		// Already-playing sound keeps its volume until the next play call.
		if(mute)
			AudioVolume = 0;
		else
			AudioVolume = 1.0f;
	}

	AudioClip FindClipByName(String name) {
		return Resources.Load("Sounds/FX/"+name) as AudioClip;
	}

	public void PlayOneSound(String selectedClipName) {
		PlayOneSound(FindClipByName(selectedClipName));
	}

	public void PlayOneSound(AudioClip selectedClip) {
		audio.clip = selectedClip;

		// The clip is always assigned, but playback starts only when the source is idle.
		if(!audio.isPlaying) {
			audio.volume = AudioVolume;
			audio.Play();
		}
	}

	public void PlaySound() {
		audio.volume = AudioVolume;
		audio.Play();
	}

	// Stops the current Sound
	public void StopSound() {
		audio.volume = AudioVolume;
		audio.Stop();
	}
}
