namespace Velterel.Service
{
    /// <summary>
    /// Binding key only; the downloadables are reached through DownloadablesService's static
    /// members.
    /// </summary>
    public interface IDownloadablesService
    {
    }
}
