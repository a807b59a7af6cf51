/*
 * Declares Init and ActivateLocalNotifications, both parameterless.
 */
namespace Velterel.Service
{
    public interface ILocalNotificationsService
    {
        void Init();
        void ActivateLocalNotifications();
    }
}
