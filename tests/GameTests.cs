// One test a job, played on the start's level through its commands, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Level and Engine keep static state, so the tests share it; the assembly attribute stops them
/// running at once, and each test rebuilds the level in its constructor.
/// </summary>
public class GameTests {
	/// <summary>
	/// Gathers all console output of the commands; Play returns only the part added during its own
	/// call.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		Console.SetOut(log);
		// xUnit makes a new instance for each test, so every test starts from a freshly built
		// level at frame zero.
		Level.Build();
	}

	// Returns what the commands logged.
	string Play(params string[] commands) {
		int start = log.ToString().Length;
		foreach (var c in commands) Level.Command(c);
		return log.ToString().Substring(start);
	}

	// Grabs the body where it lies and releases it dragged by (x, y).
	string Shoot(float x, float y) {
		// Grabbing at the body's current position means the press always lands on it, wherever an
		// earlier shot left it.
		var p = Level.body.transform.position;
		return Play($"move {p.x} {p.y}", "down", $"move {p.x + x} {p.y + y}", "up");
	}

	[Fact]
	public void AimMarksTheBodyAndClampsTheDrag() {
		Play("move 0 0");
		Assert.Equal(Level.hit.startC, Level.grab.renderer.material.color);
		Play("move 3 3");
		Assert.Equal(Level.hit.endC, Level.grab.renderer.material.color);
		var before = Level.letgo.position;
		// The press at (3, 3) misses the body, so no drag starts and the release marker stays put.
		Play("down", "move -5 0", "up");
		Assert.Equal(before, Level.letgo.position);
		Play("move 0 0", "down", "move -5 0");
		Assert.Equal(-5, Level.letgo.position.x, 4);
		// A 15-unit drag is held to 10 units in the same direction, and the body's line ends at
		// the release point.
		Play("move -15 0");
		Assert.Equal(-10, Level.letgo.position.x, 4);
		Assert.Equal(Level.letgo.position, Level.body.GetComponent<LineRenderer>().positions[1]);
	}

	[Fact]
	public void ShotRecordsAndPushesTheBodyTowardsTheGrabPoint() {
		Shoot(-5, 0);
		Assert.Equal("play", GUI.drawn.name);
		Assert.False(Level.body.isKinematic);
		// A drag of -5 in x gives a velocity of +10, pushing the body back past the grab point.
		Assert.Equal(10, Level.body.velocity.x, 4);
		Play("wait 1");
		// One frame after the shot there are two cloned markers: the start colour at the grab
		// point and the end colour at the release point.
		var markers = Engine.scene.Where(g => g.name == "Marker(Clone)").ToList();
		Assert.Equal(new[] { Level.hit.startC, Level.hit.endC }, markers.Select(m => m.GetComponent<Renderer>().material.color));
		var line = new[] { Vector3.zero, new Vector3(-5, 0, 0) };
		Assert.Equal(line, markers.Select(m => m.transform.position));
		Assert.Equal(line, Engine.All<HitObject>().Single().GetComponent<LineRenderer>().positions);
	}

	[Fact]
	public void RestStopsRecordingAndFreezesTheBody() {
		Shoot(-5, 0);
		Assert.Contains("STOP", Play("wait 150"));
		Assert.True(Level.body.isKinematic);
		int frame = Level.loop.getCurrentFrame();
		Play("wait 5");
		Assert.Equal(frame, Level.loop.getCurrentFrame());
	}

	[Fact]
	public void ClicksInFramesWithoutAPhysicsStepStillShoot() {
		Play("move 0 0");
		Input.held.Add(KeyCode.Mouse0);
		// The press and the release each fall in a Frame(false) call, yet the shot still fires
		// with full velocity.
		Engine.Frame(false);
		Play("wait 1", "move -5 0");
		Input.held.Remove(KeyCode.Mouse0);
		Engine.Frame(false);
		Play("wait 1");
		Assert.Equal(10, Level.body.velocity.x, 4);
	}

	[Fact]
	public void RestWaitsFiveFramesAfterTheShot() {
		// The release frame plus four waits leaves the body free; the sixth frame counted from the
		// release freezes it.
		Play("move 0 0", "down", "up", "wait 4");
		Assert.False(Level.body.isKinematic);
		Play("wait 1");
		Assert.True(Level.body.isKinematic);
	}

	[Fact]
	public void ArrowsScrubTwoFramesAndStopAtTheEnds() {
		Shoot(-5, 0);
		Play("wait 150");
		int end = Level.loop.getCurrentFrame();
		Play("key LeftArrow");
		Assert.Equal(end - 2, Level.loop.getCurrentFrame());
		Assert.Equal("rewind", GUI.drawn.name);
		// One hundred held frames step back to frame 0 or 1, with the body back within 0.25 of the
		// origin.
		Play("key LeftArrow 100");
		Assert.InRange(Level.loop.getCurrentFrame(), 0, 1);
		Assert.InRange(Level.body.transform.position.x, 0, 0.25f);
		Play("key RightArrow 100");
		Assert.Equal("forward", GUI.drawn.name);
		Assert.InRange(Level.loop.getCurrentFrame(), end - 2, end - 1);
		Play("wait 1");
		Assert.Equal("pause", GUI.drawn.name);
	}

	[Fact]
	public void ReplayRepeatsTheFirstShotAndFiresQueuedShotsAtTheirFrames() {
		Play("key P");
		Assert.Equal("pause", GUI.drawn.name);
		Shoot(-5, 0);
		Play("wait 150", "key LeftArrow 10");
		int frame = Level.loop.getCurrentFrame();
		var pose = Level.body.transform.position;
		// The second shot is queued at the rewound frame, and its log line names that frame.
		Assert.Contains("hit added @ :" + frame, Shoot(0, -5));
		// The replay restarts at the origin with the first shot's velocity, then fires the queued
		// shot after frame frames.
		Play("key P");
		Assert.Equal(Vector3.zero, Level.body.transform.position);
		Assert.Equal(10, Level.body.velocity.x, 4);
		Play("wait " + frame);
		Assert.Equal(pose, Level.body.transform.position);
		Assert.Equal(10, Level.body.velocity.y, 4);
	}

	[Fact]
	public void LevelKeysAskForTheirLevels() {
		var log = Play("key R");
		Assert.Contains("LoadLevel " + Application.loadedLevel, log);
		Assert.DoesNotContain("level_4", log);
		Assert.Contains("LoadLevel level_4", Play("key T"));
		Assert.Contains("LoadLevel level_1", Play("key Q"));
		Assert.Contains("LoadLevel level_2", Play("key W"));
		Assert.Contains("LoadLevel level_3", Play("key E"));
	}

	[Fact]
	public void GoalNeedsAllFourTriggersCoveredAtOnce() {
		var triggers = Engine.All<GoalTrigger>();
		var own = triggers[0].renderer.material.color;
		// The triggers span x 5 to 7 and the body is 2 wide, so at x 6.6 it covers 5.6 to 7.6 and
		// misses the first trigger, while at x 6 it covers all four.
		Assert.Contains("LoadLevel level_2", Shoot(-7.5f, 0) + Play("wait 150"));
		Assert.Equal(new Color(1, 1, 0), triggers[0].renderer.material.color);
		Level.body.transform.position = new Vector3(6.6f, 0, 0);
		Assert.DoesNotContain("LoadLevel", Play("wait 1"));
		Assert.Equal(own, triggers[0].renderer.material.color);
		Level.body.transform.position = new Vector3(6, 0, 0);
		Assert.Contains("LoadLevel level_2", Play("wait 1"));
	}

	[Fact]
	public void HazardIsHiddenAndReloadsTheLevel() {
		// An upward drag of 7.5 throws the body down towards the hazard, 6 units below it.
		var log = Shoot(0, 7.5f) + Play("wait 150");
		Assert.False(Engine.All<ReloadLevel>().Single().renderer.enabled);
		Assert.Contains("LoadLevel " + Application.loadedLevel, log);
	}
}
