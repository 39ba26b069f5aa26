using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's controller: starts remote config and the gacha schedule, tracks the finger on the
/// play screen, and switches between play and the slime gallery.
/// </summary>
public class Slimer : MonoBehaviour
{
	public const string DEFAULT_SLIME_NAME = "classic";

	public static Slimer Instance;

	public enum OnboardState
	{
		Gacha = 0,
		Done = 1
	}

	[NonSerialized] public bool IsFingerActive;
	[NonSerialized] public bool needGiftTipCheck;

	GameObject MainUI;
	GameObject BusyPanel;
	Text HomeGachaBadge;
	Text SlimeName;
	SlimeUIElement currentSlime;

	void Awake()
	{
		Instance = this;
		MainUI = GameUtils.FindInCanvas("MainUI").gameObject;
		HomeGachaBadge = GameUtils.DeepChild<Text>(MainUI, "HomeGachaBadge");
		SlimeName = GameUtils.DeepChild<Text>(MainUI, "SlimeName");
		BusyPanel = GameUtils.FindInCanvas("BusyPanel").gameObject;
		BusyPanel.SetActive(false);
	}

	void Start()
	{
		FirebaseHelper.Fetch();
		GachaManager.Instance.OnAppInit();
		OnFunShow("play");
		Economics.Instance.AddCredits(0);
	}

	void Update()
	{
		// The gallery's lists are built in its Start, so the saved slime is loaded on the first frame.
		if (currentSlime == null)
			OnChangeSlime(SlimeGallery.Instance.SlimeNameToElement(PlayerPrefs.GetString("slime", DEFAULT_SLIME_NAME)), "start", false);

		IsFingerActive = Input.GetMouseButton(0);
		if (Input.GetMouseButtonUp(0))
			Economics.Instance.OnPlayFingerUp();
		// There are no slime physics here, so the slimes' total velocity is 0.
		Economics.Instance.CalculateCredits(0f);
	}

	/// <summary>
	/// There is no analytics server here: the event is logged and counted in PlayerPrefs.
	/// </summary>
	public static void AnalyticsEvent(string name, Dictionary<string, object> data, int value = 0)
	{
		List<string> fields = new List<string>();
		foreach (KeyValuePair<string, object> pair in data)
			fields.Add(pair.Key + "=" + pair.Value);
		Debug.Log("[analytics] " + name + " " + string.Join(", ", fields) + (value != 0 ? " value=" + value : string.Empty));
		PlayerPrefs.SetInt("AnalyticsEvent." + name, GetEventCount(name) + 1);
	}

	public static int GetEventCount(string name)
	{
		return PlayerPrefs.GetInt("AnalyticsEvent." + name, 0);
	}

	public OnboardState GetOnboardState()
	{
		return (OnboardState)PlayerPrefs.GetInt("onboardState", (int)OnboardState.Gacha);
	}

	public void OnBoardComplete()
	{
		PlayerPrefs.SetInt("onboardState", (int)OnboardState.Done);
		PlayerPrefs.Save();
	}

	public bool IsPlayAddingCredit()
	{
		return MainUI.activeSelf && !SlimeGallery.Instance.IsGalleryActive();
	}

	public void SetHomeGachaBadge(int count)
	{
		HomeGachaBadge.text = count.ToString();
		HomeGachaBadge.gameObject.SetActive(count > 0);
	}

	public void BusyPanelShow(bool showNow)
	{
		BusyPanel.SetActive(true);
	}

	public void BusyPanelHide()
	{
		BusyPanel.SetActive(false);
	}

	/// <summary>
	/// Closes the popups that can be open, a frame apart.
	/// </summary>
	public IEnumerator FinalizeAllActivities()
	{
		GameUtils.FindInCanvas("SlimeLockedPanel").gameObject.SetActive(false);
		yield return null;
		GameUtils.FindInCanvas("SlimeAvailablePanel").gameObject.SetActive(false);
		yield return null;
		if (PurchasePanel.Instance.gameObject.activeSelf)
			PurchasePanel.Instance.Close();
	}

	public void ShowSlimeSelection()
	{
		MainUI.SetActive(false);
		SlimeGallery.Instance.Show();
	}

	public void OnClickSlimeSelection()
	{
		ShowSlimeSelection();
	}

	public void OnFunShow(string fun)
	{
		if (fun != "play")
		{
			Debug.LogWarning("Unknown screen: " + fun);
			return;
		}
		SlimeGallery.Instance.Hide();
		GachaInfoPanel.Instance.Hide();
		MainUI.SetActive(true);
		Economics.Instance.InfoPanelShow(true);
	}

	public void DisableMainUI()
	{
		MainUI.SetActive(false);
	}

	public void OnChangeSlime(SlimeUIElement slime, string source, bool save)
	{
		currentSlime = slime;
		SlimeName.text = LocalizationText.GetLocalizeTextByKey(slime.localizedLabel);
		if (save)
		{
			PlayerPrefs.SetString("slime", slime.name);
			PlayerPrefs.Save();
		}
		BusyPanelHide();
		OnFunShow("play");
		AnalyticsEvent("ChangeSlime", new Dictionary<string, object> { { "slime", slime.name }, { "source", source } });
	}

	/// <summary>
	/// Eases the anchored position to the target, holding the scroll rect still, and ends exactly there.
	/// </summary>
	public IEnumerator MoveRectTransformToAnchoredPos(RectTransform rt, Vector2 to, float seconds, ScrollRect scrollRect, EaseFunc ease)
	{
		Vector2 from = rt.anchoredPosition;
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			scrollRect.StopMovement();
			rt.anchoredPosition = new Vector2(Easings.Apply(from.x, to.x, t, seconds, ease), Easings.Apply(from.y, to.y, t, seconds, ease));
			yield return null;
		}
		scrollRect.StopMovement();
		rt.anchoredPosition = to;
	}
}
