/*
 * Builds and runs the slime selection gallery. Awake finds the panels in the canvas and makes one
 * tab Transform per Group: four are found in the scene and four are cloned from a grid template,
 * then nested in pairs for sliding. Start fills the tabs: CreateSlimeList merges local .slm files
 * and SlimeList.txt lines into headed categories inside FastScrollers, two per row, and indexes
 * every element by name and uuid; CreateAlbum fills the Album tab with rows of three
 * CreateElements. Click handlers open the locked and available panels, and purchases go through
 * BuySlime. ChangeGroup keeps activeGroup, IsInAlbum, the tab scroller and GalleryBar in step,
 * while icons are cached in slimeImages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using DG.Tweening;

public class SlimeGallery : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the newest instance; a second instance logs an error but still replaces the
	/// reference.
	/// </summary>
	public static SlimeGallery Instance = null;

    // ========================================================================================

	// for Album panel
	public GameObject albumRowPrefab;
	public GameObject albumHeaderPrefab;
	public GameObject gallerySlimeHeaderPrefab;
    /// <summary>
    /// Found by name in Awake and hidden there until a handler shows it.
    /// </summary>
    GameObject ListQuestButton = null;

    GameObject SelectionHeader = null;

    public GameObject SlimeSelectPanel = null;

    GameObject CreateButton = null;
    GameObject SlimeLockedPanel = null;
    GameObject SlimeAvailablePanel = null;
    GameObject SlimeAwardedPanel = null;
    HorizontalScrollSnap TabScroller = null;

    Slimer slimer = null;
    Economics economics = null;

    /// <summary>
    /// Each CreateElement placed in the album, in the order AddAlbumCategory added it.
    /// </summary>
    List<CreateElement> cards = new List<CreateElement>();

    /// <summary>
    /// The numeric value of each member is used as a screen index: ChangeGroup passes (int)g to
    /// TabScroller.ChangeScreen, and ChangeGroup(int) casts an index back to a Group.
    /// </summary>
    public enum Group {
        Main, Factory, Exhibition, Store, User, Album, Quest, Premade
    }
    Group activeGroup;

    // ========================================================================================

    public Dictionary<Group, Transform> Tabs = null;
    /// <summary>
    /// Lowercased category key mapped to its header item in a scroller; OnChangeCategory scrolls to
    /// these.
    /// </summary>
    Dictionary<string, GameObject> categories;
	/// <summary>
	/// Only elements whose uuid is not empty are entered here.
	/// </summary>
	Dictionary<string, SlimeUIElement> uuidToSlimeDict = null; // from uuid to SlimeUIElement
    Dictionary<string, SlimeUIElement> nameToSlimeDict = null; // from slimename to SlimeUIElement
    /// <summary>
    /// Every element built by CreateSlimeList, including those hidden from the gallery outside the
    /// editor.
    /// </summary>
    List<SlimeUIElement> slimeListElems;


    /// <summary>
    /// Icon cache keyed by slime asset name; a null value records a failed load, so that name is
    /// not read again.
    /// </summary>
    Dictionary<string, Texture2D> slimeImages;

    /// <summary>
    /// True only while the Album group is active; Hide clears it.
    /// </summary>
    public static bool IsInAlbum;

    /// <summary>
    /// Set to the top-level tab picked by the Main buttons; ChangeGroup does not read it.
    /// </summary>
    public Transform currentTab;
    Button SlimeFactoryButton;
    Button SlimeExhibitionAreaButton;
    Button SlimeStoreButton;

    void Awake () {
        if (Instance != null) {
			Debug.LogError ("Muliple SlimeGallery instances detected");
		}
		Instance = this;

        SlimeSelectPanel = GameUtils.FindInCanvas("SlimeSelectPanel").gameObject;
        SlimeSelectPanel.SetActive(false);

        ListQuestButton = GameUtils.FindInCanvas("ListQuestButton").gameObject;
        ListQuestButton.SetActive(false);

        CreateButton = GameUtils.FindInCanvas("CreateButton").gameObject;
        CreateButton.SetActive(false);

        SlimeLockedPanel = GameUtils.FindInCanvas ("SlimeLockedPanel").gameObject;
        SlimeLockedPanel.SetActive (false);

        SlimeAvailablePanel = GameUtils.FindInCanvas("SlimeAvailablePanel").gameObject;
        SlimeAvailablePanel.SetActive(false);

        SlimeAwardedPanel = GameUtils.FindInCanvas("SlimeAwardedPanel").gameObject;
        SlimeAwardedPanel.SetActive(false);

        // CreateSlimeList recomputes this from the local .slm files.
        HasLocalUserSlimes = false;

        TabScroller = GameUtils.DeepChild<HorizontalScrollSnap>(SlimeSelectPanel, "TabScroller");
        Tabs = new Dictionary<Group, Transform>();
		Transform gridTemplate = GameUtils.DeepChild(SlimeSelectPanel, "GridContainer").transform;
        // Main, Factory, Exhibition and Store already exist under SlimeSelectPanel; User, Album,
        // Quest and Premade are cloned from GridContainer under the same parent and named
        // "Tab.<Group>", so every tab is found the same way later.
        foreach (Group group in Enum.GetValues(typeof(Group))) {
            List<Group> childGroups = new List<Group>() {
                Group.Main, Group.Factory, Group.Exhibition, Group.Store
            };
            if (childGroups.Contains(group)) {
                Tabs[group] = GameUtils.DeepChild<Transform>(SlimeSelectPanel, "Tab." + group.ToString());
            } else {
                Tabs[group] = Instantiate<Transform>(gridTemplate, gridTemplate.parent);
                Tabs[group].name = "Tab." + group.ToString();
            }
        }

        // InitTabs reads all eight entries, so it must follow the loop.
        InitTabs();

        slimeImages = new Dictionary<string, Texture2D>();
        // The template is taken off its parent and destroyed after cloning, so it does not stay
        // behind as an extra grid.
        gridTemplate.SetParent(null);
        GameUtils.SafeDestroy(gridTemplate.gameObject);
    }

    /// <summary>
    /// Needs Slimer.Instance and Economics.Instance to be set first, because CreateSlimeList reads
    /// economics.IsCurrencyActive; the Awake-built tabs are needed as well.
    /// </summary>
    void Start() {
        UnityTimer globalTimer = UnityTimer.Start();
        slimer = Slimer.Instance;
        economics = Economics.Instance;
        CreateSlimeList();
        Debug.Log("........ SlimeGallery.Start(CreateSlimeList): " + globalTimer.Duration);
        CreateAlbum();
        Debug.Log("........ SlimeGallery.Start(CreateAlbum): " + globalTimer.Duration);
        // Starts on the User group, which also moves the tab scroller and activates every tab.
        ChangeGroup(Group.User);
        Debug.Log("........ SlimeGallery.Start: " + globalTimer.Total);
    }

    /// <summary>
    /// User and Quest become children of Exhibition, and Album and Premade children of Store. In
    /// each pair the first sits at x 0 and the second at x 640. The two buttons passed to
    /// MainMenu.SetButtons slide a pair over 0.5 s: the first button puts them at 0 and 640, the
    /// second at -640 and 0, so exactly one of the pair sits at the origin.
    /// </summary>
    void InitTabs() {
        Tabs[Group.User].SetParent(Tabs[Group.Exhibition]);
        Tabs[Group.User].localPosition = Vector2.zero;
        Tabs[Group.Quest].SetParent(Tabs[Group.Exhibition]);
        Tabs[Group.Quest].localPosition = new Vector2(640, 0);
        Tabs[Group.Album].SetParent(Tabs[Group.Store]);
        Tabs[Group.Album].localPosition = Vector2.zero;
        Tabs[Group.Premade].SetParent(Tabs[Group.Store]);
        Tabs[Group.Premade].localPosition = new Vector2(640, 0);
        currentTab = Tabs[Group.Main];

        // The Factory button only records the tab; it sets up no paired buttons.
        SlimeFactoryButton = GameUtils.DeepChild<Button> (Tabs[Group.Main], "SlimeFactory");
        SlimeFactoryButton.onClick.AddListener(delegate () {
            currentTab = Tabs[Group.Factory];
        });
        
        SlimeExhibitionAreaButton = GameUtils.DeepChild<Button>(Tabs[Group.Main], "SlimeExhibitionArea");
        SlimeExhibitionAreaButton.onClick.AddListener(delegate () {
            MainMenu.Instance.SetButtons(
                LocalizationText.GetLocalizeTextByKey("Handicrafts"),
                delegate () {
                    Tabs[Group.User].DOLocalMoveX(0, 0.5f);
                    Tabs[Group.Quest].DOLocalMoveX(640, 0.5f);
                },
                LocalizationText.GetLocalizeTextByKey("Experiments"),
                delegate () {
                    Tabs[Group.User].DOLocalMoveX(-640, 0.5f);
                    Tabs[Group.Quest].DOLocalMoveX(0, 0.5f);
                });
            currentTab = Tabs[Group.Exhibition];
        });

        SlimeStoreButton = GameUtils.DeepChild<Button>(Tabs[Group.Main], "SlimeStore");
        SlimeStoreButton.onClick.AddListener(delegate () {
            MainMenu.Instance.SetButtons(
                LocalizationText.GetLocalizeTextByKey("Material"),
                delegate () {
                    Tabs[Group.Album].DOLocalMoveX(0, 0.5f);
                    Tabs[Group.Premade].DOLocalMoveX(640, 0.5f);
                },
                LocalizationText.GetLocalizeTextByKey("Collection"),
                delegate () {
                    Tabs[Group.Album].DOLocalMoveX(-640, 0.5f);
                    Tabs[Group.Premade].DOLocalMoveX(0, 0.5f);
                });
            currentTab = Tabs[Group.Store];
        });
    }

    // ========================================================================================

    public void Show() {
        // Refreshes every scroller so purchase changes show, and logs an analytics event. It then
        // reapplies activeGroup so the scroller and GalleryBar match the remembered group.
        SlimeSelectPanel.SetActive(true);
        UpdateSlimeUIElements();
        Slimer.AnalyticsEvent("GalleryShow", new Dictionary<string, object>());
        GachaInfoPanel.Instance.Show();
        ChangeGroup(activeGroup);
    }

    public void Hide() {
        SlimeSelectPanel.SetActive(false);
        // activeGroup is kept, so Show sets IsInAlbum again if the album was the last group.
        IsInAlbum = false;
    }

    /// <summary>
    /// The row prototype is set before Clear, then three categories are added, each under its own
    /// static header.
    /// </summary>
    public void CreateAlbum() {
        Transform scroller = GameUtils.DeepChild(Tabs[Group.Album], "SlimeGrid");
        FastScroller fs = scroller.GetComponent<FastScroller>();
        fs.scrollItemProto = albumRowPrefab;
        fs.Clear();
        AddAlbumCategory(fs, "Slime Types", CreateData.Instance.protos);
        AddAlbumCategory(fs, "Decorations", CreateData.Instance.decos);
        AddAlbumCategory(fs, "Slime Colors", CreateData.Instance.protoColors);
    }

    /// <summary>
    /// Every element must be a CreateElement, or card is null and reading its name throws. Entries
    /// named "None" are left out of the album.
    /// </summary>
    protected void AddAlbumCategory<T>(FastScroller fs, string text, List<T> elements) {
        GameObject header = fs.AddStaticItem(albumHeaderPrefab);
        GameUtils.DeepChild<Text>(header, "HeaderText").text = text;
        // row stays null until the first kept card. n counts only kept cards, so skipped "None"
        // entries leave no gaps. For example, seven kept cards start rows at n 0, 3 and 6, giving
        // rows of 3, 3 and 1.
        CardRowData row = null;
        int n = 0;
        foreach (T elem in elements) {
            CreateElement card = elem as CreateElement;
            if (card.name == "None") {
                continue;
            }
            if (n % 3 == 0) {
                row = new CardRowData();
                fs.AddDynamicItem(row);
            }
            n++;
            // AddCard also sets card.albumRow, which ScrollToAlbumCardCR needs to locate the card.
            row.AddCard(card);
            cards.Add(card);
        }
    }

    public void ScrollToAlbumCard(CreateElement card) {
        StartCoroutine(ScrollToAlbumCardCR(card));
    }

    /// <summary>
    /// Switches to Album even when the card cannot be located. Half a second and two frames pass
    /// before the row position is read, so the group switch has time to play out first.
    /// </summary>
    public IEnumerator ScrollToAlbumCardCR(CreateElement card) {
        ChangeGroup(Group.Album);
        if (card == null || card.albumRow == null) {
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        yield return null;
        yield return null;
        Transform scroller = Tabs[Group.Album];
        FastScroller fs = GameUtils.DeepChild(scroller, "SlimeGrid").GetComponent<FastScroller>();
        RectTransform cont = fs.GetComponent<RectTransform>();
        ScrollRect sr = scroller.GetComponent<ScrollRect>();
        // Setting anchoredPosition.y to minus the row's y brings that row to the top of the view.
        // Velocity is zeroed so leftover scrolling does not fight the move.
        float desiredY = fs.GetItemPosition(card.albumRow).y;
        sr.velocity = Vector2.zero;
        Vector2 newPos = cont.anchoredPosition;
        newPos.y = -desiredY;
        // Duration is the distance as a fraction of content height, times 0.6, clamped to 0.4–0.6
        // s. For example, moving 500 over a height of 2000 gives 0.15, which is clamped to 0.4;
        // moving the full height gives 0.6.
        float easeDuration = Mathf.Clamp(
            Vector2.Distance(cont.anchoredPosition, newPos) 
                / cont.rect.height * 0.6f, 
            0.4f, 0.6f
        );
        StartCoroutine(slimer.MoveRectTransformToAnchoredPos(
            cont, newPos, easeDuration, sr, EaseFunc.SineEaseOut)
        );
    }

    /// <summary>
    /// Clears every group's scroller except Album, which CreateAlbum fills. It then builds one
    /// ordered list of header and entry lines and parses it.
    /// </summary>
    public void CreateSlimeList () {
        slimeListElems = new List<SlimeUIElement>();
        categories = new Dictionary<string, GameObject>();
		uuidToSlimeDict = new Dictionary<string, SlimeUIElement>();
		nameToSlimeDict = new Dictionary<string, SlimeUIElement>();
        foreach (Group group in Tabs.Keys) {
            if (group != Group.Album) {
                Transform scroller = GameUtils.DeepChild(Tabs[group], "SlimeGrid");
                scroller.GetComponent<FastScroller>().Clear();
            }
        }

        List<string> names = new List<string>(60);
        List<string> giftNames = new List<string>(60);
        List<string> cachedNames = new List<string>(60);
        List<string> internalNames = new List<string>(60);

        // Header lines take the form "!name;iconResource"; a trailing '&' marks the header as
        // editor-only.
        names.Add("!My Slimes;categoryUserIcon");

        // File names that ParseName rejects are skipped.
        string[] localSlimeNames = Directory.GetFiles(SlimeStorage.GetPersistentFilePath(), "*.slm");
        HasLocalUserSlimes = false;
        foreach (string n in localSlimeNames) {
            string nn = Path.GetFileNameWithoutExtension(n);

            // Read the UUID from the end of the filename as a 32-char hex string, followed by an optional ":TAG"
            byte[] uuid;
            string tag;
            bool useCachedContent;
            bool includeInGameplayAlbumAndStore;
            string slimeName;
            string cachedTimestamp;
            if (!SlimeUIElement.ParseName(nn, out uuid, out tag, 
                out useCachedContent, 
                out includeInGameplayAlbumAndStore, 
                out slimeName, 
                out cachedTimestamp)) {
                continue;
            }

            // A slime without cached content goes to gifts. A cached one included in gameplay goes
            // under the quest category. Any other is the user's own, which sets
            // HasLocalUserSlimes.
            if (!useCachedContent) {
                giftNames.Add (nn); // will show in gift category
            } else if (includeInGameplayAlbumAndStore) {
                cachedNames.Add(nn);
            } else {
                HasLocalUserSlimes = true;
                names.Add(nn);
            }
        }
        // Reversed, so these entries list in the opposite order to the one Directory.GetFiles
        // returned.
        cachedNames.Reverse();

        // add friends gifts
        if (giftNames.Count > 0) {
            names.Add("!Gifts from Friends;categoryGiftIcon");
            names.AddRange(giftNames);
        }

        // add cached slimes
        names.Add("!Lu-Lu's Slimes;categoryQuestIcon");
        names.AddRange(cachedNames);

        FastScroller slimeListFast = null;
        // Blank lines are dropped. Internal names get a '&' suffix and are collected under a
        // development header appended last.
        WWW w = GameUtils.ReadFromFile(Path.Combine(Application.streamingAssetsPath, "SlimeList.txt"));
        string[] namesServer = w.text.Split(new string[] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries);
        foreach (string csvName in namesServer) {
            if (!SlimeStorage.IsSlimeInternal(csvName)) {
                names.Add (csvName);
            } else {
                internalNames.Add (csvName + "&");
            }
        }
        if (internalNames.Count > 0) {
            names.Add ("!Hidden - Development;categoryUserIcon&");
            names.AddRange (internalNames);
        }

        int numInRow = 0;
        GallerySlimeRowData datum = null;
        bool readingYucky = false; // exception for yucky slimes
        bool showYucky = ProductTester.Instance.Test(ProdTestType.ShowYucky) == 1;
        List<string> categorizedNames = new List<string>(names.Count);
        // Lines starting with '#' are comments. Lines starting with '!' open a category. Every
        // other line is a slime entry added to the scroller of the latest header.
        foreach (string name in names) {
            if (name.Trim().StartsWith("#")) {
                continue; // comment
            }
            if (name.Trim().StartsWith("!")) {
                // Each header ends any Yucky section.
                readingYucky = false;
                string catname = name;
                // we'll add these gallery categories in for testers only
                if (catname.EndsWith("&")) {
                    catname = catname.Replace("&", string.Empty);
                    // Outside the editor the header is skipped; the internal entries under it also
                    // carry '&', so they are hidden too.
                    if (!Application.isEditor) {
                        continue;
                    }
                }
                // category
                string[] tokens = catname.Trim().Replace("!", String.Empty).Split(';');
                string key = tokens[0].Trim();
                // When Yucky is not shown, the header is skipped and readingYucky drops the
                // following entries until the next header.
                if (key == "Yucky") {
                    readingYucky = true;
                    if (!showYucky) {
                        continue; 
                    }
                }
                bool inGameplayAlbumAndStore = true;
                Group galleryGroup;
                // My Slimes and Gifts go to the User tab and the quest category to Quest; every
                // other header from SlimeList.txt goes to Premade.
                if (key == "My Slimes") {
                    galleryGroup = Group.User;
                } else if (key == "Gifts from Friends") {
                    galleryGroup = Group.User;
                    inGameplayAlbumAndStore = false;
                } else if (key == "Lu-Lu's Slimes") {
                    galleryGroup = Group.Quest;
                } else {
                    galleryGroup = Group.Premade;
                }
                var groupScroller = GameUtils.DeepChild(Tabs[galleryGroup], "SlimeGrid");
                slimeListFast = groupScroller.GetComponent<FastScroller>();
                GameObject header = slimeListFast.AddStaticItem(gallerySlimeHeaderPrefab);
                header.SetActive(true); // for some reason, a newly added static item is disabled, so we need to enable it
                header.transform.GetComponentInChildren<Text>().text = key;
                if (tokens.Length > 1) {
                    Texture2D icon = Resources.Load<Texture2D>("UI/" + tokens[1].Trim());
                    GameUtils.FindDeepChild(header, "Icon").GetComponent<RawImage>().texture = icon;
                }
                // Each category starts a fresh row.
                numInRow = 0;
                // Keys are lowercased for case-insensitive lookup; a repeated key replaces the
                // earlier header.
                categories[key.ToLower()] = header;
                continue;
            }
            if (readingYucky && !showYucky) {
                continue;
            }

            string nLabel = string.Empty;
            bool showInGallery = true;
            string n = name;
            // In the editor a '&' entry shows with a bracketed label. Elsewhere it is built and
            // indexed but not placed in a row, so name and uuid lookups still find it.
            if (name.EndsWith("&")) {
                n = name.Replace("&", string.Empty);
                if (Application.isEditor) {
                    nLabel = "[ " + n + " ]";
                } else {
                    showInGallery = false;
                }
            }
            // Entry format is "file;cost;prereqs". For example, "foo.slm;150;bar" gives asset
            // "foo", cost 150 and prereqs "bar". Cost is 0 when currency is inactive or the field
            // is missing, and int.Parse throws on a non-numeric cost.
            string[] csvTokens = n.Split (';');
            string fname = csvTokens[0].Trim();
            string slimeAssetName = Path.GetFileNameWithoutExtension(fname);
            int cost = economics.IsCurrencyActive && csvTokens.Length >= 2 ? int.Parse (csvTokens [1].Trim ()) : 0;
            string prereqs = csvTokens.Length <= 2 ? string.Empty : csvTokens [2];
			// Marked awarded when a persistent file for this asset exists.
			bool awarded = File.Exists (SlimeStorage.GetPersistentFname (slimeAssetName));
            SlimeUIElement elem = new SlimeUIElement (slimeAssetName, cost, nLabel, prereqs, awarded);
            
            if (showInGallery) {
                // numInRow alternates 0, 1, 0…, so a new two-slot row starts on every other shown
                // entry.
                if (numInRow == 0) {
                    datum = new GallerySlimeRowData();
                    slimeListFast.AddDynamicItem(datum);
                }
                datum.elements.Add (elem);
                numInRow = (numInRow + 1) % 2;
                // Only shown entries get their icons preloaded.
                categorizedNames.Add(slimeAssetName);
            }
            
            slimeListElems.Add (elem);
            // A repeated asset name replaces the earlier entry in the lookups, but both stay in
            // slimeListElems.
            nameToSlimeDict [slimeAssetName] = elem;
			string slimeUUID = elem.uuid;
			if (slimeUUID != string.Empty) {
				uuidToSlimeDict [slimeUUID] = elem;
			}
        }

        // Icons load one per frame after the list is built.
        StartCoroutine(LoadSlimeImages(categorizedNames));

        Resources.UnloadUnusedAssets();
    }
    
	/// <summary>
	/// Prefers the persistent icon and falls back to the asset icon. Failures are cached as null,
	/// with the warning skipped for internal slimes. LoadImage replaces the 2×2 placeholder with
	/// the decoded size.
	/// </summary>
	public Texture2D GetSlimeImage (string name) {
        if (!slimeImages.ContainsKey (name)) {
            var path = SlimeStorage.GetPersistentIconFname(name);
            if (!File.Exists (path)) {
                path = SlimeStorage.GetAssetIconFname(name);
            }
            WWW w = GameUtils.ReadFromFile (path);
            if (!string.IsNullOrEmpty (w.error)) {
                if (!SlimeStorage.IsSlimeInternal(name)) {
                    Debug.LogWarning ("Error loading icon file - " + path+ ": " + w.error);
                }
                slimeImages [name] = null;
            } else {
                Texture2D t = new Texture2D (2, 2);
                t.LoadImage (w.bytes);
                slimeImages [name] = t;
            }
        }
        return slimeImages [name];
    }

    /// <summary>
    /// Reads one uncached icon per frame; each read goes through GetSlimeImage.
    /// </summary>
    IEnumerator LoadSlimeImages (List<string> slimeNames) {
        foreach (string name in slimeNames) {
            if (slimeImages.ContainsKey(name)) {
                continue; // already cached
            }
            GetSlimeImage(name);
            yield return null;
        }
    }

    /// <summary>
    /// The slime change runs as the ad's callback when an ad is shown, or straight away when none
    /// is available. Either way OnChangeSlime gets the "gallery" source.
    /// </summary>
    public void OnBeforeChangeSlime (SlimeUIElement slime) {
        // If new SDK ad is available, show it now; else start changing slimes now.
        slimer.needGiftTipCheck = true;
        slimer.DisableMainUI();
        slimer.BusyPanelShow(false);
        Action showChangeSlimeSDKAd = delegate () {
            slimer.OnChangeSlime(slime, "gallery", true);
        };
        bool isAdAvailable = AdManager.Instance.ShowIfAvailable(
            AdFlow.Change, showChangeSlimeSDKAd, null, null);
        if (!isAdAvailable) {
            showChangeSlimeSDKAd.Invoke();
        }
	}

    public void OnLockedSlimeClick (SlimeUIElement slime) {
        
        // In the editor, holding left Control switches to the slime without any purchase.
        if (GameUtils.isEditorLeftControl) {
            slimer.OnChangeSlime(slime, "gallery", true);
            return;
        }

        GameUtils.FindDeepChild(SlimeLockedPanel, "PriceText").GetComponent<Text>().text = 
            Economics.FormatCredit(slime.Cost);
        // Fill shows how far credits cover the cost. For example, 30 credits toward a cost of 120
        // gives 0.25, capped at 1.
        GameUtils.FindDeepChild(SlimeLockedPanel, "CreditSlider").GetComponent<Slider>().value =
            Mathf.Clamp01((float)economics.Credits / slime.Cost);

        SlimeLockedPanel.SetActive(true);
        GameUtils.FindDeepChild(SlimeLockedPanel, "CanisterHolder").GetComponent<CanisterHolder>().Set(slime);
        var awardButton = GameUtils.FindDeepChild(SlimeLockedPanel, "AwardButton").GetComponent<Button>();
        // Listeners are cleared before one is added, so reopening the panel never stacks purchase
        // handlers. The award button and the matching description appear only when a buy ad is
        // available.
        awardButton.onClick.RemoveAllListeners();
        bool isBuyAdAvailable = AdManager.Instance.IsAvailable(AdFlow.BuySlime);
        awardButton.gameObject.SetActive(isBuyAdAvailable);
        GameUtils.FindDeepChild(SlimeLockedPanel, "Description").SetActive(!isBuyAdAvailable);
        GameUtils.FindDeepChild(SlimeLockedPanel, "DescriptionAward").SetActive(isBuyAdAvailable);
        if (isBuyAdAvailable) {
            awardButton.onClick.AddListener(delegate () {
                OnAwardedVideoBuyClick(slime);
            });
        }
    }

    public void OnAvailableSlimeClick(SlimeUIElement slime) {
        
        if (GameUtils.isEditorLeftControl) {
            slimer.OnChangeSlime(slime, "gallery", true);
            return;
        }

        GameUtils.FindDeepChild(SlimeAvailablePanel, "CanisterHolder").GetComponent<CanisterHolder>().Set(slime);
        GameUtils.FindDeepChild(SlimeAvailablePanel,"PriceText").GetComponent<Text>().text = 
            Economics.FormatCredit(slime.Cost);

        SlimeAvailablePanel.SetActive(true);
        var buyButton = GameUtils.FindDeepChild(SlimeAvailablePanel, "BuyButton").GetComponent<Button>();
        // The buy and watch-ad handlers are rebound on each open to capture the slime just
        // clicked.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener (delegate () {
            OnBuySlime(slime);
        });

        var watchAdsButton = GameUtils.FindDeepChild (SlimeAvailablePanel, "watchAds").GetComponent<Button> ();
        watchAdsButton.onClick.RemoveAllListeners ();
        watchAdsButton.onClick.AddListener (delegate () {
            CytarenSdk.PlayVideo (() => {
                OnBuySlimeForWatchAds(slime);
            });
        });
    }

    /// <summary>
    /// Buys only when IsAvailable accepts the current credits. The negative payment deducts the
    /// cost through AddCredits.
    /// </summary>
    public void OnBuySlime(SlimeUIElement slime) {
        if (slime.IsAvailable(economics.Credits)) {
            slime.Purchase();
            BuySlime (slime, -slime.Cost);
            AudioManager.Instance.Play ("BuyDIYElement");
        }
    }

    /// <summary>
    /// Same availability check, but the video pays for it, so no credits are taken.
    /// </summary>
    public void OnBuySlimeForWatchAds(SlimeUIElement slime) {
        if (slime.IsAvailable(economics.Credits)) {
            slime.Purchase();
            BuySlime (slime, 0);
            AudioManager.Instance.Play ("BuyDIYElement");
        }
    }
    
    /// <summary>
    /// A payment of 0 leaves credits untouched. The method closes both purchase panels and logs the
    /// slime's cost and the credits left, even when the slime was free.
    /// </summary>
    void BuySlime(SlimeUIElement slime, int payment) {
        slime.Purchase();
        if (payment != 0) {
            economics.AddCredits (payment, "buySlime");
        }
        slimer.ShowSlimeSelection();

        SlimeAvailablePanel.SetActive(false);
        SlimeLockedPanel.SetActive(false);
        
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("slime", slime.name);
        dict.Add("cost", slime.Cost);
        dict.Add("credits", economics.Credits);
        Slimer.AnalyticsEvent("BuySlime", dict);
    }

    /// <summary>
    /// An unknown name logs an error and falls back to the default slime. If the default is missing
    /// too, it throws, so the recursion goes at most one level deep.
    /// </summary>
    public SlimeUIElement SlimeNameToElement(string slimename) {
        if (nameToSlimeDict.ContainsKey(slimename)) {
            return nameToSlimeDict[slimename];
        }
        if (slimename != Slimer.DEFAULT_SLIME_NAME) {
            Debug.LogError("Unable to change slime: " + slimename);
            return SlimeNameToElement(Slimer.DEFAULT_SLIME_NAME);
        }
        throw new System.ArgumentException("Unable to load default slime: " + Slimer.DEFAULT_SLIME_NAME);
    }

    /// <summary>
    /// The purchase happens only if the ad runs its callback.
    /// </summary>
    public void OnAwardedVideoBuyClick(SlimeUIElement slime) {
        AdManager.Instance.ShowIfAvailable(AdFlow.BuySlime, delegate () {
            BuySlime(slime, 0);
        }, null, null);
    }

    // ========================================================================================

    public bool HasLocalUserSlimes { get; private set; }
    
    /// <summary>
    /// Parses the text after the first '-', so "Tab-Quest" gives Group.Quest. A name without '-' or
    /// with an unknown or differently cased group throws.
    /// </summary>
    public Group GetGroupFromToggleName(string togglename) {
        return (Group)Enum.Parse(typeof(Group), togglename.Split(new char[]{'-'})[1]);
    }

    public void OnChangeSelectionTab(Toggle t) {
        // Ignores the toggle turning off. Tapping the active tab again scrolls it to the top.
        if (!t.isOn) { return; }
        Group group = GetGroupFromToggleName(t.name);
        if (activeGroup == group) {
            ScrollToEdge();
        }
        ChangeGroup(group);

        // EVENTS
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("group", group.ToString());
        Slimer.AnalyticsEvent("GalleryTab", dict);
    }

    public void OnTabScrollChange(Vector2 v) {
        GalleryBar.Instance.SetHighlightPos(v.x);
    }

    /// <summary>
    /// Called from the scroller side, so the scroller is not told to change screen again.
    /// </summary>
    public void ChangeGroup(int index) {
        ChangeGroup((Group)index, false);
    }

    public void ChangeGroup(Group g) {
        ChangeGroup(g, true);
    }

    void ChangeGroup(Group g, bool changeContentScroller) {
        activeGroup = g;
        IsInAlbum = g == Group.Album;
        if (changeContentScroller) {
            TabScroller.ChangeScreen((int)g);
        }

        // Every tab stays active; only the scroller position decides which is visible. Each tab's
        // scrolling is stopped.
        foreach (Group group in Enum.GetValues(typeof(Group))) {
            Tabs[group].gameObject.SetActive(true);
            Tabs[group].gameObject.GetComponent<ScrollRect>().velocity = Vector2.zero;
        }
        GalleryBar.Instance.ChangeGroup(g);
    }

    /// <summary>
    /// Refreshes every tab, the Album included.
    /// </summary>
    public void UpdateSlimeUIElements() {
        foreach (Group group in Tabs.Keys) {
            Transform scroller = GameUtils.DeepChild(Tabs[group], "SlimeGrid");
            scroller.GetComponent<FastScroller>().Refresh();
        }
    }

    /// <summary>
    /// Includes hidden editor-only entries, since slimeListElems holds every built element.
    /// </summary>
    public int GetTotalGalleryCost() {
        int totalCost = 0;
        foreach (SlimeUIElement elem in slimeListElems) {
            totalCost += elem.Cost;
        }
        return totalCost;
    }

    public bool IsGalleryActive() {
        return SlimeSelectPanel.activeInHierarchy;
    }

	public bool SlimeUuidExists(string uuid) {
		if (string.IsNullOrEmpty(uuid)) {
			return false;
		}
		return uuidToSlimeDict.ContainsKey(uuid);
	}

	public void UnlockAllGallerySlimes () {
		foreach (SlimeUIElement slimeElem in slimeListElems) {
			slimeElem.Purchase();
		}	
	}

	/// <summary>
	/// Throws for an unknown uuid; SlimeUuidExists checks first.
	/// </summary>
	public SlimeUIElement GetSlimeUIFromUuid(string uuid) {
		return uuidToSlimeDict[uuid];
	}

    public int GetUserSlimeCount() {
        int numUserSlimes = 0;
        foreach (SlimeUIElement s in slimeListElems) {
            // User slimes are told apart only by the "__user_" name prefix.
            if (s.name.StartsWith("__user_")) {
                numUserSlimes++;
            }
        }
        return numUserSlimes;
    }

    public int GetAvailablePremadeSlimeCount() {
        int count = 0;
        foreach (SlimeUIElement s in slimeListElems) {
            // Counts purchased slimes that are neither user slimes nor free.
            if (!s.name.StartsWith("__user_") && s.Cost > 0 && s.IsPurchased) {
                count++;
            }
        }
        return count;
    }

    public void ScrollToEdge() {
        StartCoroutine(ScrollToEdge(activeGroup));
    }

    /// <summary>
    /// Moves to the top (normalized y 1), or to the bottom in the editor with left Control held.
    /// Duration is 0.25 s times the distance, so 0.4 to 1 takes 0.15 s. Zero distance skips the
    /// loop. A group change stops the animation, but the final snap still applies.
    /// </summary>
    IEnumerator ScrollToEdge(Group group) {   
        ScrollRect sr = Tabs[group].GetComponent<ScrollRect>();
        Vector2 startPos = sr.normalizedPosition;
        Vector2 endPos = startPos;
        endPos.y = 1;
        if (GameUtils.isEditorLeftControl) {
            endPos.y = 0;
        }
        float duration = Mathf.Min(
            0.25f,
            0.25f * Mathf.Abs(startPos.y - endPos.y)
        );

        float startTime = Time.time;
        while (duration > 0f && Time.time - startTime < duration) {
            if (activeGroup != group) {
                break;
            }
            sr.normalizedPosition = Vector2.Lerp(
                startPos, 
                endPos, 
                (Time.time - startTime) / duration);
            sr.StopMovement();
            yield return null;
        }
        sr.normalizedPosition = endPos;
        sr.StopMovement();
    }

    /// <summary>
    /// Lookup is case-insensitive and unknown categories are ignored. The header's parent scroller
    /// is moved over 0.4 s so the header sits at the top.
    /// </summary>
    public void OnChangeCategory (string category) {
        GameObject header;
        if (!categories.TryGetValue(category.ToLower(), out header)) {
            return;
        }
        FastScroller fs = header.transform.parent.GetComponent<FastScroller>();
        RectTransform cont = fs.GetComponent<RectTransform>();
        Vector2 newPos = cont.anchoredPosition;
        newPos.y = -fs.GetItemPosition(header).y;
        StartCoroutine(slimer.MoveRectTransformToAnchoredPos(
            cont, newPos, 0.4f, fs.transform.parent.GetComponent<ScrollRect>(), EaseFunc.SineEaseOut));
    }
}

/// <summary>
/// One album row of cards. AddCard points the card back at its row, so a card added to two rows
/// keeps only the last one.
/// </summary>
public class CardRowData {

    public List<CreateElement> cards = new List<CreateElement>();

    public void AddCard (CreateElement card) {
        cards.Add(card);
        card.albumRow = this;
    }

}

