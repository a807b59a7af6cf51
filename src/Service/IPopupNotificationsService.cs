/*
 * Declares one parameterless Init method.
 */
namespace Velterel.Service
{
    public interface IPopupNotificationsService
    {
        void Init();
    }
}
