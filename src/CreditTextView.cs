using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a credit or energy amount on the Text beside it.
/// </summary>
public class CreditTextView : MonoBehaviour
{
	public void Set(int value)
	{
		GetComponent<Text>().text = Economics.FormatCredit(value);
	}
}
