/*
 * Declares one parameterless Init method with no other members.
 */
namespace Velterel.Service
{
    public interface IAnalyticsService
    {
        void Init();
    }
}
