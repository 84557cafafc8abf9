using UnityEngine;

public class CandleFlicker : MonoBehaviour {

    Light light;
	// Use this for initialization
	void Start () {
        light = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {

        // Moves 10% of the way toward a new random target between 2 and 8 each frame, which gives
        // the flicker.
        light.intensity = Mathf.Lerp(light.intensity, Random.Range(2f, 8f), 0.1f);
	}
}
