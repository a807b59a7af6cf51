using UnityEngine;

namespace Velterel.View.TracingPainters
{
	public partial class RainbowPainter
	{
			/// <summary>
			/// The finishing flash: its strength rises from 0 at the start to 1 at one second and
			/// falls back to 0 at two seconds. Swept rows are washed toward white by the multiplier
			/// and every row is lit by the additive part; alpha is left as it is.
			/// </summary>
			private void ProccessBurst(float time, out Color baseLerp, out Color additive)
			{
					var strength = 1f - Mathf.Abs(1f - Mathf.Clamp(time, 0f, 2f));

					baseLerp = Color.Lerp(Color.white, new Color(0.5f, 0.5f, 0.5f, 1f), strength);
					additive = new Color(0.5f * strength, 0.5f * strength, 0.5f * strength, 0f);
			}
	}
}
