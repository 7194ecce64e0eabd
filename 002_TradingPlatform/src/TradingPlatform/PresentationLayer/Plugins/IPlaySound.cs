/*
 * Contract for playing a sound, given the path of its file.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IPlaySound
    {
        void PlaySound(string filePath);
    }
}
