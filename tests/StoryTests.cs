/*
 * Tests the story layer: dialog graphs, input events, plot arcs, and the workers, tutorial, task
 * text and money bar that react when the arc changes. Each test builds players and workers with
 * the helpers below, sets the arc through Arc, then advances time so listeners on EventManager's
 * static events can react. The assertions read UI text, positions, animator flags, the names of
 * played sounds and logged messages. Dialog resources are registered under paths that combine the
 * worker name and the arc, as in BlackSmithDialogs/BlackSmithGateKeeperArchDialog.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using EasyTextEffects;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static EventManager;

public class StoryTests : World
{
    [Fact] // J3
    public void DialogPlaysSentencesAndTheChosenAnswerThenChangesTheArcAndAsksForTheScene()
    {
        DialogBehaviour dialog = null;
        TMP_Text name = null, text = null;
        Button[] buttons = null;
        Host.Build(() => dialog = Dialog(out name, out text, out buttons));
        SentenceNode ask = Sentence("Smith", "Hammer or tongs?"), hammer = Sentence("Smith", "Hammer it is."), tongs = Sentence("Smith", "Tongs.");
        DialogNodeGraph graph = Graph(Sentence("Smith", "Hello."), ask);
        var answers = ScriptableObject.CreateInstance<AnswerNode>();
        answers.answers.AddRange(new[] { "Hammer", "Tongs" });
        answers.childSentenceNodes.AddRange(new[] { hammer, tongs });
        ask.childNode = answers;
        graph.nodesList.AddRange(new Node[] { answers, hammer, tongs });
        graph.nextArcType = PlotArcTypes.GateKeeperArch;
        graph.interactionType = SceneHandler.InteractionTypes.ForgeWork;
        SceneHandler.InteractionTypes loaded = SceneHandler.InteractionTypes.Null;
        int started = 0;
        DialogBehaviour.LoadInterctionScene += type => loaded = type;
        DialogBehaviour.OnDialogStartedAction += () => started++;

        // A null graph must be ignored: started ends at 1, counting only the real graph.
        dialog.StartDialog(null);
        dialog.StartDialog(graph);
        Host.Frame();
        Assert.True(DialogBehaviour.isDialogStarted);
        Assert.Equal(("Smith", "Hello."), (name.text, text.text));
        // Each left click moves on one sentence, and at the answer node the buttons take the
        // answer texts in order.
        Host.Tap(KeyCode.Mouse0);
        Assert.Equal("Hammer or tongs?", text.text);
        Host.Tap(KeyCode.Mouse0);
        Assert.Equal(new[] { "Hammer", "Tongs" }, buttons.Select(b => b.GetComponentInChildren<TMP_Text>().text));
        // Picking the second answer plays its matching child sentence and hides the answer
        // buttons.
        buttons[1].OnPointerClick(null);
        Host.Frames(2);
        Assert.Equal("Tongs.", text.text);
        Assert.False(buttons[0].gameObject.activeSelf);
        // The last click ends the dialog, which then sets the graph's next arc and raises the
        // scene load for its interaction type.
        Host.Tap(KeyCode.Mouse0);
        Assert.False(DialogBehaviour.isDialogStarted);
        Assert.Equal((1, PlotArcTypes.GateKeeperArch, SceneHandler.InteractionTypes.ForgeWork), (started, GetCurrentArchType(), loaded));
    }

    static DialogStarter Player(DialogBehaviour d)
    {
        // The player carries an Animator for the sitting hooks and an InputHandler for the C key;
        // layerMask 256 is the mask with bit 8 alone.
        var p = Make("Player", default, typeof(Animator), typeof(InputHandler));
        return p.AddComponent<DialogStarter>().Set("dialogBehaviour", d).Set("player", p.GetComponent<InputHandler>()).Set("layerMask", 256);
    }

    /// <summary>
    /// Workers are bodies made with 8, the bit in the player's mask 256, with an Animator and a
    /// NavMeshAgent next to the worker component T.
    /// </summary>
    static T Worker<T>(string name, Vector3 at) where T : WorkerBase => Body(name, at, 8, typeof(Animator), typeof(NavMeshAgent), typeof(T)).GetComponent<T>();

    static TutorialAuto Tutorial(DialogNodeGraph g, out TMP_Text t, out RectTransform img)
    {
        Transform c = Make<Canvas>().transform;
        t = Ui<TextMeshProUGUI>(c);
        t.gameObject.AddComponent<TextEffect>();
        img = Ui<Image>(c).rectTransform;
        return Make<TutorialAuto>().Set("tutorialNodeGraph", g).Set("tutorialDisplay", Make<TutorialDisplay>().Set("taskText", t).Set("image", img));
    }

    static TMP_Text Task(out RectTransform bg)
    {
        Transform c = Make<Canvas>().transform;
        TMP_Text t = Ui<TextMeshProUGUI>(c);
        Make<CurrentTaskVisualizer>().Set("currentTaskText", t).Set("background", bg = Ui<Image>(c).rectTransform);
        return t;
    }

    static IEnumerable<string> Names(AudioSource a) => a.played.Select(c => c.name);

    [Fact] // J1
    public void KeysBecomeTheirEvents()
    {
        Animator a = null;
        Host.Build(() => a = Make<Animator>(default, typeof(InputHandler)));
        string s = "";
        TriedToInteract += () => s += "E";
        OpenPhotoMode += () => s += "P";
        HandleTimeEvent += () => s += "F";
        ChangePlayerPosition += () => s += "G";
        SitEvent += b => s += b;
        // C is tapped first and IsSitting read, then E, P, F, G and C are tapped; a bool appended
        // to s prints as True or False, so the expected string shows the first C sitting down and
        // the last one standing up.
        Host.Tap(KeyCode.C);
        bool sat = a.GetBool("IsSitting");
        foreach (KeyCode k in new[] { KeyCode.E, KeyCode.P, KeyCode.F, KeyCode.G, KeyCode.C }) Host.Tap(k);
        Assert.Equal((true, false, "TrueEPFGFalse"), (sat, a.GetBool("IsSitting"), s));
    }

    [Fact] // J2
    public void ArcChangeIsKeptThenToldToEveryListener()
    {
        var got = new List<PlotArcTypes>();
        // The first listener reads the stored arc when it is called and the second records the
        // value passed, so matching pairs show that the arc is stored before listeners are told.
        ChangePlotArcForAll += _ => got.Add(GetCurrentArchType());
        ChangePlotArcForAll += got.Add;
        Host.Build(() => Make<EventManager>());
        Host.Frame();
        // EventManager's first frame already gave both listeners NullArch; Arc(FarmerArch) adds
        // the second pair.
        Arc(PlotArcTypes.FarmerArch);
        Host.Frame();
        Assert.Equal(new[] { PlotArcTypes.NullArch, PlotArcTypes.NullArch, PlotArcTypes.FarmerArch, PlotArcTypes.FarmerArch }, got);
    }

    [Fact] // J4
    public void SittingBringsTheNearestWorkerWithHisArcDialogThenHeResumes()
    {
        TMP_Text name = null, text = null;
        DialogStarter p = null;
        BlackSmithBehavior w = null;
        Host.Build(() =>
        {
            p = Player(Dialog(out name, out text, out _));
            // The rock is made with 0, not 8, and the workers stand 12 (Far) and 10 (BlackSmith,
            // sqrt(64 + 36)) units from the player at the origin, so BlackSmith is the nearest.
            Body("Rock", V(2, 0, 0), 0);
            Worker<BlackSmithBehavior>("Far", V(0, 0, 12));
            w = Worker<BlackSmithBehavior>("BlackSmith", V(8, 0, 6));
        });
        // Its graph moves the story on to FarmerArch once the dialog ends.
        Host.Resource("BlackSmithDialogs/BlackSmithGateKeeperArchDialog", Graph(Sentence("BlackSmith", "Hi.")).Set("nextArcType", PlotArcTypes.FarmerArch));
        UnityEngine.Random.InitState(0);
        Arc(PlotArcTypes.GateKeeperArch);
        // Sitting sends the nearest worker walking over; after five seconds he stops about 2.8
        // from the player without a dialog yet.
        Host.Tap(KeyCode.C);
        Host.Run(5);
        Assert.False(DialogBehaviour.isDialogStarted);
        Assert.InRange(Vector3.Distance(w.transform.position, p.transform.position), 2.7f, 2.9f);
        // Entering the sitting animation state starts the pending dialog with the worker's arc
        // graph.
        ScriptableObject.CreateInstance<IsSittingTRUE>().OnStateEnter(p.GetComponent<Animator>(), default, 0);
        Host.Frame();
        Assert.Equal(("BlackSmith", "Hi."), (name.text, text.text));
        // When the dialog ends, the worker's stoppingDistance is back at 1.
        Host.Tap(KeyCode.Mouse0);
        Host.Frame();
        Assert.Equal((false, 1f), (DialogBehaviour.isDialogStarted, w._worker.stoppingDistance));
    }

    [Fact]
    public void NoWorkerInReachOrStandingUpStartsNothingButTheNailsEndDoes()
    {
        TMP_Text text = null;
        BlackSmithBehavior w = null;
        Host.Build(() =>
        {
            Player(Dialog(out _, out text, out _)).Set("isAdvancedInteraction", true).Set("dialogGraph", Graph(Sentence("Smith", "Nails done.")));
            w = Worker<BlackSmithBehavior>("BlackSmith", V(15.6f, 0, 0));
        });
        Host.Scene("Nails", () => Make<NailsHandler>().Set("workTypeBool", true).Set("sceneName", "Nails").Set("camera", Make<CinemachineVirtualCamera>()));
        // At x = 15.6 the worker is out of reach, so the C tap leaves him where he is.
        Host.Tap(KeyCode.C);
        Host.Run(2);
        Assert.Equal(15.6f, w.transform.position.x);
        w.transform.position = V(5, 0, 0);
        // This C tap stands the player up again, so even with the worker at x = 5 nothing starts
        // and he does not move.
        Host.Tap(KeyCode.C);
        Host.Run(2);
        Assert.Equal((false, 5f), (DialogBehaviour.isDialogStarted, w.transform.position.x));
        // With isAdvancedInteraction on, the player's own dialogGraph starts once the nails
        // scene's handler finishes, about four seconds after the load.
        SceneManager.LoadSceneAsync("Nails", LoadSceneMode.Additive);
        Host.Run(4.1f);
        Assert.Equal("Nails done.", text.text);
    }

    [Fact]
    public void TheFarmerOnlyIdlesAndTalksWithoutWalking()
    {
        TMP_Text text = null;
        DialogStarter p = null;
        FarmerBehavior f = null;
        Host.Build(() =>
        {
            p = Player(Dialog(out _, out text, out _));
            f = Worker<FarmerBehavior>("Farmer", V(6, 0, 0));
            f.Set("_animator", f.GetComponent<Animator>());
        });
        Host.Resource("FarmerDialogs/FarmerFarmerArchDialog", Graph(Sentence("Farmer", "Hey.")));
        // The player is already in the sitting state before the arc is set; after eleven seconds
        // of the farmer idling, C starts the farmer's dialog and he stays at (6, 0, 0).
        ScriptableObject.CreateInstance<IsSittingTRUE>().OnStateEnter(p.GetComponent<Animator>(), default, 0);
        UnityEngine.Random.InitState(0);
        Arc(PlotArcTypes.FarmerArch);
        Host.Run(11);
        Host.Tap(KeyCode.C);
        Host.Run(2);
        Assert.Equal(("Hey.", V(6, 0, 0)), (text.text, f.transform.position));
    }

    [Fact]
    public void AFarmerWithoutHisAnimatorLogsTheErrorAndTheDialogGoesOn()
    {
        TMP_Text text = null;
        DialogStarter p = null;
        // Unlike the previous test, this farmer's _animator is left unset.
        Host.Build(() => { p = Player(Dialog(out _, out text, out _)); Worker<FarmerBehavior>("Farmer", V(2, 0, 0)); });
        Host.Resource("FarmerDialogs/FarmerFarmerArchDialog", Graph(Sentence("Farmer", "Hey.")));
        ScriptableObject.CreateInstance<IsSittingTRUE>().OnStateEnter(p.GetComponent<Animator>(), default, 0);
        Arc(PlotArcTypes.FarmerArch);
        Host.Tap(KeyCode.C);
        Host.Run(2);
        // The NullReferenceException is logged, yet the dialog text still appears.
        Assert.Equal((true, "Hey."), (Logged(LogType.Exception, "NullReference"), text.text));
    }

    [Fact] // J5
    public void MinerWorksAtHisGeneratorAddsABlockAndGoesToHisArcPlace()
    {
        MinerBehavior m = null;
        PrefabGenerator g = null;
        Transform place = null;
        Host.Build(() =>
        {
            // The generator at (4, 0, 0) takes two seconds of work per block and serves miners.
            g = Make<PrefabGenerator>(V(4, 0, 0)).Set("prefab", Host.Prefab("Block")).Set("_workDuration", 2f).Set("recipientType", WorkingPlace.WorkerType.Miner);
            place = Make("Place", V(0, 0, 9)).transform;
            // The miner's arc table sends him to place when GateKeeperArch arrives.
            var d = new NewEventDic().Set("items", new[] { new NewEventDicItem { plotArch = PlotArcTypes.GateKeeperArch, finalDestination = place } });
            m = Worker<MinerBehavior>("Miner", default).Set("workerType", WorkerBase.WorkerType.Miner).Set("newEventDic", d);
        });
        UnityEngine.Random.InitState(11);
        Arc(PlotArcTypes.FarmerArch); // the next arc restarts the one routine
        Arc(PlotArcTypes.BlackSmithArch);
        // By 1.5 s the miner stands at the generator with isWorking set and no block yet; two
        // seconds more add the first block.
        Host.Run(1.5f);
        Assert.Equal((V(4, 0, 0), true, 0), (m.transform.position, m.GetAnimator().GetBool("isWorking"), g.transform.childCount));
        Host.Run(2);
        Assert.Equal(("Stacked_Prefab_0", 1), (g.transform.GetChild(0).name, g.transform.childCount));
        // GateKeeperArch moves him to place at once, checked without waiting a frame.
        Arc(PlotArcTypes.GateKeeperArch);
        Assert.Equal(place.position, m.transform.position);
        // An arc change after the miner is destroyed must not log a coroutine error.
        Object.Destroy(m.gameObject);
        Host.Frame();
        Arc(PlotArcTypes.FarmerArch);
        Assert.False(Logged(LogType.Error, "Coroutine"));
    }

    [Fact]
    public void WeightsShareTheDrawsAndAMinerWithoutGeneratorWarns()
    {
        MinerBehavior m = null;
        Host.Build(() =>
        {
            Make<WorkingPlace>(V(2, 0, 0)).Set("workingPlaceType", WorkingPlace.WorkerType.Miner);
            m = Worker<MinerBehavior>("Miner", default).Set("workerType", WorkerBase.WorkerType.Miner);
        });
        var n = new int[3];
        // Weights 1, 3 and 6 out of 10 should split 5000 calls into about 500, 1500 and 3000; the
        // counts must total 5000 and each share must land within 15 percent of its expectation.
        for (int i = 0; i < 5000; i++) m.PerformAction(new() { { () => n[0]++, 1 }, { () => n[1]++, 3 }, { () => n[2]++, 6 } });
        Assert.Equal(5000, n.Sum());
        Assert.All(new[] { n[0] / 500f, n[1] / 1500f, n[2] / 3000f }, r => Assert.InRange(r, 0.85f, 1.15f));
        // The only WorkingPlace here is not a PrefabGenerator, so the blacksmith-arc routine warns
        // that none was found.
        UnityEngine.Random.InitState(5);
        Arc(PlotArcTypes.BlackSmithArch);
        Host.Run(1);
        Assert.True(Logged(LogType.Warning, "PrefabGenerator not found"));
    }

    [Fact] // J6
    public void GeneratorStacksAndRemovesBlocks()
    {
        PrefabGenerator g = null;
        Host.Build(() => g = Make<PrefabGenerator>(V(1, 2, 3)).Set("prefab", Host.Prefab("Block")));
        // Each T stacks a block named by its index, the first at the generator's position and the
        // next 0.1 higher.
        Host.Tap(KeyCode.T);
        Host.Tap(KeyCode.T);
        Transform[] s = g.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "Stacked_Prefab_0", "Stacked_Prefab_1" }, s.Select(x => x.name));
        Assert.True(s[0].position == V(1, 2, 3) && s[1].position == V(1, 2.1f, 3));
        Assert.Contains(g.GetRandomSpawnedPrefab(), s);
        // H removes the top block first; the second H empties the stack silently, and only the
        // third H, on an empty stack, logs the warning.
        Host.Tap(KeyCode.H);
        Assert.Equal((false, 1), ((bool)s[1], g.transform.childCount));
        Host.Tap(KeyCode.H);
        Assert.False(Logged(LogType.Warning, ""));
        Host.Tap(KeyCode.H);
        Assert.True(Logged(LogType.Warning, "Нет объектов"));
    }

    [Fact] // J7
    public void TutorialShowsTheFirstSentenceThenHidesAndGoes()
    {
        AudioSource a = null;
        TMP_Text t = null;
        RectTransform img = null;
        TutorialAuto ta = null;
        DialogNodeGraph g = Graph(Sentence("Tutor", "Press C"), Sentence("Tutor", "Next"));
        // The inserted sentence comes first in nodesList, yet the tutorial is expected to show
        // Press C, not Lone.
        g.nodesList.Insert(0, Sentence("Tutor", "Lone"));
        Host.Build(() => { a = Sounds(); ta = Tutorial(g, out t, out img); });
        // After 1.05 s the first sentence shows and the image sits at (-146, 211).
        Host.Run(1.05f);
        Assert.Equal(("Press C", new Vector2(-146, 211)), (t.text, img.anchoredPosition));
        // At 5.95 s one tutorial sound has played and the tutorial still exists; by 6.05 s the
        // second sound has played and the tutorial object is destroyed.
        Host.Run(4.9f);
        Assert.Equal((1, true), (a.played.Count, (bool)ta));
        Host.Run(0.1f);
        Assert.Equal(new[] { "TutorialSound0", "TutorialSound1" }, Names(a));
        Assert.False(ta);
    }

    [Fact] // J8
    public void TaskShowsTheArcGoalThenHides()
    {
        AudioSource a = null;
        TMP_Text t = null;
        RectTransform bg = null;
        Host.Build(() => { a = Sounds(); t = Task(out bg); });
        // After three seconds the arc's task text shows on a 700-wide background with one sound;
        // the text is still opaque at 6.85 s, and by 9.35 s text alpha and background width are
        // both 0, with the second sound played.
        Arc(PlotArcTypes.BlackSmithStageWorkingArch);
        Host.Run(3);
        Assert.Equal(("Fix the stage", 700f, 1), (t.text, bg.sizeDelta.x, a.played.Count));
        Host.Run(3.85f);
        Assert.Equal(1f, t.color.a);
        Host.Run(2.5f);
        Assert.Equal((0f, 0f), (t.color.a, bg.sizeDelta.x));
        Assert.Equal(new[] { "CurrentTask0", "CurrentTask1" }, Names(a));
    }

    [Fact]
    public void AnEmptyTutorialShowsNothingAndAnArcWithoutTaskSaysSo()
    {
        AudioSource a = null;
        TMP_Text t = null, task = null;
        TutorialAuto ta = null;
        // An empty tutorial graph logs an is empty warning, shows no text and destroys itself;
        // PotterIntroduce has no task, so the task text reads Task not found after only the first
        // task sound.
        Host.Build(() => { a = Sounds(); ta = Tutorial(Graph(), out t, out _); task = Task(out _); });
        Arc(PlotArcTypes.PotterIntroduce);
        Host.Run(2.5f);
        Assert.True(Logged(LogType.Warning, "is empty"));
        Assert.Equal(("", false, "Task not found"), (t.text, (bool)ta, task.text));
        Assert.Equal(new[] { "CurrentTask0" }, Names(a));
    }

    [Fact] // J9
    public void MoneyBarFillsTakesTheMoneyShowsThenHides()
    {
        AudioSource a = null;
        MoneyProgressBar m = null;
        Image bar = null;
        RectTransform sb = null;
        Host.Build(() =>
        {
            a = Sounds();
            Transform c = Make<Canvas>().transform;
            bar = Ui<Image>(c).Set("fillAmount", 0f).Set("color", Color.clear);
            sb = Ui<Image>(c).rectTransform;
            m = Make<MoneyProgressBar>().Set("progressBar", bar).Set("background", Ui<Image>(c)).Set("secondBackground", sb)
                .Set("labelText", Ui<TextMeshProUGUI>(c)).Set("displayDuration", 2f);
        });
        // Three seconds into the stage-working arc the bar is a quarter full, the amount is 9.5,
        // the bar is opaque and the second background is at x 830, with one sound; by 7 s the bar
        // is clear, the background is at x 1430 and a second sound has played.
        Arc(PlotArcTypes.BlackSmithStageWorkingArch);
        Host.Run(3.1f);
        Assert.Equal((0.25f, 9.5f, 1f, 830f, 1), (bar.fillAmount, m.CurrentAmountOfMoney, bar.color.a, sb.anchoredPosition.x, a.played.Count));
        Host.Run(3.9f);
        Assert.Equal((0f, 1430f, 2), (bar.color.a, sb.anchoredPosition.x, a.played.Count));
        // Under FarmerArch the bar fills to .7 with the amount at 5.
        Arc(PlotArcTypes.FarmerArch);
        Host.Run(1.1f);
        Assert.Equal((0.7f, 5f), (bar.fillAmount, m.CurrentAmountOfMoney));
    }
}
