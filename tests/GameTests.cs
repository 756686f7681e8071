/*
 * These xUnit tests drive the game through the same Game.Command strings the example host reads.
 * They load a scene, step frames with keys held or buttons clicked, and then check positions,
 * velocities, health, root objects and GUI text. Every test begins with Load, which calls
 * Game.Build, loads the scene and steps two frames before looking up the level's GameController.
 * The scene, Time.timeScale and Engine.QuitRequested are static state shared by all tests, so the
 * assembly attribute disables parallel runs and Load or the test resets what a test changes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A test for each thing the game does: keys held and frames stepped in the example's scenes.
public class GameTests
{
    /// <summary>
    /// Null after loading a scene with no root named GameController, such as Menu, because Load
    /// uses ?. for the lookup.
    /// </summary>
    GameController level;
    /// <summary>
    /// Read through level on every access, so after a respawn these return the new instance. Until
    /// then, Unity's overloaded == makes a destroyed player compare equal to null.
    /// </summary>
    PlayerManager P1 => level.player1Instance;
    PlayerManager P2 => level.player2Instance;

    void Load(string scene = "Scene1")
    {
        Game.Build();
        // Resets the time scale because ReachingTheGoalWins leaves it at 0.5, which would slow
        // every later test.
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Step();
        level = Root("GameController")?.GetComponent<GameController>();
    }

    /// <summary>
    /// Searches only top-level objects and returns null when none matches. Instantiated objects
    /// carry the "(Clone)" suffix in their names.
    /// </summary>
    static GameObject Root(string name) => Engine.Roots.FirstOrDefault(g => g.name == name);
    /// <summary>
    /// The tests use two forms: a frame count followed by the keys held during those frames, and
    /// click followed by a button name and an optional argument.
    /// </summary>
    static void Run(string command) => Game.Command(command);
    static void Put(Component c, float x, float y) => c.transform.position = new Vector3(x, y, 0);
    /// <summary>
    /// Instantiates player 1's block prefab directly, so it bypasses the spawner's rate and mid-air
    /// rules.
    /// </summary>
    Block Drop(float x, float y) => Object.Instantiate(P1.GetComponent<BlockSpawner>().BlockPrefab, new Vector3(x, y, 0), Quaternion.identity);
    static Vector2 Velocity(Component c) => c.GetComponent<Rigidbody2D>().velocity;

    [Fact]
    public void MenuLoadsTheChosenLevel()
    {
        Load("Menu");
        // An unknown level name must leave the game on the menu.
        Run("click LoadLevel Nope");
        Assert.Equal("Menu", Engine.Scene);
        Run("click LoadLevel Scene2");
        Assert.Equal("Scene2", Engine.Scene);
        Assert.NotNull(Root("Player1(Clone)"));
        Assert.NotNull(Root("Player2(Clone)"));
    }

    [Fact]
    public void MenuLoadsARandomLevel()
    {
        Load("Menu");
        Run("click RandomLevel");
        Assert.Matches("^Scene[1-5]$", Engine.Scene);
    }

    [Fact]
    public void MenuQuits()
    {
        Load("Menu");
        Run("click doExitGame");
        Assert.True(Engine.QuitRequested);
        // Cleared so that later tests, or a host loop sharing the engine, do not see a pending
        // quit.
        Engine.QuitRequested = false;
    }

    [Fact]
    public void MusicPlaysOnAcrossScenesInOneCopy()
    {
        Load("Menu");
        Run("1");
        GameObject music = Root("Music");
        foreach (string scene in new[] { "Scene3", "Menu" })
        {
            Load(scene);
            Run("2");
            // Single fails if a second Music object was created, and Same checks that it is the
            // very object from the first scene.
            Assert.Same(music, Engine.Roots.Single(g => g.name == "Music"));
        }
    }

    [Fact]
    public void LevelSpawnsBothPlayersAndPlacesTheOpenGoals()
    {
        Load();
        // The spawn x may be either of two points per side; y must be 0 to three decimals.
        Assert.Contains(P1.transform.position.x, new[] { -7f, -5f });
        Assert.Contains(P2.transform.position.x, new[] { 7f, 5f });
        Assert.Equal(0, P1.transform.position.y, 3);
        Assert.Equal(level.player1Goal.transform.position, level.player1GoalOpen.transform.position);
        Assert.Equal(level.player2Goal.transform.position, level.player2GoalOpen.transform.position);
    }

    [Fact]
    public void EachPlayerAnswersOnlyHisOwnKeys()
    {
        Load();
        // One frame with player 1's keys (D, LeftShift, S, E) sets move, shoot, place-block and
        // interact only on player 1. The arrows, Space and Slash then do the same for player 2.
        Run("1 D LeftShift S E");
        Assert.Equal((1f, true, true, true), (P1.inputInstance.MoveInput, P1.inputInstance.Shoot, P1.inputInstance.PlaceBlock, P1.inputInstance.Interact));
        Assert.Equal((0f, false, false, false), (P2.inputInstance.MoveInput, P2.inputInstance.Shoot, P2.inputInstance.PlaceBlock, P2.inputInstance.Interact));
        Run("1 LeftArrow UpArrow Space DownArrow Slash");
        Assert.Equal((-1f, true, true, true, true), (P2.inputInstance.MoveInput, P2.inputInstance.Jump, P2.inputInstance.Shoot, P2.inputInstance.PlaceBlock, P2.inputInstance.Interact));
        Assert.Equal((0f, false), (P1.inputInstance.MoveInput, P1.inputInstance.Jump));
    }

    [Fact]
    public void PlayerRunsStopsJumpsAndLands()
    {
        Load();
        Put(P1, -7, 0);
        Run("10 D");
        // Ten frames of D reach exactly speed 5, and one frame without keys stops dead, so there
        // is no momentum to coast on.
        Assert.Equal(5, Velocity(P1).x);
        Run("1");
        Assert.Equal(0, Velocity(P1).x);
        Run("1 W");
        Run("10");
        Assert.True(P1.transform.position.y > 1 && !P1.movement.Grounded);
        // A second W while airborne must not lift vertical speed to 6 or more, so there is no
        // double jump. The 80 frames that follow bring the player back to y 0.
        Run("1 W");
        Assert.True(Velocity(P1).y < 6);
        Run("80");
        Assert.True(P1.movement.Grounded);
        Assert.Equal(0, P1.transform.position.y, 3);
    }

    [Fact]
    public void PlayerSlidesDownAWallAndJumpsAwayFromIt()
    {
        Load();
        // x -9 puts the player against the left wall in mid-air. Holding A into it gives
        // WallStatus -1 and a downward slide.
        Put(P1, -9, 4);
        Run("5 A");
        Assert.Equal(-1, P1.movement.WallStatus);
        Assert.True(Velocity(P1).y < 0 && P1.transform.position.y < 4);
        Run("1 W");
        Run("3 A");
        // Even with A still held, the wall jump pushes right and up and detaches from the wall.
        Assert.True(Velocity(P1).x > 0 && Velocity(P1).y > 0);
        Assert.Equal(0, P1.movement.WallStatus);
    }

    [Fact]
    public void PlayerFacesHisWayAndIsAnimated()
    {
        Load();
        Run("10 A");
        // Reaches the PlayerAnimator through the target of the OnJump delegate.
        var animator = (PlayerAnimator)P1.movement.OnJump.Target;
        Assert.True(animator.sprite.flipX);
        Assert.True(P1.Weapons[0].WeaponObject.GetComponent<Gun>().sprite.flipX);
        Assert.True(P1.Weapons[0].WeaponObject.transform.localPosition.x < 0);
        Assert.Equal(true, animator.animator.Values["grounded"]);
        Assert.Equal(1f, animator.animator.Values["moveSpeed"]);
        Run("1 W");
        Assert.Equal(true, animator.animator.Values["jump"]);
    }

    [Fact]
    public void EscapePausesResumesAndQuitsToTheMenu()
    {
        Load();
        Run("1 Escape");
        // Time.time must not advance during ten paused frames.
        float time = Time.time;
        Run("10");
        Assert.Equal(time, Time.time);
        Assert.Equal(new[] { "Game is paused!", "[Resume]", "[Quit]" }, Engine.Gui);
        Run("click Resume");
        // One frame is stepped after Resume before checking that the scale is 1 and the GUI is
        // empty.
        Run("1");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Gui);
        Run("1 Escape");
        Run("click Quit");
        Assert.Equal(("Menu", 1f), (Engine.Scene, Time.timeScale));
    }

    [Fact]
    public void BlocksDropInMidAirAtTheirRate()
    {
        Load();
        // S on the ground drops nothing. In the air, two presses ten frames apart drop only one
        // block; after landing with the hat on, the same sequence adds two.
        Run("1 S");
        Assert.Null(Root("Block(Clone)"));
        foreach (string command in new[] { "1 W", "5", "1 S", "10", "1 S" })
            Run(command);
        Assert.Single(Engine.Roots, g => g.name == "Block(Clone)");
        P1.BuildHat.SetActive(true);
        foreach (string command in new[] { "80", "1 W", "5", "1 S", "10", "1 S" })
            Run(command);
        Assert.Equal(3, Engine.Roots.Count(g => g.name == "Block(Clone)"));
    }

    [Fact]
    public void BlocksFallStopSnapStickAndHoldEachOther()
    {
        Load();
        // -7.9 snaps to column -8. The side block stops at y 1 beside top without falling, and top
        // lists it as depending, just as bottom lists top.
        Block bottom = Drop(-9, 2), top = Drop(-9, 4);
        Run("80");
        Block side = Drop(-7.9f, 6);
        Run("80");
        Assert.Equal(new Vector3(-9, 0, 0), bottom.transform.position);
        Assert.Equal(new Vector3(-9, 1, 0), top.transform.position);
        Assert.Equal(new Vector3(-8, 1, 0), side.transform.position);
        Assert.False(side.IsFalling);
        Assert.Equal(new[] { top }, bottom.DependingBlocks);
        Assert.Equal(new[] { side }, top.DependingBlocks);
    }

    [Fact]
    public void AFallingBlockKillsAPlayerAndSendsTheHatBack()
    {
        Load();
        var hat = Root("BuildHatPickup");
        Put(P2, 5, 0);
        Put(hat.transform, 7, 0);
        Drop(5, 4.05f); // no frame ends with it within reach of his head's ray, which breaks blocks
        Drop(7, 4);
        Run("60");
        Assert.True(P2 == null);
        // x 3 is also where PickupsComeBackFromTheDeathZone expects the hat after the death zone.
        Assert.Equal(3, hat.transform.position.x);
    }

    [Fact]
    public void AJumpIntoABlockBreaksItAndTheBlocksOnItFall()
    {
        Load();
        Drop(-9, 1);
        Drop(-9, 3);
        Drop(-9, 5);
        Run("100");
        // The three earlier blocks stack at x -9 up to y 2, so held sticks beside the top one at
        // (-8, 2) with onIt above.
        Block held = Drop(-7.9f, 7), onIt = Drop(-7.9f, 9);
        Run("100");
        Assert.Equal(new Vector3(-8, 2, 0), held.transform.position);
        Put(P1, -8, 0);
        Run("1 W");
        Run("20");
        Assert.True(held == null);
        Assert.True(onIt.IsFalling);
    }

    [Fact]
    public void PistolFiresAtItsRateAndBulletsHurt()
    {
        Load();
        Put(P1, -7, 0);
        Put(P2, -4.5f, 0);
        Run("20 LeftShift");
        Assert.True(P1.Weapons[0].WeaponObject.transform.localPosition.x < 0);
        Run("20");
        // Forty frames of fire in reach leave player 2 at 60 health, and the bullet is gone once
        // its explosion spawns.
        Assert.Equal(60, P2.GetComponent<Health>().currentHealth);
        Assert.NotNull(Root("Explosion(Clone)"));
        Assert.Null(Root("Bullet(Clone)"));
    }

    [Fact]
    public void DeathLeavesRemainsAndTheDeathZoneKills()
    {
        Load();
        // A 40-point message leaves 60, so the 60 that follows kills. Player 1 at x 0 stands in
        // the death zone and is dead within 60 frames.
        P2.gameObject.SendMessage("TakeDamage", 40);
        Assert.Equal(60, P2.GetComponent<Health>().currentHealth);
        P2.gameObject.SendMessage("TakeDamage", 60);
        Put(P1, 0, 0);
        Run("1");
        Assert.True(P2 == null);
        Assert.NotNull(Root("Remains(Clone)"));
        Run("60");
        Assert.True(P1 == null);
    }

    [Fact]
    public void ADeadPlayerComesBackAfterFiveSeconds()
    {
        Load();
        P1.gameObject.SendMessage("TakeDamage", 200);
        // Still dead after 245 frames, back at a spawn point ten frames later.
        Run("245");
        Assert.True(P1 == null);
        Run("10");
        Assert.Contains(P1.transform.position.x, new[] { -7f, -5f });
    }

    [Fact]
    public void InteractSwapsWeaponsAtAPickupAndTheDeadDropTheirs()
    {
        Load();
        Put(P1, -7, 0);
        // E at the spawn point, away from pickups, keeps the pistol.
        Run("1 E");
        Assert.True(P1.Weapons[0].WeaponObject.activeSelf);
        Put(P1, -4, 0);
        Run("1");
        Run("1 E");
        Assert.Equal((false, true), (P1.Weapons[0].WeaponObject.activeSelf, P1.Weapons[1].WeaponObject.activeSelf));
        Assert.Null(Root("RocketPickup"));
        // At x -4, E takes the rocket and leaves the pistol as a pickup at x -3.
        Assert.Equal(-3, Root("PistolPickup(Clone)").transform.position.x);
        P1.BuildHat.SetActive(true);
        // A death with the hat on drops both the carried weapon and the hat as pickups.
        P1.gameObject.SendMessage("TakeDamage", 200);
        Run("1");
        Assert.NotNull(Root("RocketPickup(Clone)"));
        Assert.NotNull(Root("BuildHatPickup(Clone)"));
    }

    [Fact]
    public void TouchingTheBuildHatPutsItOn()
    {
        Load();
        Put(P1, 2, 0);
        Run("2");
        Assert.True(P1.BuildHat.activeSelf);
        Assert.Null(Root("BuildHatPickup"));
    }

    [Fact]
    public void PickupsComeBackFromTheDeathZone()
    {
        Load();
        Put(Root("RocketPickup").transform, -0.9f, 0);
        Put(Root("BuildHatPickup").transform, 0.9f, 0);
        Run("60");
        // The rocket reappears above y 5, and the hat returns to x 3.
        Assert.True(Root("RocketPickup").transform.position.y > 5);
        Assert.Equal(3, Root("BuildHatPickup").transform.position.x);
    }

    [Fact]
    public void EffectsRemoveThemselves()
    {
        Load();
        P2.gameObject.SendMessage("TakeDamage", 200);
        // Remains last past 98 frames and are gone by 102.
        Run("98");
        Assert.NotNull(Root("Remains(Clone)"));
        Run("4");
        Assert.Null(Root("Remains(Clone)"));
    }

    [Fact]
    public void ReachingTheGoalWins()
    {
        Load();
        Put(P1, 9, 0);
        Run("2");
        // Reaching x 9 swaps player 1's goal for its open form, hides player 1 and halves time.
        Assert.Equal((false, true, false), (level.player1Goal.activeSelf, level.player1GoalOpen.activeSelf, P1.gameObject.activeSelf));
        Assert.NotNull(Root("P1wins(Clone)"));
        Assert.Equal(0.5f, Time.timeScale);
        // The level holds for 297 frames and switches to the menu by 307.
        Run("295");
        Assert.Equal("Scene1", Engine.Scene);
        Run("10");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void PlayerTwoWinsOnHisOwnGoal()
    {
        Load();
        Put(P2, -9, 0);
        Run("2");
        Assert.False(level.player2Goal.activeSelf);
        Assert.NotNull(Root("P2wins(Clone)"));
        Assert.Null(Root("P1wins(Clone)"));
        // The second load checks that player 2 still wins while player 1 is dead.
        Load();
        P1.gameObject.SendMessage("TakeDamage", 200);
        Run("1");
        Put(P2, -9, 0);
        Run("2");
        Assert.NotNull(Root("P2wins(Clone)"));
    }

    [Fact]
    public void ARocketHitsAndSplashes()
    {
        Load();
        // Toggling the weapon objects is enough to arm the rocket. One shot leaves player 2 at 10
        // health.
        P1.Weapons[0].WeaponObject.SetActive(false);
        P1.Weapons[1].WeaponObject.SetActive(true);
        Put(P1, -7, 0);
        Put(P2, -4.5f, 0);
        Run("1");
        Run("1 LeftShift");
        Run("30");
        Assert.Equal(10, P2.GetComponent<Health>().currentHealth);
    }
}
