/*
 * Drives the scene's audio from RoomManager's state and flags, polled each frame in Update, and
 * also offers start and stop methods for other scripts. Looping sources are guarded by isPlaying,
 * so calling a start method every frame does not restart the clip. One-shot events use bools
 * (hasRung, mainThemeStarted, arrowPlayed) so they fire once. Music crossfades between three
 * AudioMixerSnapshots with timed transitions. Start registers Instance and switches instantly to
 * the main-theme snapshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour 
{

	/// <summary>
	/// Assigned in Start, not Awake, so it stays null until this component's Start has run.
	/// </summary>
	public static SoundManager Instance;

	public AudioSource MovingScenerySoundSource;
	public AudioSource phoneSoundSource;
	public AudioSource stagArrowSoundSource;
	public AudioSource mainThemeSource;
	public AudioSource stagDeathThemeSource;
	public AudioSource stagEatingAudioSource;
	public AudioSource rainAudioSource;
	public AudioSource emergenceThemeSource;

	public AudioMixerSnapshot mainThemeSnapShot;
	public AudioMixerSnapshot stagDeathThemeSnapShot;
	public AudioMixerSnapshot emergenceThemeSnapShot;

	/// <summary>
	/// Crossfade lengths in seconds for each snapshot; TimeFromStartToRing delays the phone
	/// coroutine and MainThemeDelay delays StartMainTheme.
	/// </summary>
	public float mainThemeTransitionTime = 2f;
	public float stagDeathThemeTransitionTime = 5f;
	public float emergenceThemeTransitionTime = 5f;
	public float TimeFromStartToRing=10f;
	public float MainThemeDelay = 7f;

	/// <summary>
	/// No shown code resets these guards, so each event they protect happens once per instance.
	/// </summary>
	bool hasRung;
	bool mainThemeStarted;
	bool arrowPlayed;

	void Start()
	{
		Instance = this;
		mainThemeSnapShot.TransitionTo(0f);
	}
	
	void Update () 
	{
		if (!RoomManager.Instance.Flags["OpeningFade"])
		{
			// Called every frame while OpeningFade is false; the hasRung guard in
			// startPhoneRinging means only the first call schedules ringing.
			startPhoneRinging();
		}

		if (RoomManager.Instance.Flags["PhoneAnswered"])
		{
			// Skips stopping the phone if ringing was never scheduled.
			if (hasRung){
				stopPhoneRinging();
			}
		}

		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Altar && !RoomManager.Instance.IsAnythingMoving && !mainThemeStarted){
			// Set before the delayed call so Invoke is queued once, not on every frame of the
			// delay.
			mainThemeStarted = true;
			Invoke("StartMainTheme", MainThemeDelay);	
		}

		if (RoomManager.Instance.Flags["KillingStag"]  && !stagDeathThemeSource.isPlaying) {
			stagDeathThemeSnapShot.TransitionTo(stagDeathThemeTransitionTime);
			StartStagDeathTheme();
			// Ends the death theme 11 seconds later; StopStagDeathTheme also crossfades back to
			// the main-theme snapshot.
			Invoke("StopStagDeathTheme", 11f);
		}

		if (RoomManager.Instance.State == RoomManager.OverallRoomState.End && !RoomManager.Instance.IsAnythingMoving)
		{
			// Runs every frame in End while nothing moves; the isPlaying check keeps the clip from
			// restarting.
			StartEmergenceTheme();
		}

		if (RoomManager.Instance.Flags["StagEatingApple"])
		{
			Debug.Log("Stag eating Audio called", this);
			StartStagEating();
		}
		else
		{
			StopStagEating();
		}

		if (RoomManager.Instance.Flags["StagArrow"] && !arrowPlayed) 
		{
			stagArrowSoundSource.Play();
			arrowPlayed = true;
		}
	}
	

	public void playMovingSceneeryAudio()
	{
		if (!MovingScenerySoundSource.isPlaying)
		{
			// Random pitch between 0.9 and 1.0 varies repeated plays.
			MovingScenerySoundSource.pitch = Random.Range(0.9f, 1f);
			MovingScenerySoundSource.Play();
		}
	}

	public void stopMovingSceneeryAudio()
	{
		if (MovingScenerySoundSource.isPlaying)
		{
			MovingScenerySoundSource.Stop();
		}
	}
	IEnumerator ringingPhone(float timeDelay)
	{
		yield return new WaitForSeconds(timeDelay);
		// The flag is set only once the delay has passed and the sound actually starts.
		RoomManager.Instance.SetFlag("PhoneRinging", true);
		phoneSoundSource.Play();
	}

	public void startPhoneRinging()
	{
		if (!hasRung && !phoneSoundSource.isPlaying)
		{
			StartCoroutine(ringingPhone(TimeFromStartToRing));
			hasRung = true;
		}
	}

	public void stopPhoneRinging()
	{
		phoneSoundSource.Stop();
	}

	public void StartMainTheme()
	{
		mainThemeSnapShot.TransitionTo(mainThemeTransitionTime);
		if (!mainThemeSource.isPlaying)
		{
			mainThemeSource.Play();
		}
	}

	public void StopMainTheme()
	{
		if (mainThemeSource.isPlaying)
		{
			mainThemeSource.Stop();
		}
	}

	public void StartStagDeathTheme()
	{
		if (!stagDeathThemeSource.isPlaying)
		{
			stagDeathThemeSource.Play();
		}
	}

	public void StopStagDeathTheme()
	{
		if (stagDeathThemeSource.isPlaying)
		{
			stagDeathThemeSource.Stop();
		}

		mainThemeSnapShot.TransitionTo(mainThemeTransitionTime);
	}

	public void StartStagEating()
	{
		if (!stagEatingAudioSource.isPlaying)
		{
			stagEatingAudioSource.Play();
		}
	}

	public void StopStagEating()
	{
		if (stagEatingAudioSource.isPlaying)
		{
			stagEatingAudioSource.Stop();
		}
	}

	public void StartRaining()
	{
		if (!rainAudioSource.isPlaying)
		{
			rainAudioSource.Play();
		}
	}

	public void StopRaining()
	{
		if (rainAudioSource.isPlaying)
		{
			rainAudioSource.Stop();
		}
	}

	public void StartEmergenceTheme()
	{
		emergenceThemeSnapShot.TransitionTo(emergenceThemeTransitionTime);

		if (!emergenceThemeSource.isPlaying) 
		{
			emergenceThemeSource.Play();
		}
	}

	public void StopEmergenceTheme()
	{
		if (emergenceThemeSource.isPlaying) 
		{
			emergenceThemeSource.Stop();
		}
	}

}
