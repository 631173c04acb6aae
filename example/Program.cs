// Does Unity's part: builds the scene, steps the frames with the keys typed on each line, and prints the HUD (see README.md).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The first argument, if given, sets the terrain's height; otherwise the terrain lies at 0.
Scene scene = new Scene(args.Length > 0 ? float.Parse(args[0]) : 0f);
PlaneController plane = scene.local;
string line;
while ((line = System.Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
	List<KeyCode> keys = new List<KeyCode>();
	int frames = 1;
	// An empty line gives null here, which matches no command, so it steps one frame with no keys.
	string first = words.FirstOrDefault();
	if (first == "respawn") { plane.Respawn(); }
	else if (first == "score") { plane.AddScore(1, plane.netId); }
	else if (first == "destroy") { plane.DestroyObjectFunc(scene.target); }
	else if (first == "break")
	{
		// A bare "break" looks for a part named break and reports it unknown.
		GameObject part = plane.planeObjects.Find(o => o.name == words.Last());
		if (part) { plane.CmdSpawnObjects(part.name, part.transform.position, part.transform.rotation, part.name == "Body", plane.gameObject); }
		else { System.Console.WriteLine("unknown part: " + words.Last()); }
	}
	else
	{
		foreach (string word in words)
		{
			// Numbers are tried before key names, so "W A 20" holds W and A for 20 frames; where
			// several numbers appear, the last one wins.
			if (int.TryParse(word, out int n)) { frames = n; }
			else if (System.Enum.TryParse(word, out KeyCode key)) { keys.Add(key); }
			else { System.Console.WriteLine("unknown key: " + word); }
		}
		for (int i = 0; i < frames; i++) { Host.Step(keys.ToArray()); }
	}
	// Read before the next frame, so the surfaces show what the line's keys set, not the release
	// that follows.
	string surfaces = $"{plane.eL.mesh.name} {plane.wing.mesh.name} {plane.rudder.mesh.name}";
	// This frame holds no keys, so every key held on the line reads as released (GetKeyUp) in it.
	Host.Step();
	System.Console.WriteLine($"speed {Hud(plane.speedText)}, throttle {Hud(plane.throttleText)}, altitude {Hud(plane.altitudeText)}, score {Hud(plane.scoreText)}; "
		+ $"markers {Shown(plane.markerImg)}, lead {Shown(plane.shootMarkerImg)}; bullets {Object.FindObjectsOfType<BulletController>().Length}; "
		+ $"parts {Object.FindObjectsOfType<NetworkPartController>().Length}, camera on {plane.cameraController.plane.name}; "
		+ $"surfaces {surfaces}; position {plane.transform.position}, nose {plane.transform.right}");
}

static int Shown(Sprite sprite) => Object.FindObjectsOfType<Image>().Count(i => i.sprite == sprite);
static string Hud(Text text) => $"{text.text} ({(text.color == Color.red ? "red" : text.color == Color.yellow ? "yellow" : "white")})";
