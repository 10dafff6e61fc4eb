/*
 * Sets a UI Text to the localized string for its key each time localization data finishes loading;
 * it subscribes in Awake and relies on EventContainer.Instance already being set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraraLix.Core
{
    public class LocalizedUIText : MonoBehaviour
    {
        [SerializeField]
        private Text uiText;
        [SerializeField]
        private string localizationKey;

        private void Awake()
        {
            EventContainer.Instance.OnLocalizationDataLoaded += LocalizationDataLoaded;
        }

        private void LocalizationDataLoaded(bool success)
        {
            if (success)
                uiText.text = LocalizationController.Instance.GetLocalizedValue(localizationKey);
        }
    }
}
