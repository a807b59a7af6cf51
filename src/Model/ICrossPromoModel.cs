/*
 * Declares one parameterless Init method and nothing else.
 */
namespace Velterel.Model
{
    public interface ICrossPromoModel
    {
        void Init();
    }
}
