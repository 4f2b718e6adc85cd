/*
 * Tests game behaviours that react to plot arcs, triggers and nearby bodies, with one fact per
 * behaviour. Each fact makes its objects inside Host.Build and lets them start with Host.Frame. It
 * then drives them with Arc, Go, key presses or simulated seconds from Host.Run, and asserts on
 * the state that results. The fields are written by the setup helpers Cutscene, Point and HatScene
 * and read by the facts that call them, so a fact must call its helper first. Masks of 256 are 1
 * << 8, so they pick out the bodies given 8 as Body's third argument.
 */
using System.Collections.Generic;
using System.Linq;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using Xunit;
using static EventManager;
using static EventManager.PlotArcTypes;

public class ArcTests : World
{
    GameObject p, hat, dlg;
    RectTransform ph;
    QuestHat q;
    PlayableDirector d;
    AdvicePoint pt;

    /// <summary>
    /// Runs a frame after the move, so that anything checked per frame, such as trigger entry or a
    /// distance search, sees the new position before the next assert.
    /// </summary>
    static void Go(GameObject g, Vector3 at)
    {
        g.transform.position = at;
        Host.Frame();
    }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    [Fact] // J10
    public void LightingBlendsToItsArcs()
    {
        var m = new[] { new Material(), new Material(), new Material() };
        var e = m.Select((k, i) => new SkyboxEntry { key = k, value = Host.Prefab("L" + i, g => g.AddComponent<Light>().intensity = 2) }).ToList();
        // Each of the three materials is paired with a prefab that makes a light of intensity 2,
        // so a lighting whose light is fully in shows intensity 2.
        Host.Build(() => Make<LightningCharger>().Set("skyboxEntries", e));
        // Copies get the source name plus "(Clone)", so L(i) finds the light made from prefab "L"
        // + i. SingleOrDefault returns null once that copy has been destroyed.
        Light L(int i) => All<Light>().SingleOrDefault(l => l.name == $"L{i}(Clone)");
        Assert.Equal((m[0], 2f), (RenderSettings.skybox, L(0).intensity));
        Arc(BlackSmithStageWorkingArch);
        Host.Run(2);
        // Two seconds into the blend, the old light has dropped from 2 to 0.5 and the new one has
        // risen to 1.5; the two still add up to the full 2.
        Assert.Equal((m[1], 0.5f, 1.5f), (RenderSettings.skybox, L(0).intensity, L(1).intensity));
        Host.Run(2.1f);
        Assert.Equal((null, 2f), (L(0), L(1).intensity));
        Arc(FarmerFinishArch);
        // 4.1 seconds covers the whole blend, so the light of the arc before is already gone and
        // only the new one remains, at full intensity.
        Host.Run(4.1f);
        Assert.Equal((m[2], null, 2f), (RenderSettings.skybox, L(1), L(2).intensity));
    }

    [Fact] // J11
    public void OutlineOnLayerObjectsOnItsArc()
    {
        GameObject a = null, b = null;
        // Layer 256 is bit 8, so only a, on layer 8, is a candidate; b on layer 0 is the control
        // that must stay without an Outline.
        Host.Build(() => { Make<PlotOutlineVisualizer>().Set("plotArcType", FarmerArch).Set("layer", 256); a = Body("a", default, 8); b = Body("b", default, 0); });
        Host.Frame();
        // A different arc comes first, to show the visualizer does nothing outside its own arc.
        Arc(GateKeeperArch);
        Assert.Null(a.GetComponent<Outline>());
        Arc(FarmerArch);
        Assert.Equal((true, false), (a.GetComponent<Outline>() != null, b.GetComponent<Outline>() != null));
    }

