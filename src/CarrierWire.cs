/*
 * Draws a deck wire with a LineRenderer: a straight local-space line between WireEndA and
 * WireEndB, or, after Agganciato, a world-space line bent through the active aircraft's Wire point
 * and redrawn each frame until the aircraft's Agganciato flag goes false. The hook event is
 * recorded for replay, and replaying it calls Agganciato.
 */
using System;
using UnityEngine;


// Attivazione del cavo

public class CarrierWire : ReplayObject
{
	// Numero del cavo
	public int WireNumber;

	// Estremità dei cavi
	public Transform WireEndA;
	public Transform WireEndB;

	// Agganciato
	private bool agganciato = false;

	// LineRender
	private LineRenderer linerenderer;


	// Inizializzazione
	void Awake()
	{
		// Line renderer
		linerenderer = GetComponent<LineRenderer>();
		// Local space, so the straight line moves with this object.
		linerenderer.SetVertexCount(2);
		linerenderer.useWorldSpace = false;
		linerenderer.SetPosition(0, transform.InverseTransformPoint(WireEndA.transform.position));
		linerenderer.SetPosition(1, transform.InverseTransformPoint(WireEndB.transform.position));
	}

	// Agganciato
	public void Agganciato()
	{
		Debug.Log("Agganciato");

		// Agganciato col cavo
		agganciato = true;

		// Ridisegno il cavo
		linerenderer.useWorldSpace = true;
		// Points: end A, the aircraft Wire point, that point 0.1 units higher, end B.
		linerenderer.SetVertexCount(4);
		linerenderer.SetPosition(0, WireEndA.transform.position);
		linerenderer.SetPosition(1, Level.ActiveLevel.ActiveAircraft.Wire.position);
		linerenderer.SetPosition(2, Level.ActiveLevel.ActiveAircraft.Wire.position + (Vector3.up * 0.1f));
		linerenderer.SetPosition(3, WireEndB.transform.position);

		// Salvataggio in partita
		AddPendingReplayEvents("Agganciato");
	}

	// Update is called once per frame
	void Update()
	{
		if (agganciato == true)
		{
			// Lo tolgo se l'aereo ha decollato
			if (Level.ActiveLevel.ActiveAircraft.Agganciato == false)
			{
				// Restores the straight line from Awake; clearing the flag makes this branch run
				// once.
				linerenderer.SetVertexCount(2);
				linerenderer.useWorldSpace = false;
				linerenderer.SetPosition(0, transform.InverseTransformPoint(WireEndA.transform.position));
				linerenderer.SetPosition(1, transform.InverseTransformPoint(WireEndB.transform.position));

				agganciato = false;
			}
			else
			{
				// Ridisegno il cavo
				linerenderer.SetPosition(0, WireEndA.transform.position);
				linerenderer.SetPosition(1, Level.ActiveLevel.ActiveAircraft.Wire.position);
				linerenderer.SetPosition(2, Level.ActiveLevel.ActiveAircraft.Wire.position + (Vector3.up * 0.1f));
				linerenderer.SetPosition(3, WireEndB.transform.position);
			}
		}
	}

	// Serializzazione
	public override void SetReplayFrame(ObjectFrame Frame)
	{
		// The flag stops replay from hooking twice; Events is a string, so this is a substring
		// test.
		if (agganciato == false && Frame.Events.Contains("Agganciato"))
		{
			Agganciato();
		}
	}

	public override void InitReplay(ObjectFrame Frame)
	{
	}

	public override ObjectFrame RecordReplayFrame()
	{
		ObjectFrame frame = new ObjectFrame();
		// Hands over the events gathered since the last recording and clears them, so each event
		// lands in one frame only.
		frame.Events = PendingReplayEvents;
		PendingReplayEvents = string.Empty;

		return frame;
	}
}
