// The start: does the engine's part for one short village scene. It builds the scene in code from the game's own
// classes, as the scene asset would, gives the input a player would, and prints what the screen would show.
using System;
using System.Collections.Generic;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Layer 8 goes on the blacksmith and, as bit 1 << 8 = 256, into the DialogStarter's layerMask, so
// that mask takes the blacksmith's layer and no other.
const int WorkerLayer = 8;
Host.Reset();

// The blacksmith's dialog graph for the first arc, as the asset holds it, under its Resources path.
SentenceNode Say(string text)
{
    var node = ScriptableObject.CreateInstance<SentenceNode>();
    node.sentence = new Sentence("BlackSmith", text, null, null, Node.IconType.NpcIcon);
    return node;
}
// StartDialog takes the first sentence node with no parent and a child. That is greeting: question
// has a parent, and yes and no have no child, so the dialog also ends after either of them.
SentenceNode greeting = Say("Welcome to the forge, stranger."), question = Say("You look lost. Are you after Adair?");
SentenceNode yes = Say("Then ask around the village: everybody here knows him."), no = Say("Then mind the sparks.");
var answers = ScriptableObject.CreateInstance<AnswerNode>();
answers.answers.AddRange(new[] { "Who is Adair?", "Just passing by." });
answers.parentSentenceNode = question;
// Children follow the answers' order because the displayer takes the child at the clicked button's
// index: button 0, "Who is Adair?", leads to yes.
answers.childSentenceNodes.AddRange(new[] { yes, no });
greeting.childNode = question;
question.parentNode = greeting;
question.childNode = answers;
yes.parentNode = no.parentNode = answers;
var graph = ScriptableObject.CreateInstance<DialogNodeGraph>();
graph.nodesList.AddRange(new Node[] { greeting, question, answers, yes, no });
// This is not NullArch, so when the dialog ends FinishDialog moves the plot to BlackSmithArch,
// which is printed at the end.
graph.nextArcType = EventManager.PlotArcTypes.BlackSmithArch;
Host.Resource("BlackSmithDialogs/BlackSmithNullArchDialog", graph);

T Ui<T>(string name, Transform parent, float x, float y) where T : Component
{
    var go = new GameObject(name);
    go.transform.SetParent(parent);
    var component = go.AddComponent<T>();
    ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
    return component;
}

Animator playerAnimator = null, blacksmithAnimator = null;
GameObject window = null;
TMP_Text characterName = null, sentence = null, task = null;
var buttons = new Button[2];
var labels = new TMP_Text[2];
Host.Build(() =>
{
    new GameObject("EventManager").AddComponent<EventManager>();
    var canvas = new GameObject("Canvas", typeof(Canvas), typeof(GraphicRaycaster)).transform;
    canvas.position = new Vector3(960, 540, 0);
    new GameObject("EventSystem", typeof(EventSystem));

    window = Ui<Image>("DialogWindow", canvas, 0, -300).gameObject;
    // Hidden until DisplayDialog opens it; the watch below takes it being active as the sign that
    // the dialog has begun.
    window.SetActive(false);
    characterName = Ui<TextMeshProUGUI>("CharacterName", window.transform, 0, 60);
    sentence = Ui<TextMeshProUGUI>("Sentence", window.transform, 0, 0);
    for (int i = 0; i < 2; i++)
    {
        // Buttons sit at x = -200 and 200 (-200 + 400·i); label i goes under button i, the pairing
        // SetAnswerButtons relies on.
        buttons[i] = Ui<Image>("Answer" + i, window.transform, -200 + 400 * i, -80).gameObject.AddComponent<Button>();
        labels[i] = Ui<TextMeshProUGUI>("Label", buttons[i].transform, 0, 0);
    }
    var displayer = new GameObject("DialogDisplayer").AddComponent<DialogDisplayer>()
        .Set("dialogWindow", window).Set("characterNameText", characterName).Set("sentenceText", sentence)
        .Set("answerButtons", buttons).Set("answerTexts", labels);
    var dialogBehaviour = new GameObject("DialogBehaviour").AddComponent<DialogBehaviour>().Set("dialogDisplayer", displayer);

    task = Ui<TextMeshProUGUI>("CurrentTask", canvas, 0, 450);
    new GameObject("TaskPanel").AddComponent<CurrentTaskVisualizer>()
        .Set("currentTaskText", task).Set("background", Ui<Image>("TaskBackground", canvas, 0, 450).rectTransform);
    var taskSounds = new AudioManager.SoundEffectEntry
    {
        type = SoundEffectsType.CurrentTask,
        clips = new List<AudioClip> { AudioClip.Create("TaskOpen", 22050, 1, 44100, false), AudioClip.Create("TaskClose", 22050, 1, 44100, false) }
    };
    new GameObject("AudioManager").AddComponent<AudioManager>().Set("soundEffectEntries", new List<AudioManager.SoundEffectEntry> { taskSounds });

    var player = new GameObject("Player", typeof(Animator), typeof(InputHandler));
    playerAnimator = player.GetComponent<Animator>();
    player.AddComponent<DialogStarter>().Set("dialogBehaviour", dialogBehaviour).Set("player", player.GetComponent<InputHandler>())
        .Set("layerMask", (LayerMask)(1 << WorkerLayer));

    var blacksmith = new GameObject("BlackSmith", typeof(BoxCollider), typeof(Animator), typeof(NavMeshAgent)) { layer = WorkerLayer };
    blacksmith.transform.position = new Vector3(8, 0, 6);
    blacksmith.AddComponent<BlackSmithBehavior>();
    blacksmithAnimator = blacksmith.GetComponent<Animator>();
    var forge = new GameObject("Forge").AddComponent<WorkingPlace>().Set("_workDuration", 20f);
    forge.transform.position = new Vector3(10, 0, 6);
});

