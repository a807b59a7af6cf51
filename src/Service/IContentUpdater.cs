/*
 * Declares two parameterless calls that return nothing: one for content, one for video.
 */
namespace Velterel.Service
{
    public interface IContentUpdater
    {
        void UpdateContentIfRequired();
        void DownloadVideoIfRequired();
    }
}
