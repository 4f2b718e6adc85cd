/// <summary>
/// Sound effect kinds; an AudioManager entry carries one as its type.
/// </summary>
public enum SoundEffectsType
{
    Hammer,
    TutorialSound,
    CurrentTask,
    MoneyProgressBar
}
