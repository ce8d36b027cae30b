namespace Ralsarex.ZalviDex.Services
{
    public interface IAudio
    {
        /// <summary>
        /// Plays the audio file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        void PlayAudioFile(string fileName);
    }
}
