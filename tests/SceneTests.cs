/*
 * Tests for the scene-switching and pottery mini-game components, built on the shared World
 * helpers. Each test builds objects in Host.Build and fills any additively loaded scene through a
 * Host.Scene builder. It then drives time, keys, mouse and axes, and asserts on which scenes are
 * loaded, on transforms and on static events. Place and Pottery are the two common setups, and
 * they fill the fields that the tests and the Clickers and Spawned lookups read, so a setup must
 * run first. Pottery seeds Unity's random generator just before loading the pottery scene, so each
 * seed gives a repeatable run of random picks.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using IT = SceneHandler.InteractionTypes;

public class SceneTests : World
{
    /// <summary>
    /// Tests watch this handler's enabled flag to see the rotating view take over the camera and
    /// hand it back.
    /// </summary>
    CameraEffectHandler cam;
    GameObject pl;
    DialogBehaviour dlg;
    TMP_Text adv;
    RectTransform zone;
    Canvas cv;
    Slider js;
    SkinnedMeshRenderer pot;
    Animator ja;

    /// <summary>
    /// True when the scene named type plus "Scene" is loaded, so L("ForgeWork") checks
    /// ForgeWorkScene.
    /// </summary>
    static bool L(string type) => SceneManager.GetSceneByName(type + "Scene").isLoaded;
    /// <summary>
    /// The loading prefab made in Sh carries a Light, so any Light in the world means the loading
    /// overlay is up; the found object's implicit bool conversion gives false when there is none.
    /// </summary>
    static bool Ov => Object.FindObjectOfType<Light>();
    /// <summary>
    /// Rounds to one decimal as a double so float drift cannot break exact tuple equality, e.g.
    /// 5.97f becomes 6.0.
    /// </summary>
    static double R(float f) => System.Math.Round(f, 1);
    /// <summary>
    /// Every test that switches scenes needs this SceneHandler, and its loading animation prefab is
    /// the Light-carrying object that Ov detects.
    /// </summary>
    static void Sh() => Make<SceneHandler>().Set("loadingAnimPrefab", Host.Prefab("Load", g => g.AddComponent<Light>()));

    /// <summary>
    /// The player body is placed at x on the X axis; the tests use x = 1 to stand within the
    /// placement's search radius of 3 and x = 9 to stand outside it.
    /// </summary>
    void Place(float x)
    {
        Host.Build(() =>
        {
            Sh();
            Make<InputHandler>();
            dlg = Dialog(out _, out _, out _);
            cam = Make<CinemachineVirtualCamera>(default, typeof(CameraEffectHandler)).GetComponent<CameraEffectHandler>();
            cam.virtualCamera = cam.GetComponent<CinemachineVirtualCamera>();
            // 256 is 1 << 8, a mask holding bit 8 alone, and the player body is made with 8.
            Make<RotateObjectPlace>().Set("layerMask", 256).Set("searchingRadius", 3f).Set("prefab", Host.Prefab("Vase", g => g.AddComponent<ObjectRotator>()));
            pl = Body("P", V(x, 0, 0), 8);
        });
        // The spawner lives inside the rotating scene, so the vase can only appear once that scene
        // has loaded.
        Host.Scene("ObjectRotatingScene", () => Make<RotatingPrefabSpawner>());
        Host.Frame();
    }

    /// <summary>
    /// Only the SceneHandler exists at first; the jug, pot, canvas, advice text, jug slider,
    /// clicker zone and slider spawner all belong to PotterWorkScene, and sliders becomes
    /// slidersToSpawn.
    /// </summary>
    void Pottery(int seed, int sliders)
    {
        Host.Build(Sh);
        Host.Scene("PotterWorkScene", () =>
        {
            ImpulseRotation jug = Make<ImpulseRotation>(default, typeof(Rigidbody), typeof(Animator));
            ja = jug.GetComponent<Animator>();
            pot = Make<PotHandler>(default, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            pot.transform.SetParent(jug.transform);
            cv = Make<Canvas>();
            adv = Ui<TextMeshProUGUI>(cv.transform);
            js = Ui<Slider>(cv.transform);
            // The jug slider starts at 2.5 of a maximum of 5, the ratio .5 that the jug's Blend
            // parameter is later expected to read.
            js.maxValue = 5;
            js.value = 2.5f;
            Make<SliderHandler>().Set("slider", js);
            Make<TestShokBlin>().Set("adviceText", adv);
            zone = Ui<Image>(cv.transform).rectTransform;
            // The zone is 800 by 400, so spawned clickers must stay within ±400 on x and ±200 on y
            // of its centre, as the seed sweep checks.
            zone.sizeDelta = new Vector2(800, 400);
            Make<ClickablesHandler>().Set("spawningZone", zone).Set("clicker", Host.Prefab("C", g => g.AddComponent<RectTransform>()).AddComponent<ClickableButton>());
            Make<SlidersHandler>().Set("slidersToSpawn", sliders).Set("canvas", cv).Set("sliderPrefab", Host.Prefab("S", g =>
            {
                // Spawned sliders run to 100, the value the slider test sets to complete the pot.
                g.AddComponent<Slider>().maxValue = 100;
                g.AddComponent<SliderEventHandler>();
            }));
        });
        Play(seed);
    }

    /// <summary>
    /// Seeding right before the additive load makes the random picks made while the pottery scene
    /// runs repeat for a given seed; this method alone is also used to load the scene again for a
    /// second round.
    /// </summary>
    static void Play(int seed)
    {
        Random.InitState(seed);
        SceneManager.LoadSceneAsync("PotterWorkScene", LoadSceneMode.Additive);
        Host.Frame();
    }

    /// <summary>
    /// Read from under the zone each time, so a destroyed button drops out of the array.
    /// </summary>
    ClickableButton[] Clickers => zone.GetComponentsInChildren<ClickableButton>();
    /// <summary>
    /// Null when no slider has been spawned; the null-conditional skips GetComponent when no
    /// handler is found.
    /// </summary>
    Slider Spawned => cv.GetComponentInChildren<SliderEventHandler>()?.GetComponent<Slider>();

    [Fact] // J21
    public void HandlerTogglesTheSceneAfterTheOverlayAndTakesUAndB()
    {
        Host.Build(() =>
        {
            Sh();
            dlg = Dialog(out _, out _, out _);
            // The ore sits one unit from the origin, inside the magnetic handler's radius of 2,
            // with ForgeWork as the work type.
            Body("Ore", V(0, 0, 1), 8);
            Make<MagneticAlignmentHandler>().Set("layerMask", 256).Set("searchingRadius", 2f).Set("workType", IT.ForgeWork);
        });
        Host.Scene("ForgeWorkScene", () => { });
        Host.Scene("HammerWorkScene", () => { });
        // The switch takes about half a second: at .45 s the overlay is up and the forge scene is
        // not yet loaded, and at .55 s the overlay is gone and the scene is in.
        Host.Run(.45f);
        Assert.Equal((true, false), (Ov, L("ForgeWork")));
        Host.Run(.1f);
        Assert.Equal((false, true), (Ov, L("ForgeWork")));
        // After B and U the forge scene is gone at once and the overlay is back, while the hammer
        // scene only arrives after the further delay.
        Host.Tap(KeyCode.B);
        Host.Tap(KeyCode.U);
        Assert.Equal((true, false, false), (Ov, L("ForgeWork"), L("HammerWork")));
        Host.Run(.55f);
        Assert.True(L("HammerWork"));
        // Ending a dialog whose interactionType names the scene now loaded closes that scene.
        DialogNodeGraph g = Graph(Sentence("", ""));
        g.interactionType = IT.HammerWork;
        dlg.StartDialog(g);
        Host.Frame();
        Host.Tap(KeyCode.Mouse0);
        Assert.False(L("HammerWork"));
    }

    [Fact] // J22
    public void PlaceShowsItsPrefabInTheRotatingSceneAndTakesItBack()
    {
        Place(1);
        // E within reach first disables the gameplay camera; the scene and the vase follow after
        // the loading delay.
        Host.Tap(KeyCode.E);
        Assert.False(cam.enabled);
        Host.Run(.6f);
        ObjectRotator vase = Object.FindObjectOfType<ObjectRotator>();
        Assert.Equal((true, V(0, 1, -8)), (L("ObjectRotating"), vase.transform.position));
        // A second E destroys the vase, unloads the scene and re-enables the camera with no delay.
        Host.Tap(KeyCode.E);
        Assert.Equal((false, false, true), ((bool)vase, L("ObjectRotating"), cam.enabled));
        // Reopening must not leave the earlier vase behind, so only one rotator exists after the
        // second load.
        Host.Tap(KeyCode.E);
        Host.Run(.6f);
        Assert.Single(Object.FindObjectsOfType<ObjectRotator>());
    }

    [Fact]
    public void NoSceneForNullNorOutOfTheZoneNorDuringADialog()
    {
        // At x = 9 the player is outside the radius of 3, so E loads nothing and the camera stays
        // on.
        Place(9);
        Host.Tap(KeyCode.E);
        Host.Run(.6f);
        Assert.Equal((false, true), (L("ObjectRotating"), cam.enabled));
        // Back in reach, but a dialog is running: neither the E tap during it nor the click that
        // ends it may show the overlay, load the scene or log a scene error.
        pl.transform.position = V(1, 0, 0);
        dlg.StartDialog(Graph(Sentence("", "")));
        Host.Frame();
        Host.Tap(KeyCode.E);
        Host.Tap(KeyCode.Mouse0);
        Assert.False(Ov);
        Host.Run(.6f);
        Assert.Equal((false, true, false), (L("ObjectRotating"), cam.enabled, Logged(LogType.Error, "Scene")));
        // With no dialog running the same position loads the scene, so only the dialog blocked it
        // before.
        Host.Tap(KeyCode.E);
        Host.Run(.6f);
        Assert.True(L("ObjectRotating"));
    }

    [Fact] // J23
    public void RotatorTurnsByDragThenByAxes()
    {
        Transform t = null;
        Host.Build(() => t = Make<ObjectRotator>().transform);
        // The press gets its own frame before the mouse moves; the 100-unit horizontal drag is
        // then expected to turn the object to -20 degrees about y, within half a degree.
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Host.Mouse(100, 0);
        Host.Run(1);
        Assert.True(Quaternion.Angle(t.rotation, Quaternion.Euler(0, -20, 0)) < .5f);
        Host.Release(KeyCode.Mouse0);
        // After release, four frames of full Horizontal axis are expected to turn it back by those
        // 20 degrees, and Vertical then pitches it to -20 degrees about x.
        Host.Axis("Horizontal", 1);
        Host.Frames(4);
        Host.Axis("Horizontal", 0);
        Host.Run(1);
        Assert.True(Quaternion.Angle(t.rotation, Quaternion.identity) < .5f);
        Host.Axis("Vertical", 1);
        Host.Frames(4);
        Host.Axis("Vertical", 0);
        Host.Run(1);
        Assert.True(Quaternion.Angle(t.rotation, Quaternion.Euler(-20, 0, 0)) < .5f);
    }

    [Fact] // J24
    public void PhotoModeOpensShootsTogglesTimeMovesThePlayerAndCloses()
    {
        // HOME is pointed at a temporary folder with a Pictures subfolder so the screenshot lands
        // where the test can count it; the old value is put back at the end.
        string home = Directory.CreateTempSubdirectory().FullName, pics = Directory.CreateDirectory(home + "/Pictures").FullName;
        string old = System.Environment.GetEnvironmentVariable("HOME");
        System.Environment.SetEnvironmentVariable("HOME", home);
        GameObject ui = null, btn = null;
        Transform player = null;
        Host.Build(() =>
        {
            Sh();
            Make<InputHandler>();
            Make<CinemachineBrain>();
            // The photo camera clone is expected to take this scene camera's position, (5, 2, 0).
            Make<CinemachineVirtualCamera>(V(5, 2, 0));
            ui = Make("UI");
            btn = Make("Btn");
            player = Make<PlayerMover>().transform;
            Make<PhotoModeHandler>().Set("canvas", ui).Set("cameraPrefab", Host.Prefab("Cam", g => g.AddComponent<CinemachineVirtualCamera>()));
            Make<PhotoModeButtonsHandler>().Set("adviceButtons", new[] { btn });
        });
        Host.Scene("PhotoScene", () => { });
        Host.Frame();
        // Opening copies the camera and hides the UI at once while time still runs; the photo
        // scene loads and time stops only after the second-long transition.
        Host.Tap(KeyCode.P);
        Transform clone = Object.FindObjectsOfType<CinemachineVirtualCamera>()[1].transform;
        Assert.Equal((V(5, 2, 0), false, 1f), (clone.position, ui.activeSelf, Time.timeScale));
        Host.Run(1);
        Assert.Equal((true, 0f), (L("Photo"), Time.timeScale));
        // E writes one screenshot_*.png and hides the advice button, which stays hidden at .55 s
        // and is back within two more frames.
        Host.Tap(KeyCode.E);
        Assert.Equal((1, false), (Directory.GetFiles(pics, "screenshot_*.png").Length, btn.activeSelf));
        Host.Run(.55f);
        Assert.False(btn.activeSelf);
        Host.Frames(2);
        Assert.True(btn.activeSelf);
        // F is expected to leave time scale at .5, and G to move the player to the camera position
        // (5, 2, 0).
        Host.Tap(KeyCode.F);
        Host.Tap(KeyCode.G);
        Assert.Equal((.5f, V(5, 2, 0)), (Time.timeScale, player.position));
        // Closing destroys the clone, restores the UI and normal time, and unloads the photo
        // scene.
        Host.Tap(KeyCode.P);
        Assert.Equal((false, true, 1f, false), ((bool)clone, ui.activeSelf, Time.timeScale, L("Photo")));
        Host.Tap(KeyCode.P); Host.Tap(KeyCode.P); // shut within the second
        Host.Run(1);
        Assert.Equal(1f, Time.timeScale);
        System.Environment.SetEnvironmentVariable("HOME", old);
        Directory.Delete(home, true);
    }

    [Fact] // J25
    public void FreeCameraFliesSprintsLooksAndZooms()
    {
        CinemachineVirtualCamera c = null;
        Host.Build(() => Make<FreeCameraMode>().virtualCamera = c = Make<CinemachineVirtualCamera>());
        // One second forward, one second forward with Shift held, a frame of Mouse X, a
        // right-button click and a second of scrolling are expected to end at z 6.0, yaw 30
        // degrees and a 10-degree field of view, compared after rounding with R.
        Host.Axis("Vertical", 1);
        Host.Run(1);
        Host.Press(KeyCode.LeftShift);
        Host.Run(1);
        Host.Axis("Vertical", 0);
        Host.Axis("Mouse X", 10);
        Host.Frame();
        Host.Press(KeyCode.Mouse1);
        Host.Frame();
        Host.Release(KeyCode.Mouse1);
        Host.Axis("Mouse ScrollWheel", 50);
        Host.Run(1);
        Assert.Equal((6.0, 30.0, 10.0), (R(c.transform.position.z), R(c.transform.eulerAngles.y), R(c.m_Lens.FieldOfView)));
    }

    [Fact] // J26
    public void JugSpinShowsTheSliderThatBlendsTheJugAndSlidersShapeThePot()
    {
        Host.Build(() => Make<SliderHandler>().Set("slider", Ui<Slider>(Make<Canvas>().transform))); // no jug in the scene
        Host.Frame();
        Assert.False(Logged(LogType.Exception, ""));
        Pottery(0, 1); // the seed picks the slider first
        // The jug slider stays hidden until Space spins the jug.
        Assert.False(js.gameObject.activeSelf);
        Host.Tap(KeyCode.Space);
        // Ten frames after the spawned slider is set to 4 the pot's blend-shape weight reads 10,
        // while the jug's Blend reads .5 from its slider at 2.5 of 5.
        Spawned.value = 4;
        Host.Frames(10);
        Assert.Equal((true, .5f, 10f), (js.gameObject.activeSelf, ja.GetFloat("Blend"), pot.GetBlendShapeWeight(0)));
        // Seven seconds later the jug slider is hidden again.
        Host.Run(7);
        Assert.False(js.gameObject.activeSelf);
    }

    [Fact] // J27
    public void SpinHidesTheAdviceAndPlaysMiniGamesUntilTheSlidersEndThePotteryScene()
    {
        Pottery(1, 0); // clicker, then slider
        int ends = 0;
        // EndGame is static, so the counter carries across both rounds and the second round
        // expects 2, one end per play.
        TestShokBlin.EndGame += _ => ends++;
        for (int play = 1; play <= 2; play++)
        {
            if (play > 1) Play(1); // the pottery scene loaded again
            Host.Tap(KeyCode.Space);
            // Space destroys the advice text and spawns the clickers; with slidersToSpawn 0,
            // clicking every clicker is expected to end the game at once, with the pot fully
            // shaped and the scene unloaded.
            Assert.Equal((false, true), ((bool)adv, Clickers.Any()));
            foreach (ClickableButton b in Clickers) b.OnPointerClick(null);
            Assert.Equal((play, 100f, false), (ends, pot.GetBlendShapeWeight(0), L("PotterWork")));
            // The wait lets the unload finish so that an exception from leftover objects shows up
            // before the next round.
            Host.Run(.6f);
            Assert.False(Logged(LogType.Exception, ""));
        }
    }

    [Fact] // J28
    public void EachClickRemovesItsButtonAndTheLastCompletesTheQuest()
    {
        Pottery(1, 1);
        int done = 0;
        // Subscribed before the spin, so the count covers every click in this run.
        ClickablesHandler.QuestCompleted += () => done++;
        Host.Tap(KeyCode.Space);
        foreach (ClickableButton b in Clickers)
        {
            Assert.Equal(0, done);
            // Each click first grows its button above scale 1 over a few frames and then destroys
            // it within .3 s; the quest event fires once, only after the last button.
            b.OnPointerClick(null);
            Host.Frames(4);
            Assert.True(b && b.transform.localScale.x > 1);
            Host.Run(.3f);
            Assert.False(b);
        }
        Assert.Equal(1, done);
    }

    [Fact] // J29
    public void SliderTurnsMovesReportsAndAtHundredShrinksAndCompletesThePot()
    {
        Pottery(14, 1); // slider, then slider
        float got = -1, shaped = 0;
        // Both events are static; the lambdas keep the last reported slider value and the pot
        // weight at the moment the quest completes.
        SliderEventHandler.SliderValue += v => got = v;
        SlidersHandler.QuestCompleteEvent += () => shaped = pot.GetBlendShapeWeight(0);
        Host.Tap(KeyCode.Space);
        Slider s = Spawned;
        Host.Run(.6f);
        s.value = 40;
        Host.Frame();
        Quaternion q = s.transform.rotation;
        // The slider is parented to the canvas, turned only about z (quaternion x and y are zero),
        // placed away from the canvas centre, and reports 40 through SliderValue.
        Assert.Equal((cv.transform, 0f, 0f, 40f), (s.transform.parent, q.x, q.y, got));
        Assert.NotEqual(Vector2.zero, ((RectTransform)s.transform).anchoredPosition);
        // At 100 the slider shrinks below scale 1 within .3 s and is gone by .6 s, when the pot
        // already reads 100 at quest completion and the scene has unloaded.
        s.value = 100;
        Host.Run(.3f);
        Assert.True(s && s.transform.localScale.x < 1);
        Host.Run(.3f);
        Assert.Equal((false, 100f, false), ((bool)s, shaped, L("PotterWork")));
    }

    [Fact]
    public void PicksAreSeventyThirtyAndClickersOneToThreeAtLeast120Apart()
    {
        int clicker = 0, n = 1000;
        var counts = new int[4];
        for (int seed = 0; seed < n; seed++)
        {
            // Each seed gets a reset world before its pottery setup; rounds that spawn no clickers
            // are skipped and not counted.
            Host.Reset();
            Pottery(seed, 1);
            Host.Tap(KeyCode.Space);
            Vector2[] at = Clickers.Select(b => ((RectTransform)b.transform).anchoredPosition).ToArray();
            if (at.Length == 0) continue;
            clicker++;
            // counts is indexed by how many clickers spawned, 1 to 3, and index 0 is never touched
            // because empty rounds were skipped.
            counts[at.Length]++;
            Assert.All(at, p => Assert.True(Mathf.Abs(p.x) <= 400 && Mathf.Abs(p.y) <= 200));
            // Each pair i < j is compared once through Skip(i + 1); e.g. three clickers give three
            // distances, and each must be at least 120.
            Assert.True(at.SelectMany((p, i) => at.Skip(i + 1).Select(o => Vector2.Distance(p, o))).All(d => d >= 120));
        }
        // Clicker rounds must number 670 to 730 of 1000, about 70 percent, and each count from one
        // to three clickers must occur at least once.
        Assert.InRange(clicker, .67 * n, .73 * n);
        Assert.All(counts.Skip(1), c => Assert.True(c > 0));
        int[] types = new int[2];
        // The events raised by 100 new handlers must total 100, with between 30 and 70 of them
        // clicker events.
        InteractingTypesHandler.ClikerType += () => types[0]++;
        InteractingTypesHandler.SliderType += () => types[1]++;
        for (int i = 0; i < 100; i++) Make<InteractingTypesHandler>();
        Assert.InRange(types[0], 30, 70);
        Assert.Equal(100, types.Sum());
    }
}
