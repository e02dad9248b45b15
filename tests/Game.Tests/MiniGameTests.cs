/*
 * Plays each mini-game through loaded scenes, simulated pointer input, collision messages and
 * simulated time, then checks score, lives, menus and the saved coins and gems. Each Open method
 * loads the game's build index, builds only the objects its script reads, activates the script
 * last and lets one frame pass. Wallet sets the static coin and gem totals before a game, and
 * AssertSaved reads the coins and gems PlayerPrefs keys afterwards, so a payout shows up as the
 * start value plus the reward. Trigger and Collide deliver hits by SendMessage, so no physics step
 * is needed. AdManager's IzAS_ methods are called before a death to get a continue offer and after
 * WatchVideo to report a watched video.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MiniGameTests : GameTest
{
    static void Wallet(int coins, int gems)
    {
        CoinAndLevelManager.totalCoins = coins;
        CoinAndLevelManager.totalGems = gems;
    }

    static void AssertSaved(int coins, int gems)
    {
        Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
        Assert.Equal(gems, PlayerPrefs.GetInt("gems"));
    }

    static void MakeCamera()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
    }

    /// <summary>
    /// The object is deactivated before its components are added, so their Awake and OnEnable calls
    /// wait until the game itself activates the pooled ball, bullet or meteor.
    /// </summary>
    static GameObject Inactive(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Puts the template under an inactive holder that is kept across scene loads. The template
    /// never runs, yet its own activeSelf stays true, so parentless copies instantiated from it
    /// come out active.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        var go = new GameObject(name, components);
        go.transform.SetParent(holder.transform);
        return go;
    }

    static Vector3 Screen(float worldX, float worldY)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(worldX, worldY));
    }

    /// <summary>
    /// The button is still down when this returns; the caller either releases it or moves the held
    /// pointer with another Hold. The default length is one frame at 30 fps.
    /// </summary>
    static void Hold(Vector3 screen, float seconds = 1f / 30f)
    {
        Input.mousePosition = screen;
        Input.SetMouseButton(0, true);
        Seconds(seconds);
    }

    /// <summary>
    /// Calls the handler by message with the other object's Collider2D, so the hit happens without
    /// any physics step.
    /// </summary>
    static void Trigger(Component target, Component other)
    {
        target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    static void Collide(Component target, Component other)
    {
        target.SendMessage("OnCollisionEnter2D", new Collision2D(other.GetComponent<Collider2D>()));
    }

    /// <summary>
    /// Loads the main scene and gives PopUpManagerScript a notification template whose references
    /// Host.Fill completes. The football video test reads newNotificationPopup to see whether a
    /// failed video was reported.
    /// </summary>
    static PopUpManagerScript MakePopupsInTheMainScene()
    {
        SceneManager.LoadScene(1);
        LevelManagerScript.Instance = Make<LevelManagerScript>("MainScene", false);
        PopUpManagerScript popups = Make<PopUpManagerScript>("PopUpManager", false);
        popups.notificationPopup = Prefab("NotificationPopup", typeof(RectTransform), typeof(PopupReferences));
        Host.Fill(popups.notificationPopup.GetComponent<PopupReferences>());
        popups.gameObject.SetActive(true);
        return popups;
    }

    /// <summary>With a video ready the player dies, taps Continue at once, the video fails and the player replays.</summary>
    static void ContinueFailsThenReplay(AdManager ads, GameObject offer, Action die, Action tapContinue, Action replay)
    {
        ads.IzAS_statusRewardVideo();
        die();
        // Waits up to 300 frames for the offer to appear, so a game that opens it after a delay
        // still receives the tap.
        for (int i = 0; i < 300 && !offer.activeSelf; i++) Frames(1);
        tapContinue();
        Seconds(1.1f);
        replay();
        Seconds(2.5f);
    }

    // Eating

    EatingMiniGameScript OpenEating()
    {
        // Sets up five food templates and four foods on show, with a 10-second clock that gains
        // one bonus second after every two correct eats.
        SceneManager.LoadScene(3);
        EatingMiniGameScript game = Make<EatingMiniGameScript>("Eating", false);
        game.foodPrefabs = new GameObject[5];
        for (int i = 0; i < 5; i++) game.foodPrefabs[i] = Prefab("Food", typeof(RectTransform));
        game.foodToInit = 4;
        game.timeForLevel = 10;
        game.timeBonus = 1;
        game.itemsToEatToGetBonus = 2;
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    /// <summary>
    /// Eats the first food by its own name, then waits 0.6 seconds so the row can finish moving
    /// before the next eat.
    /// </summary>
    static void EatFirst(EatingMiniGameScript game)
    {
        game.Eat(game.foodHolder.GetChild(0).name);
        Seconds(0.6f);
    }

    [Fact]
    public void EatingCountsMatchingFoodAndKeepsTheBestScore()
    {
        EatingMiniGameScript game = OpenEating();
        Assert.True(game.tapToStartMenu.activeSelf);
        Assert.Equal(4, game.foodHolder.childCount);

        // After 2.1 seconds the clock reads 8. Two matching eats score 2 and add the bonus second,
        // giving 9, and the row is refilled to four foods.
        game.StartGame();
        Seconds(2.1f);
        Assert.Equal("8", game.timerDisplay.text);
        EatFirst(game);
        game.Eat(game.foodHolder.GetChild(0).name);
        Assert.Equal("2", game.currentScoreDisplay.text);
        Assert.Equal("9", game.timerDisplay.text);
        Assert.Equal(4, game.foodHolder.childCount);
        // Ten more seconds run the clock out. Game over shows score 2 and stores it as the best.
        Seconds(10f);

        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("2", game.settingsCurrentScore.text);
        Assert.Equal(2, PlayerPrefs.GetInt("bestScoreForEating"));
        game.Back();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WrongFoodCostsTimeUntilTheGameEndsAndABetterBestScoreStays()
    {
        PlayerPrefs.SetInt("bestScoreForEating", 5);
        EatingMiniGameScript game = OpenEating();
        game.StartGame();
        EatFirst(game);
        // The wrong pick is whichever of Pie and Apple the first food is not named.
        string wrong = game.foodHolder.GetChild(0).name == "Pie" ? "Apple" : "Pie";

        // Four wrong picks take the clock from 10 to 2, two seconds each, and a fifth ends the
        // game. The lower score of 1 leaves the stored best at 5.
        for (int i = 0; i < 4; i++) game.Eat(wrong);
        Assert.Equal("2", game.timerDisplay.text);
        Assert.False(game.gameOverMenu.activeSelf);
        game.Eat(wrong);

        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("1", game.settingsCurrentScore.text);
        Assert.Equal("5", game.settingsBestScore.text);
        Assert.Equal(5, PlayerPrefs.GetInt("bestScoreForEating"));
    }

    [Fact]
    public void EatingTimerTicksOnceAfterAQuickResumeAndRunsInAGameStartedFromThePause()
    {
        EatingMiniGameScript game = OpenEating();
        game.StartGame();
        // Paused after 1.5 seconds and resumed, the clock reads 8 after 1.3 more seconds. A new
        // game started from the pause restarts the clock, so 1.1 seconds later it reads 9.
        Seconds(1.5f);
        Escape();
        game.Resume();
        Seconds(1.3f);
        Assert.Equal("8", game.timerDisplay.text);

        Escape();
        game.StartGame();
        Seconds(1.1f);
        Assert.Equal("9", game.timerDisplay.text);
    }

    [Fact]
    public void EatingCountsTheFirstTapOfANewGameAfterOneEndedMidSlide()
    {
        EatingMiniGameScript game = OpenEating();
        game.StartGame();
        // Only one frame passes after the eat, so the game ends while the row is still moving. The
        // new game's first eat must still score 1.
        game.Eat(game.foodHolder.GetChild(0).name);
        Frames(1);
        string wrong = game.foodHolder.GetChild(0).name == "Pie" ? "Apple" : "Pie";
        for (int i = 0; i < 5; i++) game.Eat(wrong);
        Assert.True(game.gameOverMenu.activeSelf);

        game.StartGame();
        game.Eat(game.foodHolder.GetChild(0).name);
        Assert.Equal("1", game.currentScoreDisplay.text);
    }

    // Pong

    PongMiniGameScript OpenPong()
    {
        SceneManager.LoadScene(4);
        MakeCamera();
        // Sets up the paddle with three inactive balls tagged Ball and one sprite. Balls come into
        // play by being activated.
        PongMiniGameScript pong = Make<PongMiniGameScript>("Paddle", false);
        pong.gameObject.AddComponent<Rigidbody2D>();
        pong.balls = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            pong.balls[i] = Inactive("Ball", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D)).transform;
            pong.balls[i].tag = "Ball";
        }
        pong.ballSprites = new[] { new Sprite() };
        pong.gameObject.SetActive(true);
        Frames(1);
        return pong;
    }

    static int BallsInPlay(PongMiniGameScript pong)
    {
        return pong.balls.Count(ball => ball.gameObject.activeSelf);
    }

    static void HitPaddle(PongMiniGameScript pong, int times)
    {
        // Every hit is a collision from the first active ball, so extra balls in play do not
        // change which ball is used.
        for (int i = 0; i < times; i++) Collide(pong, pong.balls.First(ball => ball.gameObject.activeSelf));
    }

    static void LoseAllLives(PongMiniGameScript pong)
    {
        // Three collisions on the bottom's PongDeathScript use up the three lives.
        PongDeathScript bottom = Make<PongDeathScript>("Bottom");
        Frames(1);
        for (int i = 0; i < 3; i++) Collide(bottom, pong.balls.First(ball => ball.gameObject.activeSelf));
    }

    [Fact]
    public void PongScoresPaddleHitsAndPaysTheScoreAtGameOver()
    {
        Wallet(100, 5);
        PongMiniGameScript pong = OpenPong();
        pong.StartGame();
        Assert.Equal(1, BallsInPlay(pong));

        // The paddle follows the pointer's x: pressing at x 0 and dragging to 0.5 leaves it at
        // 0.5.
        Hold(Screen(0f, -3f), 0.1f);
        Hold(Screen(0.5f, -3f));
        Release();
        Assert.Equal(0.5f, pong.transform.position.x, 3);
        HitPaddle(pong, 12);
        Assert.Equal("12", pong.score.text);
        // Twelve hits score 12. Game over pays 12 coins and 1 gem, so the saved totals are 100 +
        // 12 and 5 + 1.
        LoseAllLives(pong);

        Assert.Equal("0", pong.lifes.text);
        Assert.True(pong.gameOverMenu.activeSelf);
        Assert.Equal("12", pong.gameOverCoindDispay.text);
        Assert.Equal("1", pong.gameOverDiamondDispay.text);
        AssertSaved(112, 6);
        pong.GoHome();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PongOffersTheContinueAgainAfterReplay()
    {
        AdManager ads = Make<AdManager>();
        PongMiniGameScript pong = OpenPong();
        pong.StartGame();
        // With a video ready, losing opens the continue offer, which gives way to game over after
        // 3.5 seconds. After Replay, the offer must appear again.
        ads.IzAS_statusRewardVideo();
        LoseAllLives(pong);
        Assert.True(pong.secondChanceMenu.activeSelf);
        Seconds(3.5f);
        Assert.True(pong.gameOverMenu.activeSelf);

        pong.Replay();
        ads.IzAS_statusRewardVideo();
        LoseAllLives(pong);

        Assert.True(pong.secondChanceMenu.activeSelf);
        Assert.False(pong.gameOverMenu.activeSelf);
    }

    [Fact]
    public void PongContinueTappedInTheOffersLastSecondPlaysOnAndPaysOnce()
    {
        Wallet(0, 0);
        AdManager ads = Make<AdManager>();
        PongMiniGameScript pong = OpenPong();
        pong.StartGame();
        // Four hits, then a late continue restores three lives. Two more hits and a second loss
        // pay 6 coins, and only once.
        HitPaddle(pong, 4);
        ContinueLate(ads, pong.secondChanceMenu, () => LoseAllLives(pong), pong.Continue);
        Assert.False(pong.gameOverMenu.activeSelf);
        Assert.Equal("3", pong.lifes.text);

        HitPaddle(pong, 2);
        LoseAllLives(pong);
        Assert.Equal("6", pong.gameOverCoindDispay.text);
        AssertSaved(6, 0);
    }

    [Fact]
    public void PongAddsABallEveryEightHitsPerBallUpToThree()
    {
        PongMiniGameScript pong = OpenPong();
        pong.StartGame();

        // A ball is added every eight hits per ball in play. Hit 8 brings a second ball and hit
        // 24, sixteen later, brings a third; no fourth ever comes. The total is 7 + 1 + 15 + 1 +
        // 40 = 64.
        HitPaddle(pong, 7);
        Assert.Equal(1, BallsInPlay(pong));
        HitPaddle(pong, 1);
        Assert.Equal(2, BallsInPlay(pong));
        HitPaddle(pong, 15);
        Assert.Equal(2, BallsInPlay(pong));
        HitPaddle(pong, 1);
        Assert.Equal(3, BallsInPlay(pong));
        HitPaddle(pong, 40);
        Assert.Equal(3, BallsInPlay(pong));
        Assert.Equal("64", pong.score.text);
    }

    // SpaceShooter

    SpaceShooterScript OpenSpaceShooter()
    {
        SceneManager.LoadScene(5);
        MakeCamera();
        // Places the ship at (0, -5) with three inactive bullets and three inactive meteors. The
        // meteor sprite and explosion arrays hold one entry each.
        SpaceShooterScript ship = Make<SpaceShooterScript>("Player", false);
        ship.gameObject.AddComponent<SpriteRenderer>();
        ship.gameObject.AddComponent<BoxCollider2D>();
        ship.transform.position = new Vector3(0f, -5f);
        ship.bullets = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            ship.bullets[i] = Inactive("Bullet", typeof(BoxCollider2D), typeof(BulletScript)).transform;
            ship.bullets[i].tag = "Ball";
        }
        ship.meteors = new GameObject[3];
        for (int i = 0; i < 3; i++) ship.meteors[i] = Inactive("Meteor", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(MeteorScript));
        ship.meteorSprites = new[] { new Sprite() };
        ship.meteorExplosionParticles = new[] { new GameObject("Explosion") };
        ship.gameObject.SetActive(true);
        Frames(1);
        return ship;
    }

    static GameObject FirstMeteor(SpaceShooterScript ship)
    {
        return ship.meteors.First(meteor => meteor.activeSelf);
    }

    static void ShootDown(GameObject meteor, SpaceShooterScript ship)
    {
        // Fires up to three bullet hits, stopping as soon as the meteor is gone.
        for (int i = 0; i < 3 && meteor.activeSelf; i++) Trigger(meteor.transform, ship.bullets[0]);
    }

    static void CrashIntoShip(SpaceShooterScript ship)
    {
        // Three times over, waits 1.1 seconds for a meteor to be active and sends it into the
        // ship, using up the three lives.
        for (int i = 0; i < 3; i++)
        {
            Seconds(1.1f);
            Trigger(FirstMeteor(ship).transform, ship);
        }
    }

    [Fact]
    public void SpaceShooterFiresWhileHeldScoresMeteorsAndPaysAfterTheLastLife()
    {
        Wallet(100, 5);
        SpaceShooterScript ship = OpenSpaceShooter();
        ship.StartGame();

        // Held at the ship and then dragged to x 0.5 for 1.2 seconds, the ship follows, bullets
        // become active and the shooting sound plays.
        Hold(Screen(0f, -5f), 0.1f);
        Hold(Screen(0.5f, -5f), 1.2f);
        Assert.Equal(0.5f, ship.transform.position.x, 3);
        Assert.Contains(ship.bullets, bullet => bullet.gameObject.activeSelf);
        Assert.Contains(ship.shootingSound, ship.effectsAsrc.oneShots);
        ShootDown(FirstMeteor(ship), ship);
        Assert.Equal("1", ship.scoreDisplay.text);
        // One meteor gives 1 point, which is paid as 1 coin when the third crash ends the game.
        CrashIntoShip(ship);

        Assert.Equal("0", ship.livesDisplay.text);
        Assert.True(ship.gameOverMenu.activeSelf);
        Assert.Equal("1", ship.gameOverCoindDispay.text);
        AssertSaved(101, 5);
        ship.GoHome();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADiamondMeteorPaysAGemInsteadOfAPoint()
    {
        Wallet(0, 0);
        SpaceShooterScript ship = OpenSpaceShooter();
        ship.StartGame();
        // Shoots meteors until one with the diamond sprite is hit, up to 200. Every meteor except
        // the diamond scores a point, so the score and the saved coins are both shot - 1.
        int shot = 0;
        GameObject meteor;
        do
        {
            Seconds(1.1f);
            meteor = FirstMeteor(ship);
            ShootDown(meteor, ship);
            shot++;
        } while (meteor.GetComponent<SpriteRenderer>().sprite != ship.diamondSprite && shot < 200);

        Assert.Equal("1", ship.diamondsDisplay.text);
        Assert.Equal((shot - 1).ToString(), ship.scoreDisplay.text);
        CrashIntoShip(ship);
        Assert.Equal("1", ship.gameOverDiamondDispay.text);
        AssertSaved(shot - 1, 1);
    }

    [Fact]
    public void SpaceShooterContinueTappedInTheOffersLastSecondPlaysOnWithoutPaying()
    {
        Wallet(0, 0);
        AdManager ads = Make<AdManager>();
        SpaceShooterScript ship = OpenSpaceShooter();
        ship.StartGame();
        Seconds(1.1f);
        ShootDown(FirstMeteor(ship), ship);
        ContinueLate(ads, ship.secondChanceMenu, () => CrashIntoShip(ship), ship.Continue);

        Assert.False(ship.gameOverMenu.activeSelf);
        Assert.Equal("3", ship.livesDisplay.text);
        // A late continue returns three lives and leaves the static totals untouched.
        Assert.Equal((0, 0), (CoinAndLevelManager.totalCoins, CoinAndLevelManager.totalGems));
    }

    [Fact]
    public void SpaceShooterContinueWhoseVideoFailsPaysOnceAndAReplayPlaysOn()
    {
        Wallet(0, 0);
        AdManager ads = Make<AdManager>();
        MakePopupsInTheMainScene();
        SpaceShooterScript ship = OpenSpaceShooter();
        ship.StartGame();
        Seconds(1.1f);
        ShootDown(FirstMeteor(ship), ship);
        ContinueFailsThenReplay(ads, ship.secondChanceMenu, () => CrashIntoShip(ship), ship.Continue, ship.Replay);

        Assert.False(ship.gameOverMenu.activeSelf);
        // The failed video ends the game once, paying the single point, and after the replay no
        // game over is showing.
        AssertSaved(1, 0);
    }

    [Theory]
    [InlineData("falls past the bottom")]
    [InlineData("hits the ship")]
    [InlineData("is on screen at game over")]
    public void ADiamondMeteorGoneUnshotLetsAnotherDiamondCome(string way)
    {
        SpaceShooterScript ship = OpenSpaceShooter();
        // Nine more meteors bring the pool to twelve.
        for (int i = 0; i < 9; i++) Add(ref ship.meteors, Inactive("Meteor", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(MeteorScript)));
        ship.StartGame();
        GameObject diamond = NextDiamond(ship);
        // The diamond leaves play in one of three ways: it hits the ship, it falls past the bottom
        // on its own, or it is still on screen when three other meteors end the game and Replay
        // starts again. Up to 300 frames are then allowed for it to go inactive.
        if (way == "hits the ship") Trigger(diamond.transform, ship);
        if (way == "is on screen at game over")
        {
            for (int i = 0; i < 3; i++) Trigger(ship.meteors.First(meteor => meteor.activeSelf && meteor != diamond).transform, ship);
            ship.Replay();
        }
        for (int i = 0; i < 300 && diamond.activeSelf; i++) Frames(1);

        Assert.NotNull(NextDiamond(ship));
    }

    /// <summary>
    /// Checks once a second, for up to 300 seconds, for an active meteor with the diamond sprite,
    /// and returns null if none appears.
    /// </summary>
    static GameObject NextDiamond(SpaceShooterScript ship)
    {
        for (int i = 0; i < 300; i++)
        {
            Seconds(1f);
            GameObject diamond = ship.meteors.FirstOrDefault(meteor => meteor.activeSelf && meteor.GetComponent<SpriteRenderer>().sprite == ship.diamondSprite);
            if (diamond != null) return diamond;
        }
        return null;
    }

    // Snake-vs-Block

    SnakeControl head;

    /// <summary>
    /// Builds the snake under a Snake parent with a Gap child at y -0.5. The head's level generator
    /// is replaced with the camera's SnakeCamControl. Two groups of five blocks are created, each
    /// block with a Number text, plus five eatables tagged Ball.
    /// </summary>
    SnakeCamControl OpenSnake()
    {
        SceneManager.LoadScene(7);
        var snake = new GameObject("Snake");
        head = Make<SnakeControl>("Head", false);
        // The head's existing level generator object is destroyed so the camera's SnakeCamControl
        // can take its place.
        UnityEngine.Object.Destroy(head.levelGenerator.gameObject);
        head.transform.SetParent(snake.transform);
        new GameObject("Gap").transform.position = new Vector3(0f, -0.5f);
        GameObject.Find("Gap").transform.SetParent(snake.transform);
        head.bodyPrefab = Prefab("Body", typeof(FollowParent));
        head.playerY = -2f;
        head.playeryerSpeed = 10f;

        SnakeCamControl game = Make<SnakeCamControl>("Main Camera", false);
        game.gameObject.AddComponent<Camera>();
        game.tag = "MainCamera";
        head.levelGenerator = game;
        game.snakeHead = head.transform;
        game.blockSprite = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
        game.blocksGroups = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            game.blocksGroups[i] = new GameObject("Blocks").transform;
            for (int j = 0; j < 5; j++)
            {
                var block = new GameObject("Block", typeof(SpriteRenderer), typeof(BoxCollider2D)) { tag = "hehe" };
                block.transform.SetParent(game.blocksGroups[i]);
                new GameObject("Number", typeof(TextMesh)).transform.SetParent(block.transform);
            }
        }
        game.eatables = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            game.eatables[i] = new GameObject("Eatable", typeof(SpriteRenderer), typeof(CircleCollider2D)).transform;
            game.eatables[i].tag = "Ball";
        }
        head.gameObject.SetActive(true);
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    /// <summary>
    /// Relies on every block being named with an integer. Passing true returns the lowest-numbered
    /// block and false the highest.
    /// </summary>
    static Transform Cheapest(Transform blocks, bool cheapest)
    {
        var ordered = blocks.Cast<Transform>().OrderBy(block => int.Parse(block.name));
        return cheapest ? ordered.First() : ordered.Last();
    }

    [Fact]
    public void SnakeGrowsOnBallsBreaksBlocksAndPaysTheScoreWhenItRunsOut()
    {
        Wallet(100, 5);
        SnakeCamControl game = OpenSnake();
        game.StartGame();
        Frames(1);
        Assert.Equal("5", game.lifesDisplay.text);

        // Holding at x 2 for a second brings the head to within 0.2 of that point.
        Hold(Screen(2f, 0f), 1f);
        Release();
        Assert.InRange(head.transform.position.x, 1.8f, 2.2f);
        Transform ball = game.eatables.First(eatable => eatable.gameObject.activeSelf && eatable.name != "Diamond");
        Trigger(head, ball);
        Frames(1);
        // A ball adds its number to the five starting lives and 1 to the score. A block subtracts
        // its number and adds another point.
        Assert.Equal((5 + int.Parse(ball.name)).ToString(), game.lifesDisplay.text);
        Assert.Equal("1", game.scoreDisplay.text);
        Transform block = Cheapest(game.blocksGroups[0], true);
        int lives = 5 + int.Parse(ball.name) - int.Parse(block.name);
        Trigger(head, block);
        Seconds(2f);
        Assert.False(block.gameObject.activeSelf);
        Assert.Equal(lives.ToString(), game.lifesDisplay.text);
        Assert.Equal("2", game.scoreDisplay.text);
        // The highest block of the second group takes the remaining lives, which ends the game and
        // pays the score of 2, giving 100 + 2.
        Trigger(head, Cheapest(game.blocksGroups[1], false));
        Seconds(3f);

        Assert.Equal("0", game.lifesDisplay.text);
        Assert.True(game.gameOverMenu.activeSelf);
        AssertSaved(102, 5);
        game.LoadScene(2);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AGeneratedDiamondIsEatenAsADiamondAndPaidAsAGem()
    {
        Wallet(0, 0);
        SnakeCamControl game = OpenSnake();
        game.StartGame();
        Transform diamond = null;
        // Regenerates up to 1000 times until an eatable after the first shows the diamond sprite.
        // Eating the diamond counts a gem but changes neither score nor lives.
        for (int tries = 0; diamond == null && tries < 1000; tries++)
        {
            game.GenerateEatables();
            diamond = game.eatables.Skip(1).FirstOrDefault(eatable => eatable.gameObject.activeSelf && eatable.GetComponent<SpriteRenderer>().sprite == game.diamondSprite);
        }
        Assert.Equal("Diamond", diamond.name);

        Trigger(head, diamond);
        Frames(1);
        Assert.False(diamond.gameObject.activeSelf);
        Assert.Equal("1", game.diamondsDisplay.text);
        Assert.Equal("0", game.scoreDisplay.text);
        Assert.Equal("5", game.lifesDisplay.text);
        Trigger(head, Cheapest(game.blocksGroups[0], false));
        Seconds(3f);

        Assert.Equal("1", game.gameOverDiamondDispay.text);
        AssertSaved(0, 1);
    }

    [Fact]
    public void SnakeContinueTappedInTheOffersLastSecondPlaysOnWithoutPaying()
    {
        AdManager ads = Make<AdManager>();
        SnakeCamControl game = OpenSnake();
        game.StartGame();
        Frames(1);
        // A late continue leaves neither menu up and writes no coins key.
        ContinueLate(ads, game.secondChanceMenu, () => Trigger(head, Cheapest(game.blocksGroups[0], false)), game.Continue);

        Assert.False(game.gameOverMenu.activeSelf);
        Assert.False(game.secondChanceMenu.activeSelf);
        Assert.False(PlayerPrefs.HasKey("coins"));
    }

    [Fact]
    public void SnakeContinueWhoseVideoFailsEndsTheGameOnceAndAReplayPlaysOn()
    {
        AdManager ads = Make<AdManager>();
        MakePopupsInTheMainScene();
        SnakeCamControl game = OpenSnake();
        game.StartGame();
        Frames(1);
        ContinueFailsThenReplay(ads, game.secondChanceMenu, () => Trigger(head, Cheapest(game.blocksGroups[0], false)), game.Continue, game.Replay);

        Assert.False(game.gameOverMenu.activeSelf);
        // After the failed video and the replay, gameOn is true again and no game over is showing.
        Assert.True(SnakeCamControl.gameOn);
    }

    // Football

    FootballScript OpenFootball()
    {
        // Places the two players at x 5 and x -5, gives the ball a Rigidbody2D, and adds two
        // Result children under the game-over menu.
        SceneManager.LoadScene(8);
        MakeCamera();
        FootballScript football = Make<FootballScript>("Football", false);
        football.playerOne = MakeFootballPlayer("Player1", 5f);
        football.playerTwo = MakeFootballPlayer("Player2", -5f);
        football.ball = Make<FootballBallScript>("Ball").transform;
        football.ball.gameObject.AddComponent<Rigidbody2D>();
        for (int i = 0; i < 2; i++) new GameObject("Result").transform.SetParent(football.gameOverMenu.transform);
        football.gameObject.SetActive(true);
        Frames(1);
        return football;
    }

    static FootballPlayerScript MakeFootballPlayer(string name, float x)
    {
        FootballPlayerScript player = Make<FootballPlayerScript>(name);
        player.gameObject.AddComponent<Rigidbody2D>();
        player.transform.position = new Vector3(x, 0f);
        return player;
    }

    static void Goals(FootballScript football, string goal, int count)
    {
        // Each goal is a fresh object with the goal's name and a collider, sent to the ball as a
        // trigger. The name decides which side scores.
        for (int i = 0; i < count; i++) Trigger(football.ball, new GameObject(goal, typeof(BoxCollider2D)).transform);
    }

    [Fact]
    public void FootballMovesTheDraggedPlayerCountsGoalsAndPaysAWinOverTheComputer()
    {
        Wallet(100, 5);
        FootballScript football = OpenFootball();
        // Against the computer, the ball starts moving at once and only player one follows a drag;
        // player two stays at (-5, 0).
        football.StartGame(true);
        Assert.NotEqual(Vector2.zero, football.ball.GetComponent<Rigidbody2D>().velocity);

        football.playerOne.OnDrag(new PointerEventData { position = Screen(4f, 2f) });
        football.playerTwo.OnDrag(new PointerEventData { position = Screen(-4f, 2f) });
        Assert.Equal(new Vector3(4f, 2f), football.playerOne.transform.position);
        Assert.Equal(new Vector3(-5f, 0f), football.playerTwo.transform.position);
        // A right goal counts toward the first figure and left goals toward the second. Three left
        // goals end the match as a win, paying 25 coins and 1 gem.
        Goals(football, "RightGoal", 1);
        Goals(football, "LeftGoal", 3);

        Assert.Equal("1 : 3", football.score.text);
        Assert.Equal("You Win", football.winLoseText.text);
        Assert.True(football.gameOverMenu.activeSelf);
        AssertSaved(125, 6);
        football.GoHome();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true, 50, 2)]
    [InlineData(false, 25, 1)]
    public void FootballVideoRewardPaysOnlyAfterThePhoneReportsItWatched(bool watched, int coins, int gems)
    {
        Wallet(0, 0);
        AdManager ads = Make<AdManager>();
        PopUpManagerScript popups = MakePopupsInTheMainScene();
        FootballScript football = OpenFootball();
        football.canvasRect.name = "Canvas";
        football.StartGame(true);
        // With a video ready, a won match shows the watch button, and WatchVideo calls
        // ShowRewardVide0. Only a watched report doubles the pay to 50 coins and 2 gems; otherwise
        // a notification popup appears.
        ads.IzAS_statusRewardVideo();
        Goals(football, "LeftGoal", 3);
        Assert.True(football.watchVideoButton.activeSelf);

        football.WatchVideo();
        Assert.Contains("ShowRewardVide0", AndroidJavaObject.Calls);
        if (watched) ads.IzAS_OdgledaoVideo();
        Seconds(0.6f);

        AssertSaved(coins, gems);
        Assert.Equal(coins.ToString(), football.gameOverCoindDispay.text);
        Assert.False(football.watchVideoButton.activeSelf);
        Assert.Equal(!watched, popups.newNotificationPopup != null);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true, "RightGoal", "You Lose")]
    [InlineData(false, "RightGoal", "Yellow Player Wins")]
    [InlineData(false, "LeftGoal", "Blue Player Wins")]
    public void FootballPaysNothingForALossOrATwoPlayerMatch(bool againstComputer, string goal, string result)
    {
        // A loss to the computer, or any two-player result, pays nothing, shows no video button
        // and saves no coins key.
        Wallet(100, 5);
        FootballScript football = OpenFootball();
        football.StartGame(againstComputer);

        Goals(football, goal, 3);

        Assert.Equal(result, againstComputer ? football.winLoseText.text : football.playerWinsText.text);
        Assert.True(football.gameOverMenu.activeSelf);
        Assert.False(football.watchVideoButton.activeSelf);
        Assert.Equal(100, CoinAndLevelManager.totalCoins);
        Assert.False(PlayerPrefs.HasKey("coins"));
    }

    [Fact]
    public void FootballEscapeResumesAPauseAndOpensTheExitMenuAfterTheMatch()
    {
        FootballScript football = OpenFootball();
        football.StartGame(true);
        // During play, Escape pauses with the exit menu at time scale 0, and a second Escape
        // resumes. After the match, Escape toggles the menu without touching the time scale.
        Escape();
        Assert.True(football.exitMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Escape();
        Assert.False(football.exitMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Goals(football, "LeftGoal", 3);
        Escape();
        Assert.True(football.exitMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Escape();
        Assert.False(football.exitMenu.activeSelf);
    }

    // Stack

    StackMain OpenStack()
    {
        SceneManager.LoadScene(9);
        // Puts the stack script on the camera. Each corner sits at x ±5, with a From child at its
        // origin and a To child at -2x, which places To at the mirror point: from the corner at
        // -5, a block slides to +5.
        StackMain stack = Make<StackMain>("Main Camera", false);
        stack.cube = WithCubeMesh(new GameObject("Cube", typeof(MeshFilter), typeof(MeshRenderer)));
        stack.cubesParent = WithCubeMesh(new GameObject("Stack", typeof(MeshFilter), typeof(MeshRenderer))).transform;
        stack.cubePrefab = WithCubeMesh(Prefab("Block", typeof(MeshFilter), typeof(MeshRenderer), typeof(CubeScript)));
        stack.cubeFalloffPrefab = WithCubeMesh(Prefab("FallOff", typeof(MeshFilter), typeof(MeshRenderer)));
        Transform[] corners = { stack.leftUp, stack.leftDown, stack.rightUp, stack.rightDown };
        for (int i = 0; i < 4; i++)
        {
            float x = i < 2 ? -5f : 5f;
            corners[i].SetParent(stack.cubePositions);
            corners[i].localPosition = new Vector3(x, 0f, 0f);
            new GameObject("From").transform.SetParent(corners[i], false);
            new GameObject("To").transform.SetParent(corners[i], false);
            corners[i].GetChild(1).localPosition = new Vector3(-2f * x, 0f, 0f);
        }
        stack.gameObject.SetActive(true);
        Frames(1);
        return stack;
    }

    /// <summary>
    /// Gives the mesh a 24-entry vertex array, so any code that reads or rewrites the vertices
    /// finds an array of that length.
    /// </summary>
    static GameObject WithCubeMesh(GameObject block)
    {
        block.GetComponent<MeshFilter>().mesh.vertices = new Vector3[24];
        return block;
    }

    /// <summary>
    /// The player taps once the block is within that much of the one below (over the stack) or
    /// past it; short frames let a tap land whole, so the next block, sized under it, is as wide.
    /// </summary>
    static void PlaceBlock(bool overTheStack, float within = 0.4f)
    {
        Transform block = UnityEngine.Object.FindObjectOfType<CubeScript>().transform;
        // Steps frames of 1/1200 second, at most 3600 of them (three seconds), until the block's
        // distance from the centre matches overTheStack. It then taps in one more such frame and
        // waits 2.1 seconds for the next block.
        for (int i = 0; i < 3600 && (Mathf.Abs(block.localPosition.x) < within) != overTheStack; i++) Frames(1, 1f / 1200f);
        Tap(1f / 1200f);
        Seconds(2.1f);
    }

    [Fact]
    public void StackScoresBlocksDroppedOnTheTowerAndPaysWhenOneMisses()
    {
        Wallet(100, 5);
        StackMain stack = OpenStack();
        stack.StartGame();
        Seconds(0.6f);

        // A block over the tower scores 1. A block dropped past it scores nothing, ends the game
        // and pays 1 coin.
        PlaceBlock(true);
        Assert.Equal("1", stack.scoreDisplay.text);
        Assert.False(stack.gameOverMenu.activeSelf);
        PlaceBlock(false);

        Assert.Equal("1", stack.scoreDisplay.text);
        Assert.True(stack.gameOverMenu.activeSelf);
        Assert.Equal("1", stack.gameOverCoindDispay.text);
        AssertSaved(101, 5);
        stack.GoHome();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StackBlockSlidingAlongZTurnsBackBeforeTheFarEnd()
    {
        StackMain stack = OpenStack();
        foreach (Transform corner in new[] { stack.leftUp, stack.leftDown, stack.rightUp, stack.rightDown })
        {
            // Moves each corner's offset from x to z and mirrors its To child the same way, so
            // blocks slide along z. After 2.5 seconds the block must still be within 4 units of
            // the centre.
            corner.localPosition = new Vector3(0f, 0f, corner.localPosition.x);
            corner.GetChild(1).localPosition = new Vector3(0f, 0f, -2f * corner.localPosition.z);
        }
        stack.StartGame();
        Seconds(0.6f);
        Transform block = UnityEngine.Object.FindObjectOfType<CubeScript>().transform;
        Seconds(2.5f);
        Assert.True(Mathf.Abs(block.position.z) < 4f);
    }

    [Fact]
    public void StackVideoPaysTheScoreAndGemsASecondTime()
    {
        Wallet(0, 0);
        AdManager ads = Make<AdManager>();
        StackMain stack = OpenStack();
        stack.StartGame();
        Seconds(0.6f);
        // Ten near-exact drops score 10, which game over pays as 10 coins and 1 gem. A watched
        // video pays the same again, for totals of 20 and 2.
        for (int i = 0; i < 10; i++) PlaceBlock(true, 0.01f);
        ads.IzAS_statusRewardVideo();
        PlaceBlock(false);
        AssertSaved(10, 1);
        Assert.True(stack.watchVideoButton.activeSelf);

        stack.WatchVideo();
        ads.IzAS_OdgledaoVideo();
        Seconds(0.6f);

        AssertSaved(20, 2);
        Assert.Equal("20", stack.gameOverCoindDispay.text);
        Assert.Equal("2", stack.gameOverDiamondDispay.text);
    }
}
