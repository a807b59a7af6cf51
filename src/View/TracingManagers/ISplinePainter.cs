namespace Velterel.View.TracingManagers
{
    /// <summary>
    /// One drawing style of a traced stroke; TracePainter calls it to rebuild the stroke and to
    /// play its finishing animation.
    /// </summary>
    public interface ISplinePainter
    {
        void UpdateView();

        void UpdateAnimation();
    }
}
