// Stand-in for the Unity engine's ParticleSystem: no particles, only the play/pause/stop state, its time and the
// emission switch (nothing reads them back). The emission module is a struct that writes through to its system, as in
// the engine.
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
		float time;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public void Play() { Play(true); }
		void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
		public void Stop() { foreach (ParticleSystem p in Systems(true)) { p.playing = p.paused = false; p.time = 0f; } }

		// Runs the system (and its children when asked) t seconds from the start, then leaves it paused.
		public void Simulate(float t, bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.time = t;
				p.playing = p.paused = true;
			}
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		// Engine message: activating the object starts the system (the engine's play on awake).
		void OnEnable() { Play(false); }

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
