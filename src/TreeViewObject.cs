/*
 * One node of a tree view, linked to child nodes that are set in the inspector. On Awake each node
 * makes itself its children's parent and spawns one arrow per child. Recursive calls then number
 * the nodes, build a matching TreeDataItem tree, toggle drag scrolling and show or hide levels.
 * Once SetCurrentItem binds a data item, its status sets the node's colours, and a click makes the
 * node current in TreeViewController.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class TreeViewObject : MonoBehaviour {

    #region static data
    static Color unlockedColor = new Color(0.35f, 0.7f, 0.3f);   // green
    static Color ownedColor = new Color(0.7f, 0.0f, 0.0f);      // red
    static Color lockedColor = Color.gray;                      // grey
    static Color selectedColor = Color.red;                     // red
    #endregion

    #region configurable data

    public TreeViewArrow arrowReference;
    public TreeViewObject[] Children;

    [SerializeField, Tooltip("Block other paths if one of its children gets owned")]
    bool blockOtherPaths;
    [SerializeField] TreeViewData data;

    #endregion

    [SerializeField] private UISprite sprite;
    [SerializeField] private UISprite icon;
    [SerializeField] private UIButton button;

    /// <summary>
    /// Set by the parent's UpdateConnections; it stays null on the root.
    /// </summary>
    TreeViewObject parentObject;
    /// <summary>
    /// Bound by SetCurrentItem; the status checks allow for it still being null.
    /// </summary>
    TreeDataItem currentItem;
    /// <summary>
    /// Arrow coming from the parent, set from outside; it is marked blocked when this item is
    /// BLOCKED.
    /// </summary>
    TreeViewArrow incomingArrow;
    /// <summary>
    /// Outgoing arrows, one per child, created by UpdateConnections.
    /// </summary>
    List<TreeViewArrow> arrows = new List<TreeViewArrow>();
    int id;


    #region properties

    public int ID {
        get { return id; }
    }
    public string Description {
        get { return data.description; }
    }
    public string Title {
        get { return data.title; }
    }
    public int Cost {
        get { return data.tokensCost; }
    }
    public ReligionData Data {
        get { return data.religionData; }
    }

    public TreeDataItem TreeItem {
        get {
            return currentItem;
        }
    }

    public string IconName {
        get {
            return icon.spriteName;
        }
    }

    #endregion


    #region stats

    /// <summary>
    /// Lists each nonzero stat as its value times 100, with a plus sign on positives; negatives
    /// carry their own minus, so strength 0.25 and happiness -0.5 give the lines Faith +25 and
    /// Happiness -50.
    /// </summary>
    public string StatsString() {
        string retr = string.Empty;
        if (data.religionData.strength != 0) {
            retr += "Faith " + GetSign(data.religionData.strength) + (data.religionData.strength*100) + "\n";
        }
        if (data.religionData.knowledge != 0) {
            retr += "Knowledge " + GetSign(data.religionData.knowledge) + (data.religionData.knowledge*100) + "\n";
        }
        if (data.religionData.tribute != 0) {
            retr += "Income " + GetSign(data.religionData.tribute) + (data.religionData.tribute*100) + "\n";
        }
        if (data.religionData.happiness != 0) {
            retr += "Happiness " + GetSign(data.religionData.happiness) + (data.religionData.happiness*100) + "\n";
        }
        if (data.religionData.publicity != 0) {
            retr += "Publicity " + GetSign(data.religionData.publicity) + (data.religionData.publicity*100) + "\n";
        }
        return retr;
    }

    private string GetSign(float value) {
        return value > 0 ? "+" : string.Empty;
    }
    #endregion


    #region view

    public void SetIncomingArrow(TreeViewArrow _arrow) {
        incomingArrow = _arrow;
    }

    public void BlockDrag() {
        UIDragScrollView dragCtrl = GetComponent<UIDragScrollView>();
        if(dragCtrl != null) { dragCtrl.enabled = false; }

        for (int i = 0; i < Children.Length; i++)
        {
            Children[i].BlockDrag();
        }
    }

    public void UnblockDrag() {
        UIDragScrollView dragCtrl = GetComponent<UIDragScrollView>();
        if(dragCtrl != null) { dragCtrl.enabled = true; }

        for (int i = 0; i < Children.Length; i++)
        {
            Children[i].UnblockDrag();
        }
    }

    /// <summary>
    /// Numbers the subtree in preorder, sharing one counter by ref: a root with children A, which
    /// has child C, and B gets 0, A 1, C 2, B 3, and the counter ends at 4.
    /// </summary>
    public void AssignID(ref int _id) {
        id = _id;
        _id++;
        for (int i = 0; i < Children.Length; i++)
        {
            Children[i].AssignID(ref _id);
        }
    }

    public bool WillBlockOtherPaths()
    {
        return blockOtherPaths;
    }

    public bool WillParentBlockOtherPaths()
    {
        if (parentObject != null)
        {
            return parentObject.blockOtherPaths;
        }
        return false;
    }

    /// <summary>
    /// depth counts how many more non-owned levels may be shown. A node at depth 0 is hidden along
    /// with its arrows. Otherwise it is shown: a non-owned node uses up one level and hides its
    /// arrows when none is left, while an owned node passes depth on unchanged. Starting at 1,
    /// every owned chain stays visible plus one non-owned level beyond it.
    /// </summary>
    public void UpdateLeafsVisibility(int depth) {
        if(currentItem != null) {
            if(currentItem.Status == TreeDataItem.ItemStatus.BLOCKED) {
                if(incomingArrow != null) {
                    incomingArrow.SetBlocked();
                }
            }
        }

        if (depth == 0)
        {
            this.gameObject.SetActive(false);
            for (int i = 0; i < arrows.Count; i++)
            {
                arrows[i].gameObject.SetActive(false);
            }
        }
        else {
            this.gameObject.SetActive(true);
            for (int i = 0; i < arrows.Count; i++) {
                arrows [i].gameObject.SetActive (true);
            }
        }

        if ( currentItem.Status != TreeDataItem.ItemStatus.OWNED && depth > 0 )
        {
            depth--;
            if (depth == 0)
            {
                for (int i = 0; i < arrows.Count; i++)
                {
                    arrows [i].gameObject.SetActive (false);
                }
            }
        }
        else if (depth > 0)
        {
            for (int i = 0; i < arrows.Count; i++) {
                arrows [i].gameObject.SetActive (true);
            }
        }

        for (int i = 0; i < Children.Length; i++) {
            Children [i].UpdateLeafsVisibility (depth);
        }
    }

    /// <summary>
    /// Draws the node at 150 instead of 130 and, once an item is bound, darkens the button colour
    /// to 80% at full alpha; Unselect undoes both through SetCurrentItem.
    /// </summary>
    public void Select() {
        Color newColor = button.defaultColor;
        if(currentItem != null) {
            newColor *= 0.8f;
            newColor.a = 1.0f;
        }


        sprite.color = newColor;
        button.defaultColor = newColor;
        sprite.SetDimensions(150, 150);
    }

    public void Unselect() {
        SetCurrentItem(currentItem);
    }
    #endregion

    #region behaviour

    /// <summary>
    /// Mirrors the view tree into data items: this node sets up _item, and each child gets a new
    /// item attached to _item before recursing.
    /// </summary>
    public void GenerateDataItems(ref TreeDataItem _item, ref TreeData _data) {
        _item.Setup(this, _data);
        for (int i = 0; i < Children.Length; i++)
        {
            TreeDataItem newItem = new TreeDataItem();
            _item.AddChild(newItem);
            Children[i].GenerateDataItems(ref newItem, ref _data);
        }
    }

    #endregion

    public bool WasBought() {
        if(currentItem != null && currentItem.Status == TreeDataItem.ItemStatus.OWNED) {
            return true;
        }
        return false;
    }

    public bool IsBlocked() {
        if(currentItem != null && currentItem.Status == TreeDataItem.ItemStatus.BLOCKED) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// LOCKED and BLOCKED share the grey sprite colour. Only BLOCKED gets its own button colour, at
    /// 0.6 alpha; every other status copies the sprite colour to the button.
    /// </summary>
    public void SetCurrentItem(TreeDataItem _item)
    {
        currentItem = _item;
        switch (_item.Status)
        {
            case TreeDataItem.ItemStatus.BLOCKED:
                sprite.color = lockedColor;
                button.defaultColor = new Color(lockedColor.r, lockedColor.g, lockedColor.b, 0.6f);
                break;
            case TreeDataItem.ItemStatus.UNLOCKED:
                sprite.color = unlockedColor;
                
                break;
            case TreeDataItem.ItemStatus.OWNED:
                sprite.color = ownedColor;
                
                break;
            case TreeDataItem.ItemStatus.LOCKED:
                sprite.color = lockedColor;
                break;
        }
        sprite.SetDimensions(130, 130);
        if (_item.Status != TreeDataItem.ItemStatus.BLOCKED)
            button.defaultColor = sprite.color;
    }

    #region callbacks

    void Awake() {
        if (!DeviceSizeDetector.IsDeviceLarge)
        {
            // Nodes are scaled up 1.5 times unless DeviceSizeDetector reports a large device.
            transform.localScale = Vector3.one * 1.5f;
        }

        UpdateConnections();
    }

    public void UpdateConnections() {
        for (int i = 0; i < Children.Length; i++)
        {
            Children[i].parentObject = this;
            // Each child gets its own copy of arrowReference, connected from this node to that
            // child.
            TreeViewArrow newArrow = Instantiate(arrowReference) as TreeViewArrow;
            newArrow.UpdateConnection(this, Children[i]);
            arrows.Add(newArrow);
        }
    }

    /// <summary>
    /// Click handler: makes this node current in TreeViewController and plays a page-turn sound.
    /// </summary>
    void OnClick() {
        TreeViewController.Instance.SetCurrent(this);
        MusicManager.Instance.PlaySound (SoundType.PAGE_TURN);
    }

    #endregion


    [System.Serializable]
    public class TreeViewData {
        [Tooltip("Item title")]
        public string title;
        [Tooltip("Item description")]
        public string description;
        [Tooltip("Cost of owning")]
        public int tokensCost;
        public ReligionData religionData;
    }
}
