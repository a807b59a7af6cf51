/*
 * Declares Load, Save and access to an Options instance.
 */
namespace Velterel.Model
{
    public interface IOptionsModel
    {
        void Load();
        void Save();
        Options GetOptionsInstance();
    }
}
