/*
 * SocialFeaturesService implements it by only logging the user name.
 */
namespace Velterel.Service
{
    public interface ISocialFeaturesService
    {
        void ShareCurrentScreenshot(string userName);
    }
}
