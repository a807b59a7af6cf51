namespace Velterel.View
{
    /// <summary>
    /// A part of a screen that fades in when shown and fades out and deactivates when hidden.
    /// </summary>
    public interface IFadingSubview
    {
        void FadeIn(float time, float delay = 0f);

        void FadeOutAndDeactivate(float time, float delay = 0f);
    }
}
