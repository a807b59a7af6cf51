namespace Velterel.View
{
    /// <summary>
    /// A screen that MainView fades in when it opens and fades out and destroys when it leaves.
    /// </summary>
    public interface IFadingView
    {
        void FadeIn(float time, float delay = 0f);

        void FadeOutAndDestroy(float time, float delay = 0f);
    }
}