    [Fact] // J12
    public void PositionSaverRestoresOnItsArc()
    {
        GameObject o = null;
        Host.Build(() => { o = Make("o", V(1, 2, 3)); Make<PositionSaver>().Set("objectsToSave", new[] { o }).Set("changePlotArc", FarmerArch); });
        // The frame lets the saver record o at (1, 2, 3) with identity rotation before the test
        // moves and turns it.
        Host.Frame();
        o.transform.position = V(9, 9, 9);
        o.transform.rotation = Quaternion.Euler(0, 90, 0);
        Arc(GateKeeperArch);
        // GateKeeperArch is not the saver's arc, so the moved position must survive it.
        Assert.Equal(V(9, 9, 9), o.transform.position);
        Arc(FarmerArch);
        Assert.Equal((V(1, 2, 3), Quaternion.identity), (o.transform.position, o.transform.rotation));
    }

    void Cutscene()
    {
        Host.Build(() =>
        {
            // The director sits at the origin with a trigger box; p starts at x 5, so Go(p,
            // default) is an entry and Go(p, V(5, 0, 0)) an exit.
            d = Make<PlayableDirector>(default, typeof(BoxCollider), typeof(CutscenePlayer));
            d.GetComponent<BoxCollider>().isTrigger = true;
            d.GetComponent<CutscenePlayer>().Set("arcType", FarmerArch).Set("layerMask", 256);
            p = Body("p", V(5, 0, 0), 8, typeof(Rigidbody));
        });
        Host.Frame();
    }

    [Fact] // J13
    public void CutscenePlaysOnEntryInItsArc()
    {
        Cutscene();
        Arc(GateKeeperArch);
        Go(p, default);
        Assert.Equal(PlayState.Paused, d.state);
        // p is taken back out before the arc changes, so that the next Go is a fresh entry made
        // while FarmerArch is current.
        Go(p, V(5, 0, 0));
        Arc(FarmerArch);
        Go(p, default);
        Assert.Equal(PlayState.Playing, d.state);
    }

    [Fact]
    public void CutsceneOncePerArcOnlyItsLayers()
    {
        Cutscene();
        // Counts log entries that start with this prefix, and the asserts read that count as the
        // number of plays.
        int Plays() => Host.Logs.Count(l => l.message.StartsWith("dvsv"));
        Arc(FarmerArch);
        GameObject o = null;
        // o sits at the origin from the start but is on layer 9, outside mask 256, so it must not
        // start a play.
        Host.Build(() => o = Body("o", default, 9, typeof(Rigidbody)));
        Host.Frame();
        Assert.Equal((PlayState.Paused, 0), (d.state, Plays()));
        Go(p, default);
        Go(p, V(5, 0, 0));
        // Entering, leaving and entering again within one arc must still give a single play.
        Go(p, default);
        Assert.Equal(1, Plays());
        // Raising the same arc again allows one more play. p is still inside from the last Go, so
        // a single frame is enough for the count to reach 2.
        Arc(FarmerArch);
        Host.Frame();
        Assert.Equal(2, Plays());
    }

    [Fact] // J14
    public void MadChickenSpawnsAndLoopsWaypoints()
    {
        // The prefab holds two waypoints at (5, 0, 0) and (5, 0, 5) and one chicken with an agent
        // and an animator; the chicken is given those waypoints.
        GameObject path = Host.Prefab("Path", g =>
        {
            var w = new[] { Make("w0", V(5, 0, 0)), Make("w1", V(5, 0, 5)) }.Select(o => o.transform).ToArray();
            var c = Make<MadChickenQuestBehavior>(default, typeof(NavMeshAgent), typeof(Animator)).Set("waypoints", w);
            foreach (var t in w.Append(c.transform)) t.SetParent(g.transform);
        });
        Host.Build(() => Make<MadChickenBehavior>().Set("questChickenPathPrefab", path));
        Host.Frame();
        Arc(GateKeeperArch);
        Assert.Empty(All<MadChickenQuestBehavior>());
        Arc(FarmerArch);
        // Single also shows that FarmerArch spawned exactly one path copy.
        var a = All<NavMeshAgent>().Single();
        Host.Run(1);
        Assert.Equal((true, V(5, 0, 0)), (a.GetComponent<Animator>().GetBool("IsRunning"), a.destination));
        Host.Run(1);
        Assert.Equal(V(5, 0, 5), a.destination);
        Host.Run(1.5f);
        // After 3.5 seconds the destination is w0 again, so the route loops back to its first
        // waypoint instead of stopping at the last one.
        Assert.Equal(V(5, 0, 0), a.destination);
        // The spawner is destroyed and its arc raised again; the check is that no coroutine error
        // gets logged.
        Object.Destroy(All<MadChickenBehavior>()[0]);
        Host.Frame();
        Arc(FarmerArch);
        Assert.False(Logged(LogType.Error, "Coroutine"));
    }

