// Stand-in for UnityEngine.ParticleSystem: nothing is simulated.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public void Stop()
		{
		}
	}
}
