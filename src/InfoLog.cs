/*
 * Keeps an on-screen log of game events through a static instance. AddLogItem clones
 * itemReference, fills in the icon from typeToIcon and the text colored by religion, starts its
 * fade, trims the list to maxItemsHistory and restacks the rows. Hide, Show, EnableLog and
 * DisableLog move the first child off-screen or back, and the two log toggles persist the choice
 * under the PlayerPrefs key "InfoLog". Clicking replays every row's fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoLog : MonoBehaviour
{
    /// <summary>
    /// Every static method dereferences this, so calling any of them before Awake throws a
    /// NullReferenceException.
    /// </summary>
    private static InfoLog _instance;
    
    [SerializeField]
    private LogItem itemReference;
    [SerializeField]
    private Transform logsNode;

    [SerializeField]
    private int maxItemsHistory = 50;

    [SerializeField]
    private float itemFadeoutTime=5f;

    UIDragScrollView dragScroll;
    BoxCollider inputCollider;
    List<LogItem> logItems = new List<LogItem>();

    private float lastAddedTime;


    /// <summary>
    /// Static and filled in Awake with Add, which throws on a duplicate key, so PreloaderLoaded
    /// must clear it before another Awake runs.
    /// </summary>
    static Dictionary<LogType, string> typeToIcon = new Dictionary<LogType, string>();

    public static void Hide()
    {
        // Unlike DisableLog, this leaves PlayerPrefs untouched, so Show can bring the log back.
        _instance.transform.GetChild(0).localPosition = new Vector3(-1000f, 0f, 0f);
    }

    public static void Show()
    {
        if (IsDisabled())
        {
            return;
        }

        _instance.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
    }

    public static void DisableLog()
    {
        _instance.transform.GetChild(0).localPosition = new Vector3(-1000f, 0f, 0f);
        // A stored 1 means disabled, and the setting persists across sessions.
        PlayerPrefs.SetInt("InfoLog", 1);
    }

    public static void EnableLog()
    {
        _instance.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
        PlayerPrefs.SetInt("InfoLog", 0);
    }

    public static bool IsDisabled()
    {
        // When the key is absent the default is 0, so the log starts enabled.
        return (PlayerPrefs.GetInt("InfoLog", 0) == 1) ? true : false;
    }

    public void OnClick()
    {
        // Restarts every row's fade so the whole history becomes visible again, then marks each
        // child UIPanel dirty and refreshes it so the change is redrawn.
        _instance.ShowAll();
        _instance.lastAddedTime = Time.time;

        UIPanel[] UIPanels = this.gameObject.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel panel in UIPanels)
        {
            panel.SetDirty();
            panel.Refresh();
        }
    }

    public static void AddLogItem(LogType _type,string _message,int _religionId=0)
    {
        LogItem newItem=Instantiate(_instance.itemReference) as LogItem;
        // The dictionary lookup throws a KeyNotFoundException for any LogType not added in Awake.
        newItem.SetData(typeToIcon[_type], _message, MapColors.GetColorForReligion(_religionId,1));
        newItem.StartFadeout(_instance.itemFadeoutTime);
        newItem.transform.parent = _instance.logsNode;
        newItem.transform.localScale = Vector3.one;
        _instance.logItems.Add(newItem);
        // Trimming happens before repositioning, so removed rows don't take up a slot.
        _instance.CheckCapacity();
        _instance.RepositionLogItems();
        _instance.lastAddedTime = Time.time;
    }

    public static void ClearLog()
    {
        for (int i = 0; i < _instance.logItems.Count; i++)
        {
            Destroy(_instance.logItems[i].gameObject);
        }
        _instance.logItems.Clear();
        _instance.dragScroll.enabled = false;

    }

    private void ShowAll()
    {
        for (int i = 0; i < logItems.Count; i++)
        {
            logItems[i].ResetToBegining();
        }
    }

    private void CheckCapacity()
    {
        // Removes from the oldest end. For example, with a limit of 2, a third add destroys the
        // item at index 0. Destroy takes effect later, but RemoveAt drops the item from the list
        // immediately.
        while (logItems.Count > maxItemsHistory)
        {
            Destroy(logItems[0].gameObject);
            logItems.RemoveAt(0);
        }
    }

    private void RepositionLogItems()
    {
        // The newest row, the last in the list, sits at startY and each older row sits 23 higher.
        // On a small device three rows land at y = 0, 23 and 46; large devices start at -37.
        float startY = DeviceSizeDetector.IsDeviceLarge ? -45f + 8f : 0f;
        float height = 23f;
        int count = 0;
        for (int i = logItems.Count-1; i >=0 ; i--)
        {
            logItems[i].transform.localPosition = new Vector3(50f, startY + (count * height), 0f);
            count++;
        }
    }

    private void Update()
    {
        // Offsets the collider center by the negative of the node's own y position, cancelling the
        // node's vertical movement so the collider stays put in the parent's space.
        inputCollider.center = new Vector3(-100f, -inputCollider.transform.localPosition.y, 0f);
    }

    void Awake()
    {
        _instance = this;
        maxItemsHistory = DeviceSizeDetector.IsDeviceLarge ? maxItemsHistory : 2;
        dragScroll = logsNode.GetComponent<UIDragScrollView>();
        dragScroll.enabled = false;
        inputCollider = logsNode.GetComponent<BoxCollider>();
        // DEFENDING and UPGRADE share the same sprite.
        typeToIcon.Add(LogType.TREE_ACTION, "tree_icon");
        typeToIcon.Add(LogType.EXPANSION, "category_4");
        typeToIcon.Add(LogType.DEFEATED, "category_3");
        typeToIcon.Add(LogType.DEFENDING, "category_2");
        typeToIcon.Add(LogType.INFO, "arrow_head");
        typeToIcon.Add(LogType.STRENGTHENED, "category_1");
        typeToIcon.Add(LogType.ATTACKING, "tickbox");
        typeToIcon.Add(LogType.UPGRADE, "category_2");
    }

    public static void PreloaderLoaded()
    {
        // Clearing the map lets the next Awake add the entries again without duplicate-key errors.
        typeToIcon.Clear();
        _instance = null;
    }
}
