/*
 * Checks the aircraft scripts through their visible effects: the carrier's arresting wire, the
 * canopy, crash and surface handling, and wheel smoke at touchdown. Each test builds its scene
 * with the SceneTest helpers and activates it. It then runs frames of 1/60 s and asserts on
 * fields, transforms and the line renderer.
 */
using UnityEngine;
using Xunit;

public class AircraftTests : SceneTest
{
	[Fact]
	public void ArrestingWire()
	{
		Aereo aereo = Aircraft();
		aereo.transform.position = new Vector3(0f, 20f, 0f);
		GameObject carrier = Create("Carrier");
		GameObject wireObject = Create("Wire", carrier.transform);
		LineRenderer line = wireObject.AddComponent<LineRenderer>();
		CarrierWire wire = wireObject.AddComponent<CarrierWire>();
		wire.WireEndA = Create("A", carrier.transform).transform;
		wire.WireEndA.localPosition = new Vector3(-10f, 2f, 0f);
		wire.WireEndB = Create("B", carrier.transform).transform;
		wire.WireEndB.localPosition = new Vector3(10f, 2f, 0f);
		// Turned 90 degrees about y at x 100, the carrier puts end A, local (-10, 2, 0), at world
		// (100, 2, 10) and end B at (100, 2, -10).
		carrier.transform.position = new Vector3(100f, 0f, 0f);
		carrier.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		carrier.SetActive(true);

		// Idle: straight, in the carrier's space
		Assert.Equal(2, line.positionCount);
		Assert.False(line.useWorldSpace);
		// Unhooked, point 1 is B's local position, not its world one.
		AssertNear(new Vector3(10f, 2f, 0f), line.GetPosition(1));

		aereo.Agganciato = true;
		wire.Agganciato();
		// The hook, local (0, -1, -5) on an aircraft at (0, 20, -30), sits at (0, 19, -35); the
		// hooked line runs end A, hook, 0.1 above the hook, end B, in world space.
		aereo.transform.position = new Vector3(0f, 20f, -30f);
		Frames(1);
		Assert.Equal(4, line.positionCount);
		Assert.True(line.useWorldSpace);
		AssertNear(wire.WireEndA.position, line.GetPosition(0));
		AssertNear(new Vector3(0f, 19f, -35f), line.GetPosition(1));
		AssertNear(new Vector3(0f, 19.1f, -35f), line.GetPosition(2));
		AssertNear(new Vector3(100f, 2f, -10f), line.GetPosition(3));

		// The hook event is expected only in the first frame recorded after hooking.
		ObjectFrame frame = wire.RecordReplayFrame();
		Assert.Contains("Agganciato", frame.Events);
		Assert.DoesNotContain("Agganciato", wire.RecordReplayFrame().Events);

		aereo.Agganciato = false;
		Frames(1);
		Assert.Equal(2, line.positionCount);
		AssertNear(new Vector3(-10f, 2f, 0f), line.GetPosition(0));

		// Replaying the recorded frame hooks the wire again
		aereo.Agganciato = true;
		// The four-point line is expected at once, with no frame run.
		wire.SetReplayFrame(frame);
		Assert.Equal(4, line.positionCount);
	}

	[Fact]
	public void Canopy()
	{
		GameObject canopy = Create("Canopy");
		AudioSource sound = canopy.AddComponent<AudioSource>();
		CockpitMove cockpit = canopy.AddComponent<CockpitMove>();
		// Starts disabled; the asserts below expect it disabled again once the canopy stops.
		cockpit.enabled = false;
		canopy.SetActive(true);

		cockpit.Open();
		Assert.True(sound.isPlaying);
		// Sixty frames are one second, so the canopy opens at 15 degrees a second.
		Frames(60);
		Assert.Equal(15f, canopy.transform.localEulerAngles.x, 2);

		Master.Paused = true;
		Frames(30);
		Assert.Equal(15f, canopy.transform.localEulerAngles.x, 2);
		Assert.False(sound.isPlaying);

		Master.Paused = false;
		// Sixty of these frames reach the 30-degree limit; the other ten show it stops there.
		Frames(70);
		Assert.Equal(30f, canopy.transform.localEulerAngles.x, 2);
		Assert.False(cockpit.enabled);

		cockpit.Close();
		// From 30 to 0 at that rate takes 120 frames.
		Frames(130);
		Assert.Equal(0f, canopy.transform.localEulerAngles.x, 2);
		Assert.False(cockpit.enabled);

		cockpit.SetOpen();
		Assert.Equal(30f, canopy.transform.localEulerAngles.x, 2);
	}

	/// <summary>
	/// Name and tag are what each collision case below varies.
	/// </summary>
	static Collider Trigger(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go.AddComponent<Collider>();
	}

