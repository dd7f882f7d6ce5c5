/*
 * Fills a Text or TextMesh on this object with the localized string for languageKey, on enable
 * only if languageLib is loaded; ResetLanguage can be called again later.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageInitUtils : MonoBehaviour
{
	public string languageKey;

	void OnEnable()
	{
		if(StaticDataManager.languageLib != null)
		{
			ResetLanguage();
		}
	}

	public void ResetLanguage()
	{
		if(GetComponent<Text>())
		{
			GetComponent<Text>().text = StaticDataManager.languageLib.GetLanaguage(languageKey);
		}

		if(GetComponent<TextMesh>())
		{
			GetComponent<TextMesh>().text = StaticDataManager.languageLib.GetLanaguage(languageKey);
		}
	}
}
