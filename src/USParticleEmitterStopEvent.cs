using UnityEngine;

/// <summary>
/// uSequencer Stop Emitter Event Class. This event stops the emission of particles
/// on the affected object's particle system.
/// </summary>
[USequencerFriendlyName("Stop Emitter (Legacy)")]
[USequencerEvent("Particle System/Stop Emitter")]
public class USParticleEmitterStopEvent : USEventBase {
	/// <summary>
	/// Only halts emission through ParticleSystem.Stop(). An object without a ParticleSystem is
	/// logged and skipped, not treated as an error.
	/// </summary>
	public override void FireEvent() {
		ParticleSystem particles = base.AffectedObject.GetComponent<ParticleSystem>();
		if(!particles) {
			Debug.Log("Attempting to emit particles, but the object has no particleSystem USParticleEmitterStartEvent::FireEvent");
			return;
		}
		particles.Stop();
	}
	/// <summary>
	/// All the work happens once in FireEvent, so nothing runs per frame.
	/// </summary>
	public override void ProcessEvent(float deltaTime) {}
}
