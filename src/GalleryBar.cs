/*
 * Drives the gallery's tab bar. Awake caches the highlight and every child Toggle. ChangeGroup
 * sets each toggle's Animator "isOn" flag when SlimeGallery maps that toggle's name to the chosen
 * group. SetHighlightPos and SetHighlight move the highlight, and TouchArea_iamge hides one
 * touch-area image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GalleryBar : MonoBehaviour
{
  protected static GalleryBar instance;
  public static GalleryBar Instance { get { return instance; } }

  public void Awake()
  {
    instance = this;

    Highlight = GameUtils.DeepChild<RectTransform>(transform, "Highlight");
    toggles = GetComponentsInChildren<Toggle>();
  }

  public void ChangeGroup(SlimeGallery.Group group)
  {
    // While inactive, the toggle animators are left as they were.
    if (!gameObject.activeInHierarchy)
      return;
    foreach (var toggle in toggles)
    {
      bool active = SlimeGallery.Instance.GetGroupFromToggleName(toggle.name) == group;
      toggle.GetComponent<Animator>().SetBool("isOn", active);
    }
  }

  public void SetHighlightPos(float normalizedPos)
  {
    // The travel range is the bar width minus the highlight width. Example: 600 and 150 give 450,
    // so normalizedPos 0.5 places x at 225.
    float w = GetComponent<RectTransform>().rect.width - Highlight.rect.width;
    Vector2 pos = Highlight.anchoredPosition;
    pos.x = normalizedPos * w;
    Highlight.anchoredPosition = pos;
  }

  private IEnumerator SetHighlight(Transform target)
  {
    var t = Time.time;
    var start = Highlight.position;
    while (Time.time - t < 1.0f)
    {
      // Elapsed seconds serve as the lerp factor, so the move takes one second. The final
      // assignment snaps to the target exactly.
      Highlight.position = Vector3.Lerp(start, target.position, Time.time - t);
      yield return null;
    }
    Highlight.position = target.position;
  }


  private RectTransform Highlight;
  private Toggle[] toggles;
  public GameObject[] TouchArea_img;
  public void TouchArea_iamge(int num)
  {
    // Only the image at num is hidden. A num outside the array leaves every image shown.
    for (int i = 0; i < TouchArea_img.Length; i++)
    {

      if (i == num)
      {
        TouchArea_img[i].SetActive(false);

      }
      else
      {
        TouchArea_img[i].SetActive(true);
      }

    }
  }

}
