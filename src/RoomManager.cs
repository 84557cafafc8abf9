/*
 * Keeps the scene's shared puzzle progress as a singleton: the current room state, a table of
 * named boolean flags, the tooltip and the opening fade. Start registers the instance, and other
 * scripts read State and Flags through it and change them with SetFlag and SetState. FixedUpdate
 * runs the opening fade, lets the tooltip fade out, and plays scenery audio while IsAnythingMoving
 * is set. It clears that flag every step, so moving objects must set it again each step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RoomManager : MonoBehaviour {

	public enum OverallRoomState {
		Telephone,
		Altar,
		Pump,
		Tree,
		Stag,
		Clock,
		Time,
		Apple,
		Release,
		End
	}

	public static RoomManager Instance = null;
	public OverallRoomState State = OverallRoomState.Telephone;

	public Dictionary<string, bool> Flags = new Dictionary<string, bool> {
		{ "OpeningFade", true },

		{ "PhoneRinging", false },
		{ "PhoneAnswered", false },
		{ "PhonePickedUp", false },

		{ "CandlesLit", false },

		{ "PumpingPump", false },

		{ "StagEating", false },
		{ "StagEatingApple", false },
		{ "KillingStag", false },
		{ "StagDead", false },

		{ "WindingClock", false },

		{ "FirstStag", true },
		{ "SecondStag", false },
		{ "GotApple", false },
		{ "FeedingStag", false },
		{ "DoeReleased", false },
		{ "StagArrow", false },

		{ "TimeForward", false }
	};


	public Text Tooltip;
	public Image FadeImage;

	public bool IsAnythingMoving = false;


	/// <summary>
	/// Seconds before the fade starts. The fade then falls at a quarter of real time, so alpha goes
	/// from 1 to 0 over about four seconds.
	/// </summary>
	float openingFadeDelay = 3.0f;
	float openingFadeTime = 1.0f;

	void Start() {
		Instance = this;

		Screen.SetResolution(1056, 672, false, 60);
	}

	void FixedUpdate() {
		//Opening Fade
		if (openingFadeDelay > 0.0f) {
			openingFadeDelay -= Time.deltaTime;
		} else if (openingFadeTime >= 0.0f) {
			openingFadeTime -= Time.deltaTime * 0.25f;

			Color c = FadeImage.color;
			c.a = openingFadeTime;
			FadeImage.color = c;

			// Alpha drops below 0.9 about 0.4 seconds into the fade, and the opening is treated as
			// over from then on.
			if (openingFadeTime < 0.9f) {
				Flags["OpeningFade"] = false;
			}
		}
			
		//Tooltip text
		Color c2 = Tooltip.color;
		// Each step moves alpha 10% of the way toward zero, so the tooltip disappears unless
		// SetTooltip keeps being called.
		c2.a = Mathf.Lerp(c2.a, 0.0f, 0.1f);
		Tooltip.color = c2;

		//The creaks and groans of an old house
		if (IsAnythingMoving && !Flags["OpeningFade"]) {
			SoundManager.Instance.playMovingSceneeryAudio ();
		} else {
			SoundManager.Instance.stopMovingSceneeryAudio ();
		}
		IsAnythingMoving = false;
	}


	public void SetTooltip(string text) {
		Color c2 = Tooltip.color;
		// Each call moves alpha 20% toward one. From zero, one call gives 0.2 and a second gives
		// 0.36.
		c2.a = Mathf.Lerp(c2.a, 1.0f, 0.2f);
		Tooltip.color = c2;

		Tooltip.text = text;
	}

	public void SetFlag(string name, bool value) {
		// Names not in the table are ignored, so only the keys declared above can ever exist.
		if (Flags.ContainsKey(name)) {	
			Flags[name] = value;
		}
	}


	OverallRoomState targetState;

	public void SetState(OverallRoomState stateToSet, float delayBeforeSetState) {
		// A second call before the first delay ends overwrites this target, and both pending
		// invokes then set the later state.
		targetState = stateToSet;
		Invoke ("SetStateDelay", delayBeforeSetState);
	}

	void SetStateDelay() {
		State = targetState;
		IsAnythingMoving = true;
	}

}
