using UnityEngine;
using UnityEngine.UI;

public class LangaugeLocalize : MonoBehaviour
{
    string WY_key;
    private void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        // The label's starting text is both the lookup key and the fallback when no translation is
        // found.
        string relusttext = transform.GetComponent<Text>().text;
         WY_key = gameObject.GetComponent<Text>().text;
        string localized = LocalizationText.GetLocalizeTextByKey(WY_key, relusttext);
        transform.GetComponent<Text>().text = localized;
    }

}