    [Fact] // J15
    public void GatesOpenAndCloseBehindPlayer()
    {
        ShpeepToVillageMover s = null;
        Animator g = null;
        GameObject o = null;
        var clip = Clip("gate");
        Host.Build(() =>
        {
            // s is the gate mover at the origin; its own animator, box collider, audio source and
            // clip are passed in through Set.
            s = Body("s", default, 0, typeof(Animator), typeof(AudioSource), typeof(ShpeepToVillageMover)).GetComponent<ShpeepToVillageMover>();
            s.Set("animator", s.GetComponent<Animator>()).Set("collider", s.GetComponent<BoxCollider>()).Set("AAudioSource", s.GetComponent<AudioSource>()).Set("GateSound", clip);
            // g is a second gate at (0, 0, 9) whose trigger opens it on entry; it checks entry by
            // a body other than the player.
            g = Body("g", V(0, 0, 9), 0, typeof(Animator), typeof(GateActivationOnEnter)).GetComponent<Animator>();
            g.GetComponent<BoxCollider>().isTrigger = true;
            p = Body("p", V(5, 0, 0), 0, typeof(Rigidbody));
            p.tag = "Player";
            o = Body("o", V(5, 0, 0), 0, typeof(Rigidbody));
        });
        Host.Frame();
        Animator a = s.GetComponent<Animator>();
        BoxCollider c = s.GetComponent<BoxCollider>();
        Arc(GateKeeperArch);
        Assert.False(a.GetBool("OPEN"));
        Arc(PotterIntroduce);
        // On PotterIntroduce the gate opens, its collider becomes a trigger, and the clip is
        // played exactly once.
        Assert.Equal((true, true, clip), (a.GetBool("OPEN"), c.isTrigger, s.AAudioSource.played.Single()));
        Go(o, default);
        // o has no Player tag, so o entering must leave the gate open.
        Assert.True(c.isTrigger);
        Go(p, default);
        // The tagged player passing through closes s (CLOSE set, OPEN cleared, collider solid
        // again) and leaves g untouched.
        Assert.Equal((true, false, false, false), (a.GetBool("CLOSE"), a.GetBool("OPEN"), c.isTrigger, g.GetBool("OPEN")));
        Go(o, V(0, 0, 9));
        Assert.True(g.GetBool("OPEN"));
    }

    /// <summary>
    /// rules sets both showPlotArchType and isDestroy, so a single flag switches between a point
    /// with no arc rule and a point that keeps to its arc and destroys itself.
    /// </summary>
    void Point(bool rules)
    {
        Host.Build(() =>
        {
            Make<Camera>(V(5, 5, -10)).tag = "MainCamera";
            pt = Make<AdvicePoint>().Set("layerMask", 256).Set("searchingRadius", 2f).Set("prefab", Host.Prefab("H", h => h.AddComponent<AdviceImage>()))
                .Set("showPlotArchType", rules).Set("plotArchType", FarmerArch).Set("isDestroy", rules);
            // p starts at x 9, out of the search radius of 2 around the point at the origin, so no
            // hint is shown at first.
            p = Body("p", V(9, 0, 0), 8);
        });
        Host.Frame();
    }

