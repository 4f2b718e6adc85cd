// Stand-in for the Timeline package's PlayableDirector (UnityEngine.Playables), written from the game's calls; there is no timeline to play.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        /// For a host to read: Playing once Play is called.
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
    }
}
