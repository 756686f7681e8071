using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, through the example's scenes: keys held and frames stepped as the program does.
public class Jobs
{
    GameController level;
    PlayerManager P1 => level.player1Instance;
    PlayerManager P2 => level.player2Instance;

    void Load(string scene = "Scene1")
    {
        Game.Build();
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Engine.Step();
        level = Root("GameController")?.GetComponent<GameController>();
    }

    static GameObject Root(string name) => Engine.Roots.FirstOrDefault(g => g.name == name);
    static void Run(string command) => Game.Command(command);
    static void Put(Component c, float x, float y) => c.transform.position = new Vector3(x, y, 0);
    Block Drop(float x, float y) => Object.Instantiate(P1.GetComponent<BlockSpawner>().BlockPrefab, new Vector3(x, y, 0), Quaternion.identity);
    static Vector2 Velocity(Component c) => c.GetComponent<Rigidbody2D>().velocity;

    [Fact]
    public void MenuLoadsTheChosenLevel()
    {
        Load("Menu");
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
            Assert.Same(music, Engine.Roots.Single(g => g.name == "Music"));
        }
    }

    [Fact]
    public void LevelSpawnsBothPlayersAndPlacesTheOpenGoals()
    {
        Load();
        Assert.Contains(P1.transform.position.x, new[] { -7f, -5f });
        Assert.Contains(P2.transform.position.x, new[] { 7f, 5f });
        Assert.Equal(0, P1.transform.position.y);
        Assert.Equal(level.player1Goal.transform.position, level.player1GoalOpen.transform.position);
        Assert.Equal(level.player2Goal.transform.position, level.player2GoalOpen.transform.position);
    }

    [Fact]
    public void EachPlayerAnswersOnlyHisOwnKeys()
    {
        Load();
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
        Assert.Equal(5, Velocity(P1).x);
        Run("1");
        Assert.Equal(0, Velocity(P1).x);
        Run("1 W");
        Run("10");
        Assert.True(P1.transform.position.y > 1 && !P1.movement.Grounded);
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
        Put(P1, -9, 4);
        Run("5 A");
        Assert.Equal(-1, P1.movement.WallStatus);
        Assert.True(Velocity(P1).y < 0 && P1.transform.position.y < 4);
        Run("1 W");
        Run("3 A");
        Assert.True(Velocity(P1).x > 0 && Velocity(P1).y > 0);
        Assert.Equal(0, P1.movement.WallStatus);
    }

    [Fact]
    public void PlayerFacesHisWayAndIsAnimated()
    {
        Load();
        Run("10 A");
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
        float time = Time.time;
        Run("10");
        Assert.Equal(time, Time.time);
        Assert.Equal(new[] { "Game is paused!", "[Resume]", "[Quit]" }, Engine.Gui);
        Run("click Resume");
        Run("1");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Gui);
        Run("1 Escape");
        Run("click Quit");
        Assert.Equal(("Menu", 1f), (Engine.Scene, Time.timeScale));
    }
}