    [Fact] // J16
    public void AdviceHintShowsNearPlayerAndGoes()
    {
        Point(false);
        Assert.Empty(All<AdviceImage>());
        Go(p, V(1, 0, 0));
        Host.Run(0.3f);
        Transform h = All<AdviceImage>().Single().transform;
        Assert.Equal(V(40, 40, 40), h.localScale);
        // A dot product above 0.9999 means the hint faces the camera at (5, 5, -10) to within
        // about 0.8 degrees.
        Assert.True(Vector3.Dot(h.forward, (V(5, 5, -10) - h.position).normalized) > 0.9999f);
        Go(p, V(9, 0, 0));
        Host.Run(0.6f);
        // After leaving, the hint shrinks to zero and is destroyed. The point itself survives,
        // because isDestroy is false here.
        Assert.Equal((Vector3.zero, false, true), (h.localScale, (bool)h, (bool)pt));
    }

    [Fact]
    public void AdvicePointArcOnlyAndIsDestroy()
    {
        Point(true);
        // p is inside the radius but the arc is not yet FarmerArch, so no hint may appear.
        Go(p, V(1, 0, 0));
        Assert.Empty(All<AdviceImage>());
        Arc(FarmerArch);
        Host.Frame();
        Assert.Single(All<AdviceImage>());
        Go(p, V(9, 0, 0));
        // With isDestroy set, the point destroys itself once the player leaves.
        Assert.False(pt);
    }

    [Fact] // J17
    public void AdvancedAdviceFadesInAndOut()
    {
        TMP_Text t = null;
        bool shown = false;
        // The handler is added to a static event, so it stays subscribed after this fact ends.
        DeformOnClick.ShowAdviceEvent += () => shown = true;
        Host.Build(() =>
        {
            t = Make<TextMeshProUGUI>(default, typeof(AdvancedInteractionAdvice));
            t.color = new Color(1, 1, 1, 0);
            Make<DeformOnClick>().Set("maxHits", 1).Set("deformationParticles", Make<ParticleSystem>());
        });
        Host.Run(1.6f);
        // With maxHits 1, a single activation reaches the limit; the two frames give the advice
        // event time to be raised.
        All<DeformOnClick>().Single().OnTriggerActivated(null);
        Host.Frames(2);
        Assert.True(shown);
        Host.Run(1.4f);
        Assert.Equal(0, t.color.a);
        Host.Run(5.2f);
        // 1.4 more seconds after the hit, the text is still hidden; after a further 5.2 seconds it
        // is fully visible.
        Assert.Equal(1, t.color.a);
        // Pressing R hides the advice again within 1.1 seconds.
        Host.Press(KeyCode.R);
        Host.Run(1.1f);
        Assert.Equal(0, t.color.a);
    }

    void HatScene(Vector3 at)
    {
        Host.Build(() =>
        {
        hat = Make("hat");
        // The hat and the dialog start inactive, so activeSelf shows whether the quest hat
        // switched them on.
        hat.SetActive(false);
        dlg = Make("dlg");
        dlg.SetActive(false);
        // ph is made with a RectTransform, so the cast holds; its localScale is the value the
        // asserts follow.
        ph = (RectTransform)Make("ph", default, typeof(RectTransform)).transform;
        q = Make<QuestHat>().Set("playerHat", hat).Set("photoMode", ph).Set("layerMask", 256).Set("searchingRadius", 2f);
        Make<EnableQuestHat>().Set("questHat", dlg);
        p = Body("p", at, 8);
        });
        Host.Frame();
    }

    [Fact] // J18
    public void QuestHatShowsHatsAndGoes()
    {
        HatScene(V(1, 0, 0));
        InvokeTriedToInteract();
        Assert.Equal((true, true), (hat.activeSelf, dlg.activeSelf));
        Host.Run(0.5f);
        // Half a second in, ph has grown to twice its size and the quest hat still exists.
        Assert.Equal((Vector3.one * 2, true), (ph.localScale, (bool)q));
        Host.Run(0.55f);
        // By 1.05 seconds ph has settled at 1.4 and the quest hat has been destroyed.
        Assert.Equal((Vector3.one * 1.4f, false), (ph.localScale, (bool)q));
        bool heard = false;
        TriedToInteract += () => heard = true;
        // Even after the quest hat is gone, raising the event still reaches a new subscriber.
        InvokeTriedToInteract();
        Assert.True(heard);
    }

