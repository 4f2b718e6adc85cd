// The tests' one helper: each test starts from a reset world and builds its scene in code, as the scene asset would.
using System;
using System.Collections.Generic;
using System.Linq;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World() => Host.Reset();
    public void Dispose() => Host.Reset();

    protected static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// An object at a position with the given components.
    protected static GameObject Make(string name, Vector3 position = default, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = position;
        return go;
    }

    protected static T Make<T>(Vector3 position = default, params Type[] others) where T : Component =>
        Make(typeof(T).Name, position, others.Prepend(typeof(T)).ToArray()).GetComponent<T>();

    /// An object with a box collider on a layer, for the physics queries and triggers.
    protected static GameObject Body(string name, Vector3 position, int layer, params Type[] components)
    {
        GameObject go = Make(name, position, components.Prepend(typeof(BoxCollider)).ToArray());
        go.layer = layer;
        return go;
    }

    /// A UI element under a parent, at an anchored position.
    protected static T Ui<T>(Transform parent, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.SetParent(parent);
        T component = go.AddComponent<T>();
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        return component;
    }

    protected static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// The AudioManager with two clips for each sound type, named "<type><index>".
    protected static AudioSource Sounds()
    {
        var entries = Enum.GetValues<SoundEffectsType>().Select(type => new AudioManager.SoundEffectEntry
        { type = type, clips = new List<AudioClip> { Clip($"{type}0"), Clip($"{type}1") } }).ToList();
        return Make<AudioManager>(default, typeof(AudioSource)).Set("soundEffectEntries", entries).GetComponent<AudioSource>();
    }

    protected static bool Logged(LogType type, string text) => Host.Logs.Any(l => l.type == type && l.message.Contains(text));

    protected static void Arc(EventManager.PlotArcTypes arc) => EventManager.ChangePlotArc(arc);

    protected static SentenceNode Sentence(string name, string text)
    {
        var node = ScriptableObject.CreateInstance<SentenceNode>();
        node.sentence = new Sentence(name, text, null, null, Node.IconType.Blank);
        return node;
    }

    /// A dialog graph of sentences in a row, as the asset holds it.
    protected static DialogNodeGraph Graph(params SentenceNode[] sentences)
    {
        for (int i = 1; i < sentences.Length; i++)
        {
            sentences[i - 1].childNode = sentences[i];
            sentences[i].parentNode = sentences[i - 1];
        }
        var graph = ScriptableObject.CreateInstance<DialogNodeGraph>();
        graph.nodesList.AddRange(sentences);
        return graph;
    }

    /// The dialog's UI: DialogBehaviour with its DialogDisplayer, window, texts and two answer buttons.
    protected static DialogBehaviour Dialog(out TMP_Text name, out TMP_Text text, out Button[] buttons)
    {
        Transform window = Make<Canvas>().transform;
        name = Ui<TextMeshProUGUI>(window);
        text = Ui<TextMeshProUGUI>(window);
        buttons = new[] { Ui<Button>(window), Ui<Button>(window) };
        TMP_Text[] labels = buttons.Select(b => Ui<TextMeshProUGUI>(b.transform)).ToArray();
        DialogDisplayer displayer = Make<DialogDisplayer>().Set("dialogWindow", window.gameObject).Set("characterNameText", name)
            .Set("sentenceText", text).Set("answerButtons", buttons).Set("answerTexts", labels);
        return Make<DialogBehaviour>().Set("dialogDisplayer", displayer);
    }
}
