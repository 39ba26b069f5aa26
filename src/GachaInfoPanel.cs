/*
 * Shows the player how many envelopes they hold and how long until the next free one, and points
 * at the envelope during onboarding. Awake finds every child object by name, caches the hider
 * image's opacity and leaves the panel hidden. After that, GachaManager.Update pushes the count
 * through GachaCount and the countdown through ShowCountdown or HideCountdown on every frame. Show
 * activates the panel before PointGacha runs, because PointGacha does nothing while the panel is
 * inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

//! Handles controlling components in the GachaInfoPanel
public class GachaInfoPanel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so Instance returns null until this component has woken.
	/// </summary>
	protected static GachaInfoPanel instance;
	protected Text GachaCountdown;
	protected Text GachaCountText;
	protected GameObject GachaUnavailablePanel;

	protected GameObject PlusBadge;
	protected GameObject GetNowText;

	protected GameObject GachaAvailablePanel;
	protected Image GachaOnboardHide;
	private Image EnvelopeIconImage;
    public DOTweenAnimation doTween;

    /// <summary>
    /// Captured from the hider image's colour in Awake, so the fade ends at the opacity set on the
    /// image.
    /// </summary>
    private float onBoardHideAlpha = 1f;
    /// <summary>
    /// Starts at -1 so the first call with a countdown of zero or more always writes the label.
    /// </summary>
    private long lastCountdownTotalSecond = -1;

	public static GachaInfoPanel Instance { get { return instance; } }

	public void HideCountdown()
	{
		GachaCountdown.gameObject.SetActive(false);
	}

	public void ShowCountdown(TimeSpan countdown)
	{
        // The cast truncates, and the string is rebuilt only when the whole second changes, even
        // though this is called every frame. Example: 3725.6 s gives 3725, shown as "01:02:05".
        long countdownTotalSecond = (long)countdown.TotalSeconds;
        if (countdownTotalSecond != lastCountdownTotalSecond) {
            GachaCountdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", countdown.Hours, countdown.Minutes, countdown.Seconds);
            lastCountdownTotalSecond = countdownTotalSecond;
        }
		// Re-activated on every call, because HideCountdown may have turned it off on an earlier
		// frame.
		GachaCountdown.gameObject.SetActive(true);
	}

	/// <summary>
	/// Write-only. Repeated writes of the same value do nothing, so the per-frame push from
	/// GachaManager costs nothing while the count is steady. A count of zero or below shows the
	/// unavailable panel; a positive count shows the available one.
	/// </summary>
	public int GachaCount
	{
		set
		{
			if (gachaCount == value)
				return;

			gachaCount = value;
			GachaCountText.text = gachaCount.ToString();

			if (gachaCount <= 0)
			{
				GachaUnavailablePanel.SetActive(true);
				GachaAvailablePanel.SetActive(false);
			}
			else
			{
    			GachaUnavailablePanel.SetActive(false);
				GachaAvailablePanel.SetActive(true);
			}
		}
	}

	/// <summary>
	/// This value can never equal a real count, so the first assignment, even of 0, always gets
	/// past the equality check and picks a panel.
	/// </summary>
	int gachaCount = -9999;

	public void Show()
	{
		// Must come before PointGacha, which returns early while the object is inactive in the
		// hierarchy.
		gameObject.SetActive(true);
		PointGacha();

		bool isAnythingLeftInAlbum = CreateData.Instance.AnythingLeftInAlbum();
		PlusBadge.SetActive(isAnythingLeftInAlbum);
		GetNowText.SetActive(isAnythingLeftInAlbum);

		// The store part is shown only when all four checks pass. The remote-config flag counts as
		// false if it is absent.
		bool infoPanelStoreIsActive = Economics.Instance.StoreIsActive && isAnythingLeftInAlbum && FirebaseHelper.GetBool("ShowGetCoinsInGallery", false) && IAPManager.Instance.Ready;
		Economics.Instance.InfoPanelShow(true, false, infoPanelStoreIsActive, true);
	}

	public void PointGacha()
	{
		if (!gameObject.activeInHierarchy)
			return;

		// Until onboarding is Done, the hider is shown at alpha 0, faded in, and the finger points
		// at the available panel. Afterwards, the hider is turned off and the finger points at the
		// unavailable panel only while GachaManager.IsFirstGachaBuyAvailable holds.
		if (Slimer.Instance.GetOnboardState() != Slimer.OnboardState.Done)
		{
    			GachaOnboardHide.gameObject.SetActive(true);
    			// Alpha is reset to 0 before the fade starts, so the hider never flashes at full
    			// opacity.
    			GachaOnboardHide.SetAlpha(0);
    			StartCoroutine(FadeInHider());
    			FingerPanel.Instance.Point(GachaAvailablePanel, 3);
		}
		else
		{
			GachaOnboardHide.gameObject.SetActive(false);
			if (GachaManager.Instance.IsFirstGachaBuyAvailable())
			{
				FingerPanel.Instance.Point(GachaUnavailablePanel, 2);
			}
		}
	}

	/// <summary>
	/// Waits 0.2 s, then eases the hider's alpha from 0 towards onBoardHideAlpha over 0.8 s using a
	/// sine ease-in.
	/// </summary>
	System.Collections.IEnumerator FadeInHider()
	{
		yield return new WaitForSeconds(0.2f);
		float t = 0;
		float d = 0.8f;
		while (t < d)
		{
			// Yields before advancing t, so each alpha step uses the time of the frame just
			// finished.
			yield return null;
			t += Time.deltaTime;
			GachaOnboardHide.SetAlpha(Easings.Apply(0, onBoardHideAlpha, t, d, EaseFunc.SineEaseIn));
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Awake()
	{
		instance = this;
		GachaCountdown = GameUtils.DeepChild<Text>(gameObject, "GachaCountdown");
		GachaCountText = GameUtils.DeepChild<Text>(gameObject, "GachaCount");
		GachaUnavailablePanel = GameUtils.DeepChild(gameObject, "GachaUnavailablePanel");
		GachaAvailablePanel = GameUtils.DeepChild(gameObject, "GachaAvailablePanel");
		GachaOnboardHide = GameUtils.DeepChild<Image>(gameObject, "GachaOnboardHide");
		// Read straight after the lookup, before any code changes the alpha, so the authored value
		// is kept.
		onBoardHideAlpha = GachaOnboardHide.color.a;
		PlusBadge = GameUtils.DeepChild(gameObject, "PlusBadge");
		GetNowText = GameUtils.DeepChild(gameObject, "GetNowText");
	    EnvelopeIconImage =  GameUtils.DeepChild<Image>(gameObject, "EnvelopeIcon");
	    // Public so other code can reach the tween on the child named "gachaButton".
	    doTween = GameUtils.DeepChild<DOTweenAnimation>(gameObject, "gachaButton");
	    // Both panels stay off until the first GachaCount assignment chooses one.
	    GachaUnavailablePanel.SetActive(false);
		GachaAvailablePanel.SetActive(false);
		HideCountdown();
		// The panel starts hidden and is shown only through Show.
		Hide();
	}

    public Image GetEnvelopeIcon() {
        return EnvelopeIconImage;
    }
}