    [Fact]
    public void QuestHatAwayFromItDoesNothing()
    {
        HatScene(V(9, 0, 0));
        InvokeTriedToInteract();
        Host.Run(1.1f);
        // At x 9 the player is beyond the radius of 2, so after more than the full 1.05 seconds
        // nothing has changed.
        Assert.Equal((false, false, Vector3.one, true), (hat.activeSelf, dlg.activeSelf, ph.localScale, (bool)q));
    }

    [Fact] // J19
    public void PreFightEffectUnderNearestEnemy()
    {
        GameObject e1 = null, e2 = null;
        PreFightEffectHandler fx = null;
        Host.Build(() =>
        {
            Make<AutomaticInputHandler>().Set("enemyLayerMask", 256).Set("searchingRadius", 5f);
            // The effect starts at height 7, so the y of .03 in the asserts shows it was moved
            // down onto the ground under the enemy.
            fx = Make<PreFightEffectHandler>(V(0, 7, 0), typeof(Animator));
            e1 = Body("e1", V(4, 1, 0), 8);
            e2 = Body("e2", V(2, 1, 2), 8);
        });
        Host.Frames(2);
        var a = fx.GetComponent<Animator>();
        // e2 at (2, 1, 2) is 3 from the origin and e1 at (4, 1, 0) is about 4.12, so the effect
        // goes under e2 at its x and z with y .03.
        Assert.Equal((true, V(2, .03f, 2)), (a.GetBool("IsAppear"), fx.transform.position));
        e1.transform.position = e2.transform.position = V(20, 1, 0);
        Host.Frames(2);
        // With both enemies beyond radius 5, IsAppear is cleared; the effect sits at the enemies'
        // last x and z.
        Assert.Equal((false, V(20, .03f, 0)), (a.GetBool("IsAppear"), fx.transform.position));
    }

    [Fact]
    public void AutoInputReportsLeavingOnce()
    {
        var got = new List<(Collider, bool)>();
        AutomaticInputHandler.PreFightEffectEvent += (c, b) => got.Add((c, b));
        GameObject e = null;
        Host.Build(() => { Make<AutomaticInputHandler>().Set("enemyLayerMask", 256).Set("searchingRadius", 5f); e = Body("e", V(3, 0, 0), 8); });
        Host.Frames(3);
        Go(e, V(20, 0, 0));
        Host.Frames(3);
        Go(e, V(3, 0, 0));
        // Three frames in range give three true events, leaving gives a single false across three
        // frames, and coming back gives true again.
        Assert.Equal(new[] { true, true, true, false, true }, got.Select(g => g.Item2));
        Assert.All(got, g => Assert.Same(e.GetComponent<Collider>(), g.Item1));
    }

    [Fact] // J20
    public void ClickToContinueFadesOnDialog()
    {
        DialogBehaviour db = null;
        TMP_Text t = null;
        // t shares the name text's parent, so shutting that parent hides t along with the dialog
        // window.
        Host.Build(() => { db = Dialog(out TMP_Text n, out _, out _); t = Ui<TextMeshProUGUI>(n.transform.parent); t.gameObject.AddComponent<ClickToCountinueHandler>(); });
        Host.Frame();
        t.transform.parent.gameObject.SetActive(false); // the window is shut between dialogs
        db.StartDialog(Graph(Sentence("A", "b")));
        Host.Run(1.6f);
        Assert.Equal(0, t.color.a);
        Host.Run(3.3f);
        // 4.9 seconds after StartDialog the hint is still hidden; at 6.6 seconds it is fully
        // shown.
        Assert.Equal(0, t.color.a);
        Host.Run(1.7f);
        Assert.Equal(1, t.color.a);
        Host.Tap(KeyCode.Mouse0);
        // t is destroyed while its handler may still be running; the check is that a second dialog
        // then logs no coroutine error.
        Object.Destroy(t.gameObject);
        Host.Frame();
        db.StartDialog(Graph(Sentence("A", "b")));
        Assert.False(Logged(LogType.Error, "Coroutine"));
    }
}
