// Stand-in for the EasyTextEffects package's TextEffect, written from the game's calls; nothing is drawn here.
namespace EasyTextEffects
{
    public class TextEffect : UnityEngine.MonoBehaviour
    {
        public void Refresh() { }
        public void StopAllEffects() { }
    }
}
