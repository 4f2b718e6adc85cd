/*
 * Tests the forge mini-game: hammers that follow the mouse and strike only on release, parts
 * deformed by hits, nails spawned one at a time, the scene fading and unloading, the progress bar,
 * a camera stepping through viewpoints, and a magnet snapping a body into place. Each test builds
 * objects inside Host.Build or Host.Scene, often hooks counters onto the game's static events, and
 * then drives mouse, keys and time through Host. It then checks blend shape weights, positions,
 * counters and bar fill. Nail, Bar and Hammer assemble the needed components, and Strike runs one
 * hammer sequence shared by both hammer kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ForgeTests : World
{
    /// <summary>
    /// Reads blend shape i of the component's SkinnedMeshRenderer, rounded to a whole number, so a
    /// two-hit nail reads 50 after one hit and a three-hit nail reads 33.
    /// </summary>
    static int W(Component c, int i = 0) => (int)Math.Round(c.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(i));

    /// <summary>
    /// The nail gets the renderer that W reads and a box collider, and its hit count goes through
    /// Set on "amountOfHits".
    /// </summary>
    static MoveOnClick Nail(Vector3 p, int hits) =>
        Make<MoveOnClick>(p, typeof(SkinnedMeshRenderer), typeof(BoxCollider)).Set("amountOfHits", hits);

    /// <summary>
    /// The Image starts empty, and its MiniGameProgressBar gets one setting, such as a hit total,
    /// so a test can later read fillAmount.
    /// </summary>
    static Image Bar(string field, object value)
    {
        Image bar = Make<Image>();
        bar.fillAmount = 0;
        bar.gameObject.AddComponent<MiniGameProgressBar>().Set(field, value);
        return bar;
    }

    /// <summary>
    /// Makes a main camera at cam, pitched by pitch degrees with a 90 degree field of view, then a
    /// T with Animator and Rigidbody at p. The trigger collider goes on the T itself or, when child
    /// is true, on a "Head" child, so both hammer layouts can be tested.
    /// </summary>
    static T Hammer<T>(Vector3 p, Vector3 cam, float pitch, bool child) where T : Component
    {
        Camera c = Make<Camera>(cam);
        (c.tag, c.fieldOfView, c.transform.rotation) = ("MainCamera", 90, Quaternion.Euler(pitch, 0, 0));
        T h = Make<T>(p, typeof(Animator), typeof(Rigidbody));
        GameObject g = h.gameObject;
        if (child) (g = Make("Head", p)).transform.SetParent(h.transform);
        g.AddComponent<BoxCollider>().isTrigger = true;
        return h;
    }

    // The hammer, 2 left of a 2-hit nail, goes onto it unreleased, back, then released: the nail's weight after each pass.
    static (int idle, int hit, bool swung, bool onNail) Strike<T>(Vector3 n, Vector3 cam, float pitch, bool child) where T : Component
    {
        MoveOnClick nail = null;
        T h = null;
        Host.Build(() => { nail = Nail(n, 2); h = Hammer<T>(n - V(2, 0, 0), cam, pitch, child); });
        var a = h.GetComponent<Animator>();
        // In the forge layout the camera is 5.4 above and looks straight down at 90 degrees, so at
        // the nail's depth it sees 5.4 units above and below centre. Over 540 pixels of half a
        // 1080-pixel screen, that is 0.01 units per pixel, and the centre lies over the nail with
        // no click, so idle must read 0.
        Host.Mouse(960, 540);
        Host.Run(.5f);
        int idle = W(nail);
        // A 200 pixel move left takes the forge hammer back 2 units, onto its starting spot beside
        // the nail.
        Host.Mouse(760, 540);
        Host.Run(.5f);
        Host.Mouse(960, 540);
        // IsHit is read straight after the tap so the swing is caught before it resets.
        Host.Tap(KeyCode.Mouse0);
        bool swung = a.GetBool("IsHit");
        Host.Run(.5f);
        // swung holds only when IsHit was set by the tap and cleared half a second later; onNail
        // requires the hammer to end exactly on the nail.
        return (idle, W(nail), swung && !a.GetBool("IsHit"), h.transform.position == n);
    }

    /// <summary>
    /// Expects no hit while hovering, one hit taking the two-hit nail to 50, a finished swing, and
    /// the camera effect event raised exactly once.
    /// </summary>
    [Fact] // J30
    public void ForgeHammerFollowsTheMouseOnItsPlaneAndHitsOnlyWhenReleased()
    {
        int fx = 0;
        ForgeHammerHandler.PerformCameraEffect += () => fx++;
        Assert.Equal(((0, 50, true, true), 1), (Strike<ForgeHammerHandler>(V(0, 0, 0), V(0, 5.4f, 0), 90, false), fx));
    }

    /// <summary>
    /// Same sequence with the camera at the origin looking along z, the nail 3.5 ahead and the
    /// trigger on the hammer's child head.
    /// </summary>
    [Fact] // J34
    public void HammerFollowsTheMouseAtDepthAndItsHeadHitsOnlyWhenReleased()
    {
        int fx = 0;
        HammerHandler.PerformCameraSwingEffect += () => fx++;
        Assert.Equal(((0, 50, true, true), 1), (Strike<HammerHandler>(V(0, 0, 3.5f), V(0, 0, 0), 0, true), fx));
    }

    /// <summary>
    /// Expects the part at z 15 after 1.55 seconds and three hits filling the first shape and
    /// starting the particles. A fourth hit only shows advice, and R flips the part to (-180, 0,
    /// -90), after which the second shape fills. The part then finishes, is destroyed and leaves
    /// the bar at half of its total of 2.
    /// </summary>
    [Fact] // J31
    public void PartTakesItsHitsWaitsForRFlipsTakesOneMoreAndLeaves()
    {
        AudioSource au = null;
        ParticleSystem ps = null;
        DeformOnClick p = null;
        Image bar = null;
        Host.Build(() => { au = Sounds(); ps = Make<ParticleSystem>(); p = Make<DeformOnClick>().Set("deformationParticles", ps); bar = Bar("totalAmountOfHits", 2); });
        int show = 0, hide = 0, done = 0;
        DeformOnClick.ShowAdviceEvent += () => show++;
        DeformOnClick.HideAdviceEvent += () => hide++;
        DeformOnClick.PartFinishedEvent += () => done++;
        Host.Run(1.55f);
        Assert.Equal(15, p.transform.position.z, 3);
        // OnTriggerActivated is called directly with null, so no collider contact is needed to
        // count a hit.
        for (int i = 0; i < 3; i++) p.OnTriggerActivated(null);
        Assert.Equal((100, 17, true), (W(p), ps.main.maxParticles, ps.isPlaying));
        Host.Frame();
        p.OnTriggerActivated(null);
        // The fourth hit only prompts: advice is shown once, nothing is hidden and the second
        // shape stays at 0.
        Assert.Equal((1, 0, 100, 0), (show, hide, W(p), W(p, 1)));
        Host.Press(KeyCode.R);
        Host.Frame();
        p.OnTriggerActivated(null);
        Host.Run(.55f);
        Assert.True(p.transform.rotation == Quaternion.Euler(-180, 0, -90));
        for (int i = 0; i < 2; i++) p.OnTriggerActivated(null);
        Assert.Equal((1, 100, 100), (hide, W(p), W(p, 1)));
        // Seven hits are expected to play six clips, named Hammer0 three times, Hammer1 twice,
        // then Hammer0.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 0 }.Select(i => $"Hammer{i}"), au.played.Select(c => c.name));
        Host.Run(2.2f);
        Assert.Equal((1, true, .5f), (done, p == null, bar.fillAmount));
    }

    /// <summary>
    /// Expects a warning when no particle system is assigned and the scene's own system to be used
    /// instead. Its maximum count must stop at 0 after three reductions of .4.
    /// </summary>
    [Fact]
    public void PartWithoutParticlesFindsTheScenesAndItsCountStopsAtZero()
    {
        ParticleSystem ps = null;
        DeformOnClick p = null;
        Host.Build(() => { ps = Make<ParticleSystem>(); p = Make<DeformOnClick>().Set("particleReductionPerHit", .4f); });
        Host.Frame();
        for (int i = 0; i < 3; i++) p.OnTriggerActivated(null);
        Assert.True(Logged(LogType.Warning, "Particle System not assigned"));
        Assert.Equal((0, true), (ps.main.maxParticles, ps.isPlaying));
    }

    /// <summary>
    /// Expects the background to stay clear at 2.4 seconds and reach .8 alpha by 3.6. Nails then
    /// appear one at a time, and after the last one the hammer goes, the background clears and the
    /// quest object appears. The camera switches off, the work dialog fires, and NailScene unloads.
    /// </summary>
    [Fact] // J32
    public void NailsComeOneByOneThenTheSceneFadesSpawnsTheQuestObjectAndUnloads()
    {
        // Prefab nails need one hit each, so a single OnTriggerActivated call finishes a nail.
        GameObject nail = Host.Prefab("Nail", g => g.AddComponent<SkinnedMeshRenderer>().gameObject.AddComponent<MoveOnClick>().amountOfHits = 1);
        GameObject quest = Host.Prefab("Quest", g => g.AddComponent<Light>());
        CinemachineVirtualCamera cam = null;
        SpriteRenderer bg = null;
        ForgeHammerHandler h = null;
        Host.Scene("NailScene", () =>
        {
            h = Hammer<ForgeHammerHandler>(V(0, 0, 0), V(0, 5.4f, 0), 90, false);
            cam = Make<CinemachineVirtualCamera>();
            (bg = Make<SpriteRenderer>()).color = Color.clear;
            Make<NailsHandler>(V(1, 0, 0)).Set("nailPrefab", nail).Set("sceneName", "NailScene").Set("nailsCount", 2).Set("camera", cam);
            Make<QuestObjectSpawner>().Set("questObjectPrefab", quest);
            Make<SceneTransitionEffect>(V(3, 0, 0)).Set("gradientBackground", bg).Set("hammer", h);
        });
        int end = 0, talk = 0;
        NailsHandler.EndNailsMiniGame += () => end++;
        NailsHandler.StartWorkDialogEvent += () => talk++;
        // Additive loading keeps the test scene alive while NailScene runs, so its unload can be
        // checked at the end.
        SceneManager.LoadSceneAsync("NailScene", LoadSceneMode.Additive);
        Host.Run(2.4f);
        Assert.Equal(0, bg.color.a);
        Host.Run(1.2f);
        Assert.Equal(.8f, bg.color.a, 3);
        Transform ht = h.transform;
        for (int i = 0; i < 2; i++)
        {
            // Exactly one nail must exist at a time, each at the handler's x of 1 and z -15, and
            // the end event must not fire before the last nail.
            MoveOnClick n = Assert.Single(Object.FindObjectsOfType<MoveOnClick>());
            Assert.Equal((0, V(1, 0, -15)), (end, n.transform.position));
            n.OnTriggerActivated(null);
            // Two frames give the finished nail time to go and the next one time to appear.
            Host.Frames(2);
        }
        Host.Run(1.5f);
        // After the last nail, end has fired once and the hammer is destroyed after reaching x 53.
        // The background is clear again and the quest object is not yet spawned.
        Assert.Equal((1, true, 53f, 0f, true), (end, h == null, ht.position.x, bg.color.a, Object.FindObjectOfType<Light>() == null));
        Host.Run(.5f);
        // Half a second later the quest object exists and the virtual camera is inactive, but the
        // work dialog has not fired yet.
        Assert.Equal((false, false, 0), (Object.FindObjectOfType<Light>() == null, cam.gameObject.activeSelf, talk));
        Host.Run(2);
        // In the end the dialog has fired once, NailScene is no longer loaded, and its camera was
        // destroyed with it.
        Assert.Equal((1, false, true), (talk, SceneManager.GetSceneByName("NailScene").isLoaded, cam == null));
    }

    /// <summary>
    /// With workTypeBool the handler counts the nails already in the scene, and with isForgeWork
    /// the bar's total becomes their hits: 2 plus 1 makes 3. After every hit the bar reads .667,
    /// two thirds.
    /// </summary>
    [Fact]
    public void WithWorkTypeTheScenesNailsAreCountedAndTheirHitsAreTheBarsTotal()
    {
        MoveOnClick[] n = null;
        Image bar = null;
        Host.Build(() =>
        {
            n = new[] { Nail(default, 2), Nail(default, 1) };
            Make<NailsHandler>().Set("workTypeBool", true);
            bar = Bar("isForgeWork", true);
        });
        int end = 0;
        NailsHandler.EndNailsMiniGame += () => end++;
        Host.Frame();
        n[0].OnTriggerActivated(null);
        n[0].OnTriggerActivated(null);
        Host.Run(.2f);
        // Once the two-hit nail finishes, one nail remains and the end event still waits.
        Assert.Equal((0, 1), (end, Object.FindObjectsOfType<MoveOnClick>().Length));
        n[1].OnTriggerActivated(null);
        Host.Run(.2f);
        Assert.Equal((1, .667f), (end, MathF.Round(bar.fillAmount, 3)));
    }

    /// <summary>
    /// A one-hit nail finishing against a total of 4 fills the bar by a quarter, 0.25.
    /// </summary>
    [Fact] // J33
    public void BarFillsAQuarterForEachFinishedNailOfFourHits()
    {
        MoveOnClick n = null;
        Image bar = null;
        Host.Build(() => { n = Nail(default, 1); bar = Bar("totalAmountOfHits", 4); });
        Host.Frame();
        n.OnTriggerActivated(null);
        Host.Run(.2f);
        Assert.Equal(.25f, bar.fillAmount);
    }

    /// <summary>
    /// The first of three hits gives weight 33 (100/3 rounded) and one sound but no finish. After
    /// the third hit the weight is 100, with one finish event, three camera effects and three
    /// one-shot sounds, and the nail is gone a frame later.
    /// </summary>
    [Fact] // J35
    public void NailTakesItsHitsWithSoundThenFinishesAndGoes()
    {
        AudioSource au = null;
        MoveOnClick n = null;
        Host.Build(() => { au = Sounds(); n = Nail(default, 3); });
        int done = 0, fx = 0;
        MoveOnClick.OnNailFinished += () => done++;
        MoveOnClick.PerformCameraEffect += () => fx++;
        Host.Frame();
        n.OnTriggerActivated(null);
        Assert.Equal((33, 0, 1), (W(n), done, au.oneShots));
        n.OnTriggerActivated(null);
        n.OnTriggerActivated(null);
        Host.Frame();
        Assert.Equal((100, 1, 3, 3, true), (W(n), done, fx, au.oneShots, n == null));
    }

    /// <summary>
    /// The camera must stay at the origin for three nails and set off toward A at (0,0,9) on the
    /// fourth, arriving between 4.9 and 5.1 seconds. It then reaches B at (5,0,0) after the eighth,
    /// and the fifth hit, made while it moves, still counts toward the next four.
    /// </summary>
    [Fact] // J36
    public void VirtualCameraGoesToItsNextViewPointAfterFourNails()
    {
        MoveOnClick[] n = null;
        Transform cam = null;
        Host.Build(() =>
        {
            n = Enumerable.Range(0, 8).Select(_ => Nail(default, 1)).ToArray();
            cam = Make<CameraNailFocusController>(default, typeof(CinemachineVirtualCamera))
                .Set("viewPoints", new[] { Make("A", V(0, 0, 9)).transform, Make("B", V(5, 0, 0)).transform }).transform;
        });
        Host.Frame();
        foreach (MoveOnClick x in n.Take(3)) x.OnTriggerActivated(null);
        Host.Run(1);
        Assert.True(cam.position == V(0, 0, 0));
        n[3].OnTriggerActivated(null);
        Host.Run(4.9f);
        Assert.False(cam.position == V(0, 0, 9));
        n[4].OnTriggerActivated(null); // counted, though the camera still moves
        Host.Run(.2f);
        Assert.True(cam.position == V(0, 0, 9));
        foreach (MoveOnClick x in n.Skip(5)) x.OnTriggerActivated(null);
        Host.Run(5.1f);
        Assert.True(cam.position == V(5, 0, 0));
    }

    /// <summary>
    /// The magnet at x 5 searches a radius of 2 on layer 8 only, the layer the anvil is on.
    /// </summary>
    [Fact] // J37
    public void MagnetAlignsTheFirstBodyInReachOfItsLayerAndAsksForTheSceneOnce()
    {
        MagneticAlignmentHandler m = null;
        GameObject b = null, other = null;
        Host.Build(() =>
        {
            m = Make<MagneticAlignmentHandler>(V(5, 0, 0)).Set("layerMask", 1 << 8).Set("searchingRadius", 2f)
                .Set("workType", SceneHandler.InteractionTypes.HammerWork);
            m.transform.rotation = Quaternion.Euler(0, 90, 0);
            // "Other" lies within the radius but on layer 0, so the mask excludes it and it must
            // not move.
            other = Body("Other", V(6, 0, 0), 0);
            b = Body("Anvil", V(20, 0, 0), 8);
        });
        var asked = new List<SceneHandler.InteractionTypes>();
        MagneticAlignmentHandler.LoadWorkScene += asked.Add;
        Host.Frames(2);
        // At x 20 the anvil is out of reach, so no scene is requested.
        Assert.Empty(asked);
        // At 7.2 the anvil comes within reach, so one frame later it must sit at the magnet's
        // position with its rotation.
        b.transform.position = V(7.2f, 0, 0);
        Host.Frame();
        Assert.True(b.transform.position == V(5, 0, 0) && b.transform.rotation == m.transform.rotation && other.transform.position == V(6, 0, 0));
        // Moving the anvil to x 6 afterwards must not snap it back, and the scene request must be
        // raised exactly once, with HammerWork.
        b.transform.position = V(6, 0, 0);
        Host.Frames(2);
        Assert.Equal((SceneHandler.InteractionTypes.HammerWork, true), (Assert.Single(asked), b.transform.position == V(6, 0, 0)));
    }
}
