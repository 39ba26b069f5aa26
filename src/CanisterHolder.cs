using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a slime's picture in a buy panel.
/// </summary>
public class CanisterHolder : MonoBehaviour
{
	public void Set(SlimeUIElement slime)
	{
		GetComponentInChildren<RawImage>(true).texture = slime.texture;
	}
}
