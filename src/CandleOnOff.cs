/*
 * Shows or hides the Candles child to match the CandlesLit room flag. A lighting sound plays when
 * the candles appear and a snuffing sound when they go out, and the other sound is stopped first
 * so the two never overlap.
 */
using UnityEngine;

public class CandleOnOff : MonoBehaviour {

    GameObject candles;

    public AudioSource lightingCandleAudioSource;
    public AudioSource snuffingOutAudioSource;

	// Use this for initialization
	void Start () {
        candles = transform.FindChild("Candles").gameObject;
        lightingCandleAudioSource = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {

        if(RoomManager.Instance.Flags["CandlesLit"]) {
            // The candles are turned on right after Play, so on later frames activeSelf is true
            // and the lighting sound is not started again.
            if(!candles.activeSelf && !lightingCandleAudioSource.isPlaying) {

                if (snuffingOutAudioSource.isPlaying)
                    snuffingOutAudioSource.Stop();

                lightingCandleAudioSource.Play();
                candles.SetActive(true);
            }
        }

        if (!RoomManager.Instance.Flags["CandlesLit"]) {

                // Checking activeInHierarchy makes the snuff sound play only while candles are
                // still showing; they are hidden on this same frame, so it plays once each time
                // they go out.
                if (!snuffingOutAudioSource.isPlaying && candles.activeInHierarchy) {
                    if (lightingCandleAudioSource.isPlaying)
                        lightingCandleAudioSource.Stop();
                    snuffingOutAudioSource.Play();
                }

            candles.SetActive(false);
        }

    }
}
