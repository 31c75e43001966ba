/*
 * Plays the arena and checks how the bodies move. Tests often place the ball or a car with
 * Game.Put and a set velocity, advance with Arena.Run, and then check positions, velocities,
 * GameController's statics, particle systems and counted sounds. Heights are measured as distance
 * from the origin, which Game.OnPlanet treats as the planet's centre.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Driving, the field, the bots, the edges, the goals, gravity and contacts, on the arena as example/ builds it.
public class PlayTests
{
    [Fact]
    public void KeysPushTheCarAlongItsFacingWithDiagonalsScaledAndTheDriveSound()
    {
        Game.Start();
        Game.Play();
        var car = Game.Find("Player+");
        var drive = car.GetComponent<AudioSource>();
        var start = car.position;
        Arena.Run(40, "s");
        // s drives against the car's facing, so the distance is taken from the new position back
        // to the start.
        float straight = Vector3.Dot(start - car.position, car.forward);
        Assert.True(straight > 3f);
        Assert.True(drive.isPlaying);
        Assert.Equal("drive", drive.clip.name);
        Arena.Run(180);
        Assert.False(drive.isPlaying);

        start = car.position;
        Arena.Run(40, "s", "a");
        var moved = start - car.position;
        // Holding s and a splits the push evenly: each part must be 0.65 to 0.76 of the straight
        // run, close to the 0.707 of a unit vector at 45 degrees.
        Assert.InRange(Vector3.Dot(moved, car.forward) / straight, 0.65f, 0.76f);
        Assert.InRange(Vector3.Dot(moved, car.right) / straight, 0.65f, 0.76f);
    }

    [Fact]
    public void JumpLiftsTheCarOnlyFromTheGround()
    {
        Game.Start();
        Game.Play();
        var car = Game.Find("Player+");
        float rest = car.position.magnitude;
        Game.Tap("left shift");
        Arena.Run(6);
        Assert.True(car.position.magnitude - rest > 0.6f);

        Arena.Run(120);
        // Set 3 above the resting height with no velocity, the car must fall rather than rise when
        // jump is tapped, so jump needs the ground.
        Game.Put("Player+", car.position.normalized * (rest + 3f), Vector3.zero);
        Game.Tap("left shift");
        Assert.True(car.position.magnitude < rest + 3f);
    }

    [Fact]
    public void ABallInReachForHalfASecondIsHeldPulledToTheFrontAndShownAsPlayerOnes()
    {
        Game.Start();
        Game.Play();
        var car = Game.Find("Player+");
        // Placed 2.5 to the side of the pull point. After 20 runs the ball is not yet held and
        // PSBase2 plays; after 40 player 0 holds it, PS0 plays and PSBase2 has stopped.
        Game.Put("Ball", Game.Front(car) + car.right * 2.5f, Vector3.zero);
        Arena.Run(20);
        Assert.Equal(0, GameController.holdsBall[0]);
        Assert.True(GameObject.Find("PSBase2").GetComponent<ParticleSystem>().isPlaying);

        Arena.Run(20);
        Assert.Equal(1, GameController.holdsBall[0]);
        Assert.True(GameObject.Find("PS0").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(GameObject.Find("PSBase2").GetComponent<ParticleSystem>().isPlaying);
        Arena.Run(60);
        Assert.True((Game.Front(car) - Game.Find("Ball").position).magnitude < 1.5f);
    }

    [Fact]
    public void ATapOfBlastShootsTheBallInReachAndHoldingBlastPushesTheBallTheBotHadLast()
    {
        Game.Start();
        Game.Tap("2");
        Game.Play();
        var car = Game.Find("Player+");
        Game.Put("Ball", Game.Front(car), Vector3.zero);
        Arena.Run(40);
        Game.Tap("left ctrl");
        Assert.Equal(1, Game.Played("fire"));
        Assert.True(Vector3.Dot(Game.Body("Ball").velocity, car.forward) > 20f);
        Assert.Equal(0, GameController.holdsBall[0]);
        Assert.Single(Game.Objects("electroPush(Clone)"));

        Arena.Run(120);
        // Set directly so the held blast acts on a ball last held by -1. It must bring dribble
        // sounds and electro sparks without a second shot.
        GameController.lastHold = -1;
        GameController.holdingTimer = 2f;
        Game.Put("Ball", Game.Front(car), Vector3.zero);
        Arena.Run(40, "left ctrl");
        Assert.True(Game.Played("dribble") > 0);
        Assert.NotEmpty(Game.Objects("electro(Clone)"));
        Assert.Equal(0, GameController.holdsBall[0]);
        Assert.Equal(1, Game.Played("fire"));
    }

    [Fact]
    public void BotsDriveToTheBallCarryItShootAndScoreUntilGameOver()
    {
        Game.Start(test: true);
        Game.Tap("left ctrl");
        // Runs at most 72000 times, stopping as soon as the state is END.
        for (int i = 0; i < 72000 && GameController.state != GameController.END; i++) Arena.Run(1);
        Assert.True(Game.Shows("GAME OVER"));
        Assert.NotEqual(0, GameController.score);
        Assert.True(Game.Played("goal") > 0);
        Assert.True(Game.Played("fire") > 0);
    }

    [Fact]
    public void BallAndCarReboundFromTheEdgesWithSparksAndSound()
    {
        Game.Start();
        Game.Play();
        // The ball starts 1 beyond the half-width, 2.5 above the surface, moving outward at 20.
        // Within 10 runs it must be moving back faster than 10 and be no more than 2 past the
        // edge.
        Game.Put("Ball", Game.OnPlanet(GameController.arenaWh + 1f, 0f, 2.5f), new Vector3(20f, 0f, 0f));
        Arena.Run(10);
        Assert.True(Game.Body("Ball").velocity.x < -10f);
        Assert.True(Game.Find("Ball").position.x <= GameController.arenaWh + 2f);
        Assert.Equal(1, Game.Played("bound"));

        Game.Put("Player-", Game.OnPlanet(0f, GameController.arenaHh - 1f, 1f), new Vector3(0f, 0f, 10f));
        Arena.Run(10);
        Assert.True(Game.Body("Player-").velocity.z < -5f);
        Assert.True(Game.Find("Player-").position.z <= GameController.arenaHh);
        Assert.Equal(1, Game.Played("sizzle"));
        Assert.Equal(2, Game.Objects("electroBound(Clone)").Length);
    }

    [Fact]
    public void TheBallInAGoalScoresForTheLastHolderAndTheGoalNarrowsRisesAndSwings()
    {
        Game.Start();
        Game.Play();
        var goal = Game.Find("Goal-");
        var at = goal.position;
        Arena.Run(120);
        Assert.True(goal.position.x > at.x + 0.1f);

        GameController.lastHold = 1;
        GameController.holdingTimer = 2f;
        // With lastHold 1 and holdingTimer 2, a ball placed 1 below and 1 along z from Goal-
        // scores 1 within one run. The goal's W part then sits at z 6 and y -1.25.
        Game.Put("Ball", goal.position + new Vector3(0f, -1f, 1f), Vector3.zero);
        Arena.Run(1);
        Assert.Equal(1, GameController.score);
        Assert.True(Game.Shows("GOAL!"));
        Assert.Equal(1, Game.Played("goal"));
        Assert.Equal(6f, goal.Find("W").localPosition.z);
        Assert.Equal(-1.25f, goal.Find("W").localPosition.y);

        Arena.Run(30);
        // A blast 30 runs after the goal leaves GOAL! showing; one 40 runs later starts the next
        // round with the score shown.
        Game.Tap("left ctrl");
        Assert.True(Game.Shows("GOAL!"));
        Arena.Run(40);
        Game.Tap("left ctrl");
        Assert.True(Game.Shows("Ready Player 1"));
        Assert.Equal("1", Game.Text("VRScore0"));

        Game.Tap("escape");
        Arena.Run(1);
        Assert.Equal(6.5f, goal.Find("W").localPosition.z);
    }

    [Fact]
    public void ACarDroppedAboveThePlanetComesToRestOnItUpright()
    {
        Game.Start();
        var car = Game.Find("Player-");
        // Dropped 8 above the surface and tilted. After 180 runs it must sit about 1 above the
        // surface with its up within 1 degree of the outward direction, and grounded[1] is set.
        Game.Put("Player-", Game.OnPlanet(0f, 25f, 8f), Vector3.zero);
        car.rotation = Quaternion.Euler(30f, 180f, 20f);
        Arena.Run(180);
        Assert.InRange(car.position.magnitude - Arena.PlanetRadius, 0.95f, 1.05f);
        Assert.True(Vector3.Angle(car.up, car.position) < 1f);
        Assert.True(GameController.grounded[1]);
    }

    [Fact]
    public void TheBallHoversOverTheGround()
    {
        Game.Start();
        var ball = Game.Find("Ball");
        Game.Put("Ball", Game.OnPlanet(0f, 0f, 6f), Vector3.zero);
        Arena.Run(600);
        // Released 6 above the surface, the ball settles 2.3 to 2.7 above it after 600 runs.
        Assert.InRange(ball.position.magnitude - Arena.PlanetRadius, 2.3f, 2.7f);
    }

    [Fact]
    public void TheCarsTouchingPlaysTheBumpSoundOnce()
    {
        Game.Start();
        Game.Put("Player-", Game.OnPlanet(0f, -22.5f, 1f), new Vector3(0f, 0f, -3f));
        Arena.Run(30);
        // The bump sound is counted on two lines, and Player+ is pushed along -z faster than 1.
        Assert.Equal(2, Game.Played("bump"));
        Assert.True(Game.Body("Player+").velocity.z < -1f);
    }
}
