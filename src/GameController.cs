/*
 * Runs a one-row sliding block puzzle on an 8 by 12 grid. The player drags a horizontal piece left
 * or right within its row, and each real move starts the BlockSetup turn chain. The static grid
 * maps every occupied cell to a child block whose grandparent is the piece root, so every method
 * that moves, clears or drops pieces must keep grid entries and transform positions in step. A
 * turn writes the move into the grid, then DeleteRowAgain alternates gravity and row clearing,
 * HurdleRowsUp pushes a queued row in from below, and the warning and game-over rows are checked.
 * CURRENT_STATE gates input: Controller acts only in PLAY, Item_Magnetic refuses while WATING, and
 * the turn and magnet coroutines hold WATING while they run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Column count. SelectPointMax, the drag clamps and every row scan use it, and a piece's start
    /// column plus its block_type must stay within it.
    /// </summary>
    public static int gridWidth = 8;
    /// <summary>
    /// Row count. Rows 8 and 9 are the warning and game-over rows read by WarningCheck and
    /// EndCheck, so the rows above them are headroom that MoveAllRowsUp can push into.
    /// </summary>
    public static int gridHeight = 12;
    /// <summary>
    /// Static, so it belongs to the type rather than to one component, and ReSetGame is what
    /// empties it. Each cell holds one child block of a piece, and grid[x, y].parent.parent is that
    /// piece's root, which carries the Tetromino component.
    /// </summary>
    public static Transform[,] grid = new Transform[gridWidth, gridHeight];

    //---------------------------------- 全域

    public Animator camera_animator;
    public ScreenManager screen_manager;
    public UIPop popup_manager;
    /// <summary>
    /// NONE before a game, PLAY while drags are accepted, WATING while a turn or magnet coroutine
    /// runs, FINISH after game over; Controller and Item_Magnetic read it to refuse input.
    /// </summary>
    public GAME_EVENT_TYPE CURRENT_STATE;
    /// <summary>
    /// Supplies incoming rows: LineReturn(CurrentScore) in normal play, TutorialLineReturn and
    /// MakeTutorialBlock for the scripted tutorial.
    /// </summary>
    public Leveling Level;
    public Text UI_BestScore;
    public Text UI_CurrentScore;
    public Transform UI_ComboBox;
    public Transform UI_Score;
    /// <summary>
    /// BlockSetup enables it the first time the score passes the stored best in a game; ReSetGame
    /// disables it and hides its Light child.
    /// </summary>
    public Animator UI_BestTrophy;
    public GameObject UI_WarningArea;
    /// <summary>
    /// Indexed by Tutorial_Turn_Counter: StartToturialHurdleUpdate shows entry 0, and BlockSetup
    /// shows entries 1 to 3 after each tutorial move.
    /// </summary>
    public List<GameObject> UI_Tutorial_Cover;   //0 第二格左 1 第二格右 2 第三格左 3 第三格右 4第三格下
    public Transform UI_Magnetic;
    public Transform UI_Magnetic_Get;
    public Transform UI_Magnetic_Item_Btn;
    public Transform UI_Magnetic_Explain;
    /// <summary>
    /// Indexed by block_type - 1 to swap in the cracked look of a hard piece.
    /// </summary>
    public List<Sprite> Hard_image_second = new List<Sprite>(); //硬质方块第二张
    /// <summary>
    /// Indexed by ComboCounter - 2, so entry 0 is used for a combo of 2, and combos 2 to 11 read
    /// ten entries.
    /// </summary>
    public List<Sprite> TextEffect_image = new List<Sprite>();   //黃字圖片
    /// <summary>
    /// Indexed by ComboCounter - 1 for combos up to 30, so thirty entries are read.
    /// </summary>
    public List<Sprite> ComboNumber_image = new List<Sprite>();   //額外加分圖片

    /// <summary>
    /// Running best for display: CountTo raises it as soon as the live score passes it, while
    /// Entity.BestScore keeps the stored best until GameFinalActive saves a new one.
    /// </summary>
    public int BestScore;
    /// <summary>
    /// Changes only when a CountTo finishes, so it lags the on-screen count by about 0.3 seconds.
    /// </summary>
    public int CurrentScore;
    /// <summary>
    /// Bar under the dragged piece; Controller sizes it to block_type cells and moves it with the
    /// piece's x.
    /// </summary>
    public Transform MoveGuide;
    /// <summary>
    /// Easing curve for the falls in BlockDownSetup.
    /// </summary>
    public AnimationCurve anicurve;

    private int numberOfRowsThisTurn;
    /// <summary>
    /// True only between a valid press on a piece and the release; the drag step moves SelectBlock
    /// only while it is set.
    /// </summary>
    private bool DragAble;
    /// <summary>
    /// Root of the piece being dragged. While it is non-null a new pick is refused, until the turn
    /// or a cancel path sets it back to null.
    /// </summary>
    private GameObject SelectBlock;    //取得的方塊資訊
    /// <summary>
    /// Exclusive upper bound on the start column: the drag clamps x to SelectPointMax - 1. Every
    /// reset puts it back to gridWidth, which the range calculation on the next press relies on.
    /// </summary>
    private int SelectPointMax = gridWidth; //選取可移動最大值
    /// <summary>
    /// Inclusive lower bound on the start column, reset to 0 after each move.
    /// </summary>
    private int SelectPointMin;    //選取可移動最小值
    /// <summary>
    /// The drag adds the pointer's horizontal travel since this point to FirstBlockPoint.x.
    /// </summary>
    private Vector2 FirstSelectPoint;  //第一次點選地點
    /// <summary>
    /// Also marks where BlockSetup clears the old grid cells and where a rejected tutorial move is
    /// put back.
    /// </summary>
    private Vector2 FirstBlockPoint; //選取方塊第一次座標
    /// <summary>
    /// Rows cleared in the current DeleteRowAgain pass; DeleteRowAgain repeats while it is above
    /// zero.
    /// </summary>
    private int Delete_Line_Counter; //被刪除的層數為多少
    /// <summary>
    /// True until the player accepts a continue; EndAction offers the continue popup only while it
    /// is true.
    /// </summary>
    private bool IsContinue = true;   //判斷是否為再玩一次
    private bool GameOverFlag;    //判斷遊戲是否結束
    /// <summary>
    /// Counts cleared rows across consecutive turns, not per turn: each full row adds one, and
    /// BlockSetup resets it to 0 after a turn that clears nothing. Example: turns clearing 2, then
    /// 1, then 0 rows leave 2, 3, then 0.
    /// </summary>
    private int ComboCounter; //連擊次數
    /// <summary>
    /// Half-transparent copy left at the picked piece's start position while dragging; destroyed on
    /// release or reset.
    /// </summary>
    private GameObject FakeBlock;  //假方塊
    /// <summary>
    /// Frontier of pieces hit by a blast that BombBlockFinder still has to examine.
    /// </summary>
    private List<GameObject> DeleteBombBlock = new List<GameObject>();  //儲存爆炸連鎖要刪除的方塊
    /// <summary>
    /// Every piece reached by the current blast chain; DeleteRow removes or cracks them at the end
    /// of a pass.
    /// </summary>
    private List<GameObject> DeleteBombBlockAll = new List<GameObject>();  //儲存爆炸連鎖要刪除的方塊

    /// <summary>
    /// Queue of incoming rows, each a list of piece objects below the board. HurdleRowsUp seats the
    /// front row into grid row 0 once two rows are queued.
    /// </summary>
    private List<List<GameObject>> HurdleList = new List<List<GameObject>>(); //座標障礙

    //任務

    private bool Combo5_GetItem = true;
    /// <summary>
    /// Each combo reward (at 5, 15 and 30) is granted at most once per game; ReSetGame sets all
    /// three back to true.
    /// </summary>
    private bool Combo15_GetItem = true;
    private bool Combo30_GetItem = true;


    //------------------------------ 教學關卡

    private bool Tutorial_Flag;
    private int Tutorial_Counter; //判斷lose是否出現
    /// <summary>
    /// Number of tutorial moves completed. It selects the column the next move must land on, how
    /// many rows follow it and which piece is lit next.
    /// </summary>
    private int Tutorial_Turn_Counter; //教學方塊
    /// <summary>
    /// Set by AllClearHurdleUpdate when it had to push a row in, telling AllClearAgain to settle
    /// and check again.
    /// </summary>
    private bool AllClearAgain_flag;  //是否繼續Allclear

    /// <summary>
    /// Magnet items held. Item_Get_Magnetic_Act adds to it, and each use in Item_Magnetic_Act
    /// spends one.
    /// </summary>
    private int Item_Magnetic_Total; //吸鐵器總數






    // Use this for initialization
    void Awake () {
		
		// Caps rendering at 60 frames per second; Controller runs once per frame from Update.
		Application.targetFrameRate = 60;		

    }
	void Start(){
		// Shows the stored best before any game runs.
		UI_BestScore.text = Entity.BestScore+"";
		BestScore = Entity.BestScore;

		// NONE makes Controller ignore presses until a start coroutine sets PLAY.
		CURRENT_STATE = GAME_EVENT_TYPE.NONE;
	}

    //遊戲開始方法
    public void StartGame()
    {
        // IsTutorial 0 marks a player who has not seen the tutorial. Writing 100 to both Entity
        // and PlayerPrefs sends later calls to the normal branch, also after the app restarts.
        // StartGame does not clear the grid, so it expects an empty board.
        if (Entity.IsTutorial == 0)
        {
            StartCoroutine(StartToturialHurdleUpdate());
            Entity.IsTutorial = 100;
            PlayerPrefs.SetInt("IsTutorial", 100);
        }
        else {
            StartCoroutine(StartHurdleUpdate());
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Input is polled every frame instead of through UI events.
        Controller();
    }

    //重新教學模式

    public void DoTutorial()
    {
        // false resets without starting play, so the tutorial coroutine is the only thing filling
        // the board.
        ReSetGame(false);
        StartCoroutine(StartToturialHurdleUpdate());
    }

    //遊戲初始化
    public void ReSetGame(bool now)
    {
        //flag 初始化

        CURRENT_STATE = GAME_EVENT_TYPE.NONE;
        // These values must match the reset done at the end of every turn; SelectPointMax in
        // particular must be back at gridWidth.
        SelectBlock = null;
        FirstSelectPoint = Vector2.zero;
        FirstBlockPoint = Vector2.zero;
        SelectPointMax = gridWidth;
        SelectPointMin = 0;
        Delete_Line_Counter = 0;
        ComboCounter = 0;
        GameOverFlag = false;

        DeleteBombBlock.Clear();
        DeleteBombBlockAll.Clear();
        UI_WarningArea.SetActive(false);
        UI_BestTrophy.enabled = false;
        UI_BestTrophy.gameObject.transform.Find("Light").gameObject.SetActive(false);
        // A new game gets its one continue offer back.
        IsContinue = true;

        //教學模式初始化

        Tutorial_Flag = false;
        Tutorial_Counter = 0;
        Tutorial_Turn_Counter = 0;
        AllClearAgain_flag = false;

        Item_Magnetic_Total = 0;

        CurrentScore = 0;
        // The display best returns to the stored best, which drops any unsaved running best from
        // the last game.
        BestScore = Entity.BestScore;
        Entity.CurrentScore = 0;

        //任務初始化
        Combo5_GetItem = true;
        Combo15_GetItem = true;
        Combo30_GetItem = true;


        //UI
        UI_BestScore.text = Entity.BestScore + "";
        UI_CurrentScore.text = CurrentScore + "";
		
		print("更新分数2");

        Destroy(FakeBlock);
        FakeBlock = null;

        // A zero-duration DOFade hides the button's lit overlay at once, since the item count is
        // back to zero.
        UI_Magnetic_Item_Btn.Find("BtnItemMagetic_On").GetComponent<Image>().DOFade(0f, 0f);
        UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>().text = Item_Magnetic_Total + "";
        UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("Default");

        // Covers are hidden and set to alpha 0, so the next DOFade(1) fades them in from nothing.
        for (int i=0; i< UI_Tutorial_Cover.Count;i++)
        {
            UI_Tutorial_Cover[i].SetActive(false);
            UI_Tutorial_Cover[i].GetComponent<CanvasGroup>().alpha = 0;
        }

        // Queued incoming rows that never reached the board are destroyed, and the queue is
        // emptied so HurdleRowsUp starts fresh.
        for (int i = 0; i < HurdleList.Count; i++)
        {
            for (int j = 0; j< HurdleList[i].Count; j++)
            {
                if (HurdleList[i][j] != null)
                {
                    Destroy(HurdleList[i][j]);
                }
            }
        }
        HurdleList.Clear();

        //清除畫面方塊
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                // Destroy targets the piece root, which is reached once for each cell it covers;
                // every cell is nulled so the static grid starts empty for the next game.
                if (grid[x, y] != null && grid[x, y].gameObject != null)
                {
                    Destroy(grid[x, y].parent.parent.gameObject);
                }
                grid[x, y] = null;
            }
        }

        //教學相關訊號重置

        Level.ResetTutorial();


        //遊戲開始檢查
        if (now)
        {
            // true starts a normal game directly; DoTutorial passes false and starts the tutorial
            // chain itself.
            StartCoroutine(StartHurdleUpdate());
        }
     
    }

    //重新開始

    public void ReStart()
    {
        StartCoroutine(ReStartAction());
    }

    /// <summary>
    /// Restart animation: after half a second every piece is flung upward with physics, one after
    /// another, then ReSetGame(true) destroys them and begins a new game.
    /// </summary>
    IEnumerator ReStartAction()
    {
        yield return new WaitForSeconds(0.5f);
        var _all_block = new List<GameObject>();
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    // Collects piece roots and turns off each cell's collider so the Controller
                    // raycast cannot pick blocks in flight; Distinct below removes the repeats
                    // that come from multi-cell pieces.
                    _all_block.Add(grid[x, y].parent.parent.gameObject);
                    grid[x, y].GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }
        _all_block = _all_block.Distinct().ToList();

        //音效

        SoundManager.Instance.GameSound(Random.Range(1, 3));
        // Pieces launch in reverse scan order, so the top rows go first, 0.05 s apart.
        // sortingOrder 28/27 draws them above the board, an upward impulse of 20 to 22 with
        // gravityScale 6 throws them up and off, and the sprites fade after 0.7 s.
        for (int i = _all_block.Count - 1; i >= 0; i--)
        {
            var _block_sprite = _all_block[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>();
            var _block_sprite_shadow = _all_block[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>();
            _block_sprite.sortingOrder = 28;
            _block_sprite_shadow.sortingOrder = 27;
            _block_sprite_shadow.gameObject.SetActive(true);
            _all_block[i].AddComponent<Rigidbody2D>();
            _all_block[i].GetComponent<Rigidbody2D>().gravityScale = 6f;
            _all_block[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f, 4f), Random.Range(20f, 22f)), ForceMode2D.Impulse);
            _all_block[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
            _block_sprite.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
            _block_sprite_shadow.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
            yield return new WaitForSeconds(0.05f);
            // A sound plays on every fourth piece rather than on each one; with 20 pieces that is
            // at i = 16, 12, 8, 4 and 0.
            if (i % 4 == 0)
            {
                SoundManager.Instance.GameSound(Random.Range(1, 3));
            }
        }


        // Waits for the last fades before ReSetGame destroys the objects, which the grid still
        // references until then.
        yield return new WaitForSeconds(1f);
        ReSetGame(true);

    }


    //滑鼠點選控制器
    void Controller()
    {
        //取得滑鼠滑動位置
        Vector2 _pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zero-length ray at the pointer with layer mask 1, so only colliders on layer 0 are hit;
        // the press branch below reads the hit.
        Ray2D _touch = new Ray2D(_pos, Vector2.zero);
        RaycastHit2D _hit = Physics2D.Raycast(_touch.origin, _touch.direction, 0, 1);



        //滑鼠滑動範圍判斷
        if (Input.GetMouseButtonDown(0))
        {
            //關閉拖拉方塊功能
            if ((SelectBlock != null) || CURRENT_STATE != GAME_EVENT_TYPE.PLAY)
            {
                // A second press while a piece is held, or any press outside PLAY, is ignored.
                // WATING during a turn is what makes this an input lock.
                return;
            }

           //如果有opoup在開啟狀態，則拖拉方塊功能不執行
            if (popup_manager.PopupObjs[(int)POP_EVENT_TYPE.PAUSE].activeSelf == true || popup_manager.PopupObjs[(int)POP_EVENT_TYPE.RATE_US].activeSelf)
            {
                // An open pause or rate popup also blocks picking.
                return;
            }

            if (_hit.collider != null)
            {
                // On the first tutorial move only the piece whose root sits at x 5 can be picked,
                // matching the piece lit by StartToturialHurdleUpdate.
                if (Tutorial_Flag == true && Tutorial_Turn_Counter == 0 && Mathf.Floor(_hit.transform.parent.parent.position.x) != 5)
                {
                    return;
                }
            }
            

            // y >= 0 excludes queued incoming rows, which sit below row 0.
            if (_hit.collider != null && _hit.transform.gameObject.tag == "Block" && _hit.transform.position.y >= 0)
            {
                FirstSelectPoint = _pos;
                DragAble = true;
                SelectBlock = _hit.transform.parent.parent.gameObject;
                // FirstBlockPoint is the piece's leftmost cell, because BlockSetup clears the old
                // cells from it rightward.
                FirstBlockPoint = SelectBlock.transform.position;


                //產生假方塊
                FakeBlock = Instantiate(SelectBlock, SelectBlock.transform.position, SelectBlock.transform.rotation);
                // A zero-duration DOFade sets the ghost to 40% alpha at once, and sortingOrder 2
                // sets its draw layer.
                FakeBlock.transform.Find("BlockImage").GetComponent<SpriteRenderer>().DOFade(0.4f, 0f);
                FakeBlock.transform.Find("BlockImage").GetComponent<SpriteRenderer>().sortingOrder = 2;

                //教學方塊
                if (Tutorial_Flag == true)
                {
                    // The clone copies the tutorial highlight, so it is switched off on the ghost.
                    FakeBlock.transform.Find("Tuto_light").gameObject.SetActive(false);
                }


                //移動指示位子設定
                MoveGuide.position = new Vector3(SelectBlock.transform.position.x, MoveGuide.position.y, 0);
                // A piece of width block_type covers columns x to x + block_type - 1. Scaling the
                // guide child to block_type and shifting it by (block_type - 1) * 0.5 centres it
                // over those cells; a width of 3 gives scale 3 and offset 1.
                MoveGuide.GetChild(0).localScale = new Vector3(SelectBlock.GetComponent<Tetromino>().block_type, MoveGuide.GetChild(0).localScale.y, 0);
                MoveGuide.GetChild(0).localPosition = new Vector3((SelectBlock.GetComponent<Tetromino>().block_type-1)*0.5f, MoveGuide.GetChild(0).localPosition.y, 0);
                MoveGuide.gameObject.SetActive(true);

                //判斷是否有被卡住的方塊
                int _y_pos_find = (int)Mathf.Round(SelectBlock.transform.position.y);
                // Collects every start column at which the piece would overlap another piece in
                // its row; the piece's own cells do not count as blocking.
                List<int> _find_block = new List<int>();

                // Start columns run from 0 to gridWidth - block_type, for example 0 to 5 for a
                // width-3 piece, so every candidate fits inside the row.
                for( int i = 0; i < gridWidth - SelectBlock.GetComponent<Tetromino>().block_type + 1; i++)
                {
                    bool _find = true;
                    for( int j = 0; j< SelectBlock.GetComponent<Tetromino>().block_type; j++)
                    {
                        if (grid[i+j, _y_pos_find] != null && grid[i + j, _y_pos_find].parent.parent != SelectBlock.transform)
                        {
                            _find = false;
                        }
                    }
                    if (_find == false)
                    {
                        _find_block.Add(i);
                    }
                 
                }

             

                // The nearest blocked start left of the piece sets SelectPointMin one past it, and
                // the nearest blocked start right of it becomes the exclusive SelectPointMax.
                // Example: a width-2 piece at x 3 with another piece on column 6 blocks starts 5
                // and 6, so SelectPointMax is 5 and the piece can slide to x 4 at most.
                if (_find_block.Count != 0)
                {
                    bool _max_find;
                    for (int i = _find_block.Count - 1; i >= 0; i--)
                    {
                        if (_find_block[i] < SelectBlock.transform.position.x)
                        {
                            SelectPointMin = _find_block[i] + 1;
                            break;
                        }
                    }
                    _max_find = true;
                    for (int i = 0; i < _find_block.Count; i++)
                    {
                        if (_find_block[i] > SelectBlock.transform.position.x)
                        {
                            _max_find = false;
                            SelectPointMax = _find_block[i];
                            break;
                        }
                    }
                    // With no blocked start on the right, the limit is the last start that fits,
                    // gridWidth - block_type + 1 exclusive. This relies on SelectPointMax still
                    // holding gridWidth from the last reset.
                    if (_max_find)
                    {
                        SelectPointMax = SelectPointMax - SelectBlock.GetComponent<Tetromino>().block_type + 1;
                    }
                }
                else {
                    // Nothing blocks the row: the same edge limit applies, for example 7 for a
                    // width-2 piece, so it can reach x 6.
                    SelectPointMax = SelectPointMax - SelectBlock.GetComponent<Tetromino>().block_type + 1;
                }
             
            }
        }


        //離開手指執行動作
        if (Input.GetMouseButtonUp(0))
        {
            // The drag and the guide stop on every release, including one that started no pick.
            DragAble = false;
            MoveGuide.gameObject.SetActive(false);
            
            if (SelectBlock == null || CURRENT_STATE != GAME_EVENT_TYPE.PLAY)
            {
                return;
            }

            // The ghost goes away, and the snap below uses the nearest whole column, so a piece
            // dropped between columns rounds to one side.
            Destroy(FakeBlock);
            FakeBlock = null;

            //滑鼠按下取得最後的座標
            SelectBlock.transform.position = new Vector3(Mathf.Round(SelectBlock.transform.position.x),
                                                     SelectBlock.transform.position.y,
                                                     0);

            //教學
            if (Tutorial_Flag == true)
            {
                // Each tutorial move must land on a fixed column: 3, 4, 3, then 4 for turns 0 to
                // 3. A wrong drop puts the piece back and clears the selection without spending a
                // turn.
                bool _failFlag = false;
                if (Tutorial_Turn_Counter == 0 && SelectBlock.transform.position.x != 3)
                {
                    _failFlag = true;
                }
                else if (Tutorial_Turn_Counter == 1 && SelectBlock.transform.position.x != 4)
                {
                    _failFlag = true;
                }
                else if (Tutorial_Turn_Counter == 2 && SelectBlock.transform.position.x != 3)
                {
                    _failFlag = true;
                }
                else if (Tutorial_Turn_Counter == 3 && SelectBlock.transform.position.x != 4)
                {
                    _failFlag = true;
                }

                //教學模式方塊錯誤
                if (_failFlag)
                {
                    SoundManager.Instance.GameSound(0);
                    SelectBlock.transform.position = new Vector3(FirstBlockPoint.x, FirstBlockPoint.y, 0);
                    SelectBlock = null;
                    FirstSelectPoint = Vector2.zero;
                    FirstBlockPoint = Vector2.zero;
                    SelectPointMax = gridWidth;
                    SelectPointMin = 0;
                    Delete_Line_Counter = 0;
                    return;
                }
            }



            //機制1
            if (SelectBlock.transform.position.x == FirstBlockPoint.x && SelectBlock.transform.position.y == FirstBlockPoint.y)
            {
                // A drop on the start column is not a move: the selection is cleared and no turn
                // runs.
                SoundManager.Instance.GameSound(0);
                SelectBlock = null;
                FirstSelectPoint = Vector2.zero;
                FirstBlockPoint = Vector2.zero;
                SelectPointMax = gridWidth;
                SelectPointMin = 0;
                Delete_Line_Counter = 0;
            }
            else {
                // The sound follows the piece type, and bomb is checked before hard.
                if (SelectBlock.GetComponent<Tetromino>().bomb_block)
                {
                    SoundManager.Instance.GameSound(7);
                }
                else if (SelectBlock.GetComponent<Tetromino>().hard_block)
                {
                    SoundManager.Instance.GameSound(8);
                }
                else
                {
                    SoundManager.Instance.GameSound(6);
                }
                // From here BlockSetup owns SelectBlock and clears it when the turn ends; it sets
                // WATING before its first wait, so further presses are refused at once.
                StartCoroutine(BlockSetup());
            }
           

           
        }


        //按住方塊拖拉的動作
        if (DragAble && SelectBlock != null)
        {
            // The piece follows the pointer's horizontal travel since the press, not the pointer
            // itself, so grabbing a piece off-centre does not make it jump. This runs on the same
            // frame as the press, so the first step happens right away.
            float _pos_abs = FirstSelectPoint.x - _pos.x;
            SelectBlock.transform.position = new Vector3(FirstBlockPoint.x - _pos_abs, SelectBlock.transform.position.y, 0);

            // Clamps x to [SelectPointMin, SelectPointMax - 1], which keeps the piece off other
            // pieces and inside the row while dragged.
            if (SelectBlock.transform.position.x < SelectPointMin)
            {
                SelectBlock.transform.position = new Vector3(SelectPointMin, SelectBlock.transform.position.y, 0);
            }
            else if (SelectBlock.transform.position.x > SelectPointMax - 1)
            {
                SelectBlock.transform.position = new Vector3(SelectPointMax - 1, SelectBlock.transform.position.y);
            }

            MoveGuide.position = new Vector3(SelectBlock.transform.position.x, MoveGuide.position.y, 0);
        }

     

    }



    /// <summary>
    /// Starts a normal game with four pushes from below. The first two only fill the queue, so two
    /// rows end up on the board and two stay queued. Clearing and all-clear refills then settle the
    /// board before input opens.
    /// </summary>
    IEnumerator StartHurdleUpdate()
    {
        yield return StartCoroutine(HurdleUpdate());
        yield return StartCoroutine(HurdleUpdate());
        yield return StartCoroutine(HurdleUpdate());
        yield return StartCoroutine(HurdleUpdate());
        yield return StartCoroutine(DeleteRowAgain());
        yield return StartCoroutine(AllClearAgain());

        CURRENT_STATE = GAME_EVENT_TYPE.PLAY;
    }

    /// <summary>
    /// Tutorial start: Level prepares its scripted rows, then come the same four pushes and a
    /// settle. Afterwards cover 0 and the highlight on the piece at cell (5, 1) point the player to
    /// the first move; no all-clear refill runs here.
    /// </summary>
    IEnumerator StartToturialHurdleUpdate()
    {
        Level.MakeTutorialBlock();
        Tutorial_Flag = true;
        yield return StartCoroutine(TutorialHurdleUpdate());
        yield return StartCoroutine(TutorialHurdleUpdate());
        yield return StartCoroutine(TutorialHurdleUpdate());
        yield return StartCoroutine(TutorialHurdleUpdate());
        yield return StartCoroutine(DeleteRowAgain());
        UI_Tutorial_Cover[0].SetActive(true);
        UI_Tutorial_Cover[0].GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        // Expects the scripted rows to leave a piece at (5, 1); an empty cell here would make
        // parent throw.
        grid[5, 1].parent.parent.Find("Tuto_light").gameObject.SetActive(true);
        CURRENT_STATE = GAME_EVENT_TYPE.PLAY;

    }


    /// <summary>
    /// Runs one turn after a drop. The move is written to the grid first, then rows clear and
    /// pieces settle, then a new row (or the tutorial's fixed number) is pushed in and settled
    /// again, and only then are the warning, game over and rewards checked. State stays WATING
    /// throughout and goes back to PLAY only if the game is not over.
    /// </summary>
    IEnumerator BlockSetup()
    {
        CURRENT_STATE = GAME_EVENT_TYPE.WATING;
        if (Tutorial_Flag == true)
        {
            for (int i = 0; i < UI_Tutorial_Cover.Count; i++)
            {
                UI_Tutorial_Cover[i].GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
            }
        }
        // Combo baseline: if no row clears during this turn, ComboCounter will not have grown and
        // is reset below.
        int _before_combo_counter = ComboCounter;
        if (SelectBlock.transform.position.x != FirstBlockPoint.x)
        {
            //清除舊格子
            for (int i = 0; i < SelectBlock.GetComponent<Tetromino>().block_type; i++)
            {
                // Clears block_type cells rightward from the old left column, which expects the
                // piece to occupy one row starting at FirstBlockPoint.
                grid[(int)(FirstBlockPoint.x + i), (int)FirstBlockPoint.y] = null;
            }
            //設置新格子
            foreach (Transform child_block in SelectBlock.transform.Find("Blocks"))
            {
                // New cells come from the children's rounded world positions, since the snap only
                // made the root's x a whole number.
                var _pos = Round(child_block.position);
                if (_pos.y < gridHeight)
                {
                    grid[(int)_pos.x, (int)_pos.y] = child_block;
                }
            }
        }


        // First settle: fills gaps and clears rows formed by the move itself.
        yield return StartCoroutine(DeleteRowAgain());

        //教學
        if (Tutorial_Flag == false) //一般回合
        {
            // Tutorial turn 3 matches no branch and pushes no row; turn 2 adds six scripted rows
            // and then two normal ones.
            yield return StartCoroutine(HurdleUpdate());
        }
        else if (Tutorial_Turn_Counter == 0)   //教學回合
        {
            yield return StartCoroutine(TutorialHurdleUpdate());
        }
        else if (Tutorial_Turn_Counter == 1) {//教學回合
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
        }
        else if (Tutorial_Turn_Counter == 2)
        {   //教學回合
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(TutorialHurdleUpdate());
            yield return StartCoroutine(HurdleUpdate());
            yield return StartCoroutine(HurdleUpdate());
        }
        // Second settle, for rows formed by the pushed-in rows.
        yield return StartCoroutine(DeleteRowAgain());

        if (Tutorial_Flag == false)
        {
            // Skipped during the tutorial.
            yield return StartCoroutine(AllClearAgain());

        }

        // A turn that cleared no row ends the combo.
        if (_before_combo_counter >= ComboCounter) {
            ComboCounter = 0;
        }

        // Compares with the stored best, not the BestScore field, which CountTo has already
        // raised.
        if (Entity.BestScore < CurrentScore && UI_BestTrophy.enabled == false)
        {
            UI_BestTrophy.enabled = true;
        }

        // The warning and game over both read the board after all settling.
        yield return StartCoroutine(WarningCheck());
        yield return StartCoroutine(EndCheck());

        //方塊重置
        SelectBlock = null;
        // This reset must match ReSetGame and the Controller cancel paths; SelectPointMax back at
        // gridWidth is needed for the next range calculation.
        FirstSelectPoint = Vector2.zero;
        FirstBlockPoint = Vector2.zero;
        SelectPointMax = gridWidth;
        SelectPointMin = 0;
        Delete_Line_Counter = 0;
        AllClearAgain_flag = false;

        //紀錄成就

        if (CurrentScore >= 800 && CurrentScore < 1000)
        {
            // Each achievement checks a 200-point band, for example 800 to 999 for the first, and
            // is recorded after a turn whose end score falls inside it.
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_elementary_level_license();
        }

        //記錄
        if (CurrentScore >= 2000 && CurrentScore < 2200)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_junior_level_license();
        }
        if (CurrentScore >= 5000 && CurrentScore < 5200)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_senior_level_license();
        }
        if (CurrentScore >= 7500 && CurrentScore < 7700)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_expert_level_license();
        }
        if (CurrentScore >= 10000 && CurrentScore < 10200)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_master_of_block();
        }
        if (CurrentScore >= 20000 && CurrentScore < 20200)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_god_of_block();
        }



        // FINISH keeps Controller locked while EndAction takes over; this turn does not restore
        // PLAY, and ContinueYesAction or a new game does.
        if (GameOverFlag)
        {
            CURRENT_STATE = GAME_EVENT_TYPE.FINISH;
            StartCoroutine(EndAction());
        }
        else {
            //任務

            if (ComboCounter >= 5 && Combo5_GetItem == true && Tutorial_Flag == false)
            {
                // Started by name so the amount can be passed, and the turn waits for the reward
                // animation, so input stays locked until it ends. Combo 5 grants 1 magnet, 15
                // grants 2 and 30 grants 3, each once per game and never in the tutorial.
                yield return StartCoroutine("Item_Get_Magnetic_Act",1);
                Combo5_GetItem = false;
            }

            if (ComboCounter >= 15 && Combo15_GetItem == true && Tutorial_Flag == false)
            {
                yield return StartCoroutine("Item_Get_Magnetic_Act", 2);
                Combo15_GetItem = false;
            }

            if (ComboCounter >= 30 && Combo30_GetItem == true && Tutorial_Flag == false)
            {
                yield return StartCoroutine("Item_Get_Magnetic_Act", 3);
                Combo30_GetItem = false;
            }
        


        // Input reopens only after the rewards are handed out.
        CURRENT_STATE = GAME_EVENT_TYPE.PLAY;
        }


        _before_combo_counter = 0;

        //教學模式計算
        if (Tutorial_Flag)
        {
            // Each finished tutorial move advances the script: the next piece to move is lit at a
            // fixed cell and the matching cover fades in.
            Tutorial_Turn_Counter +=1;

            if (Tutorial_Turn_Counter == 1)
            {
                // These fixed cells must hold pieces once the scripted rows have settled.
                grid[0, 1].parent.parent.Find("Tuto_light").gameObject.SetActive(true);
            }
            else if (Tutorial_Turn_Counter == 2) {
                grid[2, 1].parent.parent.Find("Tuto_light").gameObject.SetActive(true);
            }
            else if (Tutorial_Turn_Counter == 3)
            {
                grid[6, 4].parent.parent.Find("Tuto_light").gameObject.SetActive(true);
            }

            // After the fourth move the tutorial ends: the magnet item is unlocked in Entity and
            // PlayerPrefs, and ReSetGame(true) starts a normal game, which also clears
            // Tutorial_Flag.
            if (Tutorial_Turn_Counter < 4)
            {
                UI_Tutorial_Cover[Tutorial_Turn_Counter].SetActive(true);
                UI_Tutorial_Cover[Tutorial_Turn_Counter].GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
            }
            else
            {   //開啟吸鐵石
                popup_manager.OpenPopup((int)POP_EVENT_TYPE.ALERT_2);
                Entity.IsItemMagneticAble = 10;
                PlayerPrefs.SetInt("IsItemMagneticAble", 10);
                ReSetGame(true);
            }
        }
       
    }

    /// <summary>
    /// Pushes the board up one row and queues a new row built for the current score. HurdleRowsUp
    /// runs synchronously up to its first wait, so the shift and the seating happen before the Add,
    /// and the new row is not moved on this call. The 0.3 s wait matches the tweens.
    /// </summary>
    IEnumerator HurdleUpdate()
    {
        StartCoroutine(HurdleRowsUp());

        HurdleList.Add(Level.LineReturn(CurrentScore));

        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Same push as HurdleUpdate, but with the tutorial's scripted row; Tutorial_Counter counts
    /// these pushes.
    /// </summary>
    IEnumerator TutorialHurdleUpdate()
    {
        StartCoroutine(HurdleRowsUp());

        HurdleList.Add(Level.TutorialLineReturn());
        Tutorial_Counter++;

        yield return new WaitForSeconds(0.3f);
    }


    /// <summary>
    /// Repeats until rows 0 and 1 both hold a block. Each round may push rows in and then settles,
    /// and settling can clear rows and empty the bottom again.
    /// </summary>
    IEnumerator AllClearAgain()
    {
        // Cleared first so that a round which pushes nothing ends the recursion.
        AllClearAgain_flag = false;
        yield return StartCoroutine(AllClearHurdleUpdate());
        if (AllClearAgain_flag)
        {
            yield return StartCoroutine(DeleteRowAgain());
            yield return StartCoroutine(AllClearAgain());
        }
        yield return null;
    }

    /// <summary>
    /// Both emptiness flags are read before any push. An empty board therefore gets two rows in one
    /// call, and a board with row 0 filled but row 1 empty gets one.
    /// </summary>
    IEnumerator AllClearHurdleUpdate()
    {
        bool _line1 = true;
        bool _line2 = true;
        for (int i = 0; i < gridWidth; i++)
        {
            if (grid[i, 0] != null)
            {
                _line1 = false;
            }
            if (grid[i, 1] != null)
            {
                _line2 = false;
            }
        }

        if (_line2)
        {
            AllClearAgain_flag = true;
            yield return StartCoroutine(HurdleUpdate());
        }

        if (_line1)
        {
            AllClearAgain_flag = true;
            yield return StartCoroutine(HurdleUpdate());
        }
        yield return null;
    }


    /// <summary>
    /// Any block in row 9 ends the game; BlockSetup reads the flag afterwards.
    /// </summary>
    IEnumerator EndCheck()
    {
        bool _gameover_flag = false;
        for (int i = 0; i < gridWidth; i++)
        {
            if (grid[i, 9] != null)
            {
                _gameover_flag = true;
                break;
            }
        }
        GameOverFlag = _gameover_flag;
        yield return null;
    }


    /// <summary>
    /// On the first game over, pieces dim to 40% alpha with staggered delays and the continue popup
    /// opens after 1.1 s, leaving the board in place for ContinueYesAction. Once the continue has
    /// been used, IsContinue is false and the game ends at once.
    /// </summary>
    IEnumerator EndAction()
    {
        //盤面消失
        UI_WarningArea.SetActive(false);
        if (IsContinue)
        {
            List<GameObject> _end_block_list = new List<GameObject>();
            for (int i = 0; i < gridHeight; i++)
            {
                for (int j = 0; j < gridWidth; j++)
                {
                    if (grid[j, i] != null)
                    {
                        _end_block_list.Add(grid[j, i].parent.parent.gameObject);
                    }
                }
            }

            _end_block_list = _end_block_list.Distinct().ToList();
            for (int i = 0; i < _end_block_list.Count; i++)
            {
                _end_block_list[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>().DOFade(0.4f, 0.5f).SetDelay(Random.Range(0, 0.5f));
            }
            yield return new WaitForSeconds(1.1f);
            screen_manager.OpenContinuePop();
        }
        else {
            GameFinal();
        }
    }

    /// <summary>
    /// Accepting the continue uses up the only offer and restores full alpha. Then every piece
    /// touching rows 2 to 7 is removed and the rest settle: rows 0 and 1 stay, and pieces in row 8
    /// and above fall into the freed space. No turn is consumed.
    /// </summary>
    IEnumerator ContinueYesAction()
    {

        IsContinue = false;
        GameOverFlag = false;
        UI_WarningArea.SetActive(false);


        //盤面顯示

        List<GameObject> _end_block_list = new List<GameObject>();
        for (int i = 0; i < gridHeight; i++)
        {
            for (int j = 0; j < gridWidth; j++)
            {
                if (grid[j, i] != null)
                {
                    _end_block_list.Add(grid[j, i].parent.parent.gameObject);
                }
            }
        }
        _end_block_list = _end_block_list.Distinct().ToList();
        for (int i = 0; i < _end_block_list.Count; i++)
        {
            _end_block_list[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).SetDelay(Random.Range(0, 0.5f));
        }


        yield return new WaitForSeconds(1f);

        List<GameObject> _delete_block_list = new List<GameObject>();
        // Scans rows 2 to 7 column by column; a piece is added once for each cell it has there,
        // and Distinct removes the repeats.
        for (int i = 0; i < gridWidth; i++)
        {
            if (grid[i, 2] != null)
            {
                _delete_block_list.Add(grid[i, 2].parent.parent.gameObject);
            }
            if (grid[i, 3] != null)
            {
                _delete_block_list.Add(grid[i, 3].parent.parent.gameObject);
            }
            if (grid[i, 4] != null)
            {
                _delete_block_list.Add(grid[i, 4].parent.parent.gameObject);
            }
            if (grid[i, 5] != null)
            {
                _delete_block_list.Add(grid[i, 5].parent.parent.gameObject);
            }
            if (grid[i, 6] != null)
            {
                _delete_block_list.Add(grid[i, 6].parent.parent.gameObject);
            }
            if (grid[i, 7] != null)
            {
                _delete_block_list.Add(grid[i, 7].parent.parent.gameObject);
            }
        }
       
        _delete_block_list = _delete_block_list.Distinct().ToList();

        SoundManager.Instance.GameSound(Random.Range(1, 3));
        // Each piece's cells are nulled and its colliders turned off before it is flung, so the
        // settle below sees the gap and the pieces cannot be picked.
        for (int i = 0; i < _delete_block_list.Count; i++)
        {
            //清除格子
            foreach (Transform _block in _delete_block_list[i].transform.Find("Blocks"))
            {
                var _pos = Round(_block.position);
                grid[(int)_pos.x, (int)_pos.y] = null;
                _block.GetComponent<BoxCollider2D>().enabled = false;
            }

            var _block_sprite = _delete_block_list[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>();
            var _block_sprite_shadow = _delete_block_list[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>();
            _block_sprite.sortingOrder = 28;
            _block_sprite_shadow.sortingOrder = 27;
            _block_sprite_shadow.gameObject.SetActive(true);
            _delete_block_list[i].AddComponent<Rigidbody2D>();
            _delete_block_list[i].GetComponent<Rigidbody2D>().gravityScale = 6f;
            _delete_block_list[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f, 4f), Random.Range(20f, 22f)), ForceMode2D.Impulse);
            _delete_block_list[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
            _block_sprite.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
            _block_sprite_shadow.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
        }
        // Lets the remaining pieces drop and any full rows clear before play resumes.
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(DeleteRowAgain());


        // Both the screen and the game state return to play.
        screen_manager.CURRENT_SCREEN = SCREEN_EVENT_TYPE.PLAY;
        CURRENT_STATE = GAME_EVENT_TYPE.PLAY;
   
    }

    public void DoContinue()
    {
        StartCoroutine(ContinueYesAction());
    }



    /// <summary>
    /// Ends the game without a continue offer; EndAction calls it once the continue has been used.
    /// </summary>
    public void GameFinal()
    {
        StartCoroutine(GameFinalActive());
    }

    /// <summary>
    /// Same fling as ReStartAction, but each sprite's alpha is first reset to 1 at once, because
    /// EndAction dimmed them. Afterwards the score is compared with the stored best and kept in
    /// Entity; a new best is also written to PlayerPrefs and sent through RecordBoard.
    /// </summary>
    IEnumerator GameFinalActive()
    {
        var _all_block = new List<GameObject>();
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    _all_block.Add(grid[x, y].parent.parent.gameObject);
                    grid[x, y].GetComponent<BoxCollider2D>().enabled = false;
                    grid[x, y].parent.parent.Find("BlockImage").GetComponent<SpriteRenderer>().DOFade(1f, 0f);
                }
            }
        }
        _all_block = _all_block.Distinct().ToList();

        //音效

        SoundManager.Instance.GameSound(Random.Range(1, 3));
        for (int i = _all_block.Count - 1; i >= 0; i--)
        {
            var _block_sprite = _all_block[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>();
            var _block_sprite_shadow = _all_block[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>();
            _block_sprite.sortingOrder = 28;
            _block_sprite_shadow.sortingOrder = 27;
            _block_sprite_shadow.gameObject.SetActive(true);
            _all_block[i].AddComponent<Rigidbody2D>();
            _all_block[i].GetComponent<Rigidbody2D>().gravityScale = 6f;
            _all_block[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f, 4f), Random.Range(20f, 22f)), ForceMode2D.Impulse);
            _all_block[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
            _block_sprite.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
            _block_sprite_shadow.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
            yield return new WaitForSeconds(0.05f);
            if (i % 4 == 0)
            {
                SoundManager.Instance.GameSound(Random.Range(1, 3));
            }
        }


        yield return new WaitForSeconds(0.9f);
        if (CurrentScore > Entity.BestScore)
        {
            // A previous best of 0 means no earlier score, so GameOver(false) is used even for a
            // new best; otherwise true marks a beaten record.
            if (Entity.BestScore == 0)
            {
                screen_manager.GameOver(false);
            }
            else {
                screen_manager.GameOver(true);
            }
            Entity.CurrentScore = CurrentScore;
            Entity.BestScore = CurrentScore;
            PlayerPrefs.SetInt("BestScore", CurrentScore);
            SingletonComponent<Global>.Instance.RecordBoard(Entity.BestScore);

        }
        else {
            Entity.CurrentScore = CurrentScore;
            screen_manager.GameOver(false);
        }
    }

    /// <summary>
    /// A block in row 8, one below the game-over row, shows the warning area. With magnets in
    /// stock, the item button also plays its alert animation.
    /// </summary>
    IEnumerator WarningCheck()
    {

        bool _warning_flog = false;
        for (int i = 0; i < gridWidth; i++)
        {
            if (grid[i, 8] != null)
            {
                _warning_flog = true;
                break;
            }
        }

        UI_WarningArea.SetActive(_warning_flog);
        // The animation is replayed on every call, also when the area has just been hidden.
        UI_WarningArea.GetComponent<Animator>().Play("WarningArea");

        //吸鐵石報警
        if (Item_Magnetic_Total > 0 && _warning_flog == true)
        {
            UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("BtnItemMagetic2");
        }
        else {
            UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("Default");
        }
      

        yield return null;
    }

    /// <summary>
    /// Gravity pass. Rows are scanned bottom-up so lower pieces settle first. For each piece, _i
    /// counts the empty rows directly under all of its cells; the piece tweens down by _i and its
    /// grid cells move with it. Example: a piece on row 4 over columns 2 and 3, with column 2
    /// filled at row 1, finds rows 3 and 2 free and drops to row 2.
    /// </summary>
    IEnumerator BlockDownSetup()
    {
        int _counter = 0;
        for (int y = 0; y < gridHeight; y++)
        {
            // Row 0 cannot fall.
            if (y != 0)
            {
                Transform _lastParent = null;
                for (int x = 0; x < gridWidth; x++)
                {
                    // _lastParent skips the other cells of a piece already handled in this row.
                    if (grid[x, y] != null && _lastParent != grid[x, y].parent.parent)
                    {
                        _lastParent = grid[x, y].parent.parent;
                        bool _bChildEmpty = true;
                        int _i = 0;
                        for (int j = y; j >= 1; j--)
                        {
                            // grid[x, y].parent is the Blocks container, so every cell of the
                            // piece is tested against row j - 1.
                            foreach (Transform child in grid[x, y].parent)
                            {
                                var _childPos = Round(child.position);
                                if (grid[(int)_childPos.x, j - 1] != null)
                                {
                                    _bChildEmpty = false;
                                    break;
                                }
                            }
                            if (!_bChildEmpty)
                            {
                                break;
                            }
                            _i++;
                        }
                        if (_i > 0)
                        {
                            // The root tweens to the whole-number row, while the grid entries move
                            // at once, so later checks in this pass already see the new layout.
                            grid[x, y].parent.parent.DOMoveY(y - _i, 0.3f).SetEase(anicurve);

                            _counter++;

                            //清除舊格子
                            foreach (Transform _block in grid[x, y].parent)
                            {
                                var _pos = Round(_block.position);
                                grid[(int)_pos.x, (int)_pos.y] = null;
                                grid[(int)_pos.x, y - _i] = _block;
                            }
                        }
                    }
                }
            }
        }


        // Waits for the 0.3 s fall tweens only when something moved.
        if (_counter > 0)
        {
            yield return new WaitForSeconds(0.3f);
        }
        yield return null;

    }

    /// <summary>
    /// One clearing pass. Full rows are found bottom-up, and every piece in them is removed and
    /// scored, cracked if it is a hard piece with breaks left, or deferred to the blast phase if it
    /// is a bomb. Bombs in a cleared row queue the pieces directly above and below their cells, and
    /// BombBlockFinder spreads the blast through further bombs. The blast phase then shows effects,
    /// waits 0.7 s, and removes or cracks every piece reached.
    /// </summary>
    IEnumerator DeleteRow()
    {

        List<GameObject> _delete_obj = new List<GameObject>();
        List<int> _delete_line_pos_y = new List<int>();

        for (int y = 0; y < gridHeight; y++)
        {
            if (IsFullRowAt(y))
            {
                // ComboCounter grows once per full row, so a pass clearing two rows adds two. The
                // combo text appears once it exceeds 1, a count that can carry over from earlier
                // turns.
                Delete_Line_Counter++;
                ComboCounter++;
                _delete_line_pos_y.Add(y);
                GameObject _obj_parent = null;


                //連擊排列時才出字
                if (ComboCounter > 1)
                {
                    ComboTextEffect(y);

                }



                for (int x = 0; x < gridWidth; x++)
                {
                    // Cells of one piece sit side by side, so comparing with the previous cell's
                    // root adds each piece once per row.
                    if ((grid[x, y].transform.parent.parent).gameObject != _obj_parent)
                    {
                        _obj_parent = (grid[x, y].transform.parent.parent).gameObject;
                        _delete_obj.Add((grid[x, y].transform.parent.parent).gameObject);



                        //特例方塊狀況
                        if ((grid[x, y].transform.parent.parent).GetComponent<Tetromino>().bomb_block == true)
                        {
                            foreach (Transform _block in grid[x, y].transform.parent)
                            {
                                Vector2 _pos = Round(_block.position);

                                // A bomb in a cleared row queues only its vertical neighbours; the
                                // chain search checks all four sides of any further bombs.
                                if (_pos.y < gridHeight - 1 && grid[(int)_pos.x, (int)_pos.y + 1] != null)
                                {
                                    DeleteBombBlock.Add((grid[(int)_pos.x, (int)_pos.y + 1].transform.parent.parent).gameObject);

                                }

                                if (_pos.y > 0 && grid[(int)_pos.x, (int)_pos.y - 1] != null)
                                {
                                    DeleteBombBlock.Add((grid[(int)_pos.x, (int)_pos.y - 1].transform.parent.parent).gameObject);
                                }

                            }
                        }
                    }
                }

            }
        }


        //爆炸連鎖連續
        if (DeleteBombBlock.Count > 0)
        {
            BombBlockFinder();
        }


        _delete_obj = _delete_obj.Distinct().ToList();

        DeleteBombBlockAll = DeleteBombBlockAll.Distinct().ToList();



        if (_delete_obj.Count > 0)
        {
            int _score = 0;
            bool _stone_sound = false;
            for (int i = 0; i < _delete_obj.Count; i++)
            {
                for (int j = 0; j < DeleteBombBlockAll.Count; j++)
                {
                    // A row-cleared piece is taken out of the blast set here so that only this
                    // loop handles it.
                    if (_delete_obj[i] == DeleteBombBlockAll[j])
                    {
                        DeleteBombBlockAll.RemoveAt(j);
                    }
                }

                if (_delete_obj[i]!=null) {


                Tetromino _tetromino = _delete_obj[i].GetComponent<Tetromino>();
                var _block_sprite = _delete_obj[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>();
                var _block_sprite_shadow = _delete_obj[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>();

                //硬方塊應對
                if (_tetromino.hard_block == true && _tetromino.hard_block_break_counter > 0)
                {
                    // A hard piece with breaks left stays on the grid, gets the cracked sprite and
                    // loses one break. Once its breaks reach zero, a clear removes it like a
                    // normal piece.
                    _stone_sound = true;
                    _delete_obj[i].transform.Find("BlockImage").GetComponent<Animator>().Play("BlockImage");
                    _block_sprite.sprite = Hard_image_second[_tetromino.block_type - 1];
                    _tetromino.hard_block_break_counter -= 1;
                }
                else if (_tetromino.bomb_block == true)
                {
                    // Bombs hit by a row are removed in the blast phase below, not here.
                    DeleteBombBlockAll.Add(_delete_obj[i]);
                }
                else {
                    //清除格子
                    foreach (Transform _block in _delete_obj[i].transform.Find("Blocks"))
                    {
                        // Cells are nulled and colliders turned off before the fling, so neither
                        // the grid nor the raycast sees the piece any more.
                        var _pos = Round(_block.position);
                        grid[(int)_pos.x, (int)_pos.y] = null;
                        _block.GetComponent<BoxCollider2D>().enabled = false;

                    }

                    _block_sprite.sortingOrder = 28;
                    _block_sprite_shadow.sortingOrder = 27;
                    _block_sprite_shadow.gameObject.SetActive(true);
                    _delete_obj[i].AddComponent<Rigidbody2D>();
                    _delete_obj[i].GetComponent<Rigidbody2D>().gravityScale = 6f;
                    // Row clears throw harder, 20 to 25 upward, than the other flings in this
                    // class.
                    _delete_obj[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f, 4f), Random.Range(20f, 25f)), ForceMode2D.Impulse);
                    _delete_obj[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
                    _block_sprite.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
                    _block_sprite_shadow.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);

                    //分數運算
                    if (ComboCounter > 1)
                    {
                        // Once the combo exceeds 1, the score is block_type times ComboCounter,
                        // using the counter after every row of this pass was counted. Example:
                        // combo 3 clearing pieces of widths 2 and 3 scores (2 + 3) * 3 = 15.
                        _score += (_delete_obj[i].GetComponent<Tetromino>().block_type * ComboCounter);
                    }
                    else
                    {
                        _score += _delete_obj[i].GetComponent<Tetromino>().block_type;
                    }
                }


                }
            }



            //四下只會播放一次音效
            SoundManager.Instance.GameSound(Random.Range(1, 3));
            // Plays the stone sound and records the miner achievement when any hard piece cracked
            // in this pass.
            if (_stone_sound)
            {
                SoundManager.Instance.GameSound(5);
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_miner();
            }


            //記錄

            if (ComboCounter > 1)
            {
                ComboAction(ComboCounter);
            }

            if (Tutorial_Flag == false)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_1st_block_remove();
            }

            // Cracked and bomb pieces add no row score, so _score can be 0 even when rows cleared.
            if (_score > 0)
            {
                ScoreAction(_score);
                ScoreCountTo(_score);

            }
            // Holds the pass for 0.3 s while the fling and the score popup play.
            yield return new WaitForSeconds(0.3f);
        }


        // 爆炸連鎖
        int _bomb_score = 0;
        bool _bomb_stone_sound = false;
        // Blast phase: every reached piece shows its BombEffect for 0.7 s before anything is
        // removed.
        if (DeleteBombBlockAll.Count > 0)
        {
            DeleteBombBlockAll = DeleteBombBlockAll.Distinct().ToList();
            for (int i = 0; i < DeleteBombBlockAll.Count; i++)
            {
                if (DeleteBombBlockAll[i] != null)
                {
                    DeleteBombBlockAll[i].transform.Find("BombEffect").gameObject.SetActive(true);
                }
            }
            SoundManager.Instance.GameSound(3);
            yield return new WaitForSeconds(0.7f);
        }

        if (DeleteBombBlockAll.Count > 1)
        {
            SoundManager.Instance.GameSound(Random.Range(1, 3));
        }


        for (int i = 0; i < DeleteBombBlockAll.Count; i++)
        {
            if (DeleteBombBlockAll[i] != null)
            {
                //連鎖

                Tetromino _tetromino = DeleteBombBlockAll[i].GetComponent<Tetromino>();
                var _block_sprite = DeleteBombBlockAll[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>();
                var _block_sprite_shadow = DeleteBombBlockAll[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>();
                DeleteBombBlockAll[i].transform.Find("BombEffect").gameObject.SetActive(false);



                //硬方塊應對
                if (_tetromino.hard_block == true && _tetromino.hard_block_break_counter > 0)
                {
                    // Hard pieces in the blast crack the same way as in a row clear.
                    _bomb_stone_sound = true;
                    DeleteBombBlockAll[i].transform.Find("BlockImage").GetComponent<Animator>().Play("BlockImage");
                    _block_sprite.sprite = Hard_image_second[_tetromino.block_type - 1];
                    _tetromino.hard_block_break_counter -= 1;
                }
                else if (_tetromino.bomb_block == true)
                {
                    //清除格子
                    foreach (Transform _block in DeleteBombBlockAll[i].transform.Find("Blocks"))
                    {
                        // A bomb's cells are freed and its sprite fades while the fire effect
                        // shows; Tetromino.AfterDestroy handles the object after that.
                        var _pos = Round(_block.position);
                        grid[(int)_pos.x, (int)_pos.y] = null;
                    }

                    _block_sprite.DOFade(0f, 0.5f);
                    DeleteBombBlockAll[i].transform.Find("FxFire").gameObject.SetActive(true);

                    _tetromino.AfterDestroy();
                }
                else {
                    //清除格子
                    foreach (Transform _block in DeleteBombBlockAll[i].transform.Find("Blocks"))
                    {
                        var _pos = Round(_block.position);
                        grid[(int)_pos.x, (int)_pos.y] = null;
                        _block.GetComponent<BoxCollider2D>().enabled = false;

                    }

                    // Blasted pieces draw at 25/24, below the 28/27 used for row-cleared pieces.
                    _block_sprite.sortingOrder = 25;
                    _block_sprite_shadow.sortingOrder = 24;
                    _block_sprite_shadow.gameObject.SetActive(true);
                    DeleteBombBlockAll[i].AddComponent<Rigidbody2D>();
                    DeleteBombBlockAll[i].GetComponent<Rigidbody2D>().gravityScale = 6f;
                    DeleteBombBlockAll[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f, 4f), Random.Range(20f, 22f)), ForceMode2D.Impulse);
                    DeleteBombBlockAll[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
                    _block_sprite.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);
                    _block_sprite_shadow.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.7f);

                    //分數運算
                    if (ComboCounter > 1)
                    {
                        // Uses the same combo multiplier as row clears.
                        _bomb_score += (DeleteBombBlockAll[i].GetComponent<Tetromino>().block_type * ComboCounter);
                    }
                    else
                    {
                        _bomb_score += DeleteBombBlockAll[i].GetComponent<Tetromino>().block_type;
                    }
                }





            }
        }

        // The shake, the explosion sound, the score and the bomberman achievement happen once per
        // pass with a blast.
        if (DeleteBombBlockAll.Count > 0)
        {
            if (_bomb_stone_sound)
            {
                SoundManager.Instance.GameSound(5);
            }
            camera_animator.Play("CameraShake");
            SoundManager.Instance.GameSound(4);

            if (_bomb_score > 0)
            {
                ScoreAction(_bomb_score);
                ScoreCountTo(_bomb_score);
            }

            //記錄
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_bomberman();
        }
        // Both lists are emptied so the next pass starts a new chain.
        DeleteBombBlock.Clear();
        DeleteBombBlockAll.Clear();
        yield return null;
    }

    /// <summary>
    /// Expands the blast chain. DeleteBombBlock is the current frontier: each entry joins
    /// DeleteBombBlockAll, and each bomb among them queues the pieces above, below, left and right
    /// of its cells that are not in DeleteBombBlockAll yet. It recurses on the new frontier; pieces
    /// already in the set are never queued again, so the chain stops once it reaches no new piece.
    /// </summary>
    void BombBlockFinder()
    {

        if (DeleteBombBlock.Count > 0)
        {
            GameObject _block = null;
            List<GameObject> _bomb_pos = new List<GameObject>();
            for (int i = 0; i < DeleteBombBlock.Count; i++)
            {
                // Skips only back-to-back repeats; Distinct in DeleteRow removes any others.
                if (_block != DeleteBombBlock[i])
                {
                    _block = DeleteBombBlock[i];
                    DeleteBombBlockAll.Add(DeleteBombBlock[i]);
                    if (DeleteBombBlock[i].GetComponent<Tetromino>().bomb_block == true)
                    {
                        _bomb_pos.Add(DeleteBombBlock[i]);
                    }
                }
            }

            DeleteBombBlock.Clear();

            if (_bomb_pos.Count > 0)
            {

                for (int i = 0; i < _bomb_pos.Count; i++)
                {
                    foreach (Transform _child in _bomb_pos[i].transform.Find("Blocks"))
                    {
                        var _pos = Round(_child.position);

                        if (_pos.y < gridHeight - 1 && grid[(int)_pos.x, (int)_pos.y + 1] != null)
                        {
                            GameObject gridup = (grid[(int)_pos.x, (int)_pos.y + 1].transform.parent.parent).gameObject;
                            // The left and right checks can land on the bomb's own cells, which
                            // are already in the set and are skipped.
                            if (DeleteBombBlockAll.Find(game => gridup == game) == null)
                            {
                                DeleteBombBlock.Add(gridup);
                            }
                        }

                        if (_pos.y > 0 && grid[(int)_pos.x, (int)_pos.y - 1] != null)
                        {
                            GameObject griddown = (grid[(int)_pos.x, (int)_pos.y - 1].transform.parent.parent).gameObject;
                            if (DeleteBombBlockAll.Find(game => griddown == game) == null)
                            {
                                DeleteBombBlock.Add(griddown);
                            }
                        }

                        if (_pos.x > 0 && grid[(int)_pos.x - 1, (int)_pos.y] != null)
                        {
                            GameObject gridleft = (grid[(int)_pos.x - 1, (int)_pos.y].transform.parent.parent).gameObject;
                            if (DeleteBombBlockAll.Find(game => gridleft == game) == null)
                            {
                                DeleteBombBlock.Add(gridleft);
                            }
                        }

                        if (_pos.x < gridWidth - 1 && grid[(int)_pos.x + 1, (int)_pos.y] != null)
                        {
                            GameObject gridright = (grid[(int)_pos.x + 1, (int)_pos.y].transform.parent.parent).gameObject;
                            if (DeleteBombBlockAll.Find(game => gridright == game) == null)
                            {
                                DeleteBombBlock.Add(gridright);
                            }
                        }
                    }
                }
            }
        }

        if (DeleteBombBlock.Count > 0)
        {
            BombBlockFinder();
        }
    }

    /// <summary>
    /// Alternates gravity and row clearing until a pass clears nothing: a clear leaves gaps, pieces
    /// fall into them, and the falls can complete new rows. The counter is zeroed first so only
    /// this pass's rows count.
    /// </summary>
    IEnumerator DeleteRowAgain()
    {
        Delete_Line_Counter = 0;
        yield return StartCoroutine(BlockDownSetup());
        yield return StartCoroutine(DeleteRow());
        if (Delete_Line_Counter > 0)
        {
            yield return StartCoroutine(DeleteRowAgain());
        }
        yield return null;
    }



    /// <summary>
    /// Shifts every grid cell up one row and tweens each piece root up one unit once. Rows run
    /// top-down, so each cell moves into a slot already emptied; the top row is expected to be
    /// empty. The 0.3 s wait matches the tween.
    /// </summary>
    IEnumerator MoveAllRowsUp()
    {
        for (int y = gridHeight - 1; y >= 0; y--)
        {

            Transform _lastParent = null;
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    // Later cells of the same piece move in the grid only, since their root has
                    // already been tweened.
                    if (_lastParent == grid[x, y].parent.parent)
                    {
                        grid[x, y + 1] = grid[x, y];
                        grid[x, y] = null;
                    }
                    else {
                        _lastParent = grid[x, y].parent.parent;
                        grid[x, y + 1] = grid[x, y];
                        grid[x, y] = null;
                        _lastParent.DOMove(_lastParent.position + new Vector3(0, 1, 0), 0.3f);
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Raises the board and the queue. MoveAllRowsUp runs up to its wait before the seating below,
    /// so row 0 is already empty when the front queued row is written into it. With two or more
    /// rows queued, the front row is placed at y -1 and tweened into row 0, and the remaining
    /// queued rows rise one unit.
    /// </summary>
    IEnumerator HurdleRowsUp()
    {
        StartCoroutine(MoveAllRowsUp());

        if (HurdleList.Count >= 2)
        {
            for (int i = 0; i < HurdleList[0].Count; i++)
            {
                foreach (Transform block in HurdleList[0][i].transform.Find("Blocks"))
                {
                    var _pos = Round(block.position);
                    // Only the rounded x is used; every block of the seated row is written to row
                    // 0.
                    if (_pos.y < gridHeight)
                    {
                        grid[(int)_pos.x, 0] = block;
                    }

                }
                //調整高度位子準備進入定位
                HurdleList[0][i].transform.position = new Vector3(HurdleList[0][i].transform.position.x, -1f, 0);
                // Snapping to y -1 before the tween makes the row rise from just below the board,
                // wherever the queue had moved it.
                HurdleList[0][i].transform.DOMove(new Vector3(HurdleList[0][i].transform.position.x, 0f, 0), 0.3f);

            }
            HurdleList.RemoveAt(0);
        }

        //第二之後直接移動
        for (int i = 0; i < HurdleList.Count; i++)
        {
            for (int j = 0; j < HurdleList[i].Count; j++)
            {
                HurdleList[i][j].transform.DOMove(HurdleList[i][j].transform.position + new Vector3(0, 1, 0), 0.3f);
            }
        }
        yield return new WaitForSeconds(0.3f);
    }


    /// <summary>
    /// DeleteRow calls this for each row from the bottom; any empty cell makes it false.
    /// </summary>
    public bool IsFullRowAt(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] == null)
            {
                return false;
            }
        }
        // This counter is only ever incremented; it has no effect on scoring.
        ++numberOfRowsThisTurn;
        return true;
    }


    /// <summary>
    /// Snaps a world position to the nearest cell index. The grid writes in this class use it
    /// because tweened and physics-driven positions are floats.
    /// </summary>
    public Vector2 Round(Vector2 pos)
    {
        return new Vector2(Mathf.Round(pos.x), Mathf.Round(pos.y));
    }

    public Vector2 Ceil(Vector2 pos)
    {
        return new Vector2(Mathf.Ceil(pos.x), Mathf.Ceil(pos.y));
    }

    public Vector2 Floor(Vector2 pos)
    {
        return new Vector2(Mathf.Floor(pos.x), Mathf.Floor(pos.y));
    }

    //combo文字
    void ComboTextEffect(int pos_y)
    {
        // Loaded from Resources on every call and spawned at x 3.5, midway between columns 0 and
        // 7, at the height of the cleared row.
        GameObject _text_effect = (GameObject)Instantiate(Resources.Load("Prefabs/TextEffect", typeof(GameObject)), new Vector2(3.5f, pos_y), Quaternion.identity);
        Rigidbody2D _text_effect_rigidboy = _text_effect.GetComponent<Rigidbody2D>();
        SpriteRenderer _combo_sprite = _text_effect.transform.Find("Number").GetComponent<SpriteRenderer>();

        // ComboNumber_image is indexed by ComboCounter - 1 up to combo 30; larger combos hide the
        // number.
        if (ComboCounter <= 30)
        {
            _combo_sprite.sprite = ComboNumber_image[ComboCounter - 1];
        }
        else
        {
            _text_effect.transform.Find("Number").gameObject.SetActive(false);
        }


        _text_effect_rigidboy.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.1f);


        // Made dynamic and thrown upward with gravityScale 6, so the text arcs up and falls away.
        _text_effect_rigidboy.isKinematic = false;
        _text_effect_rigidboy.gravityScale = 6;
        _text_effect_rigidboy.AddForce(new Vector2(Random.Range(-2f, 2f), Random.Range(22f, 23f)), ForceMode2D.Impulse);
        _text_effect_rigidboy.AddTorque(Random.Range(-1f, 1f), ForceMode2D.Impulse);
        
    }
    void ComboAction(int count)
    {


        // Killing the five tagged tweens restarts the popup cleanly when combos come faster than
        // its roughly one-second life.
        DOTween.Kill("Combo1");
        DOTween.Kill("Combo2");
        DOTween.Kill("Combo3");
        DOTween.Kill("Combo4");
        DOTween.Kill("Combo5");

        UI_ComboBox.gameObject.SetActive(false);

        Image _ui_combo_sprite = UI_ComboBox.Find("TextEffect").GetComponent<Image>();

        // TextEffect_image covers combos 2 to 11; from 12 on, the sprite set by the last call
        // stays.
        if (ComboCounter < 12)
        {
            _ui_combo_sprite.sprite = TextEffect_image[ComboCounter - 2];
        }


        // Combo sounds 0 to 7 play for combos 2 to 9, and sound 9 for every higher combo.
        if (ComboCounter < 10)
        {
            SoundManager.Instance.ComboSound(ComboCounter - 2);
        }
        else
        {
            SoundManager.Instance.ComboSound(9);
        }

        // Sequence: scale set to 0.8 at once, fade in over 0.3 s while growing to 1 with an
        // overshoot, then after 0.7 s shrink to 0.2 and fade out, and hide the box when the fade
        // completes.
        UI_ComboBox.DOScale(0.8f, 0f).SetId("Combo1");

        UI_ComboBox.gameObject.SetActive(true);

        UI_ComboBox.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetId("Combo2");

        UI_ComboBox.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetId("Combo3");

        UI_ComboBox.DOScale(0.2f, 0.3f).SetEase(Ease.InBack).SetDelay(0.7f).SetId("Combo4");

        UI_ComboBox.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).SetDelay(0.7f).OnComplete(ComboActionComplete).SetId("Combo5");

        // Achievements by combo band, recorded only outside the tutorial; a count of 25 or more
        // matches no band.
        if (Tutorial_Flag == false)
        {
            //記錄
            if (count >= 2 && count < 5)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_1st_combo();
            }
            else if (count >= 5 && count < 10)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_5_combo_complete();
            }
            else if (count >= 10 && count < 15)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_10_combo_complete();
            }
            else if (count >= 15 && count < 20)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_15_combo_complete();
            }
            else if (count >= 20 && count < 25)
            {
                SingletonComponent<Global>.Instance.RecordAchievement_achievement_20_combo_complete();
            }
        }
    }

    void ComboActionComplete()
    {
        UI_ComboBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same kill-and-replay pattern as ComboAction, for the score popup, starting from scale 2
    /// instead of 0.8.
    /// </summary>
    void ScoreAction(int count)
    {

        DOTween.Kill("SCORE1");
        DOTween.Kill("SCORE2");
        DOTween.Kill("SCORE3");
        DOTween.Kill("SCORE4");
        DOTween.Kill("SCORE5");

        UI_Score.gameObject.SetActive(false);

        UI_Score.GetComponent<Text>().text = count + "";

        UI_Score.DOScale(2f, 0f).SetId("SCORE1");

        UI_Score.gameObject.SetActive(true);

        UI_Score.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetId("SCORE2");

        UI_Score.DOScale(1f, 0.5f).SetEase(Ease.OutCubic).SetId("SCORE3");

        UI_Score.DOScale(0.2f, 0.3f).SetEase(Ease.InBack).SetDelay(0.7f).SetId("SCORE4");

        UI_Score.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).SetDelay(0.7f).OnComplete(ScoreActionComplete).SetId("SCORE5");

    }

    void ScoreActionComplete()
    {
        UI_Score.gameObject.SetActive(false);
    }

    /// <summary>
    /// Started by name so that StopCoroutine(string) can cancel a count still running; the new
    /// count then starts from the current CurrentScore.
    /// </summary>
    void ScoreCountTo(int target)
    {
        StopCoroutine("CountTo");
        StartCoroutine("CountTo", target);
    }

    /// <summary>
    /// Animates the score label from CurrentScore to CurrentScore + target over about 0.3 s, then
    /// commits the sum. The best label follows while the shown value is at or above BestScore.
    /// Example: 40 plus 15 shows rising values toward 55, then CurrentScore becomes 55.
    /// </summary>
    IEnumerator CountTo(int target)
    {
        float _duration = 0.3f;
        int _start = CurrentScore;
        int _point_num = CurrentScore + target;
        int _end = 0;
        float _timer = 0;

        while (_timer < _duration)
        {
            float _progress = (_timer / _duration);
            // The cast truncates, so the shown value can stay below the target until the commit
            // below.
            _end = (int)Mathf.Lerp(_start, _point_num, _progress);

            //設置分數
            UI_CurrentScore.text = _end + "";
            if (_end >= BestScore)
            {
                UI_BestScore.text = _end + "";
            }

            _timer += Time.deltaTime;
            yield return null;
        }

        // CurrentScore changes only here, after the count.
        CurrentScore += target;
        if (CurrentScore >= BestScore)
        {
            BestScore = CurrentScore;
            UI_BestScore.text = CurrentScore + "";
        }
        UI_CurrentScore.text = CurrentScore + "";


        //文字特效 (防止反覆執行,最後改為只執行一次)

        GameObject gongxiPanel = UI_CurrentScore.transform.parent.parent.Find("GongXiPanel").gameObject;
        
        // Rank panels fire once per band, in order, through the shared flag
        // AdManagero.instance.gx: each band needs the value the previous band left and then flips
        // it. Example: reaching 120 with the flag false shows the first panel and sets it true;
        // 150 finds it true and shows nothing; 320 finds true, shows the second panel and sets it
        // false. ReSetGame does not reset this flag.
        if (CurrentScore >= 100 && CurrentScore <= 299 && AdManagero.instance.gx == false)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = true;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至青铜积木师,请继续加油！";
        }
 
        if (CurrentScore >= 300 && CurrentScore <= 699 && AdManagero.instance.gx == true)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = false;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至白银积木师,请继续加油！";
        }

        if (CurrentScore >= 700 && CurrentScore <= 1499 && AdManagero.instance.gx == false)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = true;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至黄金积木师,请继续加油！";
        }

        if (CurrentScore >= 1500 && CurrentScore <= 2499 && AdManagero.instance.gx == true)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = false;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至铂金积木师,请继续加油！";
        }

        if (CurrentScore >= 2500 && CurrentScore <= 4999 && AdManagero.instance.gx == false)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = true;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至钻石积木师,请继续加油！";
        }

        if (CurrentScore >= 5000 && AdManagero.instance.gx == true)
        {
            AdManagero.instance.fullVideoAd("YOUR_AD_UNIT_ID");
            AdManagero.instance.gx = false;
            gongxiPanel.SetActive(true);
            gongxiPanel.transform.Find("Text2").GetComponent<Text>().text = "您已进阶至王者积木师,请继续加油！";
        }

    }

    #region 吸鐵石道具

    /// <summary>
    /// Uses one magnet. Input locks and the count drops, then up to five pieces picked at random
    /// are pulled off the board. The board then settles, refills and rechecks the warning before
    /// PLAY returns. Item_Magnetic starts this only when the board has at least one piece.
    /// </summary>
    IEnumerator Item_Magnetic_Act()
    {
        CURRENT_STATE = GAME_EVENT_TYPE.WATING;

        Item_Magnetic_Total -= 1;

        UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>().text = Item_Magnetic_Total + "";

        // With the last magnet spent, the button's lit overlay fades out.
        if (Item_Magnetic_Total == 0)
        {
            UI_Magnetic_Item_Btn.Find("BtnItemMagetic_On").GetComponent<Image>().DOFade(0f, 0.5f);
        }



        var _block = new List<GameObject>();
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    _block.Add(grid[x, y].parent.parent.gameObject);
                }
            }
        }

        // Distinct leaves one entry per piece, and the shuffle below makes the first five a random
        // pick.
        _block = _block.Distinct().ToList();
        GameObject _choice_block = _block[Random.Range(0, _block.Count)];

        ShuffleGenericList_GameObj(_block); //隨機佈陣

        //最多只取5個方塊
        List<GameObject> _hide_block = new List<GameObject>();
        // Takes indices 0 to 4, or fewer when the board holds fewer pieces.
        for (int i = 0; i < _block.Count; i++)
        {
            if (i > 4)
            {
                break;
            }
            _hide_block.Add(_block[i]);
        }


        SoundManager.Instance.GameSound(20);

        UI_Magnetic.position = UI_Magnetic_Item_Btn.position;
        UI_Magnetic.gameObject.SetActive(true);


        UI_Magnetic.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // The magnet flies from the button to (3.5, 7.75), horizontally centred over the board.
        UI_Magnetic.DOMove(new Vector3(3.5f, 7.75f, 0), 1f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.4f);
        SoundManager.Instance.GameSound(18);
        yield return new WaitForSeconds(0.6f);


        for (int i = 0; i < _hide_block.Count; i++)
        {
            //清除格子
            foreach (Transform _block_child in _hide_block[i].transform.Find("Blocks"))
            {
                // Cells are freed first so the settle below treats the space as empty, and the
                // colliders become triggers so the falling pieces pass through the others.
                var _pos = Round(_block_child.position);
                grid[(int)_pos.x, (int)_pos.y] = null;
                _block_child.GetComponent<BoxCollider2D>().isTrigger = true;
            }


            // A Rigidbody with default gravity plus a spin makes each piece drop while it shrinks;
            // all of them are destroyed after the magnet leaves.
            _hide_block[i].AddComponent<Rigidbody2D>();
            _hide_block[i].transform.Find("BlockImage").GetComponent<SpriteRenderer>().sortingOrder = 32;
            _hide_block[i].transform.Find("BlockShadow").GetComponent<SpriteRenderer>().sortingOrder = 31;
            _hide_block[i].transform.Find("BlockShadow").gameObject.SetActive(true);
            _hide_block[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f), ForceMode2D.Impulse);
            _hide_block[i].transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f);

            SoundManager.Instance.GameSound(19);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1f);
        SoundManager.Instance.GameSound(21);

        UI_Magnetic.DOMove(UI_Magnetic_Item_Btn.position, 1f).SetEase(Ease.InOutBack);
     
        for (int i = 0; i < _hide_block.Count; i++)
        {
            _hide_block[i].transform.DOScale(Vector3.zero, 1f).SetEase(Ease.InBack);
        }
        UI_Magnetic.DOScale(Vector3.zero, 1f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(1f);
        UI_Magnetic.gameObject.SetActive(false);

        for (int i = 0; i < _hide_block.Count; i++)
        {
            Destroy(_hide_block[i]);
        }





        // Settles the gaps, refills empty bottom rows and updates the warning before control
        // returns.
        yield return StartCoroutine(DeleteRowAgain());
        yield return StartCoroutine(AllClearAgain());
        yield return StartCoroutine(WarningCheck());

        CURRENT_STATE = GAME_EVENT_TYPE.PLAY;
        yield return null;
    }



    //吸鐵石獲得道具

    public void Item_Get_Magnetic()
    {
        // Grants two magnets through the same animation the combo rewards use.
        StartCoroutine("Item_Get_Magnetic_Act",2);
    }



    /// <summary>
    /// Flies a magnet icon from (3.6, 4.65) into the item button, then adds add_num. The overlay
    /// lights only when the count was 0 before this grant, and the counter label updates after the
    /// last sound.
    /// </summary>
    IEnumerator Item_Get_Magnetic_Act(int add_num)
    {
        SoundManager.Instance.GameSound(16);
        UI_Magnetic_Get.position = new Vector3(3.6f, 4.65f, 0f);
        UI_Magnetic_Get.gameObject.SetActive(true);
        UI_Magnetic_Get.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1f);
        UI_Magnetic_Get.DOMove(UI_Magnetic_Item_Btn.position, 1f).SetEase(Ease.InOutBack);
        UI_Magnetic_Get.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(1.2f);
        UI_Magnetic_Get.DOScale(Vector3.zero, 0.5f);
        if (Item_Magnetic_Total == 0)
        {
            UI_Magnetic_Item_Btn.Find("BtnItemMagetic_On").GetComponent<Image>().DOFade(1f, 0.5f);
        }

        Item_Magnetic_Total += add_num;
        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.GameSound(17);
        yield return new WaitForSeconds(0.3f);
        UI_Magnetic_Get.gameObject.SetActive(false);
        UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>().text = Item_Magnetic_Total + "";
    }


    //吸鐵石說明

    IEnumerator Magnetic_Explain()
    {
        // Fades the explanation in over 0.5 s, keeps it up until 1.5 s after the start, then fades
        // it out. Item_Magnetic restarts it by name, so repeated taps do not stack.
        UI_Magnetic_Explain.GetComponent<Image>().DOFade(1f, 0.5f);
        yield return new WaitForSeconds(1.5f);
        UI_Magnetic_Explain.GetComponent<Image>().DOFade(0f, 0.5f);
    }

    #endregion

    public void Item_Magnetic()
    {
        // Ignored while a turn or another magnet is running.
        if (CURRENT_STATE == GAME_EVENT_TYPE.WATING)
        {
            return;
        }

        // Collects one entry per piece on the board, to see whether anything can be removed.
        var _block = new List<GameObject>();
        int _cloumn_counter = 0;

        for (int y = 0; y < gridHeight; y++)
        {
            bool _row_flag = false;
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    _row_flag = true;
                    _block.Add(grid[x, y].parent.parent.gameObject);
                }
            }
            if (_row_flag == true)
            {
                _cloumn_counter += 1;
            }
        }

        _block = _block.Distinct().ToList();

        // The animator is reset before deciding, so any alert animation stops on each tap.
        UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("Default");

        // With no magnets, the tap gives an error sound, a button animation and the explanation.
        if (Item_Magnetic_Total <= 0)
        {
            SoundManager.Instance.GameSound(0);
            UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("BtnItemMagetic");
            StopCoroutine("Magnetic_Explain");
            StartCoroutine("Magnetic_Explain");
            return;
        }
        if (_block.Count <= 0)
        {
            UI_Magnetic_Item_Btn.GetComponent<Animator>().Play("BtnItemMagetic");
            return;
        }

        // Started by name, like the other item coroutines.
        StartCoroutine("Item_Magnetic_Act");

    }


    /// <summary>
    /// Fisher-Yates shuffle in place: as n walks down from the end, each slot swaps with a random
    /// index from 0 to n, which gives every order the same chance.
    /// </summary>
    public void ShuffleGenericList_GameObj(List<GameObject> list)
    {
        System.Random RNG = new System.Random();
        var n = list.Count;
        while (n > 1)
        {
            n--;
            var k = RNG.Next(n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }






}
