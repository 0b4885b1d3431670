/*
 * Tests of play in a stage, nearly all on scene 3 (Stage2), driven by Play's mouse, touch, press,
 * wait and frame commands and checked on the player's Rigidbody2D, live object names, HUD texts
 * and saved PlayerPrefs. Screen and world map at 108 pixels per unit with (960, 540) at the world
 * origin and y up, so the player's screen spot (312, 540) is its anchor (-6, 0) and the spawn area
 * at (960, 702) is (0, 1.5).
 */
using UnityEngine;
using Xunit;

public class DialogueTests : Play
{
    [Fact]
    public void TheTutorialFreezesTimeUntilClickedThroughAndIsOffByPreference()
    {
        Open(2);
        // While the tutorial shows, time stands still; two clicks move it on and the third closes
        // it.
        Assert.Equal(0, Time.timeScale);
        Run("click 100 100", "click 100 100");
        Assert.True(Shown("Dialogue"));
        Run("click 100 100");
        Assert.False(Shown("Dialogue"));
        Assert.Equal(1, Time.timeScale);

        // A tap held three frames, with the click a touch device simulates, goes on by one.
        Open(2);
        Run("touch 100 100", "mouse 100 100", "down", "frame 3", "lift", "up", "frame");
        Assert.Equal(1, Get<Dialogue>("Dialogue").dialogueIndex);

        Open(1);
        Run("press \"Main Menu\" Button_Options", "set Tutorial off", "frame");
        Open(2);
        // With Tutorial off saved from the options, scene 2 opens with no dialogue and time
        // running.
        Assert.False(Shown("Dialogue"));
        Assert.Equal(1, Time.timeScale);
    }
}

public class MagnetPlayerTests : Play
{
    [Fact]
    public void DraggingAndLettingGoFlingsThePlayerWithTheLaunchSound()
    {
        Open(3);
        Run("press \"Game Manager\" OnPause", "click 312 540", "press \"Game Manager\" OnPause");
        Assert.DoesNotContain("Plays LaunchSfx", output.ToString());
        Run("mouse 312 540", "down", "frame", "mouse 204 540", "frame");
        // A 108-pixel drag left moves the player one unit from its anchor, from x = -6 to -7.
        Assert.Equal(-7, Player.position.x, 3);
        Assert.True(Shown("Arrow Marker"));
        Run("up", "wait 0.3");
        Assert.True(Player.velocity.x > 5);
        Assert.False(Shown("Arrow Marker"));
        Assert.Contains("Plays LaunchSfx", output.ToString());
    }

    [Fact]
    public void ADragIsHeldWithinMaxStretchOfTheAnchor()
    {
        Open(3);
        Run("mouse 312 540", "down", "frame", "mouse 0 0", "frame");
        // The mouse at (0, 0) is world (-8.89, -5), beyond reach, so the player stops on the line
        // toward it exactly 3 units from the anchor.
        Assert.Equal(3, Vector2.Distance(Player.position, new Vector2(-6, 0)), 3);
    }

    [Fact]
    public void AFingerLaunchesThePlayerToo()
    {
        Open(3);
        Run("touch 312 540", "frame", "touch 204 540", "frame");
        Assert.Equal(-7, Player.position.x, 3);
        Run("lift", "wait 0.3");
        Assert.True(Player.velocity.x > 5);
    }

