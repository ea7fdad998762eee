// Stand-in for the audio package's AudioController: plays nothing.
public static class AudioController
{
    /// <summary>Plays nothing and returns null, as the package does for an audio ID it does not know.</summary>
    public static AudioObject Play(string audioID)
    {
        return null;
    }

    public static void Stop(string audioID)
    {
    }
}
