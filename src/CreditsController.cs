/*
 * During the End state, scrolls its RectTransform up by scrollSpeed each frame and jumps back to
 * the position recorded in Start once it has scrolled past ResetHeight.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour {

    RectTransform textRect;
    Vector2 startingPosition;

    public float ResetHeight = 900f; 
    public float scrollSpeed = 1f;

	// Use this for initialization
	void Start () {
        textRect = GetComponent<RectTransform>();
        startingPosition = textRect.anchoredPosition;
	}
	
	// Update is called once per frame
	void Update () {

        if(RoomManager.Instance.State != RoomManager.OverallRoomState.End)
            return;

        Vector2 newPos = textRect.anchoredPosition;
        newPos.y += scrollSpeed;
        textRect.anchoredPosition = newPos;

        // Subtracting the rect's height waits for the whole text to pass; with height 600 and
        // ResetHeight 900, it resets once y exceeds 1500.
        if(newPos.y - textRect.rect.height > ResetHeight) {
            textRect.anchoredPosition = startingPosition;
        }
	}
}
