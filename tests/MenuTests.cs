/*
 * Drives the main menu through button clicks and key presses. It then checks the camera's glide
 * between pivots, the play and menu flags, the time scale, the screen fade, canvas scaling, the
 * faction share bar and the tutorial panel. Each test starts from a fresh scene in the menu, built
 * by Play, and counts frames to time the glides and fades. The Play and Settings card glides are
 * expected to end within 32 frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PlayCardGlidesIntoPlayAndBack()
    {
        Transform camera = scene.mainCamera.transform;
        Vector3[] leukocytes = All<Leukocyte>().Select(l => l.transform.position).ToArray();
        Click("Play");
        Assert.True(Find("GameWorld").activeSelf);
        Assert.False(scene.player.enabled);
        Frames(15);
        // Play starts between frames 29 and 32, counted from the first click. So this second
        // click, made mid-glide, does not restart the glide.
        Click("Play");
        Assert.InRange(camera.position.z, -79f, -1f);
        Frames(14);
        Assert.False(scene.gameManager.isPlayed);
        Frames(3);
        Assert.True(scene.player.enabled);
        Assert.True(scene.gameManager.isPlayed);
        Assert.False(scene.gameManager.isMenu);
        Near(Head + Vector3.up * scene.player.cameraDistance, camera.position);
        Frames(60);
        Assert.True(Find("ControllTutorial").activeSelf);
        // Comparing the arrays shows that at least one leukocyte moved once play began.
        Assert.NotEqual(leukocytes, All<Leukocyte>().Select(l => l.transform.position).ToArray());
        // Clicking Play while playing goes back to the menu, gliding to UiPivot within 40 frames.
        Click("Play");
        Frames(40);
        Assert.False(scene.gameManager.isPlayed);
        Assert.True(scene.gameManager.isMenu);
        Near(Find("UiPivot").transform.position, camera.position);
        Click("Play");
        Frames(40);
        Assert.True(scene.gameManager.isPlayed);
        Near(Head + Vector3.up * scene.player.cameraDistance, camera.position);
    }

    [Fact]
    public void SettingsAndBackCardsGlideWithoutTouchingTheFlags()
    {
        Transform camera = scene.mainCamera.transform;
        Click("Settings");
        Frames(32);
        Near(Find("PlayPivot").transform.position, camera.position);
        Click("Back");
        Frames(32);
        Near(Find("UiPivot").transform.position, camera.position);
        Assert.False(scene.gameManager.isPlayed);
        Assert.True(scene.gameManager.isMenu);
        Assert.False(Find("GameWorld").activeSelf);
    }

    [Fact]
    public void ExitQuits()
    {
        Click("Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EscapeAndTabPauseAndResume()
    {
        GameManager gm = scene.gameManager;
        Press(KeyCode.Escape);
        // Press runs a single frame, so Escape and Tab switch state and camera point at once,
        // without a glide.
        Assert.True(gm.isPlayed && !gm.isMenu && Time.timeScale == 1f);
        Assert.True(Find("GameWorld").activeSelf);
        Assert.False(Find("Menu").activeSelf);
        Assert.True(gm.uiCamera.enabled);
        Press(KeyCode.Escape);
        Assert.True(!gm.isPlayed && gm.isMenu && Time.timeScale == 0f);
        Near(Find("MenuPoint").transform.position, scene.mainCamera.transform.position);
        Assert.False(Find("GameWorld").activeSelf);
        Assert.True(Find("Menu").activeSelf);
        Assert.False(gm.uiCamera.enabled);
        Press(KeyCode.Tab);
        Assert.True(gm.isPlayed && Time.timeScale == 1f);
        Press(KeyCode.Tab);
        Assert.True(gm.isMenu && Time.timeScale == 0f);
        Near(Find("TabMenuPoint").transform.position, scene.mainCamera.transform.position);
    }

    [Fact]
    public void ScreenFadesFromBlackToClearAndToBlackForTheMenu()
    {
        Image fade = Find("FadeImage").GetComponent<Image>();
        // Play hands over the scene after its first frame, so the fade from black has already
        // taken a little off full alpha.
        Assert.InRange(fade.color.a, 0.95f, 0.99f);
        Frames(70);
        Assert.Equal(0f, fade.color.a);
        Press(KeyCode.Escape);
        Assert.InRange(fade.color.a, 0.95f, 0.99f);
        Frames(60);
        Assert.InRange(fade.color.a, 0f, 0.05f);
        // The fade back to black finishes within 30 frames even though the pause has set the time
        // scale to 0, as EscapeAndTabPauseAndResume shows.
        Press(KeyCode.Escape);
        Frames(30);
        Assert.InRange(fade.color.a, 0.95f, 1f);
    }

    [Fact]
    public void UiScalesDownFor1366By768()
    {
        // Builds a fresh scene at that screen size. The factor is compared exactly, since
        // Assert.Equal on floats is given no precision here.
        GameScene.Build(1366, 768);
        Assert.Equal(0.72f, Find("PlayerUi").GetComponent<Canvas>().scaleFactor);
    }

    [Fact]
    public void FactionBarSplitsInProportionAndHidesEmptyFactions()
    {
        RectTransform Share(string name) => (RectTransform)Find(name).transform;
        Assert.Equal(0.1f, Share("PlayerShare").anchorMax.x, 3);
        // rect.width is (anchorMax.x - anchorMin.x) times the parent's width, plus the offsets. So
        // this also pins the width of the bar the share sits in.
        Assert.Equal(40f, Share("PlayerShare").rect.width, 3);
        Assert.Equal(0.5f, Share("NeutralShare").anchorMax.x, 3);
        Assert.Equal(0.9f, Share("BotThreeShare").anchorMin.x, 3);
        // After one frame the bar is laid out again: bot one's Image is disabled and the shares
        // after it move to fill its place.
        scene.gameManager.botOneCount = 0;
        Frames(1);
        Assert.False(Find("BotOneShare").GetComponent<Image>().enabled);
        Assert.Equal(0.625f, Share("BotTwoShare").anchorMin.x, 3);
        Assert.Equal(1f, Share("BotThreeShare").anchorMax.x, 3);
    }

    [Fact]
    public void MenuPanelsMoveTheCameraSwapButtonsAndScrollTheScale()
    {
        // These panel clicks move the camera immediately, with no frames run in between.
        Click("StatisticButton");
        Near(Find("StatPoint").transform.position, scene.mainCamera.transform.position);
        Click("PerksButton");
        Near(Find("PerkPoint").transform.position, scene.mainCamera.transform.position);
        Click("VelButton");
        Assert.False(Find("VelButton").activeSelf || Find("DefButton").activeSelf || Find("AtButton").activeSelf);
        Assert.True(Find("ModifireList").activeSelf);
        Click("BackButton");
        Assert.True(Find("VelButton").activeSelf && Find("DefButton").activeSelf && Find("AtButton").activeSelf);
        Assert.False(Find("ModifireList").activeSelf);
        // The scale line is written during the frame after the scroll, so the capture wraps that
        // frame.
        Engine.Scroll(3);
        Assert.Contains("Current scale: 1.3", Logged(() => Frames(1)));
    }

    [Fact]
    public void TutorialShowsInPlayUntilContinue()
    {
        Press(KeyCode.Escape);
        Frames(1);
        Assert.True(Find("ControllTutorial").activeSelf);
        Click("Continue");
        Frames(5);
        Assert.False(Find("ControllTutorial").activeSelf);
        Assert.False(scene.gameManager.isStartTutorial);
    }
}
