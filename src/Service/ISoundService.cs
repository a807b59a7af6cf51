/*
 * SoundService implements an empty Init, and its playback members are static.
 */
namespace Velterel.Service
{
    public interface ISoundService
    {
        void Init();
    }
}