	[Fact]
	public void AircraftCollisions()
	{
		Aereo aereo = Aircraft();
		aereo.gameObject.AddComponent<Collisione>().IgnoreColliders = "Gear";
		aereo.Velocita = 100f;

		// Ignored names and the Trajectory and Radar triggers change nothing
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Gear"));
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Tower", "Radar"));
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Tower", "Trajectory"));
		Assert.Equal(eAereoState.IN_VOLO, aereo.Stato);

		// At 20 the aircraft stops without exploding, and at 30 it explodes, so the crash speed
		// lies above 20 and at most 30.
		aereo.Velocita = 20f;
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Deck"));
		Assert.Equal(eAereoState.COLLISIONETERRA, aereo.Stato);
		Assert.Equal(0f, aereo.Velocita);
		Assert.Equal(eGameState.PLAYING, Master.GameState);

		// Slow, but already crash-landing
		aereo.Stato = eAereoState.CRASHLAND;
		aereo.Velocita = 20f;
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Deck"));
		// When crash-landing, even 20 explodes and ends the game.
		Assert.Equal(eAereoState.ESPLOSO, aereo.Stato);
		Assert.Equal(eGameState.GAMEOVER, Master.GameState);

		// Fast
		Master.GameState = eGameState.PLAYING;
		aereo.Stato = eAereoState.IN_VOLO;
		aereo.Velocita = 30f;
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("Tower"));
		Assert.Equal(eAereoState.ESPLOSO, aereo.Stato);

		// An exploded aircraft takes no surface
		aereo.gameObject.SendMessage("OnTriggerEnter", Trigger("over_runway"));
		Assert.Empty(aereo.AircraftOverList);
	}

	[Fact]
	public void AircraftCollisionsKeepTheSurfacePriority()
	{
		Aereo aereo = Aircraft();
		aereo.gameObject.AddComponent<Collisione>();
		// Entered as hangar road, runway, then street twice.
		Collider street = Trigger("over_street");
		Collider hangar = Trigger("over_stradahangar");
		Collider runway = Trigger("over_runway");

		aereo.gameObject.SendMessage("OnTriggerEnter", hangar);
		aereo.gameObject.SendMessage("OnTriggerEnter", runway);
		aereo.gameObject.SendMessage("OnTriggerEnter", street);
		aereo.gameObject.SendMessage("OnTriggerEnter", street);
		// The hangar road outranks the others whatever the order, and the repeated street counts
		// once.
		Assert.Same(hangar, aereo.AircraftOver);
		Assert.Equal(3, aereo.AircraftOverList.Count);

		aereo.gameObject.SendMessage("OnTriggerExit", hangar);
		// Each exit falls back to the next by priority.
		Assert.Same(runway, aereo.AircraftOver);
		aereo.gameObject.SendMessage("OnTriggerExit", runway);
		Assert.Same(street, aereo.AircraftOver);

		// After game over, leaving changes nothing
		Master.GameState = eGameState.GAMEOVER;
		aereo.gameObject.SendMessage("OnTriggerExit", street);
		Assert.Same(street, aereo.AircraftOver);
	}

	/// <summary>
	/// The emitter sits on a Smoke child of the wheel carrying WheelSmoke.
	/// </summary>
	static ParticleEmitter Wheel(out WheelCollider collider)
	{
		GameObject wheel = Create("Wheel");
		collider = wheel.AddComponent<WheelCollider>();
		wheel.AddComponent<WheelSmoke>();
		ParticleEmitter smoke = Create("Smoke", wheel.transform).AddComponent<ParticleEmitter>();
		wheel.SetActive(true);
		return smoke;
	}

	// A frame in the given state, then one on the ground
	static void Touchdown(Aereo aereo, eAereoState before)
	{
		aereo.Stato = before;
		Frames(1);
		aereo.Stato = eAereoState.ATERRA;
		Frames(1);
	}

	[Fact]
	public void WheelSmoke()
	{
		Aereo aereo = Aircraft();
		ParticleEmitter smoke = Wheel(out WheelCollider collider);
		aereo.Stato = eAereoState.ATERRA;
		// On the ground from the start, with no flight before, there is no smoke.
		Frames(5);
		Assert.False(smoke.emit);

		Touchdown(aereo, eAereoState.IN_VOLO);
		// Counting the landing frame, smoke is still on after 26 ground frames and off after 36,
		// so the puff lasts between about 0.43 and 0.6 s.
		Assert.True(smoke.emit);
		Frames(25);
		Assert.True(smoke.emit);
		Frames(10);
		Assert.False(smoke.emit);
		Assert.True(collider.enabled);

		// In replay the wheel collider goes off at touchdown
		Master.Replay = true;
		// In replay after game over the touchdown still smokes, but turns the collider off.
		Master.GameState = eGameState.GAMEOVER;
		Touchdown(aereo, eAereoState.IN_VOLO);
		Assert.True(smoke.emit);
		Assert.False(collider.enabled);
	}

	[Fact]
	public void WheelSmokeIsArmedAgainOnlyByFlight()
	{
		Aereo aereo = Aircraft();
		ParticleEmitter smoke = Wheel(out _);
		Frames(1);
		aereo.Stato = eAereoState.ATERRA;
		Frames(40);
		Assert.False(smoke.emit);

		// Bouncing on the deck without flying gives no second puff
		Touchdown(aereo, eAereoState.CRASHLAND);
		// Crash-landing to ground does not count as a touchdown.
		Assert.False(smoke.emit);

		Touchdown(aereo, eAereoState.IN_VOLO);
		Assert.True(smoke.emit);
	}
}
