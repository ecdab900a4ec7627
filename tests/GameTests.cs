/*
 * Plays the game scene by pushing MIDI notes and stepping frames through the SceneTest helpers,
 * then checks the player, the interactable objects, the cloud, the camera and the saved progress.
 * Most tests begin with StartGame, which lifts the title with note 67 and returns once the player
 * has landed. The saved progress lives in the "Checkpoint" and "Objective" PlayerPrefs keys, so
 * tests that resume set these before the scene loads. Each test starts from a cleared engine and
 * an empty prefs file.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : SceneTest
{
	[Fact]
	public void Note67LiftsTheTitleThenSpawnsAtTheSavedCheckpoint()
	{
		// Both keys are saved before the scene loads so that the game starts from checkpoint 1
		// instead of 0.
		PlayerPrefs.SetInt("Checkpoint", 1);
		PlayerPrefs.SetInt("Objective", 1);
		Scenes.Load("game");
		Run(1);
		// Until note 67 is pressed, the title stays up and no player exists.
		Assert.Null(Player);
		Press(67);
		var title = GameObject.Find("TitleImage");
		Assert.True(title.GetComponent<Animator>().GetBool("titleDeteriorate"));
		float waited = RunUntil(() => Player != null);
		// The wait can be one frame short of the title clip's length, because RunUntil counts
		// frames only after the press has already stepped one.
		Assert.InRange(waited, title.GetComponent<Animator>().clipLength - Frame, 2);
		Assert.Null(GameObject.Find("TitleImage"));
		Assert.Equal((Vector2)GameObject.Find("SpawnPoint1").transform.position, (Vector2)Player.transform.position);
	}

	[Fact]
	public void BlackKeysSetTheWalkingSpeedFacingWayOnly()
	{
		StartGame();
		// The black keys in rising order map to speeds from 0.3 up to 1.5 in steps of 0.1. For
		// example, key 54 is index 7, giving 0.3 + 0.7 = 1.0.
		int[] blackKeys = { 37, 39, 42, 44, 46, 49, 51, 54, 56, 58, 61, 63, 66 };
		for (int i = 0; i < blackKeys.Length; i++)
		{
			Press(blackKeys[i]);
			Assert.Equal(0.3 + 0.1 * i, Player.velocity.x, 4);
		}
		Player.GetComponent<SpriteRenderer>().flipX = true;
		Press(54);
		// With the sprite flipped, key 54's speed of 1.0 becomes -1, so the key sets only the
		// speed and the sprite decides the direction.
		Assert.Equal(-1, Player.velocity.x);
		// Every note outside the black-key list, white keys and interactable keys alike, must
		// leave the speed at -1.
		foreach (int note in Enumerable.Range(0, 128).Except(blackKeys))
			Press(note);
		Assert.Equal(-1, Player.velocity.x);
	}

	[Fact]
	public void PlayerFallsOntoPlatformsAndTurnsAtWallsAndTheCameraEdge()
	{
		Scenes.Load("game");
		Press(67);
		RunUntil(() => Player != null);
		float top = Player.transform.position.y;
		Run(0.3f);
		// After 0.3 s past the spawn, the player is already falling, both by velocity and by
		// position.
		Assert.True(Player.velocity.y < 0 && Player.transform.position.y < top);
		RunUntil(() => Player.onPlatform);
		Run(1);
		Assert.Equal(0, Player.velocity.y);
		Assert.InRange(Player.transform.position.y, -4, -3.5);

		// Walking right from x 3 reaches a wall, where the player flips and turns back between 3.3
		// and 3.8.
		Teleport(3, -3.55f);
		RunUntil(() => Player.velocity.x < 0, 2);
		Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
		Assert.InRange(Player.transform.position.x, 3.3f, 3.8f);
		// Walking left from x -9.5 reaches the camera edge and turns back near -10.
		Teleport(-9.5f, -3.55f);
		RunUntil(() => Player.velocity.x > 0, 2);
		Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
		Assert.InRange(Player.transform.position.x, -10.5f, -10);
	}

	[Fact]
	public void SteamVentBlowsThePlayerUpOnlyWhileInside()
	{
		StartGame();
		RunUntil(() => Player.transform.position.x > -5.7f);
		Press(60, 127);
		// Press steps one frame, so the expected vertical speed is blowVel plus 1, less one frame
		// of gravityUp.
		Assert.Equal(Player.blowVel + 1 - Player.gravityUp * Frame, Player.velocity.y, 4);
		Assert.NotNull(GameObject.Find("Steam"));
		Run(2.1f);
		Assert.Null(GameObject.Find("Steam"));
		RunUntil(() => Player.onPlatform);
		Press(60, 127);
		Assert.Equal(0, Player.velocity.y);
		Assert.Null(GameObject.Find("Steam"));
		// The press made while standing on the platform outside the vent blows nothing and plays
		// no sound, so only one steam line is printed.
		Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("Sound: steam"));
	}

	[Fact]
	public void SpringSpringsThePlayerAndShowsItsShockWhileHeld()
	{
		StartGame();
		RunUntil(() => Player.transform.position.x > -1.8f);
		var shock = Find<SpriteRenderer>("Spring Shock");
		Assert.False(shock.enabled);
		Press(62);
		// As with the vent, the spring's springPower loses one frame of gravity before the check.
		Assert.Equal(Find<InteractableObj>("Spring").springPower - Player.gravityUp * Frame, Player.velocity.y, 4);
		Assert.True(shock.enabled);
		Run(0.5f);
		Assert.True(shock.enabled);
		Release(62);
		Assert.False(shock.enabled);
	}

	[Fact]
	public void MovingPlatformStepsAlongItsPathAndCarriesThePlayer()
	{
		StartGame();
		var platform = Find<InteractableObj>("Elevator");
		Teleport(3, -3.55f);
		// The player's walking speed is zeroed so that the player stays on the elevator while it
		// moves.
		Player.velocity.x = 0;
		Engine.Step(Frame);
		// This offset from the platform must still hold after the ride, which shows the player was
		// carried along.
		float riding = Player.transform.position.y - platform.transform.position.y;

		Press(64);
		Run(1.2f);
		// After 1.2 s of holding note 64, the platform has reached path point 1, at local y 3 to
		// one decimal place.
		Assert.Equal(1, platform.nextOBJIndex);
		Assert.Equal(3, platform.transform.localPosition.y, 1);
		Assert.Equal(riding, Player.transform.position.y - platform.transform.position.y, 3);
		Assert.Same(Find<Transform>("PlayerParent"), Player.transform.parent);
		// Past the last path point it wraps to the first, and back below the first to the last.
		Press(64);
		Assert.Equal(0, platform.nextOBJIndex);
		Run(1.2f);
		Assert.Equal(0, platform.transform.localPosition.y, 1);
		Release(64);
		Assert.Equal(1, platform.nextOBJIndex);
		// The cloud takes a rider off the platform, and leaving the platform does not drop it.
		var cloud = Find<CloudControl>("Cloud");
		// The cloud is placed on the rider, and one tenth of a second later it has taken over as
		// the player's parent.
		cloud.transform.position = Player.transform.position;
		Run(0.1f);
		Assert.Same(cloud.transform, Player.transform.parent);
	}

	[Fact]
	public void CloudCarriesThePlayerToTheNextCheckpointAndFliesOn()
	{
		var gm = StartGame();
		var cloud = Find<CloudControl>("Cloud");
		var camera = Camera.main.transform;
		// This point lies on the cloud. One frame of contact advances the checkpoint and the
		// objective to 1, in memory and in PlayerPrefs.
		Teleport(7.2f, -1.1f);
		Engine.Step(Frame);
		Assert.Equal((1, 1), (gm.checkPoint, gm.objectiveIndex));
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("Checkpoint", 0), PlayerPrefs.GetInt("Objective", 0)));
		Assert.True(Player.onCloud);
		Assert.Same(cloud.transform, Player.transform.parent);
		// The player's seat on the cloud is recorded, so the drop-off can be checked as spawn
		// point 1 plus this offset.
		var seat = Player.transform.localPosition;

		RunUntil(() => !Player.onCloud);
		Assert.InRange(Vector3.Distance(Player.transform.position, gm.allSpawnPoints[1].position + seat), 0, 0.15f);
		Assert.Null(Player.transform.parent);
		Assert.True(Player.GetComponent<BoxCollider2D>().enabled);
		// The cloud's collider turns back on once the cloud reaches objective point 1, and by then
		// the camera has also moved to CamWaypoint1.
		RunUntil(() => cloud.GetComponent<CircleCollider2D>().enabled);
		Assert.True(Vector2.Distance(cloud.transform.position, gm.allObjectivePoints[1].position) < 0.05f);
		Assert.True(Vector3.Distance(camera.position, GameObject.Find("CamWaypoint1").transform.position) < 0.05f);
		Assert.True(Player.onPlatform);
		// At the last checkpoint the cloud takes the player on without saving indices past the points.
		Teleport(cloud.transform.position.x, cloud.transform.position.y);
		Engine.Step(Frame);
		Assert.True(Player.onCloud);
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("Checkpoint", 0), PlayerPrefs.GetInt("Objective", 0)));
	}

	[Fact]
	public void DeathShowsTheDeleteWindowAndRespawnsAtTheCheckpoint()
	{
		StartGame();
		var first = Player;
		var window = GameObject.Find("DeleteImage");
		// y -5.5 lies below the platforms, and falling there kills the player within one frame.
		Teleport(3, -5.5f);
		Engine.Step(Frame);
		Assert.True(window.GetComponent<Image>().enabled);
		Assert.True(window.GetComponent<Animator>().GetBool("deleteWindowOn"));
		Assert.True(first.GetComponent<Animator>().GetBool("dying"));

		// The respawn waits for the dying clip, so the new player appears about one clip length
		// later.
		float waited = RunUntil(() => Player != first);
		Assert.InRange(waited, first.GetComponent<Animator>().clipLength - Frame, 1.1f);
		// Unity's overloaded == is used here because a destroyed object compares equal to null,
		// while Assert.Null checks only for a null reference.
		Assert.True(first == null);
		Assert.False(window.GetComponent<Image>().enabled);
		Assert.Equal((Vector2)GameObject.Find("SpawnPoint0").transform.position, (Vector2)Player.transform.position);
	}

	[Fact]
	public void PortalClearsProgressAndOpensTheDownload()
	{
		var gm = StartGame();
		// The level is completed first, so that reaching x 34 enters the portal.
		gm.LevelComplete();
		var window = GameObject.Find("DeleteImage").GetComponent<Image>();
		var first = Player;
		Teleport(34, -3.5f);
		// For all 70 frames the delete window stays off, so the portal does not go through the
		// death path.
		for (int i = 0; i < 70; i++)
		{
			Engine.Step(Frame);
			Assert.False(window.enabled);
		}
		Assert.True(first == null);
		Assert.Null(GameObject.Find("Portal"));
		// The fallback of 1 means these checks pass only if both keys were really written as 0,
		// not if they were left unset.
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Checkpoint", 1), PlayerPrefs.GetInt("Objective", 1)));
		Assert.Contains("Opens https://files.example/F1L3.png?dl=1", output.ToString());
	}

	[Fact]
	public void SaveIconAndBytePlayTheirClips()
	{
		StartGame();
		Teleport(-3.5f, -3.5f);
		Engine.Step(Frame);
		Assert.Contains("Sound: save", output.ToString());
		// The wait of 1.1 s lets the save sound finish before the byte is picked up.
		Run(1.1f);
		Teleport(6, -0.5f);
		Engine.Step(Frame);
		Assert.Contains("Sound: byte", output.ToString());
		Assert.Null(GameObject.Find("Byte"));
		Assert.NotNull(GameObject.Find("SaveIcon"));
	}

	[Fact]
	public void SavedProgressResumesAndBracketsOrClearPPResetIt()
	{
		PlayerPrefs.SetInt("Checkpoint", 1);
		PlayerPrefs.SetInt("Objective", 1);
		Scenes.Load("game");
		// One frame lets the manager restore the saved points and move the camera to the saved
		// waypoint.
		Engine.Step(Frame);
		var gm = GameManager.GM;
		Assert.Same(GameObject.Find("SpawnPoint1").transform, gm.currentSpawnPoint);
		Assert.Same(GameObject.Find("ObjectivePoint1").transform, gm.currentObjectivePoint);
		Assert.Equal(GameObject.Find("CamWaypoint1").transform.position, Camera.main.transform.position);

		// One bracket held does nothing; the other going down while it is held resets.
		Engine.keysHeld.Add(KeyCode.LeftBracket);
		Engine.Step(Frame);
		Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint", 0));
		Engine.keysHeld.Add(KeyCode.RightBracket);
		Engine.Step(Frame);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Checkpoint", 1), PlayerPrefs.GetInt("Objective", 1)));
		// The brackets clear only the saved keys; the checkpoint held in memory stays at 1.
		Assert.Equal(1, gm.checkPoint);

		PlayerPrefs.SetInt("Checkpoint", 1);
		PlayerPrefs.SetInt("Objective", 1);
		NewStart();
		Scenes.Load("game");
		// clearPP is set before the first step, so the manager sees it while it starts up and
		// begins from 0.
		Find<GameManager>("GameManager").clearPP = true;
		Engine.Step(Frame);
		Assert.Equal((0, 0), (GameManager.GM.checkPoint, PlayerPrefs.GetInt("Objective", 1)));
	}

	[Fact]
	public void BleepRetunesWhenItsCountdownRunsOut()
	{
		Scenes.Load("game");
		var gm = Find<GameManager>("GameManager");
		var source = gm.GetComponent<AudioSource>();
		// The pitch is set outside the pitch range, so that a retune can be seen.
		source.pitch = 5;
		gm.bleepRandPitchChange = 0.1f;
		Run(0.05f);
		// At 0.05 s the 0.1 s countdown has not yet run out, so the pitch is still unchanged.
		Assert.Equal(5, source.pitch);
		Run(0.1f);
		Assert.InRange(source.pitch, gm.minPitch, gm.maxPitch);
		// The lower bound allows for the frames that the new countdown has already ticked down
		// since the retune.
		Assert.InRange(gm.bleepRandPitchChange, gm.minTime - 0.1f, gm.maxTime);
	}

	[Fact]
	public void ASecondGameManagerOrAudioManagerDestroysItself()
	{
		Scenes.Load("game");
		Engine.Step(Frame);
		var (gm, am) = (GameManager.GM, AudioManager.AM);
		var copy = new GameObject("GameManager2");
		// The AudioSource is added before the GameManager, which reads an AudioSource from its own
		// object.
		copy.AddComponent<AudioSource>();
		copy.AddComponent<GameManager>();
		var audio = new GameObject("AudioManager2");
		audio.AddComponent<AudioManager>();
		Engine.Step(Frame);
		Assert.Same(gm, GameManager.GM);
		Assert.Same(am, AudioManager.AM);
		Assert.True(copy == null && audio == null);
	}
}
