// The start: does the engine's part for one level, level_1. It builds in code what that level's
// scene would hold, sets the scripts' public fields as the Inspector would, then plays the level
// from commands read one a line: move X Y, down, up, key NAME [N], wait N.
using System;
using UnityEngine;

public static class Level {
	public static Rigidbody body;
	public static Transform grab, letgo;
	public static GameLoop loop;
	public static HitObject hit;
	static int frame;

	static GameObject Make(string name, float x, float y, float size = 0, bool trigger = true) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		if (size > 0) {
			var c = g.AddComponent<Collider>();
			c.size = new Vector3(size, size, 2);
			c.isTrigger = trigger;
		}
		return g;
	}

	// The body rests at the origin, the goal's four triggers lie in a row from x 5 to 7, the hazard
	// lies 6 below the body.
	public static void Build() {
		Engine.Reset();
		frame = 0;
		Make("BG", 0, 0).AddComponent<Collider>().size = new Vector3(1000, 1000, 0);
		var marker = Make("Marker", 0, 0);
		marker.AddComponent<Renderer>();
		hit = Make("HitObject", 0, 0).AddComponent<HitObject>();
		hit.gameObject.AddComponent<LineRenderer>();
		hit.targetMarker = marker.transform;
		hit.startC = new Color(0, 1, 0);
		hit.endC = new Color(1, 0, 0);
		Engine.scene.Remove(marker);
		Engine.scene.Remove(hit.gameObject);
		grab = Make("Grab", 0, 0).AddComponent<Renderer>().transform;
		letgo = Make("Release", 0, 0).AddComponent<Renderer>().transform;
		var icon = Make("GameLoop", 0, 0).AddComponent<StateIcon>();
		foreach (var f in typeof(StateIcon).GetFields()) {
			if (f.FieldType == typeof(Texture2D)) f.SetValue(icon, new Texture2D { name = f.Name });
		}
		var character = Make("Body", 0, 0, 2, false);
		character.layer = 2;
		body = character.AddComponent<Rigidbody>();
		body.isKinematic = true;
		character.AddComponent<LineRenderer>();
		loop = icon.gameObject.AddComponent<GameLoop>();
		loop.character = character.transform;
		loop.guiElement = icon;
		var controls = character.AddComponent<Controls>();
		controls.character = body;
		controls.grabObj = grab;
		controls.letgoObj = letgo;
		controls.gameLoop = loop;
		controls.hitObjPrefab = hit;
		var goal = Make("Goal", 6, 0).AddComponent<Goal>();
		goal.nextLevel = "level_2";
		for (int i = 0; i < 4; i++) {
			var t = Make("GoalTrigger", 5.25f + i * 0.5f, 0, 0.5f);
			t.transform.parent = goal.transform;
			t.AddComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
			t.AddComponent<GoalTrigger>().correctColor = new Color(1, 1, 0);
		}
		var hazard = Make("Hazard", 0, -6, 2);
		hazard.AddComponent<Renderer>();
		hazard.AddComponent<ReloadLevel>();
	}

	public static void Command(string line) {
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var key = KeyCode.Mouse0;
		int n = 1;
		try {
			switch (w[0]) {
			case "move": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
			case "down": Input.held.Add(key); break;
			case "up": Input.held.Remove(key); break;
			case "key": key = Enum.Parse<KeyCode>(w[1], true); n = w.Length > 2 ? int.Parse(w[2]) : 1; Input.held.Add(key); break;
			case "wait": n = int.Parse(w[1]); break;
			default: throw new FormatException();
			}
		} catch (Exception) {
			Console.WriteLine("unknown command: " + line);
			return;
		}
		do {
			Engine.Frame();
			frame++;
		} while (--n > 0);
		if (w[0] == "key") Input.held.Remove(key);
		Console.WriteLine("frame " + frame + " body " + body.transform.position + " icon " + GUI.drawn?.name);
	}

	static void Main() {
		Build();
		for (string line; (line = Console.ReadLine()) != null; ) Command(line);
	}
}
