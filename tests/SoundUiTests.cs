/*
 * Covers the audio manager, music trigger zones, small UI behaviours, animator state hooks and
 * editor callbacks; each test builds its objects in Host.Build, then checks recorded clip plays,
 * logged warnings, UI values or engine settings. Music puts a MusicPlayManager on the same
 * GameObject as the AudioSource it drives, with clips named track, loop and end, so P can compare
 * play order as a single string. Zone and Player add the trigger volumes and the rigidbody that
 * enters them. State hooks and random-number behaviours are driven by calling OnStateEnter
 * directly on a bare Animator.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;
using static MusicPlayManager;
using static SoundEffectsType;
using F = MusicManagementCollider.Function;

public class SoundUiTests : World
{
    /// <summary>
    /// Joins the names of every clip the source has played, in order, e.g. "track track loop loop".
    /// </summary>
    static string P(AudioSource s) => string.Join(" ", s.played.Select(c => c.name));

    /// <summary>
    /// True when a warning containing t was logged.
    /// </summary>
    static bool W(string t) => Logged(LogType.Warning, t);

    /// <summary>
    /// A .5 s start delay and 1 s loop and ending delays set the timings the music tests wait
    /// through; the start mode is voidStart unless a test asks to wait for a trigger.
    /// </summary>
    static MusicPlayManager Music(Loop loop, StartAt at = StartAt.voidStart)
    {
        var s = Make<AudioSource>();
        return s.gameObject.AddComponent<MusicPlayManager>().Set("loop", loop).Set("startAt", at).Set("audioSource", s)
            .Set("track", Clip("track")).Set("loopTrack", Clip("loop")).Set("endingTrack", Clip("end")).Set("startDelay", .5f)
            .Set("loopDelay", 1f).Set("loopDelay2", 1f).Set("endingDelay", 1f);
    }

    static void Zone(float x, F f, MusicPlayManager m)
    {
        // The box is a trigger so the player passes through and raises trigger callbacks on
        // MusicManagementCollider instead of colliding.
        GameObject z = Body("Z", V(x, 0, 0), 0, typeof(MusicManagementCollider));
        z.GetComponent<BoxCollider>().isTrigger = true;
        z.GetComponent<MusicManagementCollider>().Set("function", f).Set("musicPlayManager", m);
    }

    /// <summary>
    /// The player starts at x = -5 with a Rigidbody, which Unity needs on one of the two colliders
    /// for trigger messages to fire.
    /// </summary>
    static GameObject Player() => Body("P", V(-5, 0, 0), 0, typeof(Rigidbody));

    [Fact] // J54
    public void AudioManagerPlaysAClipOfTheType()
    {
        AudioSource s = null;
        // Sounds returns the AudioSource that holds the AudioManager; the next line switches on
        // random pitch for the first sound entry only.
        Host.Build(() => s = Sounds());
        ((List<AudioManager.SoundEffectEntry>)s.GetComponent<AudioManager>().Get("soundEffectEntries"))[0].useRandomPitch = true;
        var a = AudioManager.Instance;
        Assert.Same(s.GetComponent<AudioManager>(), a);
        // Forty Hammer plays must keep the pitch within .95 to 1.05 and, between them, play both
        // Hammer0 and Hammer1.
        for (int i = 0; i < 40; i++)
        {
            a.PlaySound(Hammer);
            Assert.InRange(s.pitch, .95f, 1.05f);
        }
        Assert.Equal(new[] { "Hammer0", "Hammer1" }, s.played.Select(c => c.name).Distinct().Order());
        Assert.NotEqual(1f, s.pitch);
        // CurrentTask with index 1 plays exactly that clip, and its entry without random pitch
        // sets the pitch back to 1.
        a.PlaySound(CurrentTask, 1);
        Assert.Equal(("CurrentTask1", 1f), (s.played.Last().name, s.pitch));
    }

    [Fact]
    public void AudioManagerWarnsAndIsMadeWhenMissing()
    {
        AudioSource s = null;
        Host.Build(() => s = Sounds());
        AudioManager a = AudioManager.Instance;
        // Indexes 2 and -1 are out of range for Hammer, so they only warn and play nothing.
        a.PlaySound(Hammer, 2);
        a.PlaySound(Hammer, -1);
        // Once the manager is destroyed, Instance makes a new one with its own AudioSource; it has
        // no entries, so Hammer warns that no clips exist and the old source stays at zero plays.
        Object.Destroy(a.gameObject);
        Host.Frame();
        AudioManager b = AudioManager.Instance;
        b.PlaySound(Hammer);
        Assert.Equal((0, true, true, true), (s.played.Count, W("Invalid sound index 2 for Hammer"),
            W("Invalid sound index -1"), W("No sound clips found for Hammer")));
        Assert.Equal((true, 1), (b.GetComponent<AudioSource>() != null, Object.FindObjectsOfType<AudioManager>().Length));
    }

    [Fact] // J55
    public void MusicStartsOnEntryLoopsAndEnds()
    {
        MusicPlayManager m = null;
        GameObject p = null;
        Host.Build(() =>
        {
            // waitTilInvoked keeps the music silent until the start zone is entered, and the loop
            // then goes to the separate loop clip until stopped.
            m = Music(Loop.UntilStopped, StartAt.waitTilInvoked).Set("loopIs", LoopIs.AnOtherTrack);
            Zone(0, F.StartTrack, m);
            Zone(10, F.TryToEndTrack, m);
            p = Player();
        });
        AudioSource s = m.GetComponent<AudioSource>();
        // Entering, leaving and re-entering the start zone must start the music once, with the
        // second entry logging a SKIP warning.
        foreach (float x in new[] { 0f, -5, 0 }) { p.transform.position = V(x, 0, 0); Host.Frame(); }
        Host.Run(3);
        Assert.Equal(("track track loop loop", true), (P(s), W("SKIP")));
        // Entering the TryToEndTrack zone at x = 10 lets the loop finish into the end clip within
        // three seconds.
        p.transform.position = V(10, 0, 0);
        Host.Run(3);
        Assert.Equal("track track loop loop end", P(s));
    }

    [Fact]
    public void MusicXTimesAndStopNow()
    {
        MusicPlayManager t = null, n = null;
        GameObject p = null;
        Host.Build(() =>
        {
            // t plays from the start and moves to its ending after three counted plays, while n
            // loops until the player enters the InstaEndTrack zone at the origin.
            t = Music(Loop.UntilPlayedXTimes).Set("playedXTimes", 3).Set("playAfterXTimes", true);
            Zone(0, F.InstaEndTrack, n = Music(Loop.UntilStopped));
            p = Player();
        });
        AudioSource c = n.GetComponent<AudioSource>();
        Host.Run(.6f);
        // Entering the zone makes n add a child AudioSource playing the end clip while the main
        // source fades, to between .3 and .7 after a quarter second.
        p.transform.position = default;
        Host.Frames(2);
        AudioSource fade = n.GetComponentsInChildren<AudioSource>()[1];
        Assert.Equal(("end", true), (fade.clip.name, fade.isPlaying));
        Host.Run(.25f);
        Assert.InRange(c.volume, .3f, .7f);
        // After five seconds t has played track four times and then end, and n is back to one
        // source, muted at volume 0 or below, after playing track twice.
        Host.Run(5);
        Assert.Equal("track track track track end", P(t.GetComponent<AudioSource>()));
        Assert.Equal(("track track", 1, true), (P(c), n.GetComponentsInChildren<AudioSource>().Length, c.volume <= 0));
    }

    [Fact] // J56
    public void TestAudioPlayerPlaysOnQ()
    {
        AudioSource s = null;
        Host.Build(() => s = Make<AudioSource>(default, typeof(TestAudioPlayer)));
        s.clip = Clip("q");
        Host.Frame();
        // Nothing plays before Q, so the key starts the clip, not the load.
        Assert.Empty(s.played);
        Host.Tap(KeyCode.Q);
        Assert.Equal(("q", true), (P(s), s.isPlaying));
    }

    [Fact] // J57
    public void UselessJunkPlaysXTimes()
    {
        AudioSource s = null;
        Host.Build(() => (s = Make<AudioSource>()).gameObject.AddComponent<UselessJunk_DeleteThis>()
            .Set("playedXTimes", 3).Set("music", Clip("m")).Set("audioSource", s));
        Host.Run(.2f);
        // Within .2 s three one-shots are played and the source itself reports that it is not
        // playing.
        Assert.Equal((3, false), (s.oneShots, s.isPlaying));
    }

    [Fact] // J58
    public void CursorOverUINudgesWhileOver()
    {
        RectTransform r = null;
        Host.Build(() =>
        {
            // The image is expected at anchored position (100, 50); the mouse at (1060, 590) is
            // the canvas centre (960, 540) plus that offset, and (0, 0) is far away from it.
            Transform c = Make<Canvas>(V(960, 540, 0), typeof(GraphicRaycaster)).transform;
            Make<EventSystem>();
            r = Ui<Image>(c, 100, 50).rectTransform;
            // Up with Offset 10 is expected to move the image from y 50 to 60 while hovered and
            // back when the cursor leaves.
            r.gameObject.AddComponent<CursorOverUI>().Set("SideToMoove", CursorOverUI.sideToMoove.Up).Offset = 10;
        });
        Host.Mouse(1060, 590);
        Host.Frames(2);
        Assert.Equal(new Vector2(100, 60), r.anchoredPosition);
        Host.Mouse(0, 0);
        Host.Frames(2);
        Assert.Equal(new Vector2(100, 50), r.anchoredPosition);
    }

    [Fact] // J59
    public void DropdownSampleShowsValues()
    {
        DropdownSample d = null;
        TMP_Text t = null;
        TMP_Dropdown a = null, b = null;
        Host.Build(() => d = Make<DropdownSample>().Set("text", t = Make<TextMeshProUGUI>())
            .Set("dropdownWithoutPlaceholder", a = Make<TMP_Dropdown>()).Set("dropdownWithPlaceholder", b = Make<TMP_Dropdown>()));
        (a.value, b.value) = (2, 1);
        // With values 2 and 1 the text lists both, joined by " - "; a value of -1 on the dropdown
        // with a placeholder counts as no selection and gives the error text.
        d.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", t.text);
        b.value = -1;
        d.OnButtonClick();
        Assert.Equal("Error: Please make a selection", t.text);
    }

    [Fact] // J60
    public void UrlOpenerOpensOnClick()
    {
        Button b = null;
        Host.Build(() => b = Make<UrlOpener>(default, typeof(Button)).Set("url", "http://a.b").GetComponent<Button>());
        Host.Frame();
        // Starting up opens nothing; only the button click opens the URL.
        Assert.Null(Application.openedURL);
        b.OnPointerClick(null);
        Assert.Equal("http://a.b", Application.openedURL);
    }

    [Fact] // J61
    public void SettingsSliderSetsQuality()
    {
        Slider s = null;
        Host.Build(() => s = Make<Slider>(default, typeof(SettingsSlider)).Set("m_MaxValue", 2f));
        Host.Frame();
        // L sets the slider, calls the handler and returns the resulting quality level; with a
        // maximum of 2, values 1, .5, 0 and 2 are expected to give levels 1, 1, 0 and 2.
        int L(float v) { s.value = v; s.GetComponent<SettingsSlider>().HandleGraphicSlider(); return QualitySettings.GetQualityLevel(); }
        Assert.Equal((1, 1, 0, 2), (L(1), L(.5f), L(0), L(2)));
    }

    [Fact] // J62
    public void PerformanceEvaluatorPicksLevel()
    {
        // Q installs the given quality level names, builds a fresh evaluator and returns the level
        // it chose after one frame.
        int Q(params string[] n)
        {
            Host.QualityLevels(n);
            Host.Build(() => Make<SystemPerformanceEvaluator>());
            Host.Frame();
            return QualitySettings.GetQualityLevel();
        }
        // With four names, the one containing BALANCED at index 1 is chosen, along with a 60 fps
        // target and vSync off; with five plain names, index 2, the middle one, is chosen.
        Assert.Equal((1, 60, 0), (Q("Low", "Mid BALANCED", "High", "Ultra"), Application.targetFrameRate, QualitySettings.vSyncCount));
        Assert.Equal(2, Q("A", "B", "C", "D", "E"));
    }

    [Fact] // J63
    public void SceneStartsAfterASecond()
    {
        PlayableDirector d = null;
        Image o = null;
        MusicPlayManager m = null;
        Host.Build(() =>
        {
            o = Make<Image>();
            Make<SceneStartManager>().Set("playableDirector", d = Make<PlayableDirector>())
                .Set("UIFadeOut2", Make<UIFadeOut2>().Set("overlay", o)).Set("MusicPlayManager", m = Music(Loop.PlayOnce, StartAt.waitTilInvoked));
        });
        // Clearing the overlay after the build shows that any later alpha comes from the fade
        // itself.
        o.color = Color.clear;
        AudioSource s = m.GetComponent<AudioSource>();
        // Nothing starts before one second: at .95 s the director is paused, the overlay clear and
        // no music played; at 1.05 s the director plays, the track starts and the overlay is
        // between half and fully opaque.
        Host.Run(.95f);
        Assert.Equal((PlayState.Paused, 0f, ""), (d.state, o.color.a, P(s)));
        Host.Run(.1f);
        Assert.Equal((PlayState.Playing, "track"), (d.state, P(s)));
        Assert.InRange(o.color.a, .5f, 1f);
        // Two seconds later the overlay is clear again and no longer catches raycasts, and the
        // single-play music has played track twice and stopped.
        Host.Run(2);
        Assert.Equal((0f, "track track", false, false), (o.color.a, P(s), s.isPlaying, o.raycastTarget));
    }

    [Fact] // J64
    public void StateHooksSetTheirBool()
    {
        Animator a = Make<Animator>();
        void H<T>(string p, bool v = false) where T : StateMachineBehaviour
        {
            // The bool is first set to the opposite of the expected value, so the assertion proves
            // the hook wrote it; typeof(T).Name labels a failing hook.
            a.SetBool(p, !v);
            ScriptableObject.CreateInstance<T>().OnStateEnter(a, default, 0);
            Assert.True(a.GetBool(p) == v, typeof(T).Name);
        }
        // Each hook is paired with the parameter it must set and its value, which is false unless
        // given.
        H<FallFALSE>("isFalling"); H<HitFalse>("IsHit");
        H<HitFalse1>("IsHitBABABA"); H<IdleDownFALSE>("isLaying");
        H<IdleDownTRUE>("isLaying", true); H<IdleSleepTRUE>("isSleeping", true);
        H<idleSleepFALSE>("isSleeping"); H<IsSittingFALSE>("IsSitting1");
        H<IsSittingTRUE>("IsSitting1", true); H<IsWorkingFalse>("isWorking");
    }

    [Fact] // J65
    public void RandomNumbersInBounds()
    {
        Animator a = Make<Animator>();
        // The fixed seed makes the 200 draws repeatable; the distinct sorted results show that
        // every value in range appears and nothing outside it does.
        Random.InitState(1);
        int[] R<T>(string p) where T : StateMachineBehaviour => Enumerable.Range(0, 200).Select(_ =>
        {
            ScriptableObject.CreateInstance<T>().OnStateEnter(a, default, 0);
            return a.GetInteger(p);
        }).Distinct().Order().ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4 }, R<DialogRandomNumber>("AnimNumberDIA"));
        Assert.Equal(new[] { 1, 2, 3 }, R<RandomNumberScript>("AnimNumber3"));
    }

    [Fact] // J66
    public void EditorHooks()
    {
        Component a = null, b = null, c = null;
        Host.Build(() =>
        {
            // OnValidate on each component copies its _value into the target frame rate.
            a = Make<DeleteThis>().Set("_value", 30);
            b = Make<del>().Set("_value", 45);
            c = Make<BoxCollider>(V(1, 2, 3), typeof(ColliderVisualizer)).Set("center", V(0, 1, 0)).Set("size", V(1, 2, 3));
            (c.transform.rotation, c.transform.localScale) = (Quaternion.Euler(0, 90, 0), V(2, 2, 2));
        });
        a.SendMessage("OnValidate");
        Assert.Equal(30, Application.targetFrameRate);
        b.SendMessage("OnValidate");
        Assert.Equal(45, Application.targetFrameRate);
        // The drawn cube must map the local corner point (.5, .5, .5) to world (4, 6, 2): scaled
        // by size (1, 2, 3) to (.5, 1, 1.5), shifted by center (0, 1, 0) to (.5, 2, 1.5), doubled
        // by the scale to (1, 4, 3), turned 90 degrees about y to (3, 4, -1), and moved by the
        // position (1, 2, 3).
        c.SendMessage("OnDrawGizmos");
        var w = Gizmos.wireCubes.Single();
        Assert.Equal((Color)new Color32(194, 162, 128, 255), w.color);
        Assert.True(w.matrix.MultiplyPoint3x4(V(.5f, .5f, .5f)) == V(4, 6, 2));
    }
}
