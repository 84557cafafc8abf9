/*
 * Scales the room to normal size while the room state is in ActiveStates and to OutScale
 * otherwise, easing each physics step and raising IsAnythingMoving while the scale is still
 * changing.
 */
using UnityEngine;
using System.Linq;

public class RoomConfiguration : MonoBehaviour {

    public RoomManager.OverallRoomState[] ActiveStates;
    public float MoveSpeed = 0.1f;
    public float OutScale = 1.5f;

    // Use this for initialization
    void Start () {
        // Starts scaled out, so an active room grows in from OutScale.
        transform.localScale = new Vector3(OutScale, OutScale, 1);
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        Vector3 currentSize = transform.localScale;
        Vector3 targetSize = new Vector3(1, 1, 1);

        if (!ActiveStates.Contains(RoomManager.Instance.State)) {
            targetSize = new Vector3(OutScale, OutScale, 1); ;
        }

        // Only x is compared since x and y share a target; with OutScale 1.5, the flag is raised
        // until the x gap falls to 0.05.
        if(Mathf.Abs(currentSize.x - targetSize.x) > 0.05f) {
            RoomManager.Instance.IsAnythingMoving = true;
        }

        currentSize = Vector3.Lerp(currentSize, targetSize, MoveSpeed);
        transform.localScale = currentSize;
	}
}
