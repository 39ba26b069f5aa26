/*
 * Tracks the player's credits and energy as a scene singleton, saves both to PlayerPrefs and shows
 * them through the info panel's text views and animator. Play time, finger lifts and fixed awards
 * add credits through AddCredits, which reports analytics. RemoteConfigUpdated can replace the
 * award amounts. Energy is spent on quest attempts and, while EnergyMode is Active, Update refills
 * it in steps measured from a stored last-refill time. Awake must run first: it sets Instance,
 * loads credits and finds the UI objects. Start then loads energy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Assertions;

[DisallowMultipleComponent]
public class Economics : MonoBehaviour 
{
	[NonSerialized] public bool StoreIsActive;

	/// <summary>
	/// Awake and Start compare modes with &lt;=, so the numeric order of these values is part of
	/// their meaning.
	/// </summary>
	public enum Mode
	{
		Inactive = 0,
		Legacy = 10,
		Gacha = 15,
		Active = 20
	}

	protected static Mode economicsMode = Mode.Gacha;
	public static  Mode EconomicsMode => economicsMode;
	public static  Mode EnergyMode
    {
	    get
	    {
		    if (EconomicsMode == Mode.Inactive)
			    return Mode.Inactive;
		    // Energy needs economics to be on and the RemoteSettings integer "EnergyActive" to be
		    // non-zero; a missing key reads as 0, which gives Inactive.
		    return RemoteSettings.GetInt("EnergyActive", 0) != 0 ? Mode.Active : Mode.Inactive;
	    }
    }
	private const int MAX_ENERGY = 100;
	private const int ENERGY_REFILL_MINUTES = 15;
	private const int ENERGY_ATTEMPT_COST = 20;
	private const int ENERGY_REFILL_AMOUNT = 20;
	private const int INITIAL_CREDITS = 400;
	private const string ENERGY_LAST_REFILL_KEY = "energyLastRefill";

	public bool IsGallerySlimePurchasable;
    private float CreditsMovementSeconds = 5;
    private int CreditsMovement = 10;
	private int CreditsFingerUp = 5;
	[NonSerialized] public int CreditsQuest = 500;
	[NonSerialized] public int CreditsGuess = 1000;
	[NonSerialized] public int CreditsCreate = 250;
	[NonSerialized] public int CreditsGiftReceive = 500;
	[NonSerialized] public int GachaPrice = 1000;

	public static Economics Instance;
	float subCredit;
	float lastFingerUpCreditTime;
	float slimeMoveTime;

	GameObject InfoPanel;
	GameObject EnergyTimerPanel;

	[NonSerialized]
	public Animator InfoPanelAnim;
	CreditTextView CreditText;
	CreditTextView EnergyText;
	Text EnergyTimer;

	Slimer slimer;
	int credits;
	readonly TimeSpan EnergyRefillTimespanDef = new TimeSpan(0, ENERGY_REFILL_MINUTES, 0);
	readonly TimeSpan EnergyRefillTimespanNoAds = new TimeSpan(0, 0, 1);
	/// <summary>
	/// One refill step takes 15 minutes normally and one second once the no-ads purchase is owned.
	/// </summary>
	TimeSpan EnergyRefillTimespan => !IAPManager.Instance.NoAds ? EnergyRefillTimespanDef : EnergyRefillTimespanNoAds;
	public float SlimeMoveTime => slimeMoveTime;

    public int Credits
		{
			get { return credits; }
			// Every assignment is written to PlayerPrefs, negative values included, after they are
			// reported.
			private set
			{
				credits = value;
				if (credits < 0)
				{
					Slimer.AnalyticsEvent("Error", new System.Collections.Generic.Dictionary<string, object> {
						{ "type", "NegativeCredits" },
						{ "value", credits },
					});
					Debug.LogError("Negative credits: " + credits);
				}
				PlayerPrefs.SetInt("credits", credits);
			}
		}

	public int Energy { get; private set; }

	public bool EnergyFull => Energy >= MAX_ENERGY;
	public bool IsCurrencyActive => EconomicsMode != Mode.Inactive;

	void Awake()
	{
		Credits = PlayerPrefs.GetInt("credits", INITIAL_CREDITS);

		if (Instance != null)
			throw new ApplicationException("Duplicate Economics Instances found");

		Instance = this;
		var Canvas = GameObject.Find("Canvas").transform;
		InfoPanel = GameUtils.FindInCanvas("InfoPanel").gameObject;

		CreditText = GameUtils.DeepChild<CreditTextView>(InfoPanel, "CreditText");
		EnergyText = GameUtils.DeepChild<CreditTextView>(InfoPanel, "EnergyText");
		EnergyTimerPanel = GameUtils.DeepChild (InfoPanel, "EnergyTimerPanel");
		EnergyTimer = GameUtils.DeepChild<Text>(InfoPanel, "EnergyTimer");
		InfoPanelAnim = InfoPanel.GetComponent<Animator>();
		// Stamping the refill time on first run stops RefillEnergyByTimer from granting refills
		// for time before the first session.
		if (!PlayerPrefs.HasKey(ENERGY_LAST_REFILL_KEY))
			LastRefillTime = DateTime.UtcNow; // [xe-1470] never effects energy on first play / Economics.Energy calculation

        IsGallerySlimePurchasable = false;
        // Inactive (0) and Legacy (10) both take this branch, because modes compare by value.
        if (EconomicsMode <= Mode.Legacy)
        {
            economicsMode = Mode.Legacy; // never activate older installs
            // hide info panel
            if (EconomicsMode == Mode.Inactive)
                ZeroRectTransformHeight(InfoPanel.GetComponent<RectTransform>());
        }
		slimer = Slimer.Instance;

		FirebaseHelper.RemoteConfigUpdateAction += RemoteConfigUpdated;
	}

	public void RemoteConfigUpdated()
	{
		// Each setting passes its current field value as the second argument, so the in-code
		// amounts stand until remote config supplies others.
		StoreIsActive = FirebaseHelper.GetBool("StoreIsActive", StoreIsActive);
        CreditsMovementSeconds = FirebaseHelper.GetFloat ("CreditsMovementSeconds", CreditsMovementSeconds);
        CreditsMovement = FirebaseHelper.GetInt ("CreditsMovement", CreditsMovement);
		CreditsFingerUp = FirebaseHelper.GetInt ("CreditsFingerUp", CreditsFingerUp);
		CreditsGuess = FirebaseHelper.GetInt ("CreditsGuess", CreditsGuess);
		CreditsQuest = FirebaseHelper.GetInt ("CreditsQuest", CreditsQuest);
		CreditsCreate = FirebaseHelper.GetInt ("CreditsCreate", CreditsCreate);
		CreditsGiftReceive = FirebaseHelper.GetInt ("CreditsGiftReceive", CreditsGiftReceive);
		GachaPrice = FirebaseHelper.GetInt ("GachaPrice", GachaPrice);
	}

    void Start()
    {
		if (EconomicsMode <= Mode.Legacy)
			CreateData.Instance.ZeroAllCosts();

		InfoPanel.SetActive(IsCurrencyActive);

		int totalCost = CreateData.Instance.GetTotalCost();
		totalCost += SlimeGallery.Instance.GetTotalGalleryCost();

		int questCount = QuestData.Instance.levels.Count;

		// The total is saved only when it changed, so an unchanged total causes no extra Save.
		int storedTotalCost = PlayerPrefs.GetInt("totalCost", 0);
		if (storedTotalCost != totalCost)
		{
			PlayerPrefs.SetInt("totalCost", totalCost);
			PlayerPrefs.Save();
		}

		// A player with no stored energy starts full at 100.
		Energy = PlayerPrefs.GetInt("energy", MAX_ENERGY);
    }

    public void RewardCredits()
    {
		if (Credits > 10000000) {
			Credits = 0;
		}
	}

	/// <summary>
	/// Only the vertical offsets are zeroed and x is kept, so with stretched anchors the panel's
	/// height becomes the anchors' span.
	/// </summary>
	void ZeroRectTransformHeight(RectTransform rt)
	{
		rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
		rt.offsetMax = new Vector2(rt.offsetMax.x, 0);
	}

	void Update()
	{
		if (EnergyMode != Mode.Inactive)
		{
			Debug.LogError("Inefficient (see garbage collection for details)");
			RefillEnergyByTimer();
		}

		if (GameUtils.isEditorKeyDown(KeyCode.E) && Energy >= GetQuestEnergyCost())
			AddEnergy(-GetQuestEnergyCost());
	}

	public TimeSpan TimeToFullEnergy()
	{
		var span = new TimeSpan(0L);
		if (Energy < MAX_ENERGY)
		{
			span += GetNextRefillInterval(DateTime.UtcNow);
			// With Energy 60 and the next refill 5 minutes away, the loop adds one step at 80 and
			// stops at 100: 5 + 15 = 20 minutes.
			for (int energy = Energy + ENERGY_REFILL_AMOUNT; energy < MAX_ENERGY; energy += ENERGY_REFILL_AMOUNT)
				span += EnergyRefillTimespan;
		}
		return span;
	}

	public void CalculateCredits(float totalSlimeVelocity)
	{
		if (!slimer.IsPlayAddingCredit())
			return;
		
		// Movement counts as play when a finger is down or the summed slime velocity exceeds 2.5.
		bool active = slimer.IsFingerActive || totalSlimeVelocity > 2.5f;
		if (active)
		{
			slimeMoveTime += Time.deltaTime;
			subCredit += Time.deltaTime;
	        // The loop pays out every whole interval, even on long frames; with the values 5 and
	        // 10, 4.9 + 0.3 = 5.2 awards 10 credits and leaves 0.2.
	        while (subCredit > CreditsMovementSeconds)
	        {
	            AddCredits(CreditsMovement, "move");
	            subCredit -= CreditsMovementSeconds;
	        }
		}
		if (IsCurrencyActive && InfoPanel.activeSelf)
		    InfoPanelAnim.SetBool("IsActive", active);
	}

	public void AddCredits(int count, string type = "other", bool showAnimation = true)
	{
		Credits += count;

		if (count != 0)
		{
			Slimer.AnalyticsEvent("Credits", new System.Collections.Generic.Dictionary<string, object> {
				{ "isCredit", (count > 0) },
				{ "amount", count },
				{ "total", Credits },
				{ "type", type },
			}, count);
		}

		// The award methods pass false, so they do not refresh CreditText or trigger the pop.
		if (!showAnimation)
			return;

		CreditText.Set (Credits);
		if (count != 0 && IsCurrencyActive && InfoPanel.activeSelf)
        	InfoPanelAnim.SetTrigger("Pop");
	}

	public void OnPlayFingerUp()
	{
		if (!slimer.IsPlayAddingCredit())
			return;
		
		// A finger lift awards credits at most once every 2 seconds of Time.time.
		if (Time.time - lastFingerUpCreditTime > 2)
		{
			AddCredits(CreditsFingerUp, "move-up");
			lastFingerUpCreditTime = Time.time;
		}
	}

	public static string FormatCredit (int n)
	{
		// "n0" adds group separators and no decimals in the current culture, e.g. 1234567 gives
		// "1,234,567" under en-US.
		return string.Format("{0:n0}", n);
	} 

	internal void ResetInfoPanelAnim()
	{
		if (IsCurrencyActive)
			InfoPanelAnim.SetBool("IsActive", false);
	}

	internal void InfoPanelShow(bool isActive, bool showEnergy = true, bool showGetCoinsBtn = false, bool showBg = true)
	{
		InfoPanel.SetActive(IsCurrencyActive && isActive);
		GameUtils.DeepChild(InfoPanel, "CoinsPanel").SetActive(EconomicsMode != Mode.Inactive);
		InfoPanel.transform.Find("InfoPanelBG").gameObject.SetActive(showBg);

		// The energy row appears only when the caller asks for it and EnergyMode is Active.
		showEnergy &= EnergyMode == Mode.Active;
		GameUtils.DeepChild(InfoPanel, "Energy").SetActive(showEnergy);
		GameUtils.DeepChild(InfoPanel, "GetCoinsBtn").SetActive(showGetCoinsBtn);
	}

	DateTime LastRefillTime 
	{ 
		get => GameUtils.GetPrefsDate(ENERGY_LAST_REFILL_KEY, DateTime.UtcNow); 
		set => GameUtils.SetPrefsDate(ENERGY_LAST_REFILL_KEY, value); 
	}

	public TimeSpan GetNextRefillInterval(DateTime now)
	{
		TimeSpan timeSinceLastRefill = now - LastRefillTime;
		// The result turns negative once a refill is overdue, and RefillEnergyByTimer treats that
		// as due.
		return EnergyRefillTimespan - timeSinceLastRefill;
	}

	void RefillEnergyByTimer()
	{
		DateTime now = DateTime.UtcNow;
		int refillE = Energy;
		// Each due step advances LastRefillTime by one interval, which keeps the schedule's phase.
		// With Energy 40 and a refill 35 minutes ago, two steps give 80 and leave the next refill
		// 10 minutes away.
		while (refillE < MAX_ENERGY)
		{
			if (GetNextRefillInterval(now).TotalSeconds <= 0)
			{
				refillE = Mathf.Min(MAX_ENERGY, refillE + ENERGY_REFILL_AMOUNT);
				LastRefillTime += EnergyRefillTimespan;		
			}
			else
				break;	
		}
		// Once full, the clock restarts from now, so time spent at full energy is not banked for
		// later.
		if (refillE >= MAX_ENERGY)
		{
			refillE = MAX_ENERGY;
			LastRefillTime = now;
		}
		// This runs even when nothing changed, so AddEnergy(0) refreshes the text and timer each
		// frame without the pop animation.
		AddEnergy(refillE - Energy);
	}

	public string GetEnergyTimerValue()
	{
		// Adding one second rounds the display up: 4:59.4 remaining shows "05:00".
		var span = GetNextRefillInterval(DateTime.UtcNow).Add(new TimeSpan(0, 0, 1));
		return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
	}

	public void AddEnergy(int count)
	{
		// Energy stays within 0..100; at 90, adding 20 gives 100 and hides the timer panel.
		Energy = Mathf.Clamp(Energy + count, 0, MAX_ENERGY);
		PlayerPrefs.SetInt("energy", Energy);
		EnergyText.Set (Energy);
		if (Energy == MAX_ENERGY)
		{
			EnergyTimerPanel.SetActive(false);
		} 
		else
		{
			EnergyTimer.text = GetEnergyTimerValue();
			EnergyTimerPanel.SetActive(true);
		}

		if (count > 0 && IsCurrencyActive && InfoPanel.activeSelf)
			InfoPanelAnim.SetTrigger("EnergyPop");
	}

	public int GetQuestEnergyCost()
	{
	    if (EnergyMode != Mode.Active)
	        return 0;
		// The first ten levels (index 0 to 9) cost 10 energy and later levels cost 20; the cost is
		// 0 whenever energy is not Active.
		return QuestManager.Instance.CurrentLevelIndex >= 10 ? ENERGY_ATTEMPT_COST : (ENERGY_ATTEMPT_COST / 2);
	}

	internal bool IsEnergyForQuestAvailable()
	{
		return GetQuestEnergyCost() <= Energy;
	}

	internal bool EnergyBuyQuest()
	{
		if (!IsEnergyForQuestAvailable())
			return false;
		
			AddEnergy (-GetQuestEnergyCost ());
		return true;
	}

	internal void QuestCreditAward()
	{
		AddCredits(CreditsQuest, "quest", false);
	}

	internal void GuessCreditAward()
	{
		AddCredits(CreditsGuess, "guess", false);
	}

	internal void CreateCreditAward()
	{
		AddCredits(CreditsCreate, "create", false);
	}

	internal void GiftReceiveCreditAward()
	{
		AddCredits(CreditsGiftReceive, "giftReceive", false);
	}

	internal void EnergyAward()
	{
		// This refunds exactly what an attempt at the current level costs.
		AddEnergy(GetQuestEnergyCost());
	}


}