string shown = "";
void Show(string line)
{
    if (line == shown) return;
    shown = line;
    Console.WriteLine(line);
}

void Watch(float seconds, Func<bool> until)
{
    // The condition is checked before each frame, so at most seconds / Host.Step frames run, and
    // none if it already holds.
    for (float t = 0; t < seconds && !until(); t += Host.Step)
    {
        Host.Frame();
        // Show drops a line equal to the last one, so a sentence that stays on screen for many
        // frames is printed once.
        if (window.activeSelf && sentence.text != "") Show($"{characterName.text}: {sentence.text}");
    }
}

Console.WriteLine("The player walks into the village.");
// A fixed seed makes UnityEngine.Random give the same draws on every run.
UnityEngine.Random.InitState(0);
Watch(3, () => task.text != "");
Console.WriteLine($"Task: {task.text}");
Watch(30, () => blacksmithAnimator.GetBool("isWorking"));
if (blacksmithAnimator.GetBool("isWorking")) Console.WriteLine("The blacksmith works by the forge.");
Console.WriteLine("[C] The player sits down.");
Host.Tap(KeyCode.C);
// Does the animator's part of entering the sitting state by calling that state behaviour's enter
// hook by hand after the key press.
ScriptableObject.CreateInstance<IsSittingTRUE>().OnStateEnter(playerAnimator, default, 0);
Watch(10, () => window.activeSelf);
while (window.activeSelf)
{
    // With answers showing, the pointer goes onto button 0 before the left click, choosing the
    // first answer; otherwise the click goes elsewhere and only moves a sentence on.
    if (buttons[0].gameObject.activeSelf)
    {
        for (int i = 0; i < 2; i++) Console.WriteLine($"  {i + 1}) {labels[i].text}");
        Console.WriteLine($"[click] {labels[0].text}");
        Vector3 at = buttons[0].transform.position;
        Host.Mouse(at.x, at.y);
    }
    else Host.Mouse(960, 100);
    Host.Tap(KeyCode.Mouse0);
    // Half a second of frames after each click lets the coroutine see the press and reach its next
    // wait.
    Watch(0.5f, () => false);
}
Console.WriteLine($"The arc is now {EventManager.GetCurrentArchType()}.");
// Waits for a task text that is neither empty nor the one named here.
Watch(3, () => task.text != "" && task.text != "Seek the path to Falemor");
Console.WriteLine($"Task: {task.text}");
