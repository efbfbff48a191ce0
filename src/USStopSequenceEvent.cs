using UnityEngine;

/// <summary>
/// uSequencer Stop uSequence Event Class. This event stops a sequence from playing.
/// 
/// If a cut-scene often stops at a state before completion,
/// perhaps a dialog system is waiting for input or the player needs to complete
/// a task before you continue with the sequence then this Stop event should stop the 
/// flow of the sequence being played.
/// </summary>
[USequencerFriendlyName("stop uSequence")]
[USequencerEvent("Sequence/Stop uSequence")]
public class USStopSequenceEvent : USEventBase {
	
	/// <summary>
	/// The sequence to stop
	/// </summary>
	public USSequencer sequence;
	
	/// <summary>
	/// A missing sequence only gives a warning and does nothing, so the cut-scene keeps running.
	/// </summary>
	public override void FireEvent() {
		//if there's no sequence yell at them
		if(!sequence) {
			Debug.LogWarning("No sequence for USstopSequenceEvent : " + name, this);
		}
		
		//if we have a sequence stop it
		if(sequence) {
			// Stopping ends playback rather than holding its place as Pause does.
			sequence.Stop();	
		}
	}
	
	/// <summary>
	/// Stopping is a single action, so nothing runs per frame.
	/// </summary>
	public override void ProcessEvent(float deltaTime) {}
}
