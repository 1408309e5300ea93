/*
 * Drives the skill-tree screen. Opening it pauses game time, hides the statistics, building and
 * HUD elements, and shows religion 1's tree, where nodes can be bought. Preview mode switches the
 * view to the other religions' trees, where nothing can be bought. Tokens are cached per turn in
 * tempTokens, and each purchase spends them, adds to the score, recalculates the religion's data
 * and queues a sync action. SetCurrent fills the detail panel, and ShowTreeForReligion loads a
 * religion's data and refreshes which nodes are visible. Initialize must run first, because it
 * sets the instance, node ids and map event handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeViewController : MonoBehaviour {

    private static TreeViewController instance = null;
    public static TreeViewController Instance {
        get {
            return instance;
        }
    }

    [SerializeField]
    private GameObject buttonTween;

    [SerializeField]
    private GameObject treeViewTween;

    [SerializeField]
    private GameObject treeViewButtonSprite;

    [SerializeField]
    private GameObject treeViewExitButtonSprite;

    /// <summary>
    /// This is how deep the root shows its descendants. ShowWholeTree raises it to 100.
    /// </summary>
    [SerializeField]
    private int visibilityDepth;

    [SerializeField]
    private UISprite background;

    [SerializeField] TreeViewObject rootNode;
    
    private bool treeVisible = false;

    private float toggleTimer = 0.0f;

    public UILabel description;
    public UILabel stats;
    public UILabel price;
    public UILabel tokens;
    public UILabel title;
    public UILabel blockPathNote;
    public GameObject buyButton;

    // Current item on tree overview
    TreeViewObject currentItem;
    public GameObject currentItemPanel;

    [SerializeField] private UISprite currentIcon;

    [SerializeField] private GameObject[] religionSwitches;
    [SerializeField] private GameObject[] switchHighlights;
    [SerializeField] private UILabel[] previewLabels;
    [SerializeField] private UILabel previewForReligion;
    [SerializeField] private UIDragScrollView mainDrag;
    [SerializeField] private GameObject previewButton;
    [SerializeField] private GameObject previewTween;
    [SerializeField] private GameObject parametersInfoTween;
    [SerializeField] private Collider blockInfoCollider;
    /// <summary>
    /// Holds the religion id shown in preview. It starts at 2, the first religion after 1.
    /// </summary>
    int currentPreview = 2;
    bool inPreview = false;

    int treeIdCounter;

    private bool initialized = false;

    private int currentReligionTree;

    /// <summary>
    /// Loaded from religion 1's tokens when the tree opens in a new turn, then reduced by each
    /// purchase. It is not reloaded until the turn advances.
    /// </summary>
    private int tempTokens;

    /// <summary>
    /// Holds the turn tokens were last loaded for. Restart sets it to 0 so that the next opening
    /// reloads them.
    /// </summary>
    private int turn;

    public GameObject showTreeBUtton;
    
    public TreeViewController() { }

    public bool Initialized {
        get {
            return initialized;
        }
    }

    public void BlockDrag() {
        rootNode.BlockDrag();
        mainDrag.enabled = false;
    }

    public void UnblockDrag() {
        rootNode.UnblockDrag();
        mainDrag.enabled = true;
    }

    public void Restart() {
        turn = 0;
    }

    public void Initialize() {
        instance = this;

        GameManager.Instance.OnMapPrepared += HandleMapPrepared;

        treeIdCounter = 0;
        // The counter is passed by ref, so each node takes the next id as the tree is walked.
        rootNode.AssignID(ref treeIdCounter);
        SetCurrent(rootNode);

        treeViewTween.SetActive(false);
        initialized = true;
    }

    public TreeData GenerateTreeData() {
        TreeData treeData = new TreeData();
        rootNode.GenerateDataItems(ref treeData.rootItem, ref treeData);
        // The root is forced to UNLOCKED, making it available to buy from the start.
        treeData.rootItem.Status = TreeDataItem.ItemStatus.UNLOCKED;
        return treeData;
    }

    public void ShowButton() {
        buttonTween.SetActive(true);
    }

    public void HideButton() {
        buttonTween.SetActive(false);
    }

    public void BuyCurrent() {

        // Only religion 1's tree allows buying, so preview trees do nothing here.
        if((currentItem == null) || (currentReligionTree != 1))
            return;

        if(currentItem.TreeItem.CanBeBought(tempTokens)) {

            tempTokens -= currentItem.Cost;
            GameManager.Instance.Score.GodTokensUsed += currentItem.Cost;

            if(currentItem == rootNode)
                StopCoroutine("PulseRoot");

            currentItem.TreeItem.Buy();

            // Recalculate all parameters
            GameManager.Instance.ReligionsManager.SetReligionDataForTree(1);

            // Selecting the same item again refreshes its buy button, price and note using the
            // reduced tempTokens.
            SetCurrent(currentItem);

            RefreshTree();

            MusicManager.Instance.PlaySound(SoundType.STAMP);

            ReligionData data = GameManager.Instance.ReligionsManager.GetRefreshedReligionTreeData(1);

            // The action carries religion 1's recalculated data and the cost, and is recorded for
            // the player's current turn.
            Sync.getInstance().addPlayerAction(new UpdateReligionPropertiesAction(GameManager.Instance.Player, data, currentItem.Cost), GameManager.Instance.Player.CurrentTurn);
        }

        // The token label is refreshed whether or not the purchase went through.
        tokens.text = tempTokens.ToString();
    }

    public void SetCurrent(TreeViewObject _item) {

        if(currentItem != null) {
            currentItem.Unselect();
        }

        if((_item.TreeItem != null) && (currentReligionTree == 1)) {
            // The buy button appears only on religion 1's tree and only when the item can be
            // bought with the cached tokens.
            buyButton.SetActive( _item.TreeItem.CanBeBought(tempTokens) );
        } else {
            buyButton.SetActive( false );
        }

        // "[br]" markers in the description become line breaks.
        description.text = _item.Description.Replace("[br]", "\n");
        stats.text = _item.StatsString();
        title.text = _item.Title.ToUpper();

        price.text = string.Format("{0} / {1}", _item.Cost.ToString(), tempTokens.ToString());

        currentIcon.spriteName = _item.IconName;
        currentIcon.color = Color.black;

        // The note shows only on unbought nodes whose parent blocks other paths. It reads
        // "UNAVAILABLE." when the node itself is already blocked.
        if((_item.WillParentBlockOtherPaths()) && (!_item.WasBought())){
            if(_item.IsBlocked()) {
                blockPathNote.text = "UNAVAILABLE.";
            }
            else {
                blockPathNote.text = "UNLOCKING THIS NODE\nWILL BLOCK OTHER NODE(S).";
            }
            blockPathNote.gameObject.SetActive(true);
        }
        else {
            blockPathNote.gameObject.SetActive(false);
        }

        // Owned and blocked items hide the price entirely.
        if(_item.TreeItem != null && (_item.TreeItem.Status == TreeDataItem.ItemStatus.OWNED || _item.TreeItem.Status == TreeDataItem.ItemStatus.BLOCKED)) {
            price.text = string.Empty;
            price.gameObject.SetActive(false);
        }
        else {
            price.gameObject.SetActive(true);
        }

        _item.Select();
        currentItem = _item;
    }

    public void EnterPreview() {
        if(inPreview)
            return;

        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);

        inPreview = true;
        previewTween.gameObject.SetActive(true);
        NGUITools.PlayTweens(previewTween, false, 10);
        previewButton.SetActive(false);

        ShowTreeForReligion(currentPreview);
    }

    public void ClosePreview() {
        if(!inPreview)
            return;

        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);

        inPreview = false;
        NGUITools.PlayTweens(previewTween, false, 9);
        previewButton.SetActive(true);

        ShowTreeForReligion(1);
    }

    public void PreviewClosed() {
        // The preview panel is deactivated only when it sits exactly at x -500.
        if(previewTween.transform.localPosition.x == -500)
            previewTween.SetActive(false);
    }

    public void ShowReligion(GameObject _object) {
        for(int i = 0; i < religionSwitches.Length; i++) {
            // The clicked object is matched by instance id, and switch i opens religion i + 2.
            if(religionSwitches[i].GetInstanceID() == _object.GetInstanceID()) {
                ShowTreeForReligion(i + 2);
                this.currentPreview = i + 2;
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
                break;
            }
        }
    }

    private void SetHighlight(int _id) {
        for(int i = 0; i < switchHighlights.Length; i++) {
            // The highlight index is the id minus 2, so id 3 lights index 1. Id 1 lights nothing
            // and dims every label to 0.7.
            if(_id - 2 == i) {
                switchHighlights[i].SetActive(true);
                previewLabels[i].alpha = 1.0f;
            } else {
                switchHighlights[i].SetActive(false);
                previewLabels[i].alpha = 0.7f;
            }
        }
    }

    public void ShowTreeForReligion(int _religionId) {
        // Ids equal to or above the religion count are ignored.
        if(_religionId >= GameManager.Instance.ReligionsManager.ReligionsCount)
            return;

        background.color = MapColors.GetColorForReligionTreeView(_religionId);

        if(_religionId > 1) {
            // The label shows the id minus 1, so religion 2 reads "Preview for religion 1".
            previewForReligion.text = "Preview for religion " + (_religionId - 1).ToString();
            previewForReligion.gameObject.SetActive(true);
        }
        else {
            previewForReligion.gameObject.SetActive(false);
        }

        SetHighlight(_religionId);

        this.currentReligionTree = _religionId;
        GameManager.Instance.ReligionsManager.SetReligionDataForTree(_religionId);
        SetCurrent(rootNode);
        RefreshTree();
    }

    public void ToggleTreeView() {
        if(toggleTimer > Time.realtimeSinceStartup)
            return;
        NGUITools.PlayTweens(buttonTween, false, 10);
        treeVisible = !treeVisible;
        toggleTimer = Time.realtimeSinceStartup + 0.5f;

        if(treeVisible) {
            treeViewTween.SetActive(true);

            InfoLog.Hide();
            // Tokens are reloaded only after the turn advances. Reopening the tree in the same
            // turn keeps the already reduced amount.
            if(turn < GameManager.Instance.Player.CurrentTurn) {

                turn = GameManager.Instance.Player.CurrentTurn;
                tempTokens = GameManager.Instance.ReligionsManager.GetReligionTokens(1);
            }

            tokens.text = tempTokens.ToString();

            GameTime.TimeScale = 0.0f;
            StatisticsManager.Instance.HideButton();
            BuildingsManager.Instance.Close();
            BuildingsManager.Instance.Hide();
            HUDController.Instance.HideVisualSwitches();
            HUDController.Instance.HideBaseElements();

            HUDController.Instance.HideProgress();

            // This loop is bounded by religionSwitches but indexes previewLabels, so previewLabels
            // must be at least as long.
            for(int i = 0; i < religionSwitches.Length; i++) {
                previewLabels[i].color = MapColors.GetColorForReligion(i + 2);
            }

            ShowReligionSwitches();
            ShowTreeForReligion(1);
            if(!rootNode.WasBought()) {
                StartCoroutine("PulseRoot");
            }
            NGUITools.PlayTweens(treeViewTween, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            previewButton.SetActive(true);

            treeViewExitButtonSprite.SetActive(true);
            treeViewButtonSprite.SetActive(false);
        } else {
            InfoLog.Show();
            showTreeBUtton.SetActive(false);
            GameTime.TimeScale = 1.0f;
            StatisticsManager.Instance.ShowButton();

            HUDController.Instance.ShowProgress();

            previewForReligion.gameObject.SetActive(false);
            NGUITools.PlayTweens(treeViewTween, false, 9);
            HideReligionSwitches();
            BuildingsManager.Instance.Show();
            HUDController.Instance.ShowVisualSwitches();
            HUDController.Instance.ShowBaseElements();
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            // ClosePreview returns early when no preview is open. Otherwise it switches the tree
            // back to religion 1.
            ClosePreview();
            previewButton.SetActive(false);
            StopCoroutine("PulseRoot");

            treeViewExitButtonSprite.SetActive(false);
            treeViewButtonSprite.SetActive(true);
        }
        currentItemPanel.SetActive(treeVisible);
    }

    public void HideTreeView() {
        // The tree panel is deactivated only when it sits exactly at x -2000.
        if(treeViewTween.transform.localPosition.x == -2000)
            treeViewTween.SetActive(false);
    }

    public void HideParameters() {
        if(parametersInfoTween.transform.localPosition.y == -2000)
            parametersInfoTween.SetActive(false);
    }

    /// <summary>
    /// Replays tween group 800 on the root every 3 seconds, indefinitely. It is started by name so
    /// that StopCoroutine("PulseRoot") can end it.
    /// </summary>
    IEnumerator PulseRoot(){
        while(true){
            NGUITools.PlayTweens(rootNode.gameObject, true, 800);
            yield return new WaitForSeconds(3f);
        }
    }

    private void ShowReligionSwitches () {
        int _religions = GameManager.Instance.ReligionsManager.ReligionsCount;
        HideReligionSwitches();
        // One switch is shown per religion after 1. For example, 5 religions show 3 switches.
        for(int i = 0; i < _religions - 2; i++) {
            religionSwitches[i].SetActive(true);
        }
    }

    public void HideReligionSwitches () {
        for(int i = 0; i < religionSwitches.Length; i++) {
            religionSwitches[i].SetActive(false);
        }
    }

    private void RefreshTree() {
        rootNode.UpdateLeafsVisibility(visibilityDepth);
        // Marks the scroll view's panel dirty so it redraws after node visibility changes.
        GetComponentInChildren<UIScrollView>().GetComponent<UIPanel>().SetDirty();
    }

    private void HandleMapPrepared(){
        NGUITools.PlayTweens(buttonTween, false, 1);
    }

    public void ShowWholeTree() {
        visibilityDepth = 100;
        RefreshTree();
    }

    public void ShowParametersInfo() {
        buttonTween.SetActive(false);
        parametersInfoTween.SetActive(true);
        NGUITools.PlayTweens(parametersInfoTween, false, 55);
        blockInfoCollider.enabled = true;
    }

    public void CloseParamtersInfo() {
        buttonTween.SetActive(true);
        NGUITools.PlayTweens(parametersInfoTween, false, 54);
        blockInfoCollider.enabled = false;
    }

    public static void PreloaderLoaded() {
        // Drops the static reference so that the next Initialize call sets a fresh one.
        instance = null;
    }
}
