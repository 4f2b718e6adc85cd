// Stand-in for the outline-drawing asset's Outline component, written from the game's calls; nothing is drawn here.
public class Outline : UnityEngine.MonoBehaviour { }
