using UnityEngine;

public class AppleController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Re-read every frame, so the prop moves only while SecondStag is set.
        GetComponent<PropMovement>().enabled = RoomManager.Instance.Flags["SecondStag"];

        // The apple stays hidden once GotApple is set, because this object is disabled.
        if(RoomManager.Instance.Flags["GotApple"]) {
            gameObject.SetActive(false);
        }
	}
}
