/*
 * Replaces a Text component's content at Start with its localized version, using the current text
 * as both the lookup key and the fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangaugeLocalize : MonoBehaviour
{
    string localizeKey;
    private void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        string fallbackText = transform.GetComponent<Text>().text;
         localizeKey = gameObject.GetComponent<Text>().text;
        string localized = LocalizationText.GetLocalizeTextByKey(localizeKey, fallbackText);
        transform.GetComponent<Text>().text = localized;
    }

}
