/*
 * Plays seven mini-games end to end through their own controls. Each builder makes the game's main
 * component inactive, wires its lists and child objects, activates it, and often runs a frame. The
 * tests then drive it with simulated frames, seconds, taps, Escape presses and SendMessage calls
 * that stand for physics triggers and collisions. Assertions read the text displays, menus, played
 * clips and the coin and gem totals in PlayerPrefs. The constructor resets the static wallet
 * before each test, so every payout is checked as 100 coins and 5 gems plus the run's earnings.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// FoodSort, DropTheBall, StickHero, ChillySki, BallJump, CubeEscape and GeometryDash, played through
/// their own controls. The wallet starts at 100 coins and 5 gems, as the main scene left it.
/// </summary>
public partial class MoreMiniGameTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one; without it the
    /// static totals from one test would carry into the next and break the 100 + earnings
    /// arithmetic.
    /// </summary>
    public MoreMiniGameTests()
    {
        CoinAndLevelManager.totalCoins = 100;
        CoinAndLevelManager.totalGems = 5;
    }

    // ---------- FoodSort (scene 10) ----------

    [Fact]
    public void FoodSortScoresRightBasketsTakesLivesForMistakesAndPaysAtGameOver()
    {
        // The goal of 10 sorts is never reached here, so no level-up interrupts the run; the
        // one-second waits below match spawnRate 1.
        FoodSortingMain game = FoodSort(new FoodSortLevel { activeButtons = 2, collectsReq = 10, spawnRate = 1f, speed = 2f });
        game.StartGame();
        // One frame lets the first item come out before it is sorted.
        Frames(1);
        // BasketFor picks the basket whose picture shows the item's fruit, so this is a right sort
        // and scores 1.
        game.SortItems(BasketFor(game, game.movingObjects[0]));
        Assert.Equal("1", game.scoreDisplay.text);
        Assert.Contains(game.goodSort, game.effectsAsrc.oneShots);
        game.CollectDiamond();
        Assert.Equal("1", game.diamondDisplay.text);

        Seconds(1f);
        MovingObj second = game.movingObjects[1];
        // With two active baskets, 1 - index swaps 0 and 1 and gives the wrong basket: lives drop
        // from 5 to 4 and the item turns red.
        game.SortItems(1 - BasketFor(game, second));
        Assert.Equal("4", game.lifesDisplay.text);
        Assert.Equal(Color.red, second.GetComponent<Image>().color);

        // A missed item falls into the destroyer at the bottom: a life goes and the next item is the one to sort.
        MovingObjDestroyer bottom = Make<MovingObjDestroyer>();
        // The wrong-sorted item then reaches the bottom and costs another life, 4 to 3.
        bottom.SendMessage("OnTriggerEnter2D", second.GetComponent<BoxCollider2D>());
        Assert.Equal("3", game.lifesDisplay.text);
        Seconds(1f);
        game.SortItems(BasketFor(game, game.movingObjects[2]));
        Assert.Equal("2", game.scoreDisplay.text);
        // Items 3, 4 and 5 all fall unsorted, taking the last three lives (3 to 0), which ends the
        // run.
        for (int missed = 3; missed <= 5; missed++)
        {
            Seconds(1f);
            bottom.SendMessage("OnTriggerEnter2D", game.movingObjects[missed].GetComponent<BoxCollider2D>());
        }

        Assert.True(game.gameOverMenu.activeSelf);
        // Score 2 becomes 2 coins and the collected diamond 1 gem, so the wallet must reach 102
        // coins and 6 gems.
        Assert.Equal("2", game.gameOverCoindDispay.text);
        Assert.Equal("1", game.gameOverDiamondDispay.text);
        AssertHomeAndPaid(game.GoHome, 2, 1);
    }

    [Fact]
    public void FoodSortGoesUpALevelOneSortPastTheGoalAndIgnoresSortsMeanwhile()
    {
        // The first level's goal is 1. Item 0 meets it and item 1 goes one past it at score 2,
        // which starts the change to the second level.
        FoodSortingMain game = FoodSort(
            new FoodSortLevel { activeButtons = 2, collectsReq = 1, spawnRate = 0.5f, speed = 2f },
            new FoodSortLevel { activeButtons = 3, collectsReq = 10, spawnRate = 0.5f, speed = 3f });
        game.StartGame();
        Frames(1);
        game.SortItems(BasketFor(game, game.movingObjects[0]));
        Seconds(0.5f);
        game.SortItems(BasketFor(game, game.movingObjects[1]));
        Seconds(0.5f);
        // Basket 2 belongs to the next level and is still hidden; the test expects this sort to
        // neither score nor cost a life while the level change is pending.
        game.SortItems(2);
        Assert.Equal("2", game.scoreDisplay.text);
        Assert.Equal("5", game.lifesDisplay.text);
        Assert.False(game.categoryButtons[2].gameObject.activeSelf);

        Seconds(0.5f);
        // Half a second later the level-up panel shows, the third basket is active and the items
        // in play are hidden.
        Assert.True(game.levelUpPanel.activeSelf);
        Assert.True(game.categoryButtons[2].gameObject.activeSelf);
        Assert.False(game.movingObjects[0].gameObject.activeSelf);

        // After three more seconds play resumes at the new level's speed of 3, read from the
        // static movingSpeed.
        Seconds(3f);
        Assert.False(game.levelUpPanel.activeSelf);
        Assert.True(game.movingObjects[0].gameObject.activeSelf);
        Assert.Equal(3f, FoodSortingMain.movingSpeed);
        // Host.Errors collects errors logged during the run; an empty list means the level change
        // raised none.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FoodSortKeepsScoringPastTheGoalOfTheLastLevel()
    {
        // With a single level whose goal is 1, scoring must go on past the goal with no next level
        // to switch to.
        FoodSortingMain game = FoodSort(new FoodSortLevel { activeButtons = 2, collectsReq = 1, spawnRate = 0.5f, speed = 2f });
        game.StartGame();
        // Each pass waits a frame, sorts item i, then waits 0.8 seconds so the next item
        // (spawnRate 0.5) is out.
        for (int i = 0; i < 3; i++)
        {
            Frames(1);
            game.SortItems(BasketFor(game, game.movingObjects[i]));
            Seconds(0.8f);
        }
        Assert.Equal("3", game.scoreDisplay.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FoodSortShowsAnInterstitialOnEveryThirdReplay()
    {
        // Replays 1 and 2 show no interstitial, and the third shows exactly one.
        FoodSortingMain game = FoodSort(new FoodSortLevel { activeButtons = 2, collectsReq = 10, spawnRate = 1f, speed = 2f });
        game.StartGame();
        for (int i = 0; i < 2; i++) game.Replay();
        Assert.DoesNotContain("Eclipse_Reklame", AndroidJavaObject.Calls);
        game.Replay();
        // This Assert.Single overload counts only the entries equal to the given name, so other
        // recorded calls don't matter.
        Assert.Single(AndroidJavaObject.Calls, "Eclipse_Reklame");
    }

    static FoodSortingMain FoodSort(params FoodSortLevel[] levels)
    {
        // Built inactive so every list and child is in place before the component runs on
        // activation.
        FoodSortingMain game = Make<FoodSortingMain>(active: false);
        game.levels = levels;
        new GameObject("Baskets", typeof(RectTransform)).transform.SetParent(game.gameMenu);
        Add(ref game.spawnPoints, new GameObject("Spawn", typeof(RectTransform)).GetComponent<RectTransform>());
        // Basket i, its background and comparison picture i all share index i with fruit sprite i;
        // BasketFor depends on this order.
        for (int i = 0; i < 3; i++)
        {
            Sprite fruit = Add(ref game.fruitSprites, new Sprite { name = "Fruit" + i });
            var button = (RectTransform)new GameObject("Basket" + i, typeof(Image)).transform;
            new GameObject("Icon", typeof(Image)).transform.SetParent(button);
            game.categoryButtons.Add(button);
            game.basketBgs.Add((RectTransform)new GameObject("BasketBg" + i, typeof(Image)).transform);
            Image picture = new GameObject("Picture" + i).AddComponent<Image>();
            picture.sprite = fruit;
            game.comparisonImages.Add(picture);
        }
        // Six pooled items cover indices 0 to 5, the most any test here reaches; they start
        // inactive and are tagged "Ball".
        for (int i = 0; i < 6; i++)
        {
            var item = new GameObject("Item" + i, typeof(Image), typeof(BoxCollider2D)) { tag = "Ball" };
            item.SetActive(false);
            Add(ref game.movingObjects, item.AddComponent<MovingObj>());
        }
        game.gameObject.SetActive(true);
        return game;
    }

    static int BasketFor(FoodSortingMain game, MovingObj item)
    {
        // FindIndex gives -1 when no picture shows the item's sprite.
        return game.comparisonImages.FindIndex(picture => picture.sprite == item.GetComponent<Image>().sprite);
    }

    // ---------- DropTheBall (scene 11) ----------

    [Fact]
    public void DropTheBallLaunchesTowardTheTouchBreaksBlocksAndPaysWhenABlockEscapes()
    {
        DropTheBallMain game = DropTheBall();
        game.StartGame();
        // The waits of just over a second come before any input.
        Seconds(1.1f);

        // Pressing at one point, dragging to touch and releasing should launch the ball toward the
        // release point at speed 10 and hide the aiming arrow.
        Vector3 touch = new Vector3(700f, 300f);
        Input.mousePosition = new Vector3(540f, 500f);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.mousePosition = touch;
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
        // Both ends are in world space: the release point goes through the main camera and is
        // taken from the ball's position.
        Vector2 aim = (Vector2)(Camera.main.ScreenToWorldPoint(touch) - game.ball.transform.position);
        Assert.Equal(aim.normalized * 10f, game.ball.velocity);
        Assert.False(game.arrow.gameObject.activeSelf);

        // The ball hits a block as many times as the block shows, which breaks it for a point, or a gem
        // when the block carries one (as StartGame makes one block in ten).
        Break(game, game.balls[0]);
        Assert.False(game.balls[0].gameObject.activeSelf);
        Assert.Equal("1", game.scoreDisplay.text);
        Assert.Contains(game.pointWon, game.effectsAsrc.oneShots);
        // Giving block 1 the gem sprite marks it as a gem block, so breaking it pays a diamond
        // instead of a point.
        game.balls[1].GetComponent<Image>().sprite = game.gemSprite;
        Break(game, game.balls[1]);
        Assert.Equal("1", game.diamondDisplay.text);

        PlayTurnsUntilABlockEscapes(game);
        // After a block escapes, game over shows within 2.1 seconds.
        Seconds(2.1f);

        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("1", game.gameOverCoindDispay.text);
        Assert.Equal("1", game.gameOverDiamondDispay.text);
        AssertHomeAndPaid(game.GoHome, 1, 1);
    }

    [Fact]
    public void DropTheBallPaysOnceWhenSeveralBlocksEscapeInTheSameTurn()
    {
        DropTheBallMain game = DropTheBall();
        game.StartGame();
        Seconds(1.1f);
        // Breaking blocks 0 to 2 scores 3 points.
        for (int i = 0; i < 3; i++) Break(game, game.balls[i]);
        // The next row came in together, so its blocks rise together and escape in the same turn.
        PlayTurnsUntilABlockEscapes(game);
        // Above y 5 counts as escaped, and more than one block must have escaped at once.
        Assert.True(Array.FindAll(game.balls, block => block.transform.position.y > 5f).Length > 1);
        Seconds(2.1f);
        // Three points pay 3 coins once: 100 + 3 = 103 in PlayerPrefs, not a multiple of 3.
        Assert.Equal("3", game.gameOverCoindDispay.text);
        Assert.Equal(103, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void DropTheBallShowsAnInterstitialOnTheThirdReplay()
    {
        DropTheBallMain game = DropTheBall();
        game.StartGame();
        for (int i = 0; i < 2; i++) game.Replay();
        Assert.DoesNotContain("Eclipse_Reklame", AndroidJavaObject.Calls);
        game.Replay();
        Assert.Single(AndroidJavaObject.Calls, "Eclipse_Reklame");
    }

    [Fact]
    public void DropTheBallTapOnThePausedScreenLaunchesNothing()
    {
        DropTheBallMain game = DropTheBall();
        game.StartGame();
        Seconds(1.1f);
        // Escape pauses the game, and the tap that follows must leave the ball at rest.
        Escape();
        Input.mousePosition = new Vector3(700f, 300f);
        Tap();
        Assert.Equal(Vector2.zero, game.ball.velocity);
    }

    static void Break(DropTheBallMain game, UpMovingBalls block)
    {
        // The block's first child Text holds its remaining hits; int.Parse throws if that text is
        // not a whole number.
        int lives = int.Parse(block.transform.GetChild(0).GetComponent<Text>().text);
        // One collision per remaining hit, all from the ball's collider; a block showing 3 takes 3
        // messages.
        for (int hit = 0; hit < lives; hit++) block.SendMessage("OnCollisionEnter2D", new Collision2D(game.ball.GetComponent<CircleCollider2D>()));
    }

    /// <summary>Each time the ball reaches the bottom a new row comes in and every block rises.</summary>
    static void PlayTurnsUntilABlockEscapes(DropTheBallMain game)
    {
        // A fresh bottom collider stands for the floor the ball returns to.
        BottomCollider bottom = Make<BottomCollider>();
        // At most 10 turns, stopping as soon as gameOverX is shown; the final assert fails the
        // test if no block escaped by then.
        for (int turn = 0; turn < 10 && !game.gameOverX.gameObject.activeSelf; turn++)
        {
            bottom.SendMessage("OnCollisionEnter2D", new Collision2D(game.ball.GetComponent<CircleCollider2D>()));
            // Each return to the bottom must leave the ball at rest until the next launch.
            Assert.Equal(Vector2.zero, game.ball.velocity);
            Frames(1);
        }
        Assert.True(game.gameOverX.gameObject.activeSelf);
    }

    static DropTheBallMain DropTheBall()
    {
        // Camera.main finds the enabled camera tagged MainCamera, which the aim check needs for
        // ScreenToWorldPoint.
        MainCamera(new GameObject("Camera"));
        DropTheBallMain game = Make<DropTheBallMain>(active: false);
        var ball = new GameObject("Ball", typeof(Image), typeof(CircleCollider2D));
        ball.transform.position = new Vector3(0f, 4f);
        game.ball = ball.AddComponent<Rigidbody2D>();
        // Start positions at x -2, 0 and 2 (i * 2 - 2 for i = 0, 1, 2).
        for (int i = 0; i < 3; i++) Add(ref game.startPositions, new GameObject("Start" + i).transform).position = new Vector3(i * 2f - 2f, 0f);
        // Thirty blocks, each with a Lives Text child that Break reads.
        for (int i = 0; i < 30; i++)
        {
            var block = new GameObject("Block" + i, typeof(Image));
            new GameObject("Lives", typeof(Text)).transform.SetParent(block.transform);
            Add(ref game.balls, block.AddComponent<UpMovingBalls>());
        }
        game.gameObject.SetActive(true);
        return game;
    }

    // ---------- StickHero (scene 12) ----------

    [Fact]
    public void StickHeroBridgesTheGapScoresTheBonusAndPaysWhenTheStickFallsShort()
    {
        StickHeroScript game = StickHero();
        game.StartGame();
        // Waits 0.6 seconds before holding the screen to grow the stick.
        Seconds(0.6f);
        DropStick(game);
        Transform tip = game.stick.GetChild(0);
        // The tip landing on a Bonus scores 2 points and plays the bonus clip.
        Trigger(tip, "Bonus");
        Assert.Equal("2", game.scoreDisplay.text);
        Assert.Contains(game.bonusPoint, game.effectsAsrc.oneShots);

        Seconds(1f);
        // After a second the stick lies flat at z 270 degrees; the check allows 3 decimal places.
        Assert.Equal(270f, game.stick.eulerAngles.z, 3);
        float start = game.player.position.x;
        Frames(3);
        Assert.True(game.player.position.x > start);
        game.collectableDiamond.gameObject.SetActive(true);
        // The active diamond touching the player is collected for 1 gem and hidden.
        game.player.SendMessage("OnTriggerEnter2D", game.collectableDiamond.GetComponent<BoxCollider2D>());
        Assert.Equal("1", game.diamondDisplay.text);
        Assert.False(game.collectableDiamond.gameObject.activeSelf);
        // Reaching PlatformEnd stops the walk: x no longer changes over three frames.
        Trigger(game.player, "PlatformEnd");
        start = game.player.position.x;
        Frames(3);
        Assert.Equal(start, game.player.position.x);

        // Next stick too short: the player walks to its tip.
        DropStick(game);
        Seconds(1f);
        // The tip touching the Player means the stick fell short.
        Trigger(tip, "Player");
        // Game over follows within 1.6 seconds, paying the 2 earlier points and the gem.
        Seconds(1.6f);
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("2", game.gameOverCoindDispay.text);
        AssertHomeAndPaid(game.GoHome, 2, 1);
    }

    [Theory]
    [InlineData("Platform", "1", false)]
    [InlineData("PlatformEnd", "1", false)]
    [InlineData("Bonus", "2", false)]
    [InlineData("Player", "0", true)]
    public void StickTipScoresOnlyTheFirstThingItLandsOn(string landedOn, string score, bool dies)
    {
        StickHeroScript game = StickHero();
        game.StartGame();
        Seconds(0.6f);
        DropStick(game);
        Transform tip = game.stick.GetChild(0);
        Trigger(tip, landedOn);
        // The tip is deactivated on its first landing, so nothing it touches afterward is counted.
        Assert.False(tip.gameObject.activeSelf);
        Seconds(2f);
        Assert.Equal(score, game.scoreDisplay.text);
        Assert.Equal(dies, game.gameOverMenu.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StickHeroTapWhileWalkingTurnsThePlayerUpsideDownAndAPlatformThenKillsIt()
    {
        StickHeroScript game = StickHero();
        game.StartGame();
        Seconds(0.6f);
        DropStick(game);
        Trigger(game.stick.GetChild(0), "Platform");
        Seconds(1f);
        // Paused by Escape, a tap must not turn the player over (x stays 0).
        Escape();
        Tap();
        Assert.Equal(0f, game.player.eulerAngles.x, 3);
        // The second Escape resumes play; the next tap turns the player upside down to x 180.
        Escape();
        Tap();
        Assert.Equal(180f, game.player.eulerAngles.x, 3);
        // Touching a platform while upside down ends the run, paying the 1 point: 101 coins.
        Trigger(game.player, "Platform");
        Seconds(1.6f);
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal(101, PlayerPrefs.GetInt("coins"));
        Assert.Empty(Host.Errors);
    }

    static StickHeroScript StickHero()
    {
        StickHeroScript game = Make<StickHeroScript>(active: false);
        // Three platforms, each with Top and Bonus children.
        for (int i = 0; i < 3; i++)
        {
            var platform = new GameObject("Platform" + i, typeof(SpriteRenderer));
            new GameObject("Top").transform.SetParent(platform.transform);
            new GameObject("Bonus").transform.SetParent(platform.transform);
            Add(ref game.platforms, platform.transform);
        }
        // The tip sits under the stick, so tests reach it as its first child.
        new GameObject("Tip", typeof(StickTipScript)).transform.SetParent(game.stick);
        game.player.name = "Player";
        game.collectableDiamond.name = "Diamond";
        game.collectableDiamond.gameObject.AddComponent<BoxCollider2D>();
        foreach (Type part in new[] { typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(StickHeroPlayerScript) })
            game.player.gameObject.AddComponent(part);
        // Gaps between platforms range from 2 to 4, scales from 0.5 to 1.5, and every platform
        // sits at y -3.
        game.minXplatformDistance = 2f;
        game.maxXplatformDistance = 4f;
        game.minPlatformScale = 0.5f;
        game.maxPlatformScale = 1.5f;
        game.platformYpos = -3f;
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    /// <summary>Holds the screen while the stick grows, then lets go.</summary>
    static void DropStick(StickHeroScript game)
    {
        Input.SetMouseButton(0, true);
        Seconds(0.3f);
        // After 0.3 seconds held, the stick must have grown past scale 1 before it is released.
        Assert.True(game.stick.localScale.y > 1f);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    // ---------- ChillySki (scene 13) ----------

    [Fact]
    public void ChillySkiTurnsOnTapsScoresSecondsAndTreesAndPaysOnTheWall()
    {
        ChillySkiMain game = ChillySki();
        game.StartGame();
        float side = game.playerRB.velocity.x;
        // The skier starts moving sideways at 2 in either direction.
        Assert.Equal(2f, Mathf.Abs(side));
        Tap();
        // A tap reverses the sideways speed, and flipX is on exactly when the skier started moving
        // left, so now moves right.
        Assert.Equal(-side, game.playerRB.velocity.x);
        Assert.Equal(side < 0f, game.playerRB.GetComponent<SpriteRenderer>().flipX);

        Seconds(2.5f);
        // 2.5 seconds gives 2 points, one per whole second.
        Assert.Equal("2", game.scoreDisplay.text);
        // Passing a Border adds a point (3); a Diamond adds a gem.
        Trigger(game.playerRB, "Border");
        Assert.Equal("3", game.scoreDisplay.text);
        Trigger(game.playerRB, "Diamond");
        Assert.Equal("1", game.diamondDisplay.text);

        // Hitting the LeftWall ends the run at once and pays 3 coins and 1 gem.
        Trigger(game.playerRB, "LeftWall");
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("3", game.gameOverCoindDispay.text);
        AssertHomeAndPaid(game.GoHome, 3, 1);
    }

    [Fact]
    public void ChillySkiOffersAContinueForThreeFrozenSecondsWhenAVideoIsReady()
    {
        ChillySkiMain game = ChillySki();
        game.StartGame();
        Seconds(1.5f);
        // Sending IzAS_statusRewardVideo to the AdManager first makes the Death trigger offer a
        // continue instead of ending the run.
        Make<AdManager>().SendMessage("IzAS_statusRewardVideo");
        Trigger(game.playerRB, "Death");
        Assert.True(game.secondChanceMenu.activeSelf);
        // The offer freezes the skier at zero speed.
        Assert.Equal(Vector2.zero, game.playerRB.velocity);

        Seconds(1.5f);
        // Halfway through the three seconds the fill reads 0.5 (checked to 1 decimal), and the
        // score stays 1 while frozen.
        Assert.Equal(0.5f, game.secondChanceFill.fillAmount, 1);
        Assert.Equal("1", game.scoreDisplay.text);
        Assert.False(game.gameOverMenu.activeSelf);

        Seconds(1.6f);
        // At 3.1 seconds the offer has expired, the run ends, and the 1 point is paid: 101 coins.
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal(101, PlayerPrefs.GetInt("coins"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChillySkiContinueTappedInTheOffersLastSecondSkisOnWithoutPaying()
    {
        ChillySkiMain game = ChillySki();
        game.StartGame();
        Seconds(1.5f);
        ContinueLate(Make<AdManager>(), game.secondChanceMenu, () => Trigger(game.playerRB, "Death"), game.Continue);

        // The run carries on moving, and no coins key exists, so nothing was paid.
        Assert.False(game.gameOverMenu.activeSelf);
        Assert.NotEqual(Vector2.zero, game.playerRB.velocity);
        Assert.False(PlayerPrefs.HasKey("coins"));
    }

    [Fact]
    public void ChillySkiWatchedContinueStopsTheOffersCountdown()
    {
        ChillySkiMain game = ChillySki();
        AdManager ads = Make<AdManager>();
        game.StartGame();
        Frames(1);
        ads.IzAS_statusRewardVideo();
        Trigger(game.playerRB, "Death");
        game.Continue();
        // IzAS_OdgledaoVideo follows the Continue in this test.
        ads.IzAS_OdgledaoVideo();
        Seconds(1.1f);
        // Within the first offer's three seconds the run ends, is replayed and ends again.
        Trigger(game.playerRB, "Death");
        game.Replay();
        ads.IzAS_statusRewardVideo();
        Trigger(game.playerRB, "Death");
        Seconds(2.5f);
        Assert.True(game.secondChanceMenu.activeSelf);
        Assert.False(game.gameOverMenu.activeSelf);
    }

    static ChillySkiMain ChillySki()
    {
        ChillySkiMain game = Make<ChillySkiMain>(active: false);
        // Here the game object doubles as the main camera.
        MainCamera(game.gameObject);
        // The obstacle prefab gets a Pine sprite child and the game one pine sprite.
        new GameObject("Pine", typeof(SpriteRenderer)).transform.SetParent(game.obstaclePrefab.transform);
        Add(ref game.pineSprites, new Sprite());
        GameObject player = game.playerRB.gameObject;
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<TrailRenderer>();
        // The player gets renderers and a ChillySkiPlayer, passed to Host.Fill before activation.
        Host.Fill(player.AddComponent<ChillySkiPlayer>());
        game.gameObject.SetActive(true);
        return game;
    }

    // ---------- BallJump (scene 15) ----------

    [Fact]
    public void BallJumpClimbsOnTapsScoresPassedObstaclesAndPaysOnAHit()
    {
        BallJumpMain game = BallJump();
        game.StartGame();
        Rigidbody2D ball = game.player.GetComponent<Rigidbody2D>();
        Tap();
        // A tap sets velocity to (1, 7.5) and plays the tap clip.
        Assert.Equal(new Vector2(1f, 7.5f), ball.velocity);
        Assert.Contains(game.tapSound, game.effectsAsrc.oneShots);

        // The ball has risen past the first obstacle and the wall flag; the climb is checked every third tap.
        game.player.position = new Vector3(0f, 40f);
        Tap();
        // This is the second tap, and only the third checks the climb, so the score is still 0; at
        // the third tap the passed obstacle scores 1.
        Assert.Equal("0", game.scoreDisplay.text);
        Tap();
        Assert.Equal("1", game.scoreDisplay.text);
        // Passing also moves the first left and right walls up to y 60.
        Assert.Equal(60f, game.leftWalls[0].position.y);
        Assert.Equal(60f, game.rightWalls[0].position.y);

        // A RightWall hit only plays the wall clip; an obstacle clone ends the run.
        Collide(game.player, "RightWall");
        Assert.Contains(game.wallHitSound, game.effectsAsrc.oneShots);
        Collide(game.player, "Obstacle(Clone)");
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("1", game.gameOverCoindDispay.text);
        Assert.Equal("0", game.gameOverDiamondDispay.text);
        AssertHomeAndPaid(game.GoHome, 1, 0);
    }

    [Fact]
    public void BallJumpTapOnThePausedScreenIsNoJump()
    {
        BallJumpMain game = BallJump();
        game.StartGame();
        // Escape pauses, so the tap must leave the ball at rest.
        Escape();
        Tap();
        Assert.Equal(Vector2.zero, game.player.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void BallJumpPaysAGemForEveryTenObstaclesPassed()
    {
        BallJumpMain game = BallJump();
        game.StartGame();
        // Each loop lifts the player one more 40-unit step and taps three times, scoring one
        // obstacle per loop: 12 in all.
        for (int passed = 1; passed <= 12; passed++)
        {
            game.player.position = new Vector3(0f, passed * 40f);
            for (int tap = 0; tap < 3; tap++) Tap();
        }
        Assert.Equal("12", game.scoreDisplay.text);
        Collide(game.player, "Obstacle(Clone)");
        // Every 10 passes pay a gem: 12 passes give 1 gem, so 112 coins and 6 gems.
        Assert.Equal("1", game.gameOverDiamondDispay.text);
        Assert.Equal(112, PlayerPrefs.GetInt("coins"));
        Assert.Equal(6, PlayerPrefs.GetInt("gems"));
    }

    [Theory]
    [InlineData(true, 102)]
    [InlineData(false, 101)]
    public void WatchingTheVideoDoublesTheBallJumpPayoutOnlyWhenThePhoneReportsItWatched(bool watched, int coins)
    {
        BallJumpMain game = BallJump();
        AdManager ads = Make<AdManager>();
        // The video is reported ready before the run, so game over shows the watch button.
        ads.SendMessage("IzAS_statusRewardVideo");
        game.StartGame();
        game.player.position = new Vector3(0f, 40f);
        for (int tap = 0; tap < 3; tap++) Tap();
        Collide(game.player, "Obstacle(Clone)");
        Assert.True(game.watchVideoButton.activeSelf);

        game.WatchVideo();
        Assert.Contains("ShowRewardVide0", AndroidJavaObject.Calls);
        Seconds(0.3f);
        // The 1 point is paid at game over, before any video, so the wallet already holds 101.
        Assert.Equal(101, PlayerPrefs.GetInt("coins"));
        // Only the watched case sends IzAS_OdgledaoVideo. That doubles the payout to 2 coins
        // (102); otherwise it stays at 101, and the button hides either way.
        if (watched) ads.SendMessage("IzAS_OdgledaoVideo");
        Seconds(0.3f);

        Assert.False(game.watchVideoButton.activeSelf);
        Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
        Assert.Equal(watched ? "2" : "1", game.gameOverCoindDispay.text);
    }

    internal static BallJumpMain BallJump()
    {
        // Three left and three right walls, one obstacle template, and a player with physics; the
        // exit menu starts hidden.
        BallJumpMain game = Make<BallJumpMain>(active: false);
        MainCamera(game.gameObject);
        for (int i = 0; i < 3; i++)
        {
            Add(ref game.leftWalls, new GameObject("LeftWall").transform);
            Add(ref game.rightWalls, new GameObject("RightWall").transform);
        }
        Add(ref game.obstacles, new GameObject("Obstacle"));
        game.player.gameObject.AddComponent<Rigidbody2D>();
        game.player.gameObject.AddComponent<CircleCollider2D>();
        game.player.gameObject.AddComponent<BallJumpPlayer>();
        game.exitMenu.SetActive(false);
        game.gameObject.SetActive(true);
        return game;
    }

    // ---------- CubeEscape (scene 17) ----------

    [Fact]
    public void CubeEscapePerfectStopScoresTwiceAndATapFarFromTheEndPays()
    {
        CubeEscapeMainScript game = CubeEscape();
        game.StartGame();
        // The player slides 0.9 of the track at half a track a second: it fills the end after 54 frames.
        TapAtFrame(54);
        Assert.Equal("2", game.scoreDisplay.text);
        Assert.Contains(game.rightInCenter, game.effectsAsrc.oneShots);
        // A perfect stop leaves the player's length at 0.1.
        Assert.Equal(0.1f, game.player.lossyScale.y, 4);
        // The next tracks, across the last and of random length, are played the same way.
        TapAtTheFarEnd(game);
        TapAtTheFarEnd(game);
        Assert.Equal("6", game.scoreDisplay.text);
        Assert.False(game.gameOverMenu.activeSelf);

        // The Diamond trigger goes to the game object itself and adds a gem.
        Trigger(game, "Diamond");
        Assert.Equal("1", game.gemDisplay.text);

        // A tap far from the end ends the run: the player is hidden and the 6 points are paid.
        Tap();
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.False(game.player.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("6", game.gameOverCoindDispay.text);
        AssertHomeAndPaid(game.GoHome, 6, 1);
    }

    [Theory]
    [InlineData(52, 1, 0.0667f, false)]
    [InlineData(50, 1, 0.0333f, true)]
    [InlineData(40, 0, 0.1f, true)]
    public void CubeEscapeTrimsAnUnevenStopAndEndsWhenTooEarlyOrTooThin(int tapFrame, int score, float length, bool over)
    {
        CubeEscapeMainScript game = CubeEscape();
        game.StartGame();
        TapAtFrame(tapFrame);
        Assert.Equal(length, game.player.lossyScale.y, 3);
        Assert.Equal(over, game.gameOverMenu.activeSelf);
        // GetInt falls back to 100 when no coins key was written, as in a run that has not ended.
        Assert.Equal(100 + (over ? score : 0), PlayerPrefs.GetInt("coins", 100));
        if (!over) Assert.Equal(score.ToString(), game.scoreDisplay.text);
    }

    [Fact]
    public void CubeEscapeEndsWhenThePlayerSlidesOffTheTrack()
    {
        CubeEscapeMainScript game = CubeEscape();
        game.StartGame();
        // With no tap, the player slides off the track between 1.9 and 2.1 seconds, with no
        // points.
        Seconds(1.9f);
        Assert.False(game.gameOverMenu.activeSelf);
        Seconds(0.2f);
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.Equal("0", game.gameOverCoindDispay.text);
    }

    [Fact]
    public void CubeEscapeTapOnThePausedScreenIsNoMove()
    {
        CubeEscapeMainScript game = CubeEscape();
        game.StartGame();
        Escape();
        Tap();
        Assert.False(game.gameOverMenu.activeSelf);
        // A tap while paused must play no tap clip and end nothing.
        Assert.Empty(game.effectsAsrc.oneShots.FindAll(clip => clip == game.playerTapSound));
    }

    static CubeEscapeMainScript CubeEscape()
    {
        CubeEscapeMainScript game = Make<CubeEscapeMainScript>(active: false);
        MainCamera(game.gameObject);
        // The track is scaled to 0.1 on x, and the player keeps its local values under it
        // (worldPositionStays false) with y scale 0.1.
        game.currentTrack.localScale = new Vector3(0.1f, 1f, 1f);
        game.player.SetParent(game.currentTrack, false);
        game.player.localScale = new Vector3(1f, 0.1f, 1f);
        game.exitMenu.SetActive(false);
        game.player.gameObject.AddComponent<SpriteRenderer>();
        new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(game.player);
        new GameObject("ScaleUp").transform.SetParent(game.player);
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    static void TapAtFrame(int frame)
    {
        // TapAtFrame(54) runs 53 frames and then taps; the tests count the tap as frame 54.
        Frames(frame - 1);
        Tap();
    }

    /// <summary>Short frames until the player, seen in the world, fills the far end of its track, then a tap.</summary>
    static void TapAtTheFarEnd(CubeEscapeMainScript game)
    {
        Transform player = game.player, track = player.parent;
        // The track's long world axis is the direction of travel.
        Vector3 along = track.lossyScale.x > track.lossyScale.y ? Vector3.right : Vector3.up;
        // room is half the length left between track and player: a track of 1 and a player of 0.1
        // give 0.45.
        float room = Vector3.Dot(track.lossyScale - player.lossyScale, along) * 0.5f;
        // The far end lies on the side opposite the player's current offset from the track centre:
        // a player left of centre aims for centre + room.
        float end = Vector3.Dot(track.position, along) + (Vector3.Dot(player.position - track.position, along) < 0f ? room : -room);
        // Steps of 1/120 second land within 0.005 of the end; the loop stops after 2400 steps (20
        // seconds) if the player never gets there.
        for (int i = 0; i < 2400 && Mathf.Abs(Vector3.Dot(player.position, along) - end) > 0.005f; i++) Frames(1, 1f / 120f);
        Tap(1f / 120f);
    }

    // ---------- GeometryDash (scene 18) ----------

    [Fact]
    public void GeometryDashRunsJumpsPassesObstaclesAndPaysAfterDeath()
    {
        GeometryDashMain game = GeometryDash();
        game.StartGame();
        // After 10 frames the player must be at x 2 and the camera at x 9.
        Frames(10);
        Assert.Equal(2f, game.player.position.x, 3);
        Assert.Equal(9f, game.transform.position.x, 3);

        Rigidbody2D body = game.player.GetComponent<Rigidbody2D>();
        Tap();
        // A jump sets upward speed to 15 and plays the jump clip; landing on Ground1 plays the
        // landing clip.
        Assert.Equal(15f, body.velocity.y);
        Assert.Contains(game.jumpSound, game.effectsAsrc.oneShots);
        Collide(game.player, "Ground1");
        Assert.Contains(game.groundLandingSound, game.effectsAsrc.oneShots);

        // StartGame activates one of the two obstacles, so the test uses whichever is active.
        GameObject obstacle = game.obstacles[0].activeSelf ? game.obstacles[0] : game.obstacles[1];
        // The diamond trigger goes to the player, and the Pass trigger to the camera object; the
        // score must then read 2.
        game.player.SendMessage("OnTriggerEnter2D", obstacle.transform.Find("Diamond").GetComponent<BoxCollider2D>());
        Assert.Equal("1", game.gemDisplay.text);
        game.SendMessage("OnTriggerEnter2D", obstacle.transform.Find("Pass").GetComponent<BoxCollider2D>());
        Assert.Equal("2", game.scoreDisplay.text);

        Collide(game.player, "Death");
        Assert.Contains(game.deathAudio, game.effectsAsrc.oneShots);
        // After the Death collision, game over follows within 2.1 seconds and the player is
        // hidden.
        Seconds(2.1f);
        Assert.True(game.gameOverMenu.activeSelf);
        Assert.False(game.player.gameObject.activeSelf);
        Assert.Equal("2", game.gameOverCoindDispay.text);
        AssertHomeAndPaid(game.GoHome, 2, 1);
    }

    [Fact]
    public void GeometryDashScoresObstaclesAfterTheCameraTouchesAnUnparentedTrigger()
    {
        GeometryDashMain game = GeometryDash();
        game.StartGame();
        // Ground0 has no parent; touching it first must not stop the later Pass from scoring.
        Trigger(game, "Ground0");
        GameObject obstacle = game.obstacles[0].activeSelf ? game.obstacles[0] : game.obstacles[1];
        game.SendMessage("OnTriggerEnter2D", obstacle.transform.Find("Pass").GetComponent<BoxCollider2D>());

        Assert.Equal("2", game.scoreDisplay.text);
    }

    [Fact]
    public void GeometryDashJumpsAgainOnlyAfterLandingAndMovesTheGroundAhead()
    {
        GeometryDashMain game = GeometryDash();
        game.StartGame();
        Rigidbody2D body = game.player.GetComponent<Rigidbody2D>();
        Escape();
        // While paused, a tap leaves the vertical speed at 0.
        Tap();
        Assert.Equal(0f, body.velocity.y);
        Escape();
        Tap();
        // After resuming, two taps in the air still leave 15, so the second is ignored until the
        // player lands.
        Tap();
        Assert.Equal(15f, body.velocity.y);
        // Landing on a Pilar allows another jump, and the vertical speed reads 30.
        Collide(game.player, "Pilar");
        Tap();
        Assert.Equal(30f, body.velocity.y);

        // A jump once the camera has passed x 75 moves the ground left behind 115 past the other.
        Frames(340);
        Collide(game.player, "Ground1");
        // Both grounds start at x 0. Landing moves grounds[1] to 0 + 115, then the jump moves
        // grounds[0] to 115 + 115 = 230.
        Assert.Equal(115f, game.grounds[1].position.x);
        Tap();
        Assert.Equal(230f, game.grounds[0].position.x);
    }

    static GeometryDashMain GeometryDash()
    {
        GeometryDashMain game = Make<GeometryDashMain>(active: false);
        MainCamera(game.gameObject);
        // Behind and NextObstacle are children of the camera object.
        new GameObject("Behind").transform.SetParent(game.transform);
        new GameObject("NextObstacle").transform.SetParent(game.transform);
        // Two grounds at the origin and two inactive obstacles, each with Diamond and Pass
        // colliders that tests find by name.
        for (int i = 0; i < 2; i++)
        {
            Add(ref game.grounds, new GameObject("Ground" + i).transform);
            var obstacle = new GameObject("Obstacle" + i);
            new GameObject("Diamond", typeof(BoxCollider2D)).transform.SetParent(obstacle.transform);
            new GameObject("Pass", typeof(BoxCollider2D)).transform.SetParent(obstacle.transform);
            obstacle.SetActive(false);
            Add(ref game.obstacles, obstacle);
        }
        GameObject player = game.player.gameObject;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        new GameObject("Trail").transform.SetParent(game.player);
        new GameObject("Explosion").transform.SetParent(game.player);
        // The player gets a Rigidbody2D, a BoxCollider2D, Trail and Explosion children, and a
        // GeometryDashPlayer passed to Host.Fill.
        Host.Fill(player.AddComponent<GeometryDashPlayer>());
        game.gameObject.SetActive(true);
        Frames(1);
        return game;
    }

    // ---------- shared ----------

    static void MainCamera(GameObject holder)
    {
        holder.AddComponent<Camera>();
        // Camera.main returns an enabled camera tagged MainCamera, so both the component and the
        // tag are needed.
        holder.tag = "MainCamera";
    }


    /// <summary>
    /// Each call makes a new untagged object carrying only the given name and a BoxCollider2D.
    /// </summary>
    static Collider2D Named(string name) { return new GameObject(name).AddComponent<BoxCollider2D>(); }
    /// <summary>
    /// SendMessage calls the method on every script on the target's GameObject.
    /// </summary>
    static void Trigger(Component target, string name) { target.SendMessage("OnTriggerEnter2D", Named(name)); }
    internal static void Collide(Component target, string name) { target.SendMessage("OnCollisionEnter2D", new Collision2D(Named(name))); }

    /// <summary>Home loads the mini-game menu; the earnings were added to the wallet and written to disk.</summary>
    void AssertHomeAndPaid(Action goHome, int coins, int gems)
    {
        // Errors are checked before Home, so any logged error fails the test even if the payout is
        // right.
        Assert.Empty(Host.Errors);
        goHome();
        Assert.Equal((int)ScenesIndexes.MINIGAMES, SceneManager.GetActiveScene().buildIndex);
        // The totals are read from PlayerPrefs after Host.Reset. FoodSort's 2 coins and 1 gem, for
        // example, must show as 102 and 6.
        Host.Reset(dataPath);
        Assert.Equal(100 + coins, PlayerPrefs.GetInt("coins"));
        Assert.Equal(5 + gems, PlayerPrefs.GetInt("gems"));
    }
}
