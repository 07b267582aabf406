// Stand-in for the Unity engine's ParticleSystem: no particles, only the play/pause/stop state, its time and the
// emission switch. The emission module is a struct that writes through to its system, as in the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		// Handle on the system's emission settings; copies of it still change the system.
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}

		bool playing, paused, emitting = true;

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public float time { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return playing && paused; } }
		public bool isStopped { get { return !playing; } }
		public bool isEmitting { get { return isPlaying && emitting; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { if (p.playing) p.paused = true; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = p.paused = false; p.time = 0f; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }

		// Runs the system ahead by t seconds (from the start when restart), then leaves it paused.
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (restart) p.time = 0f;
				p.time += t;
				p.playing = p.paused = true;
			}
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		// Engine message: activating the object starts the system when playOnAwake is set.
		void OnEnable() { if (playOnAwake) Play(false); }

		internal override void EngineUpdate(float deltaTime)
		{
			base.EngineUpdate(deltaTime);
			if (playing && !paused) time += deltaTime;
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			playing = paused = false;
			time = 0f;
		}
	}
}
