/*
 * Plays a creak and gives the light's last chain link a push each time its swing changes
 * horizontal direction, which keeps it swinging. Once the room leaves this light's state, it stops
 * when the light's intensity is 0.05 or less.
 */
using UnityEngine;

public class SwingingSpotlight : MonoBehaviour {

	public RoomManager.OverallRoomState State;

	public AudioClip creak;
	public AudioClip spark;
	[Tooltip("Amount to push light fitting")]
	public float pushAmount = 5;

	[Tooltip("The RigidBody2D of the last Chainlink")]
	public Rigidbody2D rigidBody;
	AudioSource audioSource;
	/// <summary>
	/// This starts at 0, so the first clear swing always counts as a change of direction.
	/// </summary>
	int lastDirection;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (State != RoomManager.Instance.State) {
			//Kill Vis
			if(GetComponent<Light>().intensity <= 0.05f) {
				return;
			}
		}
			
		if(!audioSource.isPlaying) {
			// Only swings with a horizontal part above 0.1 count, and only while no sound is
			// playing.
			if (Mathf.Abs(rigidBody.velocity.normalized.x) > 0.1f) {
				if(lastDirection != Mathf.Sign(rigidBody.velocity.normalized.x)) {
					//Reset
					lastDirection = (int)Mathf.Sign(rigidBody.velocity.normalized.x);

					//Plays of the swing
					audioSource.pitch = Random.Range(0.98f, 1.02f);
					audioSource.PlayOneShot(creak, 0.5f);

					// A velocity below -0.1 gets a push to the left and anything else to the
					// right, so the push goes with the new direction.
					if(rigidBody.velocity.normalized.x < 0.1) {
						rigidBody.AddForce(Vector2.left * pushAmount);
					}else {
						rigidBody.AddForce(Vector2.right * pushAmount);
					}

				}
			}
		}
	}
}
