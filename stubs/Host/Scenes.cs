// Stands in for the scene files, which are engine assets: lays each scene out in code as the editor
// would hold it, with the values the Inspector sets. The art is missing, so every clip and
// animation is a blank placeholder of a set length.
using System;
using System.Linq;
using MidiJack;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public const int PlatformLayer = 8;

	/// <summary>Builds the named scene and returns what makes its status line.</summary>
	public static Func<string> Load(string scene)
	{
		// MIDI input opens before the scene is built, so each frame reads it before the scripts look.
		MidiMaster.GetKnobNumbers();
		switch (scene)
		{
			case "game": return Game();
			case "midi": return Midi();
			case "end":
				Make("Hyperlink", 0, 0).AddComponent<HyperlinkScript>();
				return () => "the end";
			default: throw new ArgumentException("no scene named " + scene + "; the scenes are game, midi and end");
		}
	}

	static GameObject Make(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.SetParent(parent?.transform);
		go.transform.localPosition = new Vector2(x, y);
		return go;
	}

	static GameObject Solid(string name, float x, float y, float width, float height, string tag = "Untagged", GameObject parent = null)
	{
		var go = Make(name, x, y, tag, parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		if (tag == "Platform") go.layer = PlatformLayer;
		return go;
	}

	static InteractableObj Obstacle(GameObject go, int obstacleIndex, int keyNumber)
	{
		var obstacle = go.AddComponent<InteractableObj>();
		obstacle.obstacleIndex = obstacleIndex;
		obstacle.keyNumber = keyNumber;
		return obstacle;
	}

	static AudioClip[] Clips(string name, int count, float length) => Enumerable.Range(0, count).Select(i => new AudioClip(name + i, length)).ToArray();

	static void Audio()
	{
		var am = Make("AudioManager", 0, 0).AddComponent<AudioManager>();
		am.wAudClips = Clips("white", 18, 10);
		am.bAudClips = Clips("black", 13, 10);
		am.obstaclesSFX = new[] { new AudioClip("steam", 1), new AudioClip("spring", 1) };
	}

	static Func<string> Game()
	{
		// The camera comes first: GameManager.Start places it from the waypoints CamMovement.Start gathers.
		var cam = Solid("Main Camera", 0, 0, 20, 12, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CamMovement>().moveSpeed = 2;
		var managers = Make("GameManager", 0, 0);
		managers.AddComponent<AudioSource>().clip = new AudioClip("bleep", 0.2f);
		var gm = managers.AddComponent<GameManager>();
		gm.minPitch = 0.9f;
		gm.maxPitch = 1.1f;
		gm.minTime = 5;
		gm.maxTime = 10;
		Audio();
		foreach (string name in new[] { "TitleImage", "DeleteImage" })
		{
			var window = Make(name, 0, 0);
			window.AddComponent<Animator>().clipLength = 1.5f;
			window.AddComponent<Image>().enabled = name == "TitleImage";
		}

		// Per checkpoint: the spawn point, the objective where the cloud waits, the camera's place.
		float[,] points = { { -8.5f, -1, 8, -0.5f, 0, 0 }, { 23, 0, 36, 4, 30, 0 } };
		for (int i = 0; i < 2; i++)
		{
			Make("SpawnPoint" + i, points[i, 0], points[i, 1], "SpawnPoint");
			Make("ObjectivePoint" + i, points[i, 2], points[i, 3], "ObjectivePoint");
			Make("CamWaypoint" + i, points[i, 4], points[i, 5], "CamWaypoint");
		}
		Solid("Ground0", -4, -4.5f, 12, 1, "Platform");
		Solid("Wall", 4.25f, -3, 0.5f, 2, "Wall");
		Solid("Ledge", 7, -1.5f, 6, 1, "Platform");
		Solid("Pit", 3, -5.5f, 2, 0.5f, "Death");
		Solid("Ground1", 25, -4.5f, 10, 1, "Platform");
		Solid("Death", 30.5f, -5.5f, 1, 1, "Death");
		Solid("Ground2", 35, -4.5f, 8, 1, "Platform");
		Solid("Portal", 34, -3.5f, 1, 1, "Portal");
		Solid("SaveIcon", -3.5f, -3.5f, 0.5f, 0.5f, "SaveIcon").AddComponent<RotateMe>().rotateSpeed = 90;
		Solid("Byte", 6, -0.5f, 0.5f, 0.5f, "Byte");
		var sign = Solid("Sign", 1, -3.5f, 0.5f, 1);
		sign.AddComponent<Animator>();
		var detect = sign.AddComponent<AnimationDetect>();
		detect.tagToDetect = "Player";
		detect.dieAfter = 1;

		var steam = Engine.Prefab("Steam");
		steam.AddComponent<QuickDie>();
		Obstacle(Solid("SteamVent", -5.5f, -3.5f, 1, 1), 0, 60).steamParticles = steam;
		foreach ((string name, float x, int key, float power) in new[] { ("Spring", -1.5f, 62, 5f), ("Spring2", 29, 65, 7) })
		{
			var spring = Obstacle(Solid(name, x, -3.5f, 1, 1), 1, key);
			spring.springPower = power;
			Make("Spring Shock", 0, 0.5f, "Untagged", spring.gameObject).AddComponent<SpriteRenderer>();
		}
		// The moving platform finds its path among the children of its parent.
		var lift = Make("MovingPlatform", 3, -4.25f);
		Make("pathOBJ0", 0, 0, "Untagged", lift);
		Make("pathOBJ1", 0, 3, "Untagged", lift);
		var elevator = Obstacle(Solid("Elevator", 0, 0, 2, 0.5f, "Platform", lift), 2, 64);
		elevator.pathMoveSpeed = 3;
		elevator.distanceFromPlatToStop = 0.01f;
		Make("PlayerParent", 0, 0, "Untagged", elevator.gameObject);

		var cloud = Make("Cloud", points[0, 2], points[0, 3]);
		cloud.AddComponent<CircleCollider2D>().radius = 0.6f;
		cloud.AddComponent<CloudControl>().moveSpeed = 2;

		var player = Engine.Prefab("Player");
		player.tag = "Player";
		var control = player.AddComponent<PlayerControl>();
		control.speed = 1;
		control.gravity = control.gravityUp = control.maxDownVel = 6;
		control.blowVel = 3;
		control.springVel = 5;
		control.platformDetectCDOG = 0.3f;
		control.rayDist = control.rayLength = 0.45f;
		control.layerMask = new LayerMask { value = 1 << PlatformLayer };
		control.playerClips = new[] { "dying", "cloud", "save", "byte" }.Select(n => new AudioClip(n, 1)).ToArray();
		player.AddComponent<SpriteRenderer>();
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Animator>().clipLength = 1;
		player.AddComponent<AudioSource>();
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1);
		gm.playerPrefab = new[] { player };

		// The piano: each key indexes the white or the black clips in its own order.
		for (int note = 36, white = 0, black = 0; note <= 66; note++)
		{
			var key = Make("Key" + note, (note - 51) * 0.6f, -5.5f);
			key.AddComponent<AudioSource>();
			var indicator = key.AddComponent<NoteIndicator>();
			indicator.noteNumber = note;
			indicator.isWhiteKey = !new[] { 1, 3, 6, 8, 10 }.Contains(note % 12);
			indicator.keyNoteNum = indicator.isWhiteKey ? white++ : black++;
			Make("KeyPress", 0, 0, "Untagged", key).AddComponent<SpriteRenderer>();
		}

		return () =>
		{
			var p = GameObject.FindGameObjectsWithTag("Player").Select(g => g.GetComponent<PlayerControl>()).FirstOrDefault();
			string seen = p == null ? "no player" : $"player {(Vector2)p.transform.position} velocity {p.velocity} facing {(p.GetComponent<SpriteRenderer>().flipX ? "left" : "right")} onPlatform {p.onPlatform} onCloud {p.onCloud}";
			return $"{seen} | checkpoint {gm.checkPoint} objective {gm.objectiveIndex} | camera {(Vector2)cam.transform.position}";
		};
	}

	static Func<string> Midi()
	{
		Audio();
		var note = Engine.Prefab("NoteIndicator");
		note.AddComponent<AudioSource>();
		note.AddComponent<NoteIndicator>().isWhiteKey = true;
		Make("KeyPress", 0, 0, "Untagged", note).AddComponent<SpriteRenderer>();
		var notes = Make("NoteIndicatorGroup", 0, 0);
		notes.AddComponent<NoteIndicatorGroup>().prefab = note;
		var knob = Engine.Prefab("KnobIndicator");
		knob.tag = "Knob";
		knob.AddComponent<KnobIndicator>();
		Make("KnobIndicatorGroup", 0, 2).AddComponent<KnobIndicatorGroup>().prefab = knob;
		var play = Make("KeyNotePlay", 0, 0);
		var source = play.AddComponent<AudioSource>();
		source.clip = new AudioClip("keynote", 10);
		play.AddComponent<KeyNotePlay>().keyNum = 60;
		Make("DelegateTester", 0, 0).AddComponent<DelegateTester>();

		return () =>
		{
			var sounding = notes.transform.GetComponentsInChildren<NoteIndicator>().Select(n => (n, sound: n.GetComponent<AudioSource>())).Where(k => k.sound.isPlaying)
				.Select(k => $"{k.n.noteNumber} {(k.n.keyPressSR.enabled ? "lit" : "fading")} {k.sound.clip.name} {k.sound.volume:0.00}");
			var bars = GameObject.FindGameObjectsWithTag("Knob").Select(k => $"{k.GetComponent<KnobIndicator>().knobNumber} {k.transform.localScale.y:0.00}");
			return $"notes: {string.Join(", ", sounding)} | knobs: {string.Join(", ", bars)} | keynote {(source.isPlaying ? "playing" : "stopped")}";
		};
	}
}
