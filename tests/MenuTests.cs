/*
 * Tests of the splash screen and main menu through Play's helpers: Open loads a build-list scene
 * by index and runs one frame, and Run feeds text commands that press buttons, set controls, move
 * time on or step frames. The checks read the active scene name, which named objects are live, UI
 * texts, drawn items and the captured console output. Scene 0 is SplashScreen, 1 MainMenu, 2
 * Stage1 and 3 Stage2, as the loads below show, and Restart reopens the same preferences file, so
 * settings carry over within a test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplashScreenTests : Play
{
    [Fact]
    public void TheMainMenuLoadsAfterThreeSeconds()
    {
        // The switch must fall between 2.9 and 3.1 seconds after the splash opens.
        Open(0);
        Run("wait 2.9");
        Assert.Equal("SplashScreen", Scene);
        Run("wait 0.2");
        Assert.Equal("MainMenu", Scene);
    }
}

public class MainMenuTests : Play
{
    [Fact]
    public void EachButtonShowsItsOwnPanel()
    {
        Open(1);
        Run("press \"Main Menu\" Button_Start");
        Assert.True(Shown("Stage Selection"));
        foreach (string level in new[] { "Easy", "Medium", "Hard" })
        {
            for (int i = 1; i <= 3; i++)
            {
                // Only each difficulty's first button lacks a number, so i = 1 gives
                // Button_EasySelectionScreen and i = 2 gives Button_EasySelectionScreen2, while
                // the panels are always numbered, easyPanel1 to hardPanel3.
                Run("press \"Main Menu\" Button_" + level + "SelectionScreen" + (i == 1 ? "" : i.ToString()));
                Assert.True(Shown(level.ToLower() + "Panel" + i));
                Assert.False(Shown("Stage Selection"));
            }
        }
        Run("press \"Main Menu\" Button_Options");
        Assert.True(Shown("Options Panel"));
        Assert.False(Shown("hardPanel3"));
        Run("press \"Main Menu\" Button_Return");
        Assert.True(Shown("Main Menu Panel"));
        Assert.False(Shown("Options Panel"));
    }

    [Fact]
    public void CreditsRollOneAtATimeThenGoBackToTheMainMenu()
    {
        Open(1);
        Run("press \"Main Menu\" Button_Credits", "frame");
        Assert.True(Shown("Design"));
        Assert.False(Shown("Programming"));
        // Design shows alone first, Programming replaces it by 2.6 s, and by 7.8 s in all the
        // credits have closed back to the main menu.
        Run("wait 2.6");
        Assert.True(Shown("Programming"));
        Assert.False(Shown("Design"));
        Run("wait 5.2");
        Assert.True(Shown("Main Menu Panel"));
        Assert.False(Shown("Credits Panel"));
        string log = output.ToString();
        // The search starts at the first "Stops Menu Music", so the music must play again after
        // the credits stopped it, not only when the menu opened.
        Assert.Contains("Plays Menu Music", log.Substring(log.IndexOf("Stops Menu Music")));
    }

    [Fact]
    public void SettingsAreShownAsWholePercentsAndReadBackOnTheNextStart()
    {
        Open(1);
        Run("press \"Main Menu\" Button_Options");
        Run("set \"Music Slider\" 0.456", "set \"Sound Slider\" 0.25", "set Tutorial off", "frame");
        // 0.456 shows as 45%, so the percent is cut down to a whole number rather than rounded to
        // 46.
        Assert.Equal("45%", TextOf("Music Value"));
        Assert.Equal("25%", TextOf("Sound Value"));
        Restart();
        Open(1);
        Run("press \"Main Menu\" Button_Options");
        // Compared to three places, so the exact slider value is saved, not the shown 45%.
        Assert.Equal(0.456f, Get<Slider>("Music Slider").value, 3);
        Assert.False(Get<Toggle>("Tutorial").isOn);
        Open(3);
        Run("press \"Game Manager\" OnPause", "frame");
        // The stage's pause menu shows the volume saved in the menu, and a change made there is
        // what the menu shows after the next restart.
        Assert.Equal("25%", TextOf("Sound Value"));
        Run("set \"Sound Slider\" 0.5", "frame");
        Restart();
        Open(1);
        Run("press \"Main Menu\" Button_Options", "frame");
        Assert.Equal("50%", TextOf("Sound Value"));
    }

    [Fact]
    public void LevelButtonsShowUpToTheStageReached()
    {
        Open(1);
        Run("press \"Main Menu\" Button_EasySelectionScreen", "frame");
        Assert.True(Shown("Level 1"));
        Assert.False(Shown("Level 2"));
        Win(2);
        Open(1);
        Run("press \"Main Menu\" Button_EasySelectionScreen", "frame");
        // Clearing Stage1 (scene 2) unlocks the Level 2 button but not Level 3.
        Assert.True(Shown("Level 2"));
        Assert.False(Shown("Level 3"));
    }

    [Fact]
    public void StageSelectShowsTheSavedStarsOfEachStage()
    {
        Win(3);
        Open(1);
        Run("press \"Main Menu\" Button_EasySelectionScreen", "frame");
        // Level 1 was never cleared here, so it shows no star, while Stage2, cleared in one quick
        // attempt, shows three.
        Assert.Equal("", StarsOf("Level 1"));
        Assert.Equal("Three Stars", StarsOf("Level 2"));
    }

    [Fact]
    public void AStageAndTheNextStageLoadBehindTheLoadScreen()
    {
        Open(1);
        Run("press \"Main Menu\" LoadScene 2", "frame 2");
        Assert.True(Shown("Load Screen"));
        Assert.False(Shown("Main Menu Panel"));
        // The bar is 90 of the label's 300 pixels wide at 30%, since 300 × 0.30 = 90.
        Assert.Contains("texture Full Bar at (810, 810, 90 x 30)", Engine.Drawn);
        Assert.Contains("label \"30%\" at (810, 810, 300 x 30)", Engine.Drawn);
        Run("frame 3");
        Assert.Equal("Stage1", Scene);

        Open(3);
        Run("press \"Game Manager\" LoadNextScene", "frame 3");
        Assert.True(Shown("Load Screen"));
        Assert.Contains("label \"60%\" at (810, 810, 300 x 30)", Engine.Drawn);
        Run("frame 2");
        Assert.Equal("Stage3", Scene);
    }

    [Fact]
    public void LoadSiteOpensTheAddress()
    {
        Open(1);
        Run("press \"Main Menu\" LoadSite https://example.com/game");
        Assert.Contains("Opens https://example.com/game", output.ToString());
    }

    [Fact]
    public void ButtonsClickAtTheSoundVolumeInTheMenuAndTheStage()
    {
        Open(1);
        Run("press \"Main Menu\" Button_Options", "set \"Sound Slider\" 0.5", "frame", "press \"Main Menu\" ButtonClickSound");
        Open(3);
        Run("press \"Game Manager\" ButtonClickSound");
        // Two matches split the log into three pieces, hence Length - 1; one click comes from the
        // menu and one from the stage.
        Assert.Equal(2, output.ToString().Split("Plays SFX_UI_Enter_01 at volume 0.5").Length - 1);
    }
}
