using UnityEngine;

public class SpriteSwap : MonoBehaviour {

	public SpriteSwapRule[] Rules;

	tk2dSprite sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<tk2dSprite>();
	}

	// Update is called once per frame
	void Update () {
		// Rules run in order every frame, so the last matching rule wins. Each flag name must be a
		// key in Flags.
		foreach(SpriteSwapRule rule in Rules) {
			if (RoomManager.Instance.Flags [rule.IsFlagSet]) {
				sprite.SetSprite (rule.SpriteName);
			}
		}
	}
}
