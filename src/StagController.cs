/*
 * Animates the stag sprite from RoomManager state and flags, and writes flags back when clips
 * finish. Update does nothing outside the Altar, Stag and Clock states. Inside them it randomly
 * starts idle and arrow-pain clips, swaps to fixed sprites, and starts the kill clip once. tk2d
 * animator callbacks registered in Start close the loop. Finishing "Idle" clears StagEating, and
 * finishing "Killing" marks the stag dead and sets the Stag state. A frame event whose eventInt is
 * 1 plays the neck-break sound.
 */
using UnityEngine;

public class StagController : MonoBehaviour 
{
	public AudioSource brokenNeckAudio;
	public AudioSource painAudio;

	private tk2dSpriteAnimator anim;

	private bool playedKill = false;
	private bool playedArrow = false;

	/// <summary>
	/// AnimationEventTriggered compares each event frame's eventInt against this value.
	/// </summary>
	int PLAY_DEATH_AUDIO = 1;

	void Start () 
	{
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted += AnimationCompleted;
		anim.AnimationEventTriggered += AnimationEventTriggered;
	}
	
	void Update () 
	{
		if (RoomManager.Instance.State != RoomManager.OverallRoomState.Altar && RoomManager.Instance.State != RoomManager.OverallRoomState.Stag && RoomManager.Instance.State != RoomManager.OverallRoomState.Clock) 
		{
			return;
		}

		// logic here to play eating anim
		if (!RoomManager.Instance.Flags["StagEating"] && !RoomManager.Instance.Flags["StagDead"] && !RoomManager.Instance.Flags["StagArrow"] && !anim.IsPlaying("Idle") && Random.Range(0, 300) == 0)
		{
			// Random.Range(0, 300) == 0 gives about a 1-in-300 chance per frame. Idle and Idle2
			// are equally likely. Only Idle sets StagEating, which AnimationCompleted clears when
			// Idle ends.
			anim.Play(Random.Range(0, 2) == 0 ? "Idle" : "Idle2");

			if (anim.IsPlaying("Idle"))
			{
				RoomManager.Instance.SetFlag("StagEating", true);
			}
		}

		if (RoomManager.Instance.Flags["StagArrow"] && !playedArrow)
		{
			GetComponent<tk2dSprite>().SetSprite("Stag/13");

			playedArrow = true;
		}



		// logic here to play arrow anim
		if (RoomManager.Instance.Flags["StagArrow"] && !RoomManager.Instance.Flags["StagDead"] && !anim.IsPlaying("Killing") && !anim.IsPlaying("Arrow") && Random.Range(0, 200) == 0)
		{
			// About a 1-in-200 chance per frame after the arrow hit, with the pain pitch varied
			// between 0.95 and 1.05.
			anim.Play("Arrow");
			
			if (!painAudio.isPlaying)
			{
				painAudio.pitch = Random.Range(0.95f, 1.05f);
				painAudio.Play();
			}
		}

		if (RoomManager.Instance.Flags["KillingStag"] && !playedKill)
		{
			Debug.Log("Playing Kill");

			// KillingStag stays true until the clip completes, so this guard starts Killing only
			// once.
			playedKill = true;

			anim.Play("Killing");

		}

		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Clock)
		{
			GetComponent<tk2dSprite>().SetSprite("Stag/12");
		}

		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Altar)
		{
			if (RoomManager.Instance.Flags["SecondStag"])
			{
				GetComponent<PropMovement>().enabled = false;
			}
		}
	}

	void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
	{
		if (tk2DSpriteAnimationClip.name == "Idle")
		{
			RoomManager.Instance.SetFlag("StagEating", false);
		}

		if (tk2DSpriteAnimationClip.name == "Killing")
		{
			// Setting StagDead stops Update from starting any more idle or arrow clips.
			RoomManager.Instance.SetFlag("KillingStag", false);
			RoomManager.Instance.SetFlag("StagDead", true);
			RoomManager.Instance.SetFlag("FirstStag", false);
			RoomManager.Instance.SetFlag("StagEating", false);

			RoomManager.Instance.SetState(RoomManager.OverallRoomState.Stag, 2f);

			Player.Instance.ExitInteractAnim();
		}

	}

	void AnimationEventTriggered(tk2dSpriteAnimator Animator, tk2dSpriteAnimationClip clip, int frameNo)
	{
		tk2dSpriteAnimationFrame frame;
		
		frame = clip.GetFrame (frameNo);
		
		if(frame.eventInt == PLAY_DEATH_AUDIO)
		{if(!brokenNeckAudio.isPlaying)
			brokenNeckAudio.Play();
		}
	}
}
