/*
 * Shows a reward panel each time a saved cooldown deadline passes, and unlocks the first
 * still-locked proto, proto color and deco after a video plays. Start reads the deadline from
 * PlayerPrefs and converts CollingDownTime to seconds according to _timeType. Update checks
 * IsCoolingDownOver every frame and, if the panel is not already up and IsInCreat is false, opens
 * it and fills its slots through SetImage. SetImage stores the chosen indices in fields that
 * GoodsGet reads later, so SetImage must run first. Both closing paths end in SetLastWatchTime,
 * which saves a new deadline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;

public class Gift_panel : MonoBehaviour {
    /// <summary>
    /// Set in Start to the instance that started most recently.
    /// </summary>
    public static Gift_panel instance = null;

    int protonum;
    int protocolorsnum;
    int decosnum;

    public enum TimeType
    {
        Type_Second,
        Type_Minute,
        Type_Hour,
        Type_Day
    };

    public TimeType _timeType;

    /// <summary>
    /// PlayerPrefs key that stores the next-allowed DateTime as a string.
    /// </summary>
    public string CollingDownTag = "FreeCD";

    /// <summary>
    /// Length of the cooldown, counted in units of _timeType.
    /// </summary>
    public int CollingDownTime = 24;

    int CDSeconds = 10;

    DateTime nextWatchDateTime;

    /// <summary>
    /// Stays true while the panel is shown, so Update opens it only once; OnclickNo clears it.
    /// </summary>
    bool closePanel;

    public GameObject gift_panel;
    public GameObject Gift_Give;

    public CreateData createData;
    public  Image[] goods;
    public Image[] goodsReward;

    public static bool IsInCreat;

    public GameObject SlimeSelectPanel;


    // Use this for initialization
    void Start()
    {
        // With no saved value, the deadline is read as the current time, so the panel can open
        // almost at once.
        nextWatchDateTime = System.DateTime.Parse(PlayerPrefs.GetString(CollingDownTag, System.DateTime.Now.ToString()));
        switch (_timeType)
        {
            case TimeType.Type_Day:
                // For example, a CollingDownTime of 24 gives 2,073,600 seconds as Type_Day and
                // 86,400 as Type_Hour.
                CDSeconds = CollingDownTime * 60 * 60 * 24;
                break;
            case TimeType.Type_Hour:
                CDSeconds = CollingDownTime * 60 * 60;
                break;
            case TimeType.Type_Minute:
                CDSeconds = CollingDownTime * 60;
                break;
            default:
                CDSeconds = CollingDownTime;
                break;
        }

        // CDSeconds must be set before SetLastWatchTime below, or the default of 10 seconds would
        // be used.
        instance = this;


// Only the first start saves a deadline; later launches keep the saved one.
if (!PlayerPrefs.HasKey(CollingDownTag)) SetLastWatchTime();
    }

    // Update is called once per frame
    void Update()
    {
        // All three conditions must hold: the deadline has passed, the panel is not already open,
        // and IsInCreat is false.
        if (IsCoolingDownOver()&&!closePanel&&!IsInCreat)
        {
            gift_panel.SetActive(true);
            closePanel = true;
            SetImage();
            Test t1 = new Test();
            t1.Name = "sample_user";
            Debug.Log("t1.Name =======================" + t1.Name);
        }

    }
    public class Test
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
    public void SetImage()//在这设置好Proto和ProtoColor和Deco的图片和按钮切换的图片
    {
        // Picks the first locked proto and keeps its index in protonum for GoodsGet; if none is
        // locked, protonum ends on the last index.
        for (int i = 0; i < createData.protos.Count; i++)
        {
            protonum = i;
            if(createData.protos[i].IsLocked ==true)
            {
                goods[0].sprite = createData.protos[i].buttonImage;
                goodsReward[0].sprite = goods[0].sprite;
                break;
            }

        }

        // Hides both slots when the list is empty or nothing locked was found; the Count check
        // comes first, so an empty list is never indexed.
        if (createData.protos.Count == 0 || !createData.protos[protonum].IsLocked)
        {
            goods[0].gameObject.SetActive(false);
            goodsReward[0].gameObject.SetActive(false);
        }
            
          


        for (int i = 0; i < createData.protoColors.Count; i++)
        {
            protocolorsnum = i;
            if (createData.protoColors[i].IsLocked == true)
            {
                // Colors are tinted onto each slot's first child Image rather than set as sprites.
                goods[1].transform.GetChild(0).GetComponent<Image>().color = createData.protoColors[i].color;
                goodsReward[1].transform.GetChild(0).GetComponent<Image>().color = goods[1].transform.GetChild(0).GetComponent<Image>().color;
                break;
            }

        }
        if (createData.protoColors.Count == 0 || !createData.protoColors[protocolorsnum].IsLocked)
        {
            goods[1].gameObject.SetActive(false);
            goodsReward[1].gameObject.SetActive(false);
        }

        for (int i = 0; i < createData.decos.Count; i++)
        {
           
            decosnum = i;
            if (createData.decos[decosnum].IsLocked == true)
            {
                goods[2].sprite = createData.decos[i].buttonImage;
                goodsReward[2].sprite = goods[2].sprite;
                break;
            }

        }
        if (createData.decos.Count == 0 || !createData.decos[decosnum].IsLocked)
        {
            goods[2].gameObject.SetActive(false);
            goodsReward[2].gameObject.SetActive(false);
        }

    }


    public void GoodsGet()
    {
        // The unlock runs only inside the callback given to PlayVideo; it writes "AdUnlock.<name>"
        // = 1 for the three items SetImage chose, then closes through OnclickNo.
        CytarenSdk.PlayVideo(() =>
        {
            PlayerPrefs.SetInt("AdUnlock." + createData.protos[protonum].name, 1);//解锁存储值
            PlayerPrefs.SetInt("AdUnlock." + createData.protoColors[protocolorsnum].name, 1);//解锁存储值
            PlayerPrefs.SetInt("AdUnlock." + createData.decos[decosnum].name, 1);//解锁存储值
                                                                                 
            if (SlimeGallery.IsInAlbum)
            {
                Slimer.Instance.OnFunShow("play");
                Slimer.Instance.OnClickSlimeSelection();
            }
            gift_panel.SetActive(false);

            OnclickNo();


        });
       


    }
    public void OnclickNo()
    {

        // Hides both panels, lets Update open the panel again, and restarts the cooldown from now.
        gift_panel.SetActive(false);
        Gift_Give.SetActive(false);
        closePanel = false;
        SetLastWatchTime();
    }
    /// <summary>
    /// Restarts the cooldown without changing any panel.
    /// </summary>
    public void FreeSuccess()
    {
        SetLastWatchTime();
    }

    public void SetLastWatchTime()
    {
      
        // The deadline is now plus CDSeconds; for example, 86,400 seconds puts it one day ahead.
        nextWatchDateTime = System.DateTime.Now.AddSeconds(CDSeconds);
        PlayerPrefs.SetString(CollingDownTag, nextWatchDateTime.ToString());
        Debug.Log("Gift_panel+++++++++++++++++++++++++++++++++++++++" + nextWatchDateTime);
    }

    public bool IsCoolingDownOver()
    {
        // The comparison is strict, so the cooldown counts as over only after the deadline, not at
        // it.
        if (DateTime.Compare(System.DateTime.Now, nextWatchDateTime) > 0)
        {
            return true;
        }
        return false;
    }

    public string GetCoolingDownTime()
    {
        // Whole days are counted in the hours: 1 day 2 hours shows "26:00:00".
        TimeSpan durationTimeSpan = nextWatchDateTime - System.DateTime.Now;
        return String.Format("{0:D2}:{1:D2}:{2:D2}",
                     (int)durationTimeSpan.TotalHours,
                     durationTimeSpan.Minutes,
                     durationTimeSpan.Seconds);
    }
}
