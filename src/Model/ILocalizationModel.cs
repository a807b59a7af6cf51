/*
 * Declares one Init that takes a LocalizationLanguage value.
 */
namespace Velterel.Model
{
    public interface ILocalizationModel
    {
        void Init(LocalizationLanguage optionsLanguage);
    }
}
