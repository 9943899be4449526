/*
 * Loads a table of per-language strings from a Unity resource and returns them by ID for one
 * current language. A shared instance is created on first access through i. init must run before
 * GetText: it builds the table through initStrings, then maps a Unity language name to one of the
 * seven short codes, falling back to "en". GetApplicationSystemLanguage is separate: it asks the
 * Android default locale for its language name and turns it into a SystemLanguage value.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Handles fetching of text from .xml file by ID
/// </summary>
public class LocalizationManager
{
    public static LocalizationManager instance;
    private Dictionary<string, Dictionary<string, string>> localizedContent;


    //Setup LocalizationManager
    public static LocalizationManager i
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Codes that initStrings looks up, by reflection, as field names on each deserialized node.
    /// </summary>
    string[] languages = { "en", "de", "fr", "es", "pt", "it", "ru" };
    /// <summary>
    /// Maps Unity SystemLanguage names to the codes above; the constructor fills it.
    /// </summary>
    Dictionary<string, string> unityLanguages = new Dictionary<string, string>();

    /// <summary>
    /// Returns localized value base on ID
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public string GetText(string ID)
    {
        try
        {
            // An unknown language or ID yields the empty string instead of an exception.
            return localizedContent[_currentLanguage][ID];
        }
        catch (KeyNotFoundException)
        {
            return "";
        }
    }

    string _currentLanguage = "en";

    public LocalizationManager()
    {
        this.unityLanguages.Add("English", "en");
        this.unityLanguages.Add("German", "de");
        this.unityLanguages.Add("French", "fr");
        this.unityLanguages.Add("Spanish", "es");
        this.unityLanguages.Add("Portuguese", "pt");
        this.unityLanguages.Add("Italian", "it");
        this.unityLanguages.Add("Russian", "ru");
    }

    public void initStrings()
    {
        //XML CODE
        XmlSerializer eventSeri = new XmlSerializer(typeof(XMLLocalizedStringContainer));
        // Reads the LStrings text asset from Resources as raw bytes for the XML serializer.
        Stream s = new MemoryStream((Resources.Load("localized_texts/LStrings") as TextAsset).bytes, false);
        XMLLocalizedStringContainer container = eventSeri.Deserialize(s) as XMLLocalizedStringContainer;
        s.Close();

        //Culture code for the languages we know
        for (int i = 0; i < languages.Length; i++)
        {
            Dictionary<string, string> idLanguage = new Dictionary<string, string>();
            string language = languages[i];
            for (int l = 0; l < container.xmlLocalizedStringNodes.Count; l++)
            {
                // Reads the node's field named after the code, e.g. its "de" field when building
                // German; every node type needs a public field for each code, and a repeated id
                // makes Add throw.
                string languageContent = (string)container.xmlLocalizedStringNodes[l].GetType().GetField(language).GetValue(container.xmlLocalizedStringNodes[l]);
                idLanguage.Add(container.xmlLocalizedStringNodes[l].id, languageContent);
            }
            localizedContent.Add(language, idLanguage);
        }
    }

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        var environmentLanguage = "English";

        try
        {
            var androidJavaClass = new AndroidJavaClass("java/util/Locale");
            var androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getDefault");
            // The display name is requested in the US locale so it comes back in English, e.g.
            // "German", which is the spelling Enum.Parse needs for SystemLanguage members.
            var country = androidJavaClass.GetStatic<AndroidJavaObject>("US");
            environmentLanguage = androidJavaObject.Call<string>("getDisplayLanguage", country);
        }
        catch
        {
            // If any of the Java calls throw, Unity's own reading of the system language is used
            // instead.
            return Application.systemLanguage;
        }

        SystemLanguage systemLanguage;

        try
        {
            systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), environmentLanguage);
        }
        catch
        {
            // A name that matches no SystemLanguage member gives Unknown.
            systemLanguage = SystemLanguage.Unknown;
        }

        return systemLanguage;
    }

    public void init(string currentLanguage)
    {
        // A fresh table on every call, so loading again doesn't collide with keys already added.
        this.localizedContent = new Dictionary<string, Dictionary<string, string>>();

        initStrings();
        string realLanguage;
        // e.g. "German" becomes "de"; a name not in the map, such as "Japanese", leaves "en".
        if (this.unityLanguages.TryGetValue(currentLanguage, out realLanguage))
        {
            this._currentLanguage = realLanguage;
        }
        else
        {
            this._currentLanguage = "en";
        }

    }

}
