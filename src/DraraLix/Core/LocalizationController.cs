/*
 * Loads a flat key-to-text table for one language from a JSON file in StreamingAssets and serves
 * lookups by key. On first launch it matches the device language against supportedLanguages, falls
 * back to English, and saves the chosen index. Later launches reload the saved index. The file is
 * read by a coroutine, so the table fills asynchronously, and OnLocalizationDataLoaded tells
 * listeners such as LocalizedUIText when to query it.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DraraLix.Core
{
    public class LocalizationController : MonoBehaviour
    {
        public static LocalizationController Instance;

        [SerializeField]
        private SystemLanguage[] supportedLanguages;

        private Dictionary<string, string> localizedText;
        /// <summary>
        /// Returned for any key not in the table.
        /// </summary>
        private string missingTextString = "Localized text not found!";

        private bool firstStartup;
        private bool dataLoaded;
        /// <summary>
        /// Index into supportedLanguages, saved to PlayerPrefs so the choice survives restarts.
        /// </summary>
        private int currentLanguageIndex;

        public SystemLanguage[] SupportedLanguages
        {
            get
            { return supportedLanguages; }
            private set
            { supportedLanguages = value; }
        }

        public int CurrentLanguageIndex
        {
            get { return currentLanguageIndex; }
            private set { currentLanguageIndex = value; }
        }

        private void Awake()
        {
            //Set the current active instance
            Instance = this;

            // The flag defaults to 1 when absent, so a fresh install takes the first-launch branch
            // once and then stores 0.
            firstStartup = PlayerPrefs.GetInt("BTRNIYHBTR", 1) == 1 ? true : false;

            CurrentLanguageIndex = PlayerPrefs.GetInt("GFDBTNG", 0);

            if(firstStartup)
            {
                // SupportsLanguage sets CurrentLanguageIndex, which is saved for later launches.
                ChangeLocalization(ObtainSystemLanguage());
                PlayerPrefs.SetInt("GFDBTNG", CurrentLanguageIndex);
                PlayerPrefs.SetInt("BTRNIYHBTR", 0);
            }
            else
            {
                // Goes through the int overload, which indexes SupportedLanguages; a saved index
                // beyond the array's length throws IndexOutOfRangeException.
                ChangeLocalization(CurrentLanguageIndex);
            }
        }

        public void ChangeLocalization(int index)
        {
            // Resolves the index to a language and starts loading; the index is saved before the
            // file has loaded.
            ChangeLocalization(SupportedLanguages[index]);
            PlayerPrefs.SetInt("GFDBTNG", index);
        }

        public string GetLocalizedValue(string key)
        {
            string result = missingTextString;

            // Until the coroutine has filled the table, lookups return missingTextString and log
            // an error.
            if (localizedText.ContainsKey(key))
            {
                result = localizedText[key];
            }
            else
            {
                Debug.LogError("No value was found at given key: " + key);
            }

            return result;
        }

        private void ChangeLocalization(SystemLanguage targetLanguage)
        {
            //Define the base file name for the localization
            string jsonStaticName = "localization_";

            // On a match SupportsLanguage also sets CurrentLanguageIndex; with no match the index
            // keeps its previous value. Example: with English and French supported and a French
            // device, the index becomes 1 and the file is localization_French.json.
            if (SupportsLanguage(targetLanguage)) //Check if the folowwing language is installed and add it to the string :D
            {
                jsonStaticName += targetLanguage.ToString();
                Debug.Log("Found supported language: " + targetLanguage.ToString());
            }
            else //Defaults to english if language has no localization file//translation
            {
                jsonStaticName += "English";
                Debug.Log("System language not supported: " + ObtainSystemLanguage().ToString() + ". Setting default English");
            }

            jsonStaticName += ".json";
            Debug.Log("Complete json file name: " + jsonStaticName);
            //Load the json file into game :D
            LoadLocalizedText(jsonStaticName);
        }

        private SystemLanguage ObtainSystemLanguage()
        {
            return Application.systemLanguage;
        }

        private bool SupportsLanguage(SystemLanguage target)
        {
            for (int i = 0; i < SupportedLanguages.Length; i++)
            {
                if (SupportedLanguages[i] == target)
                {
                    CurrentLanguageIndex = i;
                    return true;
                }
            }
            return false;
        }

        private void LoadLocalizedText(string jsonFileName)
        {
            //Create new dictionary
            localizedText = new Dictionary<string, string>();

            //Create path
            string filePath = Path.Combine(Application.streamingAssetsPath, jsonFileName);

            // A new empty dictionary is installed before the load starts, so lookups made while
            // the request is pending find nothing.
            StartCoroutine(GetMobileLocalFile(filePath)); //Get localziation file and apply it to localizedtext if its found :D
        }

        private void LoadJSONDataFromFile(string jsonData)
        {
            LocalizationData data = JsonUtility.FromJson<LocalizationData>(jsonData);
            localizedText.Clear();

            for (int i = 0; i < data.LocalizedItems.Length; i++)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, which stops the load
                // before dataLoaded is set and the event is raised.
                localizedText.Add(data.LocalizedItems[i].Key, data.LocalizedItems[i].Value);
            }

            dataLoaded = true;
            Debug.Log("Localization data loaded. Dictionary contains " + localizedText.Count + " entries.");

            if (EventContainer.Instance.OnLocalizationDataLoaded != null)
                EventContainer.Instance.OnLocalizationDataLoaded(dataLoaded);
        }

        private IEnumerator GetMobileLocalFile(string path)
        {
            using WWW localFile = new WWW(path);
            // Reading through WWW works for StreamingAssets on Android, where the path points
            // inside the APK and plain file IO cannot open it.
            yield return localFile;
            // An empty or failed response leaves the table empty and raises no event, so listeners
            // keep their current text.
            if (string.IsNullOrEmpty(localFile.text) == false)
            {
                LoadJSONDataFromFile(localFile.text);
            }
        }
    }
}
