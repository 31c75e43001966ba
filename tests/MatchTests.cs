/*
 * Drives the game through its menu and match states with key taps and runs. It then checks the
 * GUILayout labels, the TextMesh texts, the sounds counted in the output, the cameras, the XR
 * settings and GameController's statics. Some tests set those statics directly to reach a state
 * quickly, such as a score or a nearly spent clock.
 */
using UnityEngine;
using UnityEngine.XR;
using Xunit;

// The match flow, the menu, the screen, the map, VR and the switches (GameController, FirstPersonController).
public class MatchTests
{
    [Fact]
    public void BlastInTheMenuStartsTheMatchWithGoAndARunningClock()
    {
        Game.Start();
        Assert.True(Game.Shows("MENU"));
        Assert.Equal(1, Game.Played("muse8bit"));

        // Both players get a Ready label once blast is tapped in the menu; GO! and the blast sound
        // come 70 runs later.
        Game.Tap("left ctrl");
        Assert.True(Game.Shows("Ready Player 1"));
        Assert.True(Game.Shows("Ready Player -1"));

        Arena.Run(70);
        Assert.True(Game.Shows("GO!"));
        Assert.Equal(1, Game.Played("blast"));
        Arena.Run(60);
        Assert.True(Game.Shows("179"));
        Assert.NotEqual(0f, Game.Find("Ball").position.x);
    }

    [Fact]
    public void TheClockAddsThirtySecondsOnALevelScoreAndEndsTheMatchOnAScore()
    {
        Game.Start();
        // Each tap of 5 takes 30 off the match length: 180, 150, 120, 90, 60, 30.
        for (int i = 0; i < 5; i++) Game.Tap("5");
        Assert.Equal("30", Game.Text("VRTime"));
        Game.Play();

        // After 60 × 31 runs with a level score, the state is still GAME with 25 to 30 left on a
        // 30 clock, so time was added instead of the match ending.
        Arena.Run(60 * 31);
        Assert.Equal(GameController.GAME, GameController.state);
        Assert.InRange(GameController.gameTimer, 25f, 30f);

        // Set directly so that the same wait ends in GAME OVER, followed 180 runs later by the
        // restart prompt.
        GameController.score = 1;
        Arena.Run(60 * 31);
        Assert.True(Game.Shows("GAME OVER"));
        Arena.Run(60 * 3);
        Assert.True(Game.Shows("Press blast to restart"));

        // A restart clears the score and restores the chosen length of 30.
        Game.Tap("left ctrl");
        Assert.True(Game.Shows("Ready Player 1"));
        Assert.Equal(0, GameController.score);
        Assert.Equal(30f, GameController.gameTimer);

        Arena.Run(130);
        // A score of -1 with 0.1 left ends the match; left shift then returns to the menu with the
        // score cleared.
        GameController.score = -1;
        GameController.gameTimer = 0.1f;
        Arena.Run(60 * 4);
        Game.Tap("left shift");
        Assert.True(Game.Shows("MENU"));
        Assert.Equal(0, GameController.score);
    }

