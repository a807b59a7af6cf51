using UnityEngine;

namespace Velterel.Service
{
	/// <summary>
	/// Sharing goes through the device's share sheet, which is not available here, so a share
	/// request is only logged.
	/// </summary>
	public class SocialFeaturesService : ISocialFeaturesService
	{
		void ISocialFeaturesService.ShareCurrentScreenshot(string userName)
		{
			Debug.Log("Share is not available (" + userName + ")");
		}
	}
}
