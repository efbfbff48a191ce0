using UnityEngine;

/// <summary>
/// uSequencer Pause uSequence Event Class. This event pauses a sequence.
/// 
/// If a cut-scene often stops at a state before completion,
/// perhaps a dialog system is waiting for input or the player needs to complete
/// a task before you continue with the sequence then this Pause event should pause the 
/// flow of the sequence being played.
/// </summary>
[USequencerEvent("Sequence/Pause uSequence")]
[USequencerFriendlyName("Pause uSequence")]
public class USPauseSequenceEvent : USEventBase {
	
	/// <summary>
	/// The sequence to pause
	/// </summary>
	public USSequencer sequence;
	
	/// <summary>
	/// A missing sequence only gives a warning and does nothing, so the cut-scene keeps running.
	/// </summary>
	public override void FireEvent() {
		//if there's no sequence yell at them
		if(!sequence) {
			Debug.LogWarning("No sequence for USPauseSequenceEvent : " + name, this);
		}
		
		//if we have a sequence pause it
		if(sequence) {
			// Pausing keeps the sequence's place so that it can continue later.
			sequence.Pause();	
		}
	}
	
	/// <summary>
	/// Pausing is a single action, so nothing runs per frame.
	/// </summary>
	public override void ProcessEvent(float deltaTime) {}
}
