/*
 * Runs the BallShoot mini game through simulated touches and collisions and checks each outcome.
 * BallShoot builds the scene inactive, with two cannons, a hidden ball and five walls on each
 * side, then activates it for one frame so the game's start code finds every reference set. Aim
 * presses, drags and releases over three frames. Land delivers a collision between the ball and a
 * cannon's bottom collider. The tests cover launch speed and position, scoring and hand-over of
 * the active cannon, game over by landing back in the firing cannon or by a fall, and how the
 * pause menu holds time and input.
 */
using UnityEngine;
using Xunit;

/// <summary>BallShoot (scene 16): two cannons, BallShootMain, CannonScript and CannonballScript.</summary>
public partial class MoreMiniGameTests
{
    /// <summary>
    /// The first shot leaves cannon0 and lands in cannon1, which scores 1 and takes over. The
    /// second shot leaves cannon1 and lands in cannon1 again, which ends the game with the score of
    /// 1 kept.
    /// </summary>
    [Fact]
    public void BallShootFiresAlongTheAimScoresACatchAndEndsInTheFiringCannon()
    {
        BallShootMain game = BallShoot();
        game.StartGame();
        // The short wait runs before any aiming. By then the first cannon shows its aiming dots,
        // which the next assert treats as the ready state.
        Seconds(0.2f);
        CannonScript first = game.cannon0.GetComponent<CannonScript>();
        Assert.True(first.dots.activeSelf);

        Vector3 touch = new Vector3(740f, 1360f);
        Aim(new Vector3(600f, 1000f), touch);
        // The expected aim is the touch converted to world space minus cannon0's position. The
        // velocity must be that direction at speed 10, so a touch farther from the cannon gives
        // the same speed.
        Vector2 aim = (Vector2)(Camera.main.ScreenToWorldPoint(touch) - game.cannon0.transform.position);
        Assert.Equal(aim.normalized * 10f, game.ball.GetComponent<Rigidbody2D>().velocity);
        Assert.True(game.ball.activeSelf);
        Assert.Equal(first.cannonMouth.position, game.ball.transform.position);
        // The mouth turns with the barrel: the ball leaves 0.6 along the aim.
        Assert.Equal(0.6f, Vector3.Dot(game.ball.transform.position - game.cannon0.transform.position, aim.normalized), 3);
        Assert.Contains(game.fireSound, game.effectsAsrc.oneShots);
        Assert.False(first.dots.activeSelf);

        // The ball has just left cannon0, so landing in cannon1 counts as a catch. It hides the
        // ball and moves the static active-cannon reference to cannon1.
        Land(game, game.cannon1);
        Assert.Equal("1", game.scoreDisplay.text);
        Assert.Contains(game.pointMadeSound, game.effectsAsrc.oneShots);
        Assert.False(game.ball.activeSelf);
        // currentActiveCannon is static. GameTest's constructor puts it back to its starting value
        // before every test, so no earlier test can leave it pointing at another cannon.
        Assert.Same(game.cannon1, BallShootMain.currentActiveCannon);
        Assert.True(game.cannon1.GetComponent<CannonScript>().enabled);
        Assert.False(first.enabled);

        // The drag comes from a different point, so only the speed is checked here. The ball still
        // starts at the mouth of the cannon that now holds the turn.
        Aim(new Vector3(300f, 1000f), new Vector3(200f, 1500f));
        Assert.True(game.ball.activeSelf);
        Assert.Equal(game.cannon1.GetComponent<CannonScript>().cannonMouth.position, game.ball.transform.position);
        Assert.Equal(10f, game.ball.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        // This landing is in cannon1, the cannon that fired. That ends the game and shows the
        // game-over menu with the single point.
        Land(game, game.cannon1);
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("1", game.gameOverCoindDispay.text);
        // Right after game over the ball is still active. It is hidden by the time 0.8 seconds
        // have passed.
        Seconds(0.8f);
        Assert.False(game.ball.activeSelf);
        AssertHomeAndPaid(game.GoHome, 1, 0);
    }

    /// <summary>
    /// A collision with an object called Death ends the game and stops the ball. After that, a new
    /// aim must neither move it nor play the fire sound again, and coins stay at 100.
    /// </summary>
    [Fact]
    public void BallShootEndsWhenTheBallFallsOutOfReachAndStopsTheCannons()
    {
        BallShootMain game = BallShoot();
        game.StartGame();
        Seconds(0.2f);
        Aim(new Vector3(600f, 1000f), new Vector3(740f, 1360f));
        Collide(game.ball.transform, "Death");
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal(Vector2.zero, game.ball.GetComponent<Rigidbody2D>().velocity);

        Aim(new Vector3(600f, 1000f), new Vector3(740f, 1360f));
        Assert.Equal(Vector2.zero, game.ball.GetComponent<Rigidbody2D>().velocity);
        // The fire sound appears exactly once, from the aim before the fall, which shows the
        // second aim did not fire.
        Assert.Single(game.effectsAsrc.oneShots.FindAll(clip => clip == game.fireSound));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// The game is left from the pause menu and then built again without StartGame. Aiming must
    /// then do nothing, so no state from the left game lets the fresh one fire.
    /// </summary>
    [Fact]
    public void BallShootPickedAgainAfterLeavingThroughThePauseMenuWaitsForStart()
    {
        BallShootMain game = BallShoot();
        game.StartGame();
        Seconds(0.2f);
        Escape();
        game.GoHome();

        game = BallShoot();
        Aim(new Vector3(600f, 1000f), new Vector3(740f, 1360f));
        Assert.False(game.ball.activeSelf);
    }

    /// <summary>
    /// The first Escape opens the exit menu and freezes time. A tap in that state must not fire.
    /// The second Escape closes the menu and sets time back to 1.
    /// </summary>
    [Fact]
    public void BallShootSecondEscapeClosesTheExitMenuAndResumes()
    {
        BallShootMain game = BallShoot();
        game.StartGame();
        Seconds(0.2f);
        Escape();
        Assert.True(game.exitMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Tap();
        Assert.False(game.ball.activeSelf);
        Escape();
        Assert.False(game.exitMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    static BallShootMain BallShoot()
    {
        // The game is created inactive so that its cannons, ball and wall arrays are assigned
        // before activation runs its start code. Frames(1) at the end runs that first frame.
        BallShootMain game = Make<BallShootMain>(active: false);
        MainCamera(game.gameObject);
        game.cannon0 = Cannon(0);
        game.cannon1 = Cannon(1);
        game.ball = new GameObject("Cannonball", typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(CannonballScript));
        game.ball.SetActive(false);
        // Add grows each array by one, so five passes leave five left and five right wall
        // transforms.
        for (int i = 0; i < 5; i++)
        {
            Add(ref game.leftWalls, new GameObject("LeftWall").transform);
            Add(ref game.rightWalls, new GameObject("RightWall").transform);
        }
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    static GameObject Cannon(int index)
    {
        // Each cannon gets its mouth 0.6 above its centre in local space, so the mouth turns with
        // the barrel. It also gets a bottom collider named BotColl plus its index, which is the
        // name Land searches for.
        CannonScript cannon = Make<CannonScript>("Cannon" + index);
        cannon.cannonMouth.SetParent(cannon.transform);
        cannon.cannonMouth.localPosition = new Vector3(0f, 0.6f);
        cannon.dots.transform.SetParent(cannon.transform);
        new GameObject("BotColl" + index, typeof(BoxCollider2D)).transform.SetParent(cannon.transform);
        return cannon.gameObject;
    }

    /// <summary>Touches the screen, moves to the aim and lets go.</summary>
    static void Aim(Vector3 from, Vector3 to)
    {
        // Press at the start point for a frame, move to the aim point for a frame, then release.
        // The shot is fired by the time the release frame has run.
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.mousePosition = to;
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>The ball drops into a cannon and touches its bottom collider.</summary>
    static void Land(BallShootMain game, GameObject cannon)
    {
        // "Cannon" has six letters, so Substring(6) of "Cannon1" gives "1" and the search finds
        // "BotColl1".
        Transform bottom = cannon.transform.Find("BotColl" + cannon.name.Substring(6));
        // The collision is handed to the ball as a message carrying the bottom collider, as if
        // physics had reported it.
        game.ball.SendMessage("OnCollisionEnter2D", new Collision2D(bottom.GetComponent<BoxCollider2D>()));
    }
}
