/*
 * Runs a 6 by 6 match-three board. It drops the items in with an animation, lets the player swap
 * two neighbouring items, and clears runs of at least clearNum equal ids along rows and columns.
 * Cleared cells are refilled from above, and each refill is checked again as a combo. The board
 * lives in diamonds as a flat row-major list: slot row*Col+col must hold the item whose rowIndex
 * and colIndex name that cell, and every swap and shift keeps this. A one-second InvokeRepeating
 * of CountTime drives the clock. The remaining time, the combo and the per-item score are kept as
 * "number|" strings and parsed on each use. When no single swap on a shadow copy of the ids can
 * make a run, the board is rebuilt and three seconds are added.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// instance is set in Awake, so it refers to the most recently woken GameControl.
/// </summary>
public class GameControl : MonoBehaviour {

    public Text scoreText;
    /// <summary>
    /// Replaced by a new ScoreManager in every clearPanel, so the score restarts at each startGame
    /// and on OnDisable.
    /// </summary>
    ScoreManager scoreManager;

    [HideInInspector]
    public OtherGameManager otherGameManager;

    public Text leftTimeShow;

    public DiamondItem itemPre;

    public static GameControl instance;

    DiamondItem selectedDiamond;

    private bool canSelect;

    /// <summary>
    /// Points per cleared item, parsed from the text before '|'. adjustMatrix2 multiplies it by the
    /// current combo: at combo 3, each item scores 15 * 3 = 45.
    /// </summary>
    string scoreOfEveryBall = "15|";

    /// <summary>
    /// Reset to "1|" when a check follows a player swap or a fresh board. Raised by one for each
    /// automatic cascade check that finds a run.
    /// </summary>
    string combo = "1|";

    /// <summary>
    /// Remaining seconds. CountTime decrements it, checkHaveStep adds 3, and select ignores taps
    /// once it is 0 or below.
    /// </summary>
    string leftTime = "120|";

    /// <summary>
    /// Board size. Every flat index is row * Col + col. doStartAction's fixed six-entry column
    /// order assumes Col is 6.
    /// </summary>
    public static int Row = 6, Col = 6;

    public static int gap = 110;

    /// <summary>
    /// Minimum run length to clear. A run of exactly this length is cleared whole. A longer run
    /// keeps one item back as a line item. The lookahead in canClear tests windows of three
    /// regardless of this field.
    /// </summary>
    public int clearNum = 3;

    /// <summary>
    /// Delay after a swap before the match check, and after a refill before the next cascade check.
    /// </summary>
    public static float ttt_time=0.2f;

    /// <summary>
    /// Local position of cell (0,0), the bottom-left cell; higher rows sit higher on screen. With
    /// Col = Row = 6 and gap = 110 (gap/2 is integer division, giving 55): x = -330 + 55 = -275 and
    /// y = -330 + 55 - 20 = -295.
    /// </summary>
    public static Vector3 initPos{
        get{
            return new Vector3 (-Col * gap * 1f / 2f + gap/2 ,-Row * gap*1f/2f + gap / 2 -20f, 0);
        }
    }

    /// <summary>
    /// Row-major board. Slot i holds the item whose rowIndex * Col + colIndex equals i.
    /// </summary>
    public List<DiamondItem> diamonds = new List<DiamondItem> ();
    /// <summary>
    /// Per column, how many items have been cleared in the current batch. It stacks each refill one
    /// cell higher above the board.
    /// </summary>
    List<int> colClearNums = new List<int> ();

    /// <summary>
    /// Plain copies of ids and positions, Row * Col of them, created in Awake. haveStep uses them
    /// to trial swaps without moving real items.
    /// </summary>
    List<DiamondItem2> copyDiamonds = new List<DiamondItem2>();

    /// <summary>
    /// Grid (row, col) of the last swap's two cells. (-1,-1) means none, which gives flat index -1
    /// * 6 - 1 = -7, so no cell ever matches it.
    /// </summary>
    Vector2 moveToPos = new Vector2(-1, -1);
    Vector2 moveFromPos = new Vector2(-1, -1);

    /// <summary>
    /// True while the exit dialog is open; select returns early meanwhile.
    /// </summary>
    bool isShowExitUI;

    /// <summary>
    /// Size of the object named "Window". New items start at a random x within its width and 200
    /// above its top edge.
    /// </summary>
    Vector2 screenInfo;

    AudioManager audioManager;

    public Button startAndExitBtn;
    public GameObject startUI;
   

    public AudioClip[] effClips;     

    public Transform mapLayer;

    public GameObject comboEff;

    public Transform UILayer;

    public Text scorePre;
    public GameObject[] skillPre;

    void Awake(){
        instance = this;
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col; j++) {
                DiamondItem2 item = new DiamondItem2 ();
                copyDiamonds.Add (item);
            }
        }
        // Both lookups need scene objects named "Window" and "AudioManager" to exist when this
        // component wakes.
        screenInfo = GameObject.Find ("Window").GetComponent<RectTransform> ().sizeDelta;
        audioManager = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
    }

    /// <summary>
    /// Places one comboEff copy under mapLayer at each cell's position, using the same grid formula
    /// the items use. Each call adds Row * Col objects.
    /// </summary>
    void initMap(){
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col; j++) {
                GameObject obj = (GameObject)Instantiate (comboEff);
                obj.transform.SetParent (mapLayer, false);
                obj.transform.localPosition = new Vector3 (initPos.x + j * gap, initPos.y + i * gap, 0);
            }
        }
    }

    void OnDisable(){
        clearPanel ();
    }

    /// <summary>
    /// Called once a second. A tick that finds 1 shows 0. The next tick finds 0, stops the repeat
    /// and calls GameOver, so the game ends one second after the display reads 0.
    /// </summary>
    void CountTime(){
        int time = int.Parse (leftTime.Split ('|') [0]);
        if (time > 0) {
            time--;
            leftTime = time + "|";
            leftTimeShow.text = time.ToString ();
        }else{
            CancelInvoke ("CountTime");
            GameOver ();
        }
    }
     
	/// <summary>
	/// Wires the first press. startGame removes all listeners, so the GameOver listener added later
	/// is the only one when the button is pressed again.
	/// </summary>
	void Start () {
        startAndExitBtn.onClick.AddListener (() => {
            startGame();
            playOpenAudio();
        });
    }


    /// <summary>
    /// Shows startUI with the final score in its TipsText child and relabels the button. The new
    /// listener uploads the score instead of starting a game.
    /// </summary>
    void GameOver(){
        string scoreStr = "游戏结束，你的得分是" + scoreManager.getScore();
        startUI.transform.FindChild("TipsText").GetComponent<Text>().text = scoreStr;
        startUI.SetActive(true);
        AppGlobal.UM.playAudio(effClips[0], false);
        startAndExitBtn.GetComponentInChildren<Text>().text = "退出游戏";

        startAndExitBtn.onClick.AddListener(() => { upLoadScore(); playOpenAudio();});
    }

    void upLoadScore(){
        // GameExit is passed as the callback, so this object is destroyed only when uploadScorce
        // invokes it.
        otherGameManager.uploadScorce(scoreManager.getScore(), "SanXiao",GameExit);
    }

    void GameExit(){
        Destroy (gameObject);
    }

    /// <summary>
    /// Confirming calls GameExit without uploading. Cancelling clears isShowExitUI so taps work
    /// again.
    /// </summary>
    public void showExitGameUI(){
        isShowExitUI = true;

        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？","确定","取消",GameExit,CancelExitGame);
    }

    public void CancelExitGame(){
        isShowExitUI = false;
    }

    public void playOpenAudio(){
        AppGlobal.UM.playAudio (audioManager.b_OPEN, false);
    }
    /// <summary>
    /// Listeners are removed first so that later presses of the same button do not start another
    /// game.
    /// </summary>
    public void startGame(){
        startAndExitBtn.onClick.RemoveAllListeners();
        startUI.SetActive(false);
        clearPanel();
        initGame ();
    }

    /// <summary>
    /// Empties diamonds without destroying its objects and stops the clock. It refills colClearNums
    /// with Col zeros, because adjustMatrix2 indexes it by column.
    /// </summary>
    private void clearPanel(){
        diamonds.Clear ();
        leftTimeShow.text = leftTime.Split ('|') [0];
        selectedDiamond = null;
        CancelInvoke ("CountTime");        
        scoreManager = new ScoreManager();
        scoreText.text = scoreManager.getScore();
        colClearNums.Clear ();
        for (int i = 0; i < Col; i++) {
            colClearNums.Add (0);
        }
    }

    /// <summary>
    /// Runs only when no swap can make a run. It adds 3 seconds and pays for each line item still
    /// on the board: 120 for an All item, 60 for any other. Then it rebuilds the board in the
    /// refreshGame coroutine.
    /// </summary>
    private void checkHaveStep(){
        if (!haveStep ()) {
            int time = int.Parse (leftTime.Split ('|') [0]) + 3;
            leftTimeShow.text = time.ToString ();
            leftTime = time + "|";
            AppGlobal.UM.messageRect.showMessage("无细胞可消除,重组细胞!时间额外获得3秒");                     
            foreach (DiamondItem item in diamonds) {
                if (item.IsLine) {
                    if (item.sType == SpeacialType.All) {
                        string scoreStr = (100 + 20) + "|";
                        scoreManager.addScore (scoreStr);
                        scoreText.text = scoreManager.getScore ();
                    } else {
                        string scoreStr = (50 + 10) + "|";
                        scoreManager.addScore (scoreStr);
                        scoreText.text = scoreManager.getScore ();
                    }
                }
            }
            StartCoroutine (refreshGame());
        }
    }

    /// <summary>
    /// Creates items at scale 0 in slot order i * Col + j, scattered above the screen.
    /// doStartAction then flies them into their cells.
    /// </summary>
    void initGame(){ 
        initMap ();
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col; j++) {

                DiamondItem item = Instantiate (itemPre.gameObject).GetComponent<DiamondItem> ();
                item.transform.SetParent (transform, false) ;
                item.setColor (getRandomColor ());
                item.setRowAndCol (i,j);
                item.IsLine = false;
                item.transform.localScale = new Vector3(0,0,1);
                item.transform.localPosition = new Vector3 (Random.Range(-1*screenInfo.x/2,screenInfo.x/2), screenInfo.y/2+200, 0);


                diamonds.Add (item);
            }
        }
        AppGlobal.UM.playAudio (effClips[8], false);
        doStartAction(0);          
    }

    /// <summary>
    /// Animates one row at a time. The sequence of the first item in the shuffled order starts the
    /// next row when it ends. After the last row, it enables taps, clears any runs already present,
    /// and checks for an available move. The check passes false, so combo resets to 1. Finally it
    /// starts the clock.
    /// </summary>
    void doStartAction(int currentRow){
        if (currentRow <= Row - 1) {

            // A permutation of columns 0 to 5. Each position is swapped with a random one, giving
            // a random landing order within the row. Its length must equal Col.
            int[] array = new int[]{ 5,0,2,4,1,3 };
            for (int i = 0; i < Col; i++) {
                int rv = UnityEngine.Random.Range(0,Col);
                int temp = array [i];
                array [i] = array [rv];
                array [rv] = temp;
            }

            for (int i = 0; i < Col; i++) {

                int index = currentRow * Col + array [i];
                DiamondItem item = diamonds [index];
                Sequence sequence = DOTween.Sequence ();
                // Duration grows with shuffle position and row: row 2, position 3 takes 0.09 +
                // 0.06 = 0.15 s. Position 0 has the shortest move (row * 0.03), so the next row
                // can start before slower items of this row land.
                Tweener tw = item.transform.DOLocalMove (new Vector3 (initPos.x + item.colIndex * gap, initPos.y + item.rowIndex * gap, 0), (i % 10 * 0.03f) + currentRow * 0.03f,false);
                
                sequence.Append (tw);
                tw = item.transform.DOScale(new Vector3(1,1,1),(i % 10 * 0.03f) + currentRow * 0.03f);
                sequence.Join(tw);
              
                // A 2-unit bob up and back, 0.1 s each way.
                sequence.Append (item.transform.DOBlendableLocalMoveBy (new Vector3 (0f, 2f, 0f), 0.1f).SetLoops(2,LoopType.Yoyo));
                if (i == 0) {   
                    sequence.OnComplete (() => {
                        doStartAction (currentRow + 1);
                    });
                }
            }
        } else {
            canSelect = true;
            AppGlobal.UM.playAudio (effClips[7], false);
            if (!checkHonAndVerticalCanClear (false)) {
                checkHaveStep ();
            }
            InvokeRepeating("CountTime",1,1);   
        }
    }

    /// <summary>
    /// Rebuilds the board in place without the drop-in animation. The timer is stopped here and
    /// restarted at the end, so no seconds pass during the rebuild. A timer started meanwhile (by
    /// doStartAction or a nested rebuild) is stopped again first, so only one runs.
    /// </summary>
    IEnumerator refreshGame() {
        // Old items are destroyed, not just dropped from the list.
        foreach (DiamondItem tr in diamonds) {
           Destroy (tr.gameObject);
        }
        diamonds.Clear ();
        selectedDiamond = null;
        CancelInvoke ("CountTime");
        colClearNums.Clear ();
        for (int i = 0; i < Col; i++) {
            colClearNums.Add (0);
        }
        AppGlobal.UM.playAudio (effClips[9], false);        
        yield return new WaitForSeconds (.1f);
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col; j++) {
                DiamondItem it = Instantiate (itemPre.gameObject).GetComponent<DiamondItem> ();
                it.transform.SetParent (transform, false);
                it.setColor (getRandomColor ());
                it.setRowAndCol(i,j);
                it.IsLine = false;
                // New items go straight to their cells at z 10, with no drop-in tween.
                it.transform.localPosition = new Vector3 (initPos.x + it.colIndex * gap, initPos.y + it.rowIndex * gap, 10);
                diamonds.Add (it);
            }
        }
        canSelect = true;
        if (!checkHonAndVerticalCanClear (false)) {
            checkHaveStep ();
        }
        CancelInvoke ("CountTime");
        InvokeRepeating("CountTime",1,1);
    }


    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so ids are 1 to 6.
    /// </summary>
    int getRandomColor(){
        int color = Random.Range(1,7);
        return color;
    }

    /// <summary>
    /// The first tap highlights an item, and tapping it again does nothing. Tapping an orthogonal
    /// neighbour starts a swap. Tapping any other item moves the highlight there.
    /// </summary>
    public void select(DiamondItem obj){
        
        int time = int.Parse (leftTime.Split ('|') [0]);
        if (time <= 0 || !canSelect || isShowExitUI)
            return;
        if (selectedDiamond == null) {
            selectedDiamond = obj;
            selectedDiamond.doRed ();                            
        } else{
            if (selectedDiamond == obj)
                return;
            if (isNear (selectedDiamond, obj)) {
                StartCoroutine (startExchangeAndCheck2(obj, selectedDiamond));                         
            } else {
                selectedDiamond.backColor ();
                selectedDiamond = obj;
                selectedDiamond.doRed ();
            }
        }
    }

    /// <summary>
    /// Records both cells before swapping; checkHonAndVerticalCanClear uses them to keep a line
    /// item at a swapped cell. With no run, the items swap back and taps are re-enabled. With a
    /// run, canSelect stays false until the last adjustMatrix2 coroutine finishes.
    /// </summary>
    IEnumerator startExchangeAndCheck2(DiamondItem obj, DiamondItem d2){
        canSelect = false;
        moveFromPos = new Vector2(d2.rowIndex, d2.colIndex);
        moveToPos = new Vector2(obj.rowIndex, obj.colIndex);
        swapDiamonds (obj, d2);
        selectedDiamond.backColor ();
        selectedDiamond = null;     
        yield return new WaitForSeconds (ttt_time);
        bool clear = false;
        if (checkHonAndVerticalCanClear (false)) {
            clear = true;
        }
        if (!clear) {
            swapDiamonds (obj, d2);
            yield return new WaitForSeconds (ttt_time);
            canSelect = true;
        }
    }


    /// <summary>
    /// Adds a line item and everything its line reaches to clearItems. A Horizontal item takes its
    /// row, a Vertical item its column, and any other type both. Line items reached along the way
    /// expand recursively. The Contains check at the top stops repeats and cycles. isSpeClear and
    /// isVerticalClear later choose the effect prefab and its rotation in adjustMatrix2.
    /// </summary>
    void clearHOrVByDiamond(DiamondItem t,List<DiamondItem> clearItems){
        if (clearItems.Contains (t))
            return;
        clearItems.Add (t);
        if (t.sType == SpeacialType.Horizontal) {
            int rowIndex = t.rowIndex;
            for (int i = 0; i < Col; i++) {
                int index = rowIndex * Col + i;
                DiamondItem ttt=diamonds[index];
                ttt.isSpeClear = true;
                if (!clearItems.Contains (diamonds [index])) {
                    if (ttt.IsLine) {                        
                        clearHOrVByDiamond (ttt, clearItems);
                    }else                    
                        clearItems.Add (ttt);
                }
            }
        }else if(t.sType==SpeacialType.Vertical){
            int colIndex = t.colIndex;
            for (int i = 0; i < Row; i++) {
                int index = i * Col + colIndex;
                DiamondItem ttt=diamonds[index];
                ttt.isSpeClear = true;
                ttt.isVerticalClear = true;
                if (!clearItems.Contains (diamonds [index])) {
                    if (ttt.IsLine) {
                        clearHOrVByDiamond (ttt, clearItems);
                    }else          
                        clearItems.Add (ttt);
                }
            }
        }else{
            int rowIndex = t.rowIndex;
            for (int i = 0; i < Col; i++) {
                int index = rowIndex * Col + i;
                DiamondItem ttt=diamonds[index];
                ttt.isSpeClear = true;
                if (!clearItems.Contains (diamonds [index])) {
                    if (ttt.IsLine) {
                        clearHOrVByDiamond (ttt, clearItems);
                    }else
                        clearItems.Add (ttt);
                }
            }

            int colIndex = t.colIndex;
            for (int i = 0; i < Row; i++) {
                int index = i * Col + colIndex;
                DiamondItem ttt=diamonds[index];
                ttt.isSpeClear = true;
                ttt.isVerticalClear = true;
                if (!clearItems.Contains (diamonds [index])) {
                    if (ttt.IsLine) {
                        clearHOrVByDiamond (ttt, clearItems);
                    }else
                        clearItems.Add (ttt);
                }
            }
        }
    }

    /// <summary>
    /// A run of 5 or more becomes All. Otherwise Random.Range(1, 3) gives 1 or 2, picking
    /// Horizontal or Vertical evenly.
    /// </summary>
    void setLineType(DiamondItem ttt,int count){
        if (count >= 5) {
            ttt.sType = SpeacialType.All;
            return;
        }

        int result = Random.Range (1, 3);
        switch (result) {
        case 1:
            ttt.sType = SpeacialType.Horizontal;
            break;          
        case 2:
            ttt.sType = SpeacialType.Vertical;
            break;
        }
    }

    /// <summary>
    /// Scans rows, then columns, for maximal runs of equal diamondId, adding into one shared
    /// clearItems so an item in both a row and a column run is cleared once. For each run of at
    /// least clearNum: if it holds line items, the plain items are cleared and each line expands;
    /// if it is exactly clearNum long, all of it goes. A longer run keeps one item as a new line
    /// item and clears the rest. The kept item is a swapped cell when the run has one, otherwise
    /// the middle.
    /// </summary>
    bool checkHonAndVerticalCanClear(bool automatic = true){
        List<DiamondItem> clearItems = new List<DiamondItem>();
        bool canClear = false;
        int fromIndex = (int)(moveFromPos.x * Col + moveFromPos.y);
        int toIndex = (int)(moveToPos.x * Col + moveToPos.y);
        bool haveSpecial = false;
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col - 2; j++) {
                int index = i * Col + j;
                List<DiamondItem> sameItems = new List<DiamondItem>();
                sameItems.Add(diamonds[index]);
                for (int k = j + 1; k < Col; k++) {
                   int index2 = i * Col + k;
                    if (diamonds [index2].diamondId == diamonds [index].diamondId) {
                        sameItems.Add (diamonds [index2]);                                        
                    } else {
                        break;
                    }
                }
                // Jumps j to the last item of the run, so the loop's j++ starts at the next id.
                // With A A A B, j goes from 0 to 2, then to 3.
                j+=sameItems.Count-1;
                if (sameItems.Count >= clearNum) {
                    canClear = true;
                     List<DiamondItem> cTtems = HaveLine (sameItems);
                    if(cTtems.Count>0){                        
                        haveSpecial=true;
                        foreach (DiamondItem tRItem in sameItems) {
                            if (!tRItem.IsLine&&!clearItems.Contains (tRItem))
                                clearItems.Add (tRItem);
                        }
                        foreach (DiamondItem tRItem in cTtems) {
                            clearHOrVByDiamond(tRItem,clearItems);
                        }
                    }else if (sameItems.Count == clearNum) {
                        foreach (DiamondItem tRItem in sameItems) {
                            if (!clearItems.Contains (tRItem))
                                clearItems.Add (tRItem);
                        }
                    }else if(HaveIndex(toIndex,sameItems)||HaveIndex(fromIndex,sameItems)){
                        for (int m = 0; m < sameItems.Count; m++) {
                            DiamondItem tRItem = sameItems [m];
                            int index3=tRItem.rowIndex * Col + tRItem.colIndex;
                            if (index3==toIndex||index3==fromIndex) {
                                setLineType (tRItem,sameItems.Count);                                                 
                                tRItem.IsLine = true;
                            } else {
                                if (!clearItems.Contains (tRItem))
                                    clearItems.Add (tRItem);

                            }
                        }
                    }else{
                        // Middle by integer division: a run of 4 keeps index 2, and a run of 5
                        // also keeps index 2.
                        int index4=(int)(sameItems.Count/2);
                        for (int m = 0; m < sameItems.Count; m++) {
                            DiamondItem tRItem = sameItems [m];
                            if (m == index4) {
                                setLineType (tRItem,sameItems.Count);                                                 
                                tRItem.IsLine = true;
                            } else {
                                if (!clearItems.Contains (tRItem))
                                    clearItems.Add (tRItem);
                            }
                        }
                    }
                }
            }
        }
        for (int i = 0; i < Col; i++) {
            for (int j = 0; j < Row - 2; j++) {
                int index = j * Col + i;
                List<DiamondItem> sameItems = new List<DiamondItem>();
                sameItems.Add(diamonds[index]);
                for (int k = j + 1; k < Row; k++) {
                    int index2 = k * Col + i;
                    if (diamonds [index2].diamondId == diamonds [index].diamondId) {
                        sameItems.Add (diamonds [index2]);                                        
                    } else {
                        break;
                    }
                }
                j+=sameItems.Count-1;
                if (sameItems.Count >= clearNum) {
                    canClear = true;                    
                    List<DiamondItem> cTtems = HaveLine (sameItems);  
                    if (cTtems.Count > 0) {
                        foreach (DiamondItem tRItem in sameItems) {
                            if (!tRItem.IsLine && !clearItems.Contains (tRItem))
                                clearItems.Add (tRItem);
                        }
                        foreach (DiamondItem tRItem in cTtems) {
                            clearHOrVByDiamond (tRItem, clearItems);
                        }
                    } else if (sameItems.Count == clearNum) {
                        foreach (DiamondItem tRItem in sameItems) {
                            if (!clearItems.Contains (tRItem))
                                clearItems.Add (tRItem);
                        }
                    }else if (HaveIndex(toIndex,sameItems)||HaveIndex(fromIndex,sameItems)) {                    
                        for (int m = 0; m < sameItems.Count; m++) {
                            DiamondItem tRItem = sameItems [m];
                            int index3=tRItem.rowIndex * Col + tRItem.colIndex;
                            if (index3==toIndex||index3==fromIndex) {
                                setLineType (tRItem,sameItems.Count);                                                 
                                tRItem.IsLine = true;
                            } else {
                                if (!clearItems.Contains (tRItem))
                                    clearItems.Add (tRItem);
                            }
                        }
                    }else{
                        int index4=(int)(sameItems.Count/2);
                        for (int m = 0; m < sameItems.Count; m++) {
                            DiamondItem tRItem = sameItems [m];
                            if (m == index4) {
                                setLineType (tRItem,sameItems.Count);                                                  
                                tRItem.IsLine = true;
                            } else {
                                if (!clearItems.Contains (tRItem))
                                    clearItems.Add (tRItem);
                            }
                        }
                    }
                }
            }
        }
        // The first clear after a player swap scores at combo 1. Each refill that leads to another
        // clear raises it by one.
        if (canClear) {
            if(automatic){
                int count = int.Parse (combo.Split ('|') [0]);
                count++;
                combo = count + "|";
            }else{
                combo = "1|";
            }
            clearList (clearItems, haveSpecial);
        } else if (automatic) {            
            int count = int.Parse (combo.Split ('|') [0]);
            if (count >= 2) {
                GameObject rr = (GameObject)Instantiate (comboEff);
                rr.transform.SetParent (transform, false);
                if (count >= 6)
                    count = 6;
                string str = "ClearGameImgs/combo_" + (count - 1);
                print (str);
                int n = count - 1;
                AppGlobal.UM.playAudio (effClips[n],false);                
                Image img = rr.GetComponent<Image> ();
                img.overrideSprite = Resources.Load<Sprite> (str);
                img.SetNativeSize ();
                Sequence sequence = DOTween.Sequence ();
                sequence.Append (img.GetComponent<RectTransform> ().DOScale (3f, 1f));
                sequence.Join (img.transform.DOBlendableLocalMoveBy (new Vector2 (0, 100), 2f));                
                sequence.Join (img.DOFade (0f,2f));
                sequence.OnComplete (() => {
                    Destroy (rr);
                });
            }
        }     
        return canClear;
	}

    /// <summary>
    /// Compares against each item's current flat index, so the -7 sentinel never matches.
    /// </summary>
    bool HaveIndex(int index,List<DiamondItem> tRItems)
    {
        for (int i = 0; i < tRItems.Count; i++) {
            DiamondItem t = tRItems [i];
            int index3=t.rowIndex * Col + t.colIndex;
            if (index == index3)
                return true;
        }
        return false;    
    }

    /// <summary>
    /// Returns the run's line items in run order, or an empty list.
    /// </summary>
    List<DiamondItem> HaveLine(List<DiamondItem> tRItems){
        List<DiamondItem> result = new List<DiamondItem>();
        for (int i = 0; i < tRItems.Count; i++) {
            DiamondItem t = tRItems [i];
            if (t.IsLine) {             
                result.Add (t);
            }
        }
        return result;
    }

    /// <summary>
    /// Only orthogonal neighbours count; diagonal pairs return false.
    /// </summary>
    bool isNear(DiamondItem o1,DiamondItem o2){
        if (o1.rowIndex == o2.rowIndex && Mathf.Abs (o1.colIndex - o2.colIndex) == 1)
            return true;
        if (o1.colIndex == o2.colIndex && Mathf.Abs (o1.rowIndex - o2.rowIndex) == 1)
            return true;
        return false;
    }

    /// <summary>
    /// Both slots are read before the row and column fields change. Swapping the list slots and the
    /// fields together keeps the slot-index rule, and movePos then sends each item to its new cell.
    /// </summary>
    void swapDiamonds(DiamondItem o1,DiamondItem o2){
        int indexOO1 = getIndexByRowAndCol (o1);
        int indexOO2 = getIndexByRowAndCol (o2);
        diamonds [indexOO1] = o2;
        diamonds [indexOO2] = o1;
        int index = o2.rowIndex;
        int index2 = o2.colIndex;
        o2.rowIndex = o1.rowIndex;
        o2.colIndex = o1.colIndex;
        o1.rowIndex = index;
        o1.colIndex = index2;
        o1.movePos (false);
        o2.movePos (false);
    }

    int getIndexByRowAndCol(DiamondItem o1){
        return o1.rowIndex * Col + o1.colIndex;
    }

    int getIndexByRowAndCol2(DiamondItem2 o1){
        return o1.rowIndex * Col + o1.colIndex;
    }

    /// <summary>
    /// Starts one adjustMatrix2 per item, each 0.001 s later than the one before. Only the last,
    /// with the longest delay, gets finish = true and runs the cascade step. spe leaves the delay
    /// unchanged.
    /// </summary>
    void clearList(List<DiamondItem> items,bool spe){        
        int i = 0;                   
        float time = 0.001f;
        if (spe)
            time = 0.001f;
        for (i = 0; i < items.Count; i++) {
            DiamondItem item=items[i];
            bool yy = false;
            if (i == items.Count - 1)
                yy = true;                                 
            StartCoroutine (adjustMatrix2 (item,time* i,yy));
        }
    }

    /// <summary>
    /// Reads rowIndex after the wait, so shifts made by earlier coroutines in the same column are
    /// already applied. Because of that, each removal pulls down the correct items above it.
    /// </summary>
    IEnumerator adjustMatrix2(DiamondItem item,float time,bool finish){      
        canSelect = false;
        yield return new WaitForSeconds (time);
        int row = item.rowIndex;
        int col = item.colIndex;
        int index = getIndexByRowAndCol (item);
        Vector3 need_pos = item.transform.position;

        int temp_needI = 0;
        bool rotate = false;
        // Items reached by a line use skillPre[1], and others skillPre[0]. The effect is turned 90
        // degrees for column hits.
        if (item.isSpeClear) {
            temp_needI = 1;
            if (item.isVerticalClear) {
                rotate = true;
            }
        }
        Destroy (item.gameObject);
        diamonds [index] = null;
        AppGlobal.UM.playAudio (effClips[6],false);
        GameObject skillPar=(GameObject)Instantiate(skillPre[temp_needI]);
        skillPar.transform.SetParent(transform,false);
        skillPar.transform.position = need_pos;
        if(rotate)
             skillPar.transform.eulerAngles = new Vector3(0,0,90);
        Destroy (skillPar, 0.6f);
        // Moves every item above the cleared cell down one slot. Clearing row 3 in a 6-row board
        // moves rows 4 and 5 to 3 and 4, which leaves the top slot for the new item.
        for (int i = row + 1; i < Row; i++) {
            DiamondItem it = diamonds [i * Col + col];
            it.rowIndex--;
            int index2 = it.rowIndex * Col + it.colIndex;
            diamonds [index2] = it;
        }
        DiamondItem it2 = Instantiate (itemPre.gameObject).GetComponent<DiamondItem> ();
        it2.transform.SetParent (transform, false);
        it2.setColor (getRandomColor ());
        // Spawns above the board at row Row + colClearNums[col], so the first refill in a column
        // starts at row 6 and the second at row 7. They stay hidden until updatePos.
        it2.transform.localPosition = new Vector3 (initPos.x + col * gap, initPos.y + (Row+colClearNums[col]) * gap,0);                         
        it2.rowIndex = Row - 1;
        it2.colIndex = col;
        int index3 = getIndexByRowAndCol (it2);
        diamonds [index3] = it2;
        it2.gameObject.SetActive (false);
        colClearNums [col] = colClearNums [col] + 1;

        // Adds scoreOfEveryBall times combo, for example 15 * 2 = 30. A floating copy of the
        // number flies to scoreText over 1 s.
        int _combo = int.Parse (combo.Split ('|') [0]);

        int score = int.Parse (scoreOfEveryBall.Split ('|') [0]);

        string socreStr = (score * _combo) + "|";
        scoreManager.addScore (socreStr);        
        scoreText.text = scoreManager.getScore ();

        GameObject textGameObj = Instantiate(scorePre.gameObject);
        textGameObj.GetComponent<Text>().text = (score * _combo).ToString();
        textGameObj.transform.SetParent(UILayer, false);
        textGameObj.transform.position = need_pos;
        textGameObj.transform.DOMove(scoreText.transform.position, 1,false).OnComplete(()=>{
            Destroy(textGameObj);
        });
        // The last coroutine shows and moves every item, waits, and resets the count for its own
        // column. It clears the swap cells so cascade runs keep their middle item, then checks
        // again with automatic = true to chain combos.
        if(finish){
            updatePos();
            yield return new WaitForSeconds (ttt_time);     

            colClearNums [col] = 0;                               
            moveToPos = new Vector2(-1, -1);
            moveFromPos = new Vector2(-1, -1);           
            canSelect = true;
            if (!checkHonAndVerticalCanClear(true)) {
                checkHaveStep ();
            }
        }
    }

    /// <summary>
    /// Activates each item, including the hidden refills, and moves it to the cell its row and
    /// column name.
    /// </summary>
    void updatePos(){
        foreach (DiamondItem it2 in diamonds) {
            it2.gameObject.SetActive (true);
            it2.movePos (false);
        }
    }

    /// <summary>
    /// Copies each slot's id and position by list index, which relies on diamonds being in slot
    /// order. It then tries swapping every cell with each of its four neighbours and returns at the
    /// first swap that makes a run.
    /// </summary>
    bool haveStep(){
        for (int i = 0; i < diamonds.Count; i++) {
            DiamondItem item = diamonds [i];
            copyDiamonds [i].diamondId = item.diamondId;
            copyDiamonds [i].rowIndex = item.rowIndex;
            copyDiamonds [i].colIndex = item.colIndex;
        }
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col; j++) {
                int index = i * Col + j;
                DiamondItem2 current = copyDiamonds [index];
                int tempRow = i + 1;
                int tempCol = j;
                if (canClearIfCurrentSwapRowAndCol (current, tempRow, tempCol)) {
                    return true;
                }
                tempRow = i - 1;
                tempCol = j;
                if (canClearIfCurrentSwapRowAndCol (current, tempRow, tempCol)) {
                    return true;
                }                
                tempRow = i;
                tempCol = j - 1;
                if (canClearIfCurrentSwapRowAndCol (current, tempRow, tempCol)) {
                    return true;
                }
                tempRow = i;
                tempCol = j + 1;
                if (canClearIfCurrentSwapRowAndCol (current, tempRow, tempCol)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Neighbours off the board return false. Otherwise the pair is swapped, tested and swapped
    /// back, so copyDiamonds ends unchanged whatever the result.
    /// </summary>
    bool canClearIfCurrentSwapRowAndCol(DiamondItem2 current, int tempRow, int tempCol){
        DiamondItem2 temp = null;
        if (tempRow >= 0 && tempRow < Row && tempCol >= 0 && tempCol < Col) {    
            int index = tempRow * Col + tempCol;
            temp = copyDiamonds [index];
            swapDiamonds2 (current, temp);
            if (canClear ()) {
                swapDiamonds2 (current, temp);
                return true;
            } else {
                swapDiamonds2 (current, temp);
            }
        }
        return false;
    }

    /// <summary>
    /// Same slot and field exchange as swapDiamonds, applied to the copies, with no movement.
    /// </summary>
    void swapDiamonds2(DiamondItem2 o1,DiamondItem2 o2){
        int indexOO1 = getIndexByRowAndCol2 (o1);
        int indexOO2 = getIndexByRowAndCol2(o2);
        copyDiamonds [indexOO1] = o2;
        copyDiamonds [indexOO2] = o1;
        int index = o2.rowIndex;
        int index2 = o2.colIndex;
        o2.rowIndex = o1.rowIndex;
        o2.colIndex = o1.colIndex;
        o1.rowIndex = index;
        o1.colIndex = index2;       
    }

    /// <summary>
    /// True if any window of three equal ids exists in a row or column. Every window is scanned
    /// rather than stopping at the first hit.
    /// </summary>
    bool canClear(){
        bool canClear = false;
        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Col - 2; j++) {
                int index = i * Col + j;
                int index2 = i * Col + j + 1;
                int index3 = i * Col + j + 2;
                if (copyDiamonds [index].diamondId == copyDiamonds [index2].diamondId && copyDiamonds [index].diamondId == copyDiamonds [index3].diamondId) {
                    canClear = true;
                }
            }
        }

        for (int i = 0; i < Col; i++) {
            for (int j = 0; j < Row - 2; j++) {
                int index=j*Col+i;
                int index2=(j+1)*Col+i;
                int index3=(j+2)*Col+i;
                if((copyDiamonds[index].diamondId==copyDiamonds[index2].diamondId)&&(copyDiamonds[index].diamondId==copyDiamonds[index3].diamondId))
                {
                    canClear=true;
                }
            }
        }
        return canClear;
    }
}
