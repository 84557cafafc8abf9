/*
 * Fades the light toward Intensity while the room state is in States and toward zero otherwise,
 * closing FadeSpeed of the gap each frame.
 */
using UnityEngine;
using System;
using System.Linq;

public class LightFader : MonoBehaviour {

    Light light;
    public RoomManager.OverallRoomState[] States;
    public String IsFlagSet;

    public float Intensity = 8f;
    public float FadeSpeed = 0.1f;

    // Use this for initialization
    void Start() {
        light = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update() {

        // When IsFlagSet names a flag that is not set, the light is left at its current intensity.
        if (IsFlagSet != String.Empty && !RoomManager.Instance.Flags[IsFlagSet])
            return;

        if (States.Contains(RoomManager.Instance.State)) {
            light.intensity = Mathf.Lerp(light.intensity, Intensity, FadeSpeed);

        } else {
            light.intensity = Mathf.Lerp(light.intensity, 0, FadeSpeed);
        }
    }
}
