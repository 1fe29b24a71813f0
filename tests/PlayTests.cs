/*
 * Exercises the running game through scripted input and direct frame stepping. It covers jump
 * height and direction, obstacle waves and their warnings, coin, gem and balloon pickups with
 * their score effects, bounces off each side of a cloud, and the camera and scenery. Tests often
 * move an object onto or beside the player first, then run a touch or contact, so the pickup or
 * bounce happens on a known frame. Results are read from the scene, the player's body, the sound
 * sources or the text that Program.Describe returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jumping, obstacles, pickups, bounces and the camera during a run.</summary>
public class PlayTests
{
    /// <summary>
    /// Launches a game, jumps with the button held for hold seconds, and returns the highest rise
    /// above the start height seen over the next 120 frames.
    /// </summary>
    private static float Peak(float hold)
    {
        Launch.Played();
        Transform player = Launch.Player.transform;
        float start = player.position.y;
        float peak = start;
        Launch.Run("tap " + hold);
        for (int i = 0; i < 120; i++)
        {
            // Clamping with peak as the lower bound keeps the larger of the current height and the
            // best so far: peak 1.2 with y 0.9 stays 1.2.
            peak = Mathf.Clamp(player.position.y, peak, float.MaxValue);
            Host.Frame();
        }
        return peak - start;
    }

    [Fact]
    public void HoldingLongerJumpsHigherUpToJumpTime()
    {
        float tapped = Peak(0.1f);
        float held = Peak(0.4f);
        float heldLonger = Peak(0.8f);
        Assert.True(tapped > 0.2f);
        Assert.True(held > tapped * 1.5f);
        // Compared to two decimal places: a 0.8 s hold rises no higher than a 0.4 s hold, so
        // holding past the jump time adds no height.
        Assert.Equal(held, heldLonger, 2);
    }

    [Fact]
    public void JumpsGoUpAndToAlternatingSides()
    {
        Launch.Played();
        Rigidbody2D body = Launch.Player.rigidbody;
        // A short wait after the tap: the jump has set an up-and-right velocity while the state
        // reads Idle.
        Launch.Run("tap 0.2\nwait 0.05");
        Assert.Equal(PlayerController.State.Idle, Launch.Player.currentState);
        Assert.True(body.velocity.y > 0f && body.velocity.x > 0f);
        // Each later jump flips the horizontal direction: right, then left, then right.
        Launch.Run("wait 0.5\ntap 0.2");
        Assert.True(body.velocity.y > 0f && body.velocity.x < 0f);
        Launch.Run("wait 0.5\ntap 0.2");
        Assert.True(body.velocity.x > 0f);
    }

    [Fact]
    public void WavesSendObstaclesInFromTheSidesAndBelowWithWarnings()
    {
        Launch.Played();
        // Fixed seed so the wave contents and positions repeat from run to run.
        Random.InitState(7);
        List<(string name, Direction direction, float time, Vector3 position)> spawned = new List<(string, Direction, float, Vector3)>();
        Obstacle firstPlane = null;
        GameObject planeWarning = null;
        // Records every spawn with its time and position. The first plane that spawns off-screen
        // but within the screen's height is kept, along with the newest horizontal warning object,
        // which is taken as its warning.
        ObstacleSpawnController.e_spawnObstacle += o =>
        {
            spawned.Add((o.name, o.moveDirection, Time.time, o.transform.position));
            // The first plane that comes in from off-screen at a height the camera shows.
            Vector3 seen = Camera.main.WorldToScreenPoint(o.transform.position);
            // ReferenceEquals bypasses Unity's overloaded ==, so this null test means never
            // assigned rather than destroyed.
            if (ReferenceEquals(firstPlane, null) && o.type == ObstacleType.plane && !o.IsVisible() && seen.y > 0f && seen.y < Screen.height)
            {
                firstPlane = o;
                planeWarning = Host.SceneObjects().Last(g => g.name == "HorizontalWarning(Clone)");
            }
        };
        Launch.Run("tap");
        bool warnedWhileUnseen = false, warningGoneOnceSeen = false;
        float planeSeenAt = 0f;
        // 3000 frames; the assertions below look at spawns more than 40 s after the run's start.
        for (int frame = 0; frame < 60 * 50; frame++)
        {
            Host.Frame();
            // While the plane is still unseen, note whether its warning exists; once the plane
            // first shows, step one more frame and check the warning has been destroyed.
            if (!ReferenceEquals(firstPlane, null) && planeSeenAt == 0f && !firstPlane.IsVisible())
            {
                warnedWhileUnseen = planeWarning != null;
            }
            if (warnedWhileUnseen && planeSeenAt == 0f && firstPlane.IsVisible())
            {
                planeSeenAt = Time.time;
                Host.Frame();
                // Here == uses Unity's overload, which is true for a destroyed object.
                warningGoneOnceSeen = planeWarning == null;
            }
        }

        // The run is taken to start 2 s before the first spawn. The first 15 s may bring only
        // white clouds and balloons, later come planes and clouds, and after 40 s rockets rise
        // from below the level.
        float start = spawned[0].time - 2f;
        Assert.All(spawned.Where(s => s.time < start + 15f), s => Assert.Contains(s.name, new[] { "WhiteCloud(Clone)", "Balloon(Clone)" }));
        Assert.Contains(spawned, s => s.name == "Plane(Clone)" && s.time > start + 15f);
        Assert.Contains(spawned, s => s.name == "Cloud(Clone)" && s.time > start + 15f);
        // Non-rocket obstacles move away from the side they spawn on: x below 0 moves right,
        // otherwise left.
        Assert.All(spawned.Where(s => s.name != "Rocket(Clone)"), s => Assert.Equal(s.position.x < 0f ? Direction.right : Direction.left, s.direction));
        Assert.Contains(spawned, s => s.name == "Rocket(Clone)" && s.time > start + 40f && s.direction == Direction.up && s.position.y < LevelBounds.BottomLeft().y);
        Assert.True(warnedWhileUnseen);
        Assert.True(warningGoneOnceSeen);
        // Lifetime removes each plane after its duration.
        Assert.True(firstPlane == null);
        // Any plane still in the scene must date from a plane spawn no more than 12.1 s old.
        Assert.All(Host.SceneObjects().Where(g => g.name == "Plane(Clone)"), g => Assert.True(spawned.Last(s => s.name == "Plane(Clone)").time > Time.time - 12.1f));
    }

    /// <summary>
    /// Returns the coin closest to the player by squared distance; First throws if no coin is left.
    /// </summary>
    private static GameObject NearestCoin()
    {
        Vector3 p = Launch.Player.transform.position;
        return Host.SceneObjects().Where(g => g.name == "Coin(Clone)").OrderBy(g => Vector3.SqrMagnitude(g.transform.position - p)).First();
    }

    [Fact]
    public void CoinsAddTheComboAndLongJumpsAddTheBonus()
    {
        Launch.Played();
        Launch.Run("tap");
        Transform player = Launch.Player.transform;
        // Moving the coin onto the player makes the following touch collect it on a known frame.
        NearestCoin().transform.position = player.position;
        Launch.Run("touch Coin");
        string screen = Program.Describe();
        Assert.Contains("score 1 ", screen);
        Assert.Contains("\"+1\"", screen);
        // After the pickup the scene still holds five coins.
        Assert.Equal(5, Launch.Count("Coin(Clone)"));
        Assert.True(SFX.instance.coin.isPlaying);

        NearestCoin().transform.position = player.position;
        Launch.Run("touch Coin");
        // The second pickup in a row adds 2, taking the score from 1 to 3.
        Assert.Contains("score 3 ", Program.Describe());

        // A jump with no pickup since the last one breaks the combo.
        Launch.Run("tap 0.1\nwait 0.1\ntap 0.1\nwait 0.1");
        NearestCoin().transform.position = Launch.Player.transform.position;
        Launch.Run("touch Coin");
        // The combo restarts at 1: 3 plus 1 gives 4.
        Assert.Contains("score 4 ", Program.Describe());

        // A pickup far from where the jump started adds the bonus.
        Launch.Run("tap 0.1");
        GameObject far = NearestCoin();
        // Seven units across from the player, far from the jump start; the contact is made
        // directly rather than with a touch.
        far.transform.position = player.position + new Vector3(7f, 0f, 0f);
        Host.Contact(player.gameObject, far, Vector2.up);
        Host.Frame();
        screen = Program.Describe();
        // 4, plus 2 for the combo kept by the last jump, plus the 10 bonus gives 16.
        Assert.Contains("score 16 ", screen);
        Assert.Contains("\"Long jump! +10\"", screen);
    }

    [Theory]
    [InlineData(false, 6f)]
    [InlineData(true, 3f)]
    public void GemsDriftInAtTheGemFrequencyAndAddAGem(bool noAds, float interval)
    {
        // The data rows give 6 s between gems without no-ads and 3 s with it.
        Launch.Played(() => CCPlayerPrefs.SetNoAds(noAds));
        // No gem 0.4 s before the interval, one by 0.1 s before it: for 6 s, waits of 5.6 s then
        // 5.9 s.
        Launch.Run("tap\nwait " + (interval - 0.4f));
        Assert.Equal(0, Launch.Count("Gem(Clone)"));
        Launch.Run("wait 0.3");
        GameObject gem = Launch.Find("Gem(Clone)");
        float x = gem.transform.position.x;
        // Clamp changes x only when it lies outside -6 to 6, so the gem starts beyond that band.
        Assert.True(Mathf.Clamp(x, -6f, 6f) != x);
        Launch.Run("wait 1");
        // A second later it is closer to x = 0, so it drifts inward.
        Assert.True(System.Math.Abs(gem.transform.position.x) < System.Math.Abs(x));

        gem.transform.position = Launch.Player.transform.position;
        Launch.Run("touch Gem");
        string screen = Program.Describe();
        Assert.Contains("gems 1 ", screen);
        Assert.Contains("\"+1 gem\"", screen);
        // The gem is saved to prefs at once, not only shown.
        Assert.Equal(1, CCPlayerPrefs.GetGems());
    }

    /// <summary>
    /// Moves the first scene object with the given name to the player's position plus offset and
    /// returns its Obstacle; First throws if none exists.
    /// </summary>
    private static Obstacle Place(string name, Vector3 offset)
    {
        Obstacle obstacle = Host.SceneObjects().First(g => g.name == name).GetComponent<Obstacle>();
        obstacle.transform.position = Launch.Player.transform.position + offset;
        return obstacle;
    }

    /// <summary>
    /// Rows give the touched side, the cloud's offset from the player and the expected velocity. A
    /// cloud under the player bounces it up at 12, one above sends it down at 12, and one on a side
    /// throws it 12 the other way with 5 upward.
    /// </summary>
    [Theory]
    [InlineData("top", 0f, -1f, 0f, 12f)]
    [InlineData("below", 0f, 1f, 0f, -12f)]
    [InlineData("side", -1f, 0f, 12f, 5f)]
    [InlineData("side", 1f, 0f, -12f, 5f)]
    public void BounceAwayFromTheSideTouched(string side, float dx, float dy, float vx, float vy)
    {
        Launch.Played();
        Launch.Run("tap 0.1\nwait 2");
        Rigidbody2D body = Launch.Player.rigidbody;
        bool facing = Launch.Player.facingRight;
        Place("WhiteCloud(Clone)", new Vector3(dx, dy, 0f));
        Launch.Run("touch WhiteCloud " + side + "\nwait 0.01");
        // Vertical bounces keep the facing and compare y to one decimal place; side bounces must
        // match exactly and turn the player around.
        if (vx == 0f)
        {
            Assert.Equal(vy, body.velocity.y, 1);
            Assert.Equal(facing, Launch.Player.facingRight);
        }
        else
        {
            Assert.Equal(new Vector2(vx, vy), body.velocity);
            Assert.NotEqual(facing, Launch.Player.facingRight);
        }
        Assert.True(SFX.instance.cloud.isPlaying);
    }

    [Fact]
    public void CloudsTurnToLightningAndBalloonsPopIntoCoins()
    {
        Launch.Played();
        Launch.Run("tap 0.1");
        Obstacle storm = Launch.Find("StormCloud").GetComponent<Obstacle>();
        // The storm cloud goes under the player so the touch lands on it.
        storm.transform.position = Launch.Player.transform.position + Vector3.down;
        Launch.Run("touch StormCloud");
        // Once touched, the storm cloud turns harmless and not bouncy, its lightning is the second
        // Obstacle found under its CloudTransform child, and its sprite takes the transform
        // colour.
        Assert.Equal(ObstacleType.harmless, storm.type);
        Assert.False(storm.bouncy);
        Assert.Equal("Lightning(Clone)", storm.GetComponentInChildren<CloudTransform>().transform.GetComponentsInChildren<Obstacle>(true)[1].name);
        Assert.Equal(storm.GetComponent<CloudTransform>().cloudTransformColour, storm.GetComponent<CloudTransform>().cloudSprite.color);

        Launch.Run("wait 4");
        Obstacle balloon = Place("Balloon(Clone)", Vector3.up);
        // Popping the balloon from below destroys it and starts a coin fountain with at least
        // three physics coins, one or more moving upward.
        Launch.Run("touch Balloon below\nwait 0.3");
        Assert.True(balloon == null);
        Assert.True(SFX.instance.balloon.isPlaying);
        Assert.NotNull(Launch.Find("CoinFountain(Clone)"));
        Assert.True(Launch.Count("PhysicsCoin(Clone)") >= 3);
        Assert.Contains(Host.SceneObjects().Where(g => g.name == "PhysicsCoin(Clone)"), g => g.GetComponent<Rigidbody2D>().velocity.y > 0f);

        GameObject coin = Launch.Find("PhysicsCoin(Clone)");
        int score = Score.Get();
        // A physics coin raises the score.
        Launch.Run("touch PhysicsCoin");
        Assert.True(Score.Get() > score);
        Launch.Run("wait 2");
        // The fountain object is gone within two seconds.
        Assert.Null(Launch.Find("CoinFountain(Clone)"));

        // A spawned cloud destroyed while it is lightning leaves the next new game untouched.
        Launch.WaitFor("Cloud(Clone)");
        Obstacle cloud = Place("Cloud(Clone)", Vector3.down);
        // After the two touches the cloud is destroyed while it is lightning, and the retry that
        // follows must log no missing reference.
        Launch.Run("touch Cloud\ntouch Cloud WhiteCloud");
        Assert.True(cloud == null);
        Launch.DieAndDismiss();
        Launch.Run("press UI.RetryButton\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Assert.False(Launch.Logged("MissingReferenceException"));
    }

    [Fact]
    public void CameraFollowsThePlayerInsideTheLevelAndTheSceneryMoves()
    {
        Launch.Played();
        Transform camera = Camera.main.transform;
        Transform player = Launch.Player.transform;
        BackgroundAnimator background = Object.FindObjectOfType<BackgroundAnimator>();
        // Layer 2's local position before play, to show later that the scenery has moved.
        Vector3 layer = background.backgroundLayer2.localPosition;

        player.position = new Vector3(4f, 8f, 0f);
        // After 3 s the camera has moved toward the player and stays at z -10.
        Launch.Run("wait 3");
        Vector3 followed = camera.position;
        Assert.True(followed.x > 1f && followed.y > 4f);
        Assert.Equal(-10f, followed.z);
        Assert.NotEqual(layer, background.backgroundLayer2.localPosition);

        // A far-off player drives the camera to the level's limit; the camera staying within 0.01
        // of that spot with the player at (6, 14) shows the limit is already reached there.
        player.position = new Vector3(400f, 800f, 0f);
        Launch.Run("wait 3");
        Vector3 clamped = camera.position;
        player.position = new Vector3(6f, 14f, 0f);
        Launch.Run("wait 3");
        Assert.True((clamped - camera.position).magnitude < 0.01f);

        Transform coin = Launch.Find("Coin(Clone)").transform;
        float coinAngle = coin.eulerAngles.y;
        // 6.2 s after the tap the first gem is in, matching the 6 s fallback interval; its height
        // is then sampled over 60 frames.
        Launch.Run("tap\nwait 6.2");
        Transform gem = Launch.Find("Gem(Clone)").transform;
        float gemAngle = gem.localEulerAngles.y;
        List<float> heights = new List<float>();
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            heights.Add(gem.position.y);
        }
        Assert.NotEqual(coinAngle, coin.eulerAngles.y);
        Assert.NotEqual(gemAngle, gem.localEulerAngles.y);
        // Coin and gem have turned about y, and the gem bobs more than 0.5 units.
        Assert.True(heights.Max() - heights.Min() > 0.5f);
    }
}
