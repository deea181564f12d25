// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): Animator and ParticleSystem (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Information on the state an Animator layer plays: its length.</summary>
    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>
    /// Records the state played per layer. A state's length comes from stateLengths (filled by the host),
    /// else 1 s.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, string> layers = new Dictionary<int, string>();

        /// <summary>Lengths in seconds by state name.</summary>
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();

        public float speed { get; set; } = 1f;

        /// <summary>The last state played on layer 0 (null before any).</summary>
        public string currentState { get { return layers.TryGetValue(0, out string s) ? s : null; } }

        public void Play(string stateName) { Play(stateName, -1); }
        public void Play(string stateName, int layer) { layers[layer < 0 ? 0 : layer] = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName, layer); }

        /// <summary>Evaluates the animator now; here a Play takes effect at once, so nothing is left to do.</summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = 1f;
            if (layers.TryGetValue(layerIndex, out string state) && stateLengths.TryGetValue(state, out float l))
                length = l;
            return new AnimatorStateInfo { length = length };
        }
    }

    /// <summary>
    /// Holds whether it plays: from a Play on an object active in the hierarchy, which the host hears
    /// (Host.particlesPlayed), until Stop or the object goes inactive.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!gameObject.activeInHierarchy)
                return;
            isPlaying = true;
            Host.particlesPlayed?.Invoke(this);
        }

        public void Stop() { isPlaying = false; }

        internal override void OnEngineDisable() { isPlaying = false; }
    }
}
