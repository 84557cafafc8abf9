// Stand-in for Unity's built-in components: lights, sounds, particles, 2D physics, UI text and images,
// and audio mixer snapshots. Sounds and particles print what a player would hear or see.
using System;

namespace UnityEngine {

    public class Light : Behaviour {
        public float intensity;
    }

    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        bool playing;
        float end, oneShotEnd;

        public bool isPlaying => playing || Time.time < oneShotEnd;

        public void Play() {
            playing = true;
            // The end time ignores pitch: this stub always counts clip.length seconds, whereas in
            // Unity pitch makes the clip play faster or slower.
            end = Time.time + clip.length;
            Engine.Show(this, "plays " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop() {
            if (!playing) return;
            playing = false;
            Engine.Show(this, "stops " + clip.name);
        }

        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
            Engine.Show(this, "plays " + clip.name + " once");
        }

        internal void Advance() {
            if (!loop && Time.time >= end - 1e-4f) playing = false;
        }
    }

    public class ParticleSystem : Component {
        bool emitting = true;

        public EmissionModule emission => new EmissionModule(this);

        public void Emit(int count) => Engine.Show(this, "emits " + count + " particles");

        public struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled {
                get => system.emitting;
                set { system.emitting = value; Engine.Settle(system, value ? "emission on" : "emission off"); }
            }
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        Vector2? target;

        public void MovePosition(Vector2 position) => target = position;
        /// <summary>
        /// This stub adds force × deltaTime to the velocity without the mass, whereas Unity divides
        /// the force by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;

        internal void Step() {
            Vector3 p = transform.position;
            Vector2 next = target ?? new Vector2(p.x, p.y) + velocity * Time.deltaTime;
            transform.position = new Vector3(next.x, next.y, p.z);
            target = null;
        }
    }

    /// <summary>A box collider, centred on its object's position.</summary>
    public class Collider2D : Behaviour {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Overlaps(Collider2D other) {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }
}

namespace UnityEngine.UI {

    public class Image : Behaviour {
        public Color color;
    }

    public class Text : Behaviour {
        public Color color;
        string shown = "";

        public string text {
            get => shown;
            set {
                if (shown == value) return;
                shown = value;
                Engine.Show(this, "\"" + value + "\"");
            }
        }
    }
}

namespace UnityEngine.Audio {

    public class AudioMixerSnapshot : Object {
        internal static AudioMixerSnapshot current;

        public void TransitionTo(float timeToReach) {
            if (current == this) return;
            current = this;
            Engine.Show(this, $"snapshot taken, over {timeToReach} s");
        }
    }
}
