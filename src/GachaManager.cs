/*
 * Hands out free envelopes on a timer, keeps envelope counters in PlayerPrefs, and fills two prize
 * cards each time one is opened. OnAppInit runs only in Gacha economics mode. It builds the coin
 * prize table from the price, schedules a free envelope and sets ready. Update does nothing until
 * ready is set. After that it turns a pending envelope into gachaCount once nextGachaTime passes,
 * schedules another when the count is zero, and pushes the count and countdown to GachaInfoPanel.
 * GachaOpened spends one envelope, BuyGahca adds one, and FromNotification leads to
 * GachaOpenPanel. Counters are stored in PlayerPrefs, so they survive restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

//! Manages the gacha scheduling and state
public class GachaManager : MonoBehaviour
{
	/// <summary>
	/// Counts free envelopes scheduled so far; ScheduleFreeGacha uses it to index the delay table.
	/// </summary>
	public int freeGachasGiven {
		get { return PlayerPrefs.GetInt("freeGachasGiven", 0); }
		set { PlayerPrefs.SetInt("freeGachasGiven", value); }
	}

	public int boughtGachas {
		// Until this key is first written, the value falls back to Slimer's count of "GachaBuy"
		// events.
		get { return PlayerPrefs.GetInt("boughtGachas", Slimer.GetEventCount("GachaBuy")); }
		set { PlayerPrefs.SetInt("boughtGachas", value); }
	}

	public int openedGachas {
		get {
		    return PlayerPrefs.GetInt("openedGachas", 0);
		}
		set {
		    PlayerPrefs.SetInt("openedGachas", value);
		}
	}

	public int gachaCount {
		get { return PlayerPrefs.GetInt("gachaCount", 0); }
		set {
			// A negative value is logged, reported and clamped to 0. A value above 2 is logged and
			// reported but stored as given. Example: -1 stores 0, and 3 stores 3. Every write also
			// refreshes the home badge.
			if (value < 0) {
				Debug.LogError("Gacha number Too Low:" + value);
				Slimer.AnalyticsEvent("Error", new Dictionary<string, object>{{"type", "gachaCount"}, {"value", value.ToString()}});
				value = 0;
			} else if (value > 2) {
				Debug.LogError("Gacha number exceeded:" + value);
				Slimer.AnalyticsEvent("Error", new Dictionary<string, object>{{"type", "gachaCount"}, {"value", value.ToString()}});
			} 
			PlayerPrefs.SetInt("gachaCount", value);
            Slimer.Instance.SetHomeGachaBadge(value);
		}
	}

	/// <summary>
	/// Stored as 1 or 0. True means a free envelope is scheduled whose nextGachaTime has not yet
	/// been reached.
	/// </summary>
	public bool pendingGacha {
		get { return PlayerPrefs.GetInt("pendingGacha", 0) == 1; }
		set { PlayerPrefs.SetInt("pendingGacha", value ? 1 : 0); }
	}

	/// <summary>
	/// The openedGachas value at the last opening that gave a proto or child element; GachaOpened
	/// measures its every-third rule from here.
	/// </summary>
	public int lastProtoDecoIndex {
		get { return PlayerPrefs.GetInt("lastProtoDecoIndex", 0); }
		set { PlayerPrefs.SetInt("lastProtoDecoIndex", value); }
	}
	 
	/// <summary>
	/// In-memory copy used by Update for the countdown. ScheduleFreeGacha reloads it from prefs
	/// before deciding anything.
	/// </summary>
	public DateTime nextGachaTime;

	protected static GachaManager instance;

	protected bool ready;

	protected List<CoinPrize> coinPrizes;

	// One generator for every prize, since generators made within the same clock tick repeat.
	protected static System.Random coinsRandom = new System.Random();

	public static GachaManager Instance { get { return instance; } }
	public bool Ready { get { return ready; } }

	public void Awake()
	{
		instance = this;
		// Updates the badge from the stored count before OnAppInit runs.
		Slimer.Instance.SetHomeGachaBadge(gachaCount);
	}

	// Use this for initialization
	public void OnAppInit()
	{
		// Returning here leaves ready false, so Update never runs the schedule in other modes.
		if (Economics.EconomicsMode != Economics.Mode.Gacha)
			return;

		// Editor-only check that the two remote-config hours are in the expected order.
		if (Application.isEditor && FirebaseHelper.GetFloat("GachaUnlockHour", 0) > FirebaseHelper.GetFloat("GachaNotificationHour", 1))
		{
			Debug.LogError("Make sure in RemoteConfig: GachaUnlockHour should be lower than GachaNotificationHour.");
		}

		int cost = Economics.Instance.GachaPrice;
		// Each amount is a fraction or multiple of the price, rounded up. Example: with a price of
		// 150, the first entry is ceil(1.5) = 2 and the last is 450.
		coinPrizes = new List<CoinPrize>
		{
			new CoinPrize(Mathf.CeilToInt(cost * 0.01f), 25),
			new CoinPrize(Mathf.CeilToInt(cost * 0.02f), 24),
			new CoinPrize(Mathf.CeilToInt(cost * 0.05f), 23),
			new CoinPrize(Mathf.CeilToInt(cost * 0.1f), 22),
			new CoinPrize(Mathf.CeilToInt(cost * 0.2f), 21),
			new CoinPrize(Mathf.CeilToInt(cost * 0.5f), 5),
			new CoinPrize(Mathf.CeilToInt(cost * 1f), 4),
			new CoinPrize(Mathf.CeilToInt(cost * 1.5f), 3),
			new CoinPrize(Mathf.CeilToInt(cost * 2f), 2),
			new CoinPrize(Mathf.CeilToInt(cost * 3f), 1),
		};

		Slimer.AnalyticsEvent("GachaSettings", new Dictionary<string, object>{
			{"price", cost}
			});

		ScheduleFreeGacha();

		ready = true;
	}

	public void DebugSkipTimer()
	{
		// Written to both memory and prefs, because ScheduleFreeGacha reloads the time from prefs.
		nextGachaTime = DateTime.Now.AddSeconds(5);
		GameUtils.SetPrefsDate("nextGachaTime", nextGachaTime);
	}

	public void BuyGahca()
	{
		Debug.LogError("BuyGahca");
		// The envelope is granted only in the callback that CytarenSdk.PlayVideo is given.
		CytarenSdk.PlayVideo(()=>
			{
				// The gachaCount setter refreshes the badge. Save then flushes both counters at
				// once.
				gachaCount++;
				boughtGachas++;
				PlayerPrefs.Save();

				Slimer.AnalyticsEvent("GachaBuy", new Dictionary<string, object>{
					{"price", Economics.Instance.GachaPrice}
					});
			});
	}

	public bool IsFirstGachaBuyAvailable()
	{
		// All five checks must pass. GachaInfoPanel.PointGacha uses the result to decide whether
		// to point at the unavailable panel.
		return Economics.Instance.Credits >= Economics.Instance.GachaPrice
					&& gachaCount <= 0
					&& boughtGachas == 0
					&& CreateData.Instance.AnythingLeftInAlbum()
					&& Slimer.Instance.GetOnboardState() == Slimer.OnboardState.Done;
	}

	// Update is called once per frame
	public void Update()
	{
		if (!ready)
			return;

		// Becomes negative once the scheduled time has passed.
		TimeSpan countdown = nextGachaTime - DateTime.Now;

		// If a new gacha is not being scheduled to appear, check if the currently
		// scheduled gacha is available ready
		if (pendingGacha)
		{
			if (countdown.TotalSeconds <= 0)
			{
				// After this, pendingGacha is false and gachaCount is at least 1, so no new
				// schedule is made until opening brings the count back to 0.
				gachaCount++;
				pendingGacha = false;
				PlayerPrefs.Save();

				Slimer.AnalyticsEvent("GachaReady", new Dictionary<string, object>{
					{"freeGachasGiven", freeGachasGiven.ToString()}
					});
			}
		}
		else
		{
			// Schedule a future free gacha
			if (gachaCount == 0)
			{
				// Called every frame while no envelope is held. It returns early while the stored
				// time is still in the future.
				ScheduleFreeGacha();
			}
		}

		// Pushed every frame; the panel's setter ignores values that have not changed.
		GachaInfoPanel.Instance.GachaCount = gachaCount;

		if (gachaCount == 0)
		{
			GachaInfoPanel.Instance.ShowCountdown(countdown);
		}
		else
		{
			GachaInfoPanel.Instance.HideCountdown();
		}
	}

	protected void ScheduleFreeGacha()
	{
		DateTime now = DateTime.Now;
		// Defaults to now when nothing is stored, so a first-ever envelope is due at once.
		nextGachaTime = GameUtils.GetPrefsDate("nextGachaTime", now);

		// Never schedules over a pending envelope, while envelopes are held, or before the stored
		// time.
		if (pendingGacha || gachaCount != 0 || now < nextGachaTime)
			return;

		// Do not delay the first gacha
		if (freeGachasGiven != 0)
		{
			int[] intervals = new int[]{0, 5, 10, 30, 60};
			// Delay in minutes, indexed by freeGachasGiven and capped at the last entry. Example:
			// 1 gives 5 minutes, 3 gives 30, and 7 gives 60.
			int interval = (freeGachasGiven < intervals.Length) ? intervals[freeGachasGiven] : intervals[intervals.Length - 1];

			nextGachaTime = now.AddMinutes(interval);
		}

		pendingGacha = true;
		Debug.Log("Next Gacha:" + nextGachaTime);
		GameUtils.SetPrefsDate("nextGachaTime", nextGachaTime);
		// Incremented after the delay is chosen, so the next schedule uses the following table
		// entry.
		freeGachasGiven++;
		PlayerPrefs.Save();

		// Uses a 12-hour clock format, so the logged unlock time has no AM/PM marker.
		Slimer.AnalyticsEvent("GachaSchedule", new Dictionary<string, object>{
			{"unlockTime", nextGachaTime.ToString("hh:mm:ss")},
			{"intervalSeconds", (nextGachaTime - now).TotalSeconds.ToString()},
			{"freeGachasGiven", freeGachasGiven.ToString()}
		});
	}

	// Generates the gacha prizes based on prior player interactions
	public void GachaOpened(AlbumCard card1, AlbumCard card2, string source = "")
	{
		// Incremented first, so the first opening ever sees 1.
		openedGachas++;

		CreateElement firstElem = null;
		// The first opening tries proto, then child. Later openings try proto or child when at
		// least 3 openings have passed since lastProtoDecoIndex, or on a "buy" source while
		// boughtGachas is 1. Example: if lastProtoDecoIndex is 4, openings from 7 on qualify.
		if (openedGachas <= 1)
		{
			// Give at least one deco as part of pets gift tutorial
			firstElem = CreateData.Instance.RandomAlbumUnlock(CreateElement.ElemType.proto);
			if (firstElem == null)
			{
				// If there are no locked decorations, try unlocking a slimee.
				firstElem = CreateData.Instance.RandomAlbumUnlock(CreateElement.ElemType.child);
			}
		}
		else if (openedGachas >= lastProtoDecoIndex + 3 || source == "buy" && boughtGachas == 1)
		{
			// Try to give a deco every 3rd gacha
			firstElem = CreateData.Instance.RandomAlbumUnlock(CreateElement.ElemType.proto, CreateElement.ElemType.child);
		}

		// fallback to proto, child or color
		if (firstElem == null)
		{
			// Widens the search to colours when the earlier tries found nothing or were skipped.
			firstElem = CreateData.Instance.RandomAlbumUnlock(CreateElement.ElemType.proto, CreateElement.ElemType.child, CreateElement.ElemType.color);
		}

		int credits = 0;

		// Null here means nothing of those three types is left to unlock, so the first card
		// becomes coins instead.
		if (firstElem != null)
		{
			card1.Set(firstElem);
			if (firstElem.Type == CreateElement.ElemType.proto || firstElem.Type == CreateElement.ElemType.child)
			{
				// Only proto and child prizes restart the every-third count; colour prizes do not.
				lastProtoDecoIndex = openedGachas;
			}
		}
		else
		{
			int coins = RandomCoinsPrize();
			card1.SetCoins(coins);
			credits += coins;
		}

		CreateElement secondElem = null;
		// Half the time the second card tries a colour. Otherwise, or when no colour is left, it
		// gets coins.
		if (UnityEngine.Random.value > 0.5f)
		{
			secondElem = CreateData.Instance.RandomAlbumUnlock(CreateElement.ElemType.color);
		}

		if (secondElem != null)
		{
			card2.Set(secondElem);
		}
		else
		{
			int coins = RandomCoinsPrize();
			card2.SetCoins(coins);
			credits += coins;
		}

		if(credits > 0)
		{
			// Coins from both cards are added in one call.
			Economics.Instance.AddCredits(credits, "gachaPrize", false);
		}

		// Decremented after the prizes are chosen. The setter clamps the count at 0 if nothing was
		// held.
		gachaCount--;
		PlayerPrefs.Save();
		// Each card is logged as "credits" with its coin amount, or as its element type and name.
		// The credit total is also passed as the last argument.
		Slimer.AnalyticsEvent("GachaOpen", new Dictionary<string, object>{
			{"source", source},
			{"card1type", card1.Element == null ? "credits" : card1.Element.Type.ToString()},
			{"card1data", card1.Element == null ? card1.Coins.ToString() : card1.Element.name},
			{"card2type", card2.Element == null ? "credits" : card2.Element.Type.ToString()},
			{"card2data", card2.Element == null ? card2.Coins.ToString() : card2.Element.name},
			{"credits", credits}
			}, credits);
	}

	protected int RandomCoinsPrize()
	{
		// The upper bound of Next is exclusive, so this returns 900 to 1100 inclusive, independent
		// of coinPrizes and the price.
		return coinsRandom.Next(900, 1101);
	}

	public void FromNotification()
	{
		StartCoroutine(FromNotificationCR());
	}

	protected IEnumerator FromNotificationCR()
	{
		// Order matters: the busy panel goes up, activities are finalised, the album is opened,
		// two frames pass, and only then is the open panel shown if an envelope is held.
		Slimer slimer = Slimer.Instance;
		slimer.BusyPanelShow(false);

		var finalizeTask = slimer.FinalizeAllActivities();
		// Steps the enumerator by hand, one step per frame; whatever it yields is ignored rather
		// than waited on.
		while (finalizeTask.MoveNext())
			yield return null;

		slimer.ShowSlimeSelection();
		SlimeGallery.Instance.ChangeGroup(SlimeGallery.Group.Album);

		yield return null;
		yield return null;

		if (gachaCount > 0)
			GachaOpenPanel.Instance.Show("notification");

		slimer.BusyPanelHide();
	}
}
