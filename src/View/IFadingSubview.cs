namespace Velterel.View
{
    /// <summary>
    /// A part of a screen that fades in when shown and fades out and deactivates when hidden.
    /// </summary>
    public interface IFadingSubview
    {
    }
}