    [Fact]
    public void EscapeGoesBackToTheMenuAndQuitsFromIt()
    {
        Game.Start();
        Game.Play();
        Arena.Run(120);
        Assert.True(Game.Shows("178"));

        // The first escape leaves the match for the menu and puts the clock back at 180 without
        // quitting; a second one in the menu sets Application.quitRequested.
        Game.Tap("escape");
        Assert.True(Game.Shows("MENU"));
        Assert.True(Game.Shows("180"));
        Assert.False(Application.quitRequested);

        Game.Tap("escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MenuKeysSwitchBotsTheirLevelTheLengthTheSoundAndReset()
    {
        Game.Start();
        var start = Game.Find("Player-").position;
        // Key 1 switches player 0 between "Player 1" and "Bot 7", and key 2 does the same for
        // player 1. Key 3 raises player 0's bot to 8, and four taps of 4 take player 1's "Bot 7"
        // to "Bot 0".
        Game.Tap("1");
        Assert.Equal("Bot 7", Game.Text("VRTextPlayer0"));
        Game.Tap("2");
        Assert.Equal("Bot 7", Game.Text("VRTextPlayer1"));
        Game.Tap("3");
        Assert.Equal("Bot 8", Game.Text("VRTextPlayer0"));
        for (int i = 0; i < 4; i++) Game.Tap("4");
        Assert.Equal("Bot 0", Game.Text("VRTextPlayer1"));
        Game.Tap("1");
        Assert.Equal("Player 1", Game.Text("VRTextPlayer0"));

        Game.Tap("5");
        Assert.Equal("150", Game.Text("VRTime"));
        Game.Tap("6");
        Assert.Equal("210", Game.Text("VRTime"));

        var music = GameObject.Find("GameController").GetComponent<AudioSource>();
        Game.Tap("m");
        Assert.False(music.isPlaying);
        Game.Tap("m");
        Assert.True(music.isPlaying);

        Game.Play();
        Arena.Run(60);
        Assert.NotEqual(start, Game.Find("Player-").position);
        // Changed by hand so the check after r shows that the reset restores the goal width as
        // well as the car.
        GameController.goalWidth[0] = 4f;
        Game.Tap("r");
        Assert.Equal(start, Game.Find("Player-").position);
        Assert.Equal(6.5f, GameController.goalWidth[0]);
    }

    [Fact]
    public void TheMapKeyTurnsTheMapCameraOnAndNarrowsTheViews()
    {
        Game.Start();
        Assert.Null(GameObject.Find("camM"));

        Game.Tap("c");
        Assert.NotNull(GameObject.Find("camM"));
        // With the map camera on, both player views shrink to three quarters of the width.
        Assert.Equal(0.75f, Game.Find("cam0").GetComponent<Camera>().rect.width);
        Assert.Equal(0.75f, Game.Find("cam1").GetComponent<Camera>().rect.width);

        Game.Tap("c");
        Assert.Null(GameObject.Find("camM"));
        Assert.Equal(1f, Game.Find("cam0").GetComponent<Camera>().rect.width);
    }

    [Fact]
    public void TheScreenShowsTheHelpTheClockAndTheTexts()
    {
        Game.Start();
        Assert.True(Game.Shows("move: asdw"));
        Assert.True(Game.Shows("blast: right control or k"));
        Assert.True(Game.Shows("180"));
        // The start prompt is absent at first and appears only after 120 more runs.
        Assert.False(Game.Shows("Press blast to start"));
        Arena.Run(120);
        Assert.True(Game.Shows("Press blast to start"));
        Assert.Equal("0", Game.Text("VRScore1"));
        Assert.Equal("Player -1", Game.Text("VRTextPlayer1"));

        Game.Play();
        Assert.False(Game.Shows("move: asdw"));
        Arena.Run(60);
        Assert.Equal("179", Game.Text("VRTime"));
    }

    [Fact]
    public void TheTestSwitchMakesLevelTwoBotsAndShortMatchesAndPresentHidesTheHelp()
    {
        // The test switch makes both players level-2 bots on a 60 clock with timerGoal 2. A second
        // Start with present shows the menu but neither the help nor the clock.
        Game.Start(test: true);
        Assert.Equal("Bot 2", Game.Text("VRTextPlayer0"));
        Assert.Equal("Bot 2", Game.Text("VRTextPlayer1"));
        Assert.Equal("60", Game.Text("VRTime"));
        Assert.Equal(2f, GameController.timerGoal);
        Assert.True(Game.Shows("move: asdw"));

        Game.Start(present: true);
        Assert.True(Game.Shows("MENU"));
        Assert.False(Game.Shows("move: asdw"));
        Assert.False(Game.Shows("180"));
    }

    [Fact]
    public void VTurnsTheFlatViewsOffAndLoadsTheHeadsetTheControllerMovesTheRigAndVAgainGoesBack()
    {
        Game.Start();
        Game.Tap("v");
        Assert.Null(GameObject.Find("cam0"));
        Assert.True(XRSettings.enabled);
        Assert.Equal("oculus display", XRSettings.loadedDeviceName);
        Assert.Contains("VR Device:oculus display", Game.Output.ToString());

        var rig = Game.Find("XRRig");
        var start = rig.position;
        // Holding these two joystick buttons for 30 runs moves the rig more than 0.4 to its left
        // and more than 0.4 up.
        Arena.Run(30, "joystick button 13", "joystick button 3");
        Assert.True(Vector3.Dot(rig.position - start, rig.right) < -0.4f);
        Assert.True(Vector3.Dot(rig.position - start, rig.up) > 0.4f);

        Game.Tap("v");
        Assert.NotNull(GameObject.Find("cam0"));
        Assert.NotNull(GameObject.Find("cam1"));
        Assert.Null(GameObject.Find("XRRig"));
        Assert.False(XRSettings.enabled);
    }

    [Fact]
    public void TheVrSwitchStartsInVr()
    {
        Game.Start(vr: true);
        Assert.Null(GameObject.Find("cam0"));
        Assert.NotNull(GameObject.Find("XRRig"));
        Assert.Equal("oculus display", XRSettings.loadedDeviceName);
    }

    [Fact]
    public void FBlastsAndGDoesNot()
    {
        Game.Start();
        Game.Tap("g");
        Assert.True(Game.Shows("MENU"));
        Game.Tap("f");
        Assert.True(Game.Shows("Ready Player 1"));
    }

    [Fact]
    public void TheMenuMusicPlaysAgainAfterEscape()
    {
        Game.Start();
        Game.Play();
        var music = GameObject.Find("GameController").GetComponent<AudioSource>();
        Assert.False(music.isPlaying && music.clip.name == "muse8bit");

        Game.Tap("escape");
        Arena.Run(150);
        Assert.True(music.isPlaying);
        Assert.Equal("muse8bit", music.clip.name);
        // The menu music is counted once at start and once more after escape.
        Assert.Equal(2, Game.Played("muse8bit"));
    }
}
