/*
 * Eases an object each physics step toward TargetPosition while the room state is in ActiveStates
 * and back to its starting position otherwise, raising IsAnythingMoving while more than 0.1 units
 * away.
 */
using UnityEngine;
using System.Linq;

public class PropMovement : MonoBehaviour {

    public enum MovementDirecton {
        X,
        Y
    }

    public RoomManager.OverallRoomState[] ActiveStates;
    public Vector3 StartPosition;
    public Vector3 TargetPosition;
    public float MoveSpeed = 0.1f;

	// Use this for initialization
	void Start () {
        StartPosition = transform.position;
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        Vector3 currentPosition = transform.position;
        Vector3 targetPosition = StartPosition;

        if(ActiveStates.Contains(RoomManager.Instance.State)) {
            targetPosition = TargetPosition;
        }
        // Only sets the flag to true; this class never sets it back to false.
        if(Vector3.Distance(currentPosition, targetPosition) > 0.1) {
            RoomManager.Instance.IsAnythingMoving = true;
        }

        // Lerp closes MoveSpeed of the gap each step: at 0.1, a 10-unit gap becomes 9, then 8.1,
        // never exactly zero, so the 0.1 threshold decides when movement counts as done.
        currentPosition = Vector3.Lerp(currentPosition, targetPosition, MoveSpeed);
        transform.position = currentPosition;
        
	}
}