    [Fact]
    public void TheGoalShowsTheResultsAndSavesStarsAndTheStageReached()
    {
        Win(3);
        Assert.True(Shown("Results Screen"));
        Assert.False(Shown("Interface"));
        // About 1.5 s of play shows as 0:01, so seconds are cut down; three stars are saved under
        // the stage's name.
        Assert.Equal("0:01", TextOf("Completion Time"));
        Assert.Equal("1", TextOf("Magnets Used"));
        Assert.Equal("Three Stars", StarsOf("Results Screen"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stage2"));
        Assert.Equal(2, PlayerPrefs.GetInt("stageReached"));
    }

    [Fact]
    public void APitfallRespawnsThePlayerAndTheStageCanBeRestartedOrLeft()
    {
        Open(3);
        // The drag ends at world (-7.5, 1.5), so the fling goes down and right; within a second
        // the player is back at its anchor and the attempts count is 2.
        Launch(-162, 162);
        Run("wait 1");
        Assert.True(Shown("Player Rig(Clone)"));
        Assert.Equal("Number of Attempts: 2", TextOf("MagnetCountText"));
        Assert.Equal(new Vector2(-6, 0), Player.position);
        Run("press Player Reset", "frame 2");
        // Reset removes the respawned rig and sets the attempts back to 1 within two frames.
        Assert.False(Shown("Player Rig(Clone)"));
        Assert.Equal("Number of Attempts: 1", TextOf("MagnetCountText"));
        Run("press \"Game Manager\" Button_MainMenu", "frame");
        Assert.Equal("MainMenu", Scene);
    }
}

public class MagnetManagerTests : Play
{
    [Fact]
    public void AfterLaunchASouthMagnetPullsAndANorthMagnetPushes()
    {
        Open(3);
        // The placed magnet at world (0, 1.5) sits above the flight line, so a south one must lift
        // the player and a north one push it down.
        Place(South);
        Launch(-200, 0);
        Run("wait 0.8");
        Assert.True(Player.velocity.y > 1);

        Open(3);
        Place(North);
        Launch(-200, 0);
        Run("wait 0.8");
        Assert.True(Player.velocity.y < -1);
    }

    [Fact]
    public void AMagnetOutOfRangeDoesNotPullThroughOneInRange()
    {
        Open(3);
        Place(North, 1176, 540);
        Launch(-200, 0);
        Run("wait 1");
        // The North magnet at world (2, 0), since (1176 - 960) / 108 = 2, stands on the flight
        // line and turns the player back; y staying exactly 0 shows no vertical pull.
        Assert.True(Player.velocity.x < 0);
        Assert.Equal(0, Player.velocity.y);
    }

    [Fact]
    public void AMagnetAtThePlayersOwnPositionGivesNoForce()
    {
        Open(3);
        Place(South, 636, 540);
        // The south magnet is at world (-3, 0), and dragging to it puts the player there too, 3
        // units from the anchor, so the two are at zero distance on release.
        Run("mouse 312 540", "down", "frame", "mouse 636 540", "frame", "up", "frame 5");
        Assert.False(float.IsNaN(Player.position.x));
    }

    [Fact]
    public void PauseStopsThePlayerAndResumeGivesItsVelocityBack()
    {
        Open(3);
        Launch(-200, 0);
        Run("wait 0.3");
        Vector2 velocity = Player.velocity;
        Run("press \"Game Manager\" OnPause", "frame");
        Vector2 position = Player.position;
        Run("wait 0.5");
        Assert.True(Shown("Pause Menu"));
        Assert.Equal(Vector2.zero, Player.velocity);
        // For the half second paused, the player neither moves nor keeps any velocity.
        Assert.Equal(position, Player.position);
        Run("press \"Game Manager\" OnPause", "frame");
        Assert.False(Shown("Pause Menu"));
        Assert.Equal(velocity, Player.velocity);
    }
}

public class StageParametersTests : Play
{
    [Fact]
    public void TheHudShowsTimeAttemptsStockAndLevelName()
    {
        Open(3);
        Run("wait 2.5");
        // 2.5 s shows as 0:02; the stock starts at two static magnets and one electromagnet.
        Assert.Equal("Time: 0:02", TextOf("TimerText"));
        Assert.Equal("Number of Attempts: 1", TextOf("MagnetCountText"));
        Assert.Equal("2", TextOf("StaticMagnetText"));
        Assert.Equal("1", TextOf("ElectroMagnetText"));
        Assert.Equal("Stage2", TextOf("LevelName"));
    }

    [Fact]
    public void TheTimeAndAttemptsStarsAreLostOverPar()
    {
        Open(3);
        // Waiting 10.5 s costs the time star; below, a failed first launch makes two attempts and
        // costs the attempts star.
        Run("wait 10.5");
        Launch(-200, 0);
        Run("wait 1.5");
        Assert.Equal("Two Stars", StarsOf("Results Screen"));

        Open(3);
        Launch(-162, 162);
        Run("wait 1");
        Launch(-200, 0);
        Run("wait 1.5");
        Assert.Equal("Two Stars", StarsOf("Results Screen"));
    }

    [Fact]
    public void SavedStarsNeverGoDown()
    {
        Win(3);
        Open(3);
        Run("wait 10.5");
        Launch(-200, 0);
        Run("wait 1.5");
        Assert.Equal("Two Stars", StarsOf("Results Screen"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stage2"));
    }

    [Fact]
    public void ReplayingAnEarlierStageKeepsTheStageReached()
    {
        Win(3);
        Win(2);
        Assert.True(Shown("Results Screen"));
        // Clearing Stage1 after Stage2 leaves stageReached at 2 rather than lowering it.
        Assert.Equal(2, PlayerPrefs.GetInt("stageReached"));
    }
}

public class RadialMenuTests : Play
{
    [Fact]
    public void TheSpawnAreaRingPlacesTheChosenMagnetAtItsCentre()
    {
        Open(3);
        Run("mouse 960 702", "down", "wait 0.3");
        Assert.Equal("Menu", TextOf("Label"));
        Run("mouse 960 752", "frame");
        Assert.Equal("North", TextOf("Label"));
        Run("up", "frame");
        Assert.False(Shown("Radial Menu(Clone)"));
        // Released on North, the ring goes and the magnet stands at the spawn area's centre, (702
        // - 540) / 108 = 1.5; the stock text drops a frame later.
        Assert.Equal(new Vector3(0, 1.5f, 0), Commands.Find("North(Clone)").transform.position);
        Run("frame");
        Assert.Equal("1", TextOf("StaticMagnetText"));
        Assert.Contains("Plays PlaceAudio", output.ToString());
    }

    [Fact]
    public void NothingIsPlacedOnceTheStockIsGone()
    {
        Open(3);
        Place(Electro);
        // (960, 378) is world (0, -1.5); the single electromagnet in stock is used, so this
        // placement is refused.
        Place(Electro, 960, 378);
        Assert.Single(Object.FindObjectsOfType<Magnet>(), m => m.tag == "ElectroMagnet");
        Assert.Equal("0", TextOf("ElectroMagnetText"));
    }

    [Fact]
    public void APlacedElectroMagnetsRingSetsItsChargeAndRemoveGivesTheStockBack()
    {
        Open(3);
        Place(Electro);
        Place(North, 960, 378);
        Magnet electro = Get<Magnet>("ElectroMagnet(Clone)");
        // The placed electromagnet's ring sets its charge by direction: right gives -1, down 0, up
        // 1, and left removes it and returns it to stock.
        Choose(960, 702, 50, 0);
        Assert.Equal(-1, electro.charge);
        Choose(960, 702, 0, -50);
        Assert.Equal(0, electro.charge);
        Choose(960, 702, 0, 50);
        Assert.Equal(1, electro.charge);
        Choose(960, 702, -50, 0);
        Assert.False(Shown("ElectroMagnet(Clone)"));
        Assert.Equal("1", TextOf("ElectroMagnetText"));
        Assert.Equal("1", TextOf("StaticMagnetText"));
        // Choosing up on the North magnet at (0, -1.5) returns it, so the static stock is 2 again.
        Choose(960, 378, 0, 50);
        Assert.Equal("2", TextOf("StaticMagnetText"));
    }
}

public class MagnetTests : Play
{
    [Fact]
    public void RangeRingsPulseByChargeAndOnlyElectroMagnetsFlip()
    {
        Open(3);
        Place(North);
        Place(Electro, 960, 378);
        Transform northRing = Commands.Find("North(Clone)").transform.GetChild(0);
        Transform southRing = Commands.Find("Fixed Magnet").transform.GetChild(0);
        // Child 0 of each magnet is its range ring; in 0.2 s the north ring grows by 0.1 while the
        // fixed south ring shrinks by 0.1.
        float north = northRing.localScale.x, south = southRing.localScale.x;
        Run("wait 0.2");
        Assert.Equal(north + 0.1f, northRing.localScale.x, 3);
        Assert.Equal(south - 0.1f, southRing.localScale.x, 3);

        // A click flips the electromagnet to -1 but leaves the North magnet at 1.
        Run("press ElectroMagnet(Clone) OnClick", "press North(Clone) OnClick");
        Assert.Equal(-1, Get<Magnet>("ElectroMagnet(Clone)").charge);
        Assert.Equal(1, Get<Magnet>("North(Clone)").charge);
    }
}

public class MovingObjectTests : Play
{
    [Fact]
    public void ObstaclesMoveSpinTurnBackAndStandStillWhenPausedOrEnded()
    {
        Open(3);
        Transform block = Commands.Find("Moving Block").transform;
        Vector3 start = block.position;
        // Twenty half-second steps, 10 s in all, while the block moves and turns within y of -2.1
        // to 2.1.
        for (int i = 0; i < 40; i++)
        {
            Run("wait 0.5");
            Assert.InRange(block.position.y, -2.1f, 2.1f);
        }
        Assert.NotEqual(start, block.position);
        Assert.NotEqual(0, block.eulerAngles.z);

        Run("press \"Game Manager\" OnPause", "frame");
        Vector3 paused = block.position;
        Run("wait 0.5");
        Assert.Equal(paused, block.position);

        Run("press \"Game Manager\" OnPause");
        // The press resumes; Win then reopens the stage and finishes it, after which the block
        // stands still.
        Win(3);
        Vector3 ended = Commands.Find("Moving Block").transform.position;
        Run("wait 0.5");
        Assert.Equal(ended, Commands.Find("Moving Block").transform.position);
    }
}
