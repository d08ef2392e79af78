/*
 * Loads the UI strings for one language from an XML text resource into a key-to-text dictionary
 * and answers lookups from it. The language is chosen from the device's system language when the
 * singleton is first created. SetLanguage can later reload a different language.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class Localization
{
    private static Localization instance = null;

    /// <summary>
    /// Resources folder prefix. The full path is path + language code + "/strings", for example
    /// "languages/de/strings".
    /// </summary>
    public static string path = "languages/";

    /// <summary>
    /// Holds the strings of the last language that loaded successfully. A failed load leaves the
    /// previous contents in place.
    /// </summary>
    private IDictionary<string,string> resources = new Dictionary<string,string>();

    private Localization()
    {
        Init();
    }

    public static Localization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Localization();
            }
            return instance;
        }
    }


    private void Init()
    {
        resources.Clear();
        CreateResources(GetCid());
        
    }

    public string GetCid()
    {
        SystemLanguage sl= Application.systemLanguage;
        
        
        // System languages not listed below fall back to "en".
        string cid = "en";
                 if (sl == SystemLanguage.English) { cid = "en"; }
            else if (sl == SystemLanguage.German) { cid = "de"; }
            else if (sl == SystemLanguage.Spanish) { cid = "es"; }
            else if (sl == SystemLanguage.French) { cid = "fr"; }
            else if (sl == SystemLanguage.Italian) { cid = "it"; }
            else if (sl == SystemLanguage.Japanese) { cid = "ja"; }
            else if (sl == SystemLanguage.Korean) { cid = "ko"; }
            else if (sl == SystemLanguage.Portuguese) { cid = "pt"; }
            else if (sl == SystemLanguage.Russian) { cid = "ru"; }
            else if (sl == SystemLanguage.ChineseTraditional) { cid = "zh"; }
            else if (sl == SystemLanguage.ChineseSimplified) { cid = "zh-rCN"; }
            else if (sl == SystemLanguage.Czech) { cid = "cs"; }
            else if (sl == SystemLanguage.Hungarian) { cid = "hu"; }
            else if (sl == SystemLanguage.Indonesian) { cid = "in"; }
            else if (sl == SystemLanguage.Dutch) { cid = "nl"; }
            else if (sl == SystemLanguage.Polish) { cid = "pl"; }
            else if (sl == SystemLanguage.Romanian) { cid = "ro"; }
            else if (sl == SystemLanguage.Swedish) { cid = "sv"; }
            else if (sl == SystemLanguage.Thai) { cid = "th"; }
            else if (sl == SystemLanguage.Turkish) { cid = "tr"; }
            else if (sl == SystemLanguage.Vietnamese) { cid = "vi"; }
            return cid;
    }

    public string GetText(string key)

    {
        // TryGetValue sets returnStr to null for a missing key, so the check below covers that
        // case too. A missing "title" comes back as "[title]", which makes gaps visible on screen.
        string returnStr = string.Empty;
        resources.TryGetValue(key, out returnStr);

        if (String.IsNullOrEmpty(returnStr))
        {
            return "[" + key + "]";
        }else
        {
            return returnStr;
        }
    }
    
    public void SetLanguage(string cid)
    {
        CreateResources(cid);
    }


    /// <summary>
    /// Loads the raw XML for the system language on every call and ignores any language chosen
    /// through SetLanguage.
    /// </summary>
    public string getXMLText(){
        TextAsset txt = Resources.Load<TextAsset>(path+GetCid()+"/strings");
        
        return txt.text;
    }

    private void CreateResources(string cid)
    {
        TextAsset txt = Resources.Load<TextAsset>(path + cid + "/strings");
        if (txt == null)
        {
            Debug.Log("Couldnt find xml");
            return ;
        }
        XmlDocument doc = new XmlDocument();
        // A null resolver stops XmlDocument from fetching external DTDs or entities while parsing.
        doc.XmlResolver = null;
		doc.LoadXml(txt.text);
        if (doc == null)
        {
			Debug.Log("Couldnt load Xml");
			return ;
        }
        
        if(resources!=null)
        resources.Clear();
        

		// The root is taken as the second top-level node, so the file needs one node, such as an
		// XML declaration, before its root element.
		XmlNode node = doc.ChildNodes.Item(1);
      
		foreach (XmlNode childNode in node.ChildNodes)
		{
			
			if (childNode.LocalName == "string")
			{
				
				// Each string element needs a name attribute. The first occurrence of a name is
				// kept, and later duplicates are only logged.
				var name = childNode.Attributes.GetNamedItem("name").Value;
				var value = childNode.InnerText;
                if (resources.ContainsKey(name)) {
					Debug.Log(name + " has multiple values!");
				}else{
                    // Empty text is stored as a "No Text for ..." message, so GetText's bracket
                    // fallback applies only to names that are missing.
                    resources.Add(name, !String.IsNullOrEmpty(value) ? value : "No Text for " + name + " found");
				}
			}
			
		}
    }
}
