using System.Linq;
using pelviria;
using TMPro;
using UnityEngine;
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

        dialog.StartDialog(graph);
        Host.Frame();
        Assert.True(DialogBehaviour.isDialogStarted);
        Assert.Equal(("Smith", "Hello."), (name.text, text.text));
        Host.Tap(KeyCode.Mouse0);
        Assert.Equal("Hammer or tongs?", text.text);
        Host.Tap(KeyCode.Mouse0);
        Assert.Equal(new[] { "Hammer", "Tongs" }, buttons.Select(b => b.GetComponentInChildren<TMP_Text>().text));
        buttons[1].OnPointerClick(null);
        Host.Frames(2);
        Assert.Equal("Tongs.", text.text);
        Assert.False(buttons[0].gameObject.activeSelf);
        Host.Tap(KeyCode.Mouse0);
        Assert.False(DialogBehaviour.isDialogStarted);
        Assert.Equal((1, PlotArcTypes.GateKeeperArch, SceneHandler.InteractionTypes.ForgeWork), (started, GetCurrentArchType(), loaded));
    }
}
