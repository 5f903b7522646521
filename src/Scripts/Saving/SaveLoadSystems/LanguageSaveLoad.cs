/*
 * Saves LanguageManager's current language and restores it by assigning it back; null data keeps
 * the current language.
 */
using System;
using Localization;
using Saving.SaveFiles;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class LanguageSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(LanguageSave);

        public void Load(object data)
        {
            if (data == null)
                return;
            
            LanguageSave save = (LanguageSave)data;
            LanguageManager.CurrentLanguage = save.language;
        }

        public object Save()
        {
            return new LanguageSave { language = LanguageManager.CurrentLanguage };
        }
    }
}
