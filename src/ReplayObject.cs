using UnityEngine;

// Oggetto registrato nel replay
public class ReplayObject : MonoBehaviour
{
	// Eventi da salvare nel prossimo frame
	public string PendingReplayEvents = string.Empty;

	public void AddPendingReplayEvents(string replayEvent)
	{
		// Each event ends with ';', so two events give "A;B;".
		PendingReplayEvents += replayEvent + ";";
	}

	public virtual ObjectFrame RecordReplayFrame()
	{
		ObjectFrame frame = new ObjectFrame();
		frame.Position = transform.position;
		frame.Rotation = transform.rotation;
		frame.Events = PendingReplayEvents;
		// Cleared once recorded, so each event goes into exactly one frame.
		PendingReplayEvents = string.Empty;

		return frame;
	}

	public virtual void SetReplayFrame(ObjectFrame Frame)
	{
		transform.position = Frame.Position;
		transform.rotation = Frame.Rotation;
	}

	public virtual void InitReplay(ObjectFrame Frame)
	{
		transform.position = Frame.Position;
		transform.rotation = Frame.Rotation;
	}
}
