/*
 * Runs one round of a sliding-brick puzzle on an eight-column grid. Rows of bricks are pushed in
 * from below; the player drags a brick sideways into empty cells, bricks then fall, full rows
 * clear for combo-scaled points, and the round is lost once the stack reaches eleven rows. The
 * grid lives in mat, a list of rows from bottom to top, each a left-to-right list of BrickDesp
 * entries whose widths are built to add up to eight, with width-1 Empty entries for gaps. A
 * committed drag goes from CheckPC through checkAndSetNewPos and DoMoveOneBrick into the chain
 * checkAndFall → DoMoveBrickBricks → CheckAndRemove → eliminateLines → checkAndFall, and ends with
 * generateNewLine pushing a new bottom row. lockList and duringBigMove block input while that
 * chain or a hammer, lightning, picker or fox special is animating, and earned points are drained
 * from scoreStage into ApplicationModel a share per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Mgl;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Newtonsoft.Json;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first PlayManager only; later instances leave it unchanged.
    /// </summary>
    public static PlayManager Instance;

    /// <summary>
    /// Brick prefabs grouped six colors per width: a brick of width w and color c (0–5) uses index
    /// (w - 1) * 6 + c, so width-1 bricks sit at indices 0–5, which waitTimeToBreak relies on when
    /// it indexes by color alone.
    /// </summary>
    [SerializeField] List<GameObject> brickPrefabs;
    /// <summary>
    /// Preview prefabs for the next row, indexed by width - 1.
    /// </summary>
    [SerializeField] List<GameObject> holders;
    [SerializeField] GameObject grid;
    [SerializeField] GameObject pause;
    [SerializeField] GameObject store;
    [SerializeField] GameObject gameover;
    [SerializeField] GameObject removePs;
    [SerializeField] GameObject mask_helper;
    [SerializeField] GameObject score_pop;
    [SerializeField] GameObject canvas;
    [SerializeField] GameObject up_mask;
    [SerializeField] GameObject down_mask;
    [SerializeField] GameObject t_hand;
    [SerializeField] GameObject t_hand2;
    [SerializeField] GameObject hammer;
    [SerializeField] GameObject hammerBtn;
    [SerializeField] GameObject popDesp;
    [SerializeField] GameObject lighting;
    [SerializeField] GameObject lightingBtn;
    [SerializeField] GameObject light_eff;
    [SerializeField] GameObject boom_eff;
    [SerializeField] GameObject pickerBtn;
    [SerializeField] GameObject picker;
    [SerializeField] GameObject eff_picker;
    [SerializeField] GameObject white_line;
    [SerializeField] GameObject combo_text;
    [SerializeField] GameObject fireworks;
    [SerializeField] GameObject convertPanel;

    [SerializeField] GameObject Eff_Ready_bigMoveFox;
    [SerializeField] GameObject Eff_bigMoveFox;
    [SerializeField] GameObject Eff_bigMoveFox2;
    [SerializeField] GameObject scorePanel;
    [SerializeField] GameObject fox;

    [SerializeField] GameObject bg;
    [SerializeField] GameObject bgImage;
    [SerializeField] List<Sprite> bgList;
    [SerializeField] List<Sprite> iphoneXHeader;
    [SerializeField] GameObject iphoneXHeaderImg;
    [SerializeField] GameObject iphoneXBottomImg;

    [SerializeField] GameObject eff_diamond;
    [SerializeField] GameObject fly_dimaond;

    [SerializeField] GameObject diamondPanel;

    [SerializeField] GameObject dangerTip;
    [SerializeField] List<Sprite> pickerSprite;

    [SerializeField] GameObject upMaskDesp;


    [SerializeField] GameObject prop3;
    [SerializeField] GameObject downmask2;
    [SerializeField] GameObject hand3;
    [SerializeField] GameObject upmask2;

    /// <summary>
    /// Points earned but not yet shown; eliminateLines adds to it and scoreGuard moves a share of
    /// it into ApplicationModel.Curr_score on every Update.
    /// </summary>
    int scoreStage;
    Vector3 scorePanelWorldPos;

    /// <summary>
    /// Diamonds collected in this round, reported to analytics when the round ends.
    /// </summary>
    int diamondGet = 0;

    /// <summary>
    /// True once the fox special is charged, either after enough moves or in the third-launch
    /// lesson; tapping the fox then removes the top row.
    /// </summary>
    bool bigMoveFoxReady = false;
    GameObject bigMoveFoxReadyInstance;
    GameObject bigMoveFoxInstance;

    /// <summary>
    /// Score multiplier equal to the current level number, set in onLevelChange; starts at 1.
    /// </summary>
    int levelPointFactor = 1;

    /// <summary>
    /// Set while a hammer, lightning or picker special runs; it blocks input in CheckPC and a
    /// second special, and is cleared by the checkAndFall callback at the end of each special.
    /// </summary>
    bool duringBigMove;
    List<string> score_color;
    List<string> score_pop_color;
    /// <summary>
    /// The grid model: mat[0] is the bottom row (Row 0) and higher indices are higher rows. Each
    /// row lists BrickDesp entries left to right; empty cells are width-1 entries with Empty set
    /// and a bare GameObject, so a row of eight columns can hold up to eight entries.
    /// </summary>
    List<List<BrickDesp>> mat;
    /// <summary>
    /// True during the first-lesson layout: only bricks tagged tbrick can be grabbed and only a
    /// move of exactly two columns left is accepted.
    /// </summary>
    bool tutorial;
    GameObject whiteLineInstance;
    bool duringMove;
    bool iphoneX;
    /// <summary>
    /// Color the picker special targets; refreshed every ten seconds by changeSpriteOfFoxey.
    /// </summary>
    int foxeyIndex;
    /// <summary>
    /// Drag state: hold is set on mouse down over a brick, holdBrick is that brick, originPos is
    /// the world point of the press and originBrickPos the brick's world position at that moment;
    /// shadowBrick is a faded copy left at the start position.
    /// </summary>
    bool hold;
    Vector3 originPos;
    BrickDesp holdBrick;
    Vector3 originBrickPos;
    GameObject shadowBrick;
    /// <summary>
    /// Set when the first lesson starts in this scene; makes GenerateNewLineSymbol serve the fixed
    /// moreFill rows first and shows the second hand hint when the start sound plays.
    /// </summary>
    bool fromTutorial;

    /// <summary>
    /// Fills the lookup tables; it runs before Awake, and setNumerical, called from Awake, replaces
    /// randomPool and colorPool with the current level's values.
    /// </summary>
    public PlayManager()
    {
        // score_color is indexed by brick color (0–5) to tint the score pop-ups of cleared bricks.
        score_color = new List<string>();
        score_color.Add("a0ecff");
        score_color.Add("f2ff99");
        score_color.Add("a4fffc"); score_color.Add("f7d1ff");
        score_color.Add("ff9393"); score_color.Add("f2ff5e");
        // score_pop_color is indexed by comboTime, clamped to its last entry, for the combo
        // banner.
        score_pop_color = new List<string>();
        score_pop_color.Add("8ff9e4");
        score_pop_color.Add("8ff9e4");
        score_pop_color.Add("8ff9e4");
        score_pop_color.Add("f8ff80"); score_pop_color.Add("ff5ab3");
        score_pop_color.Add("ff3560"); score_pop_color.Add("6bcffe");
        score_pop_color.Add("6bcffe"); score_pop_color.Add("6bcffe");
        score_pop_color.Add("6bcffe");
        placeHolders = new List<GameObject>();
        // comboPoint[comboTime] is the multiplier for cleared cells: a move clearing one row
        // counts x1, two rows x2, three rows x4, and so on up to x128. Example: a three-row clear
        // pays 4 points per cell of width at level 1.
        comboPoint = new List<int>();
        comboPoint.Add(0);
        comboPoint.Add(1);
        comboPoint.Add(2);
        comboPoint.Add(4);
        comboPoint.Add(8);
        comboPoint.Add(12);
        comboPoint.Add(16);
        comboPoint.Add(24);
        comboPoint.Add(32);
        comboPoint.Add(48);
        comboPoint.Add(64);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        comboPoint.Add(128);
        // comboText is indexed like score_pop_color and passed through I18n; the first two entries
        // are empty, so single clears show no word.
        comboText = new List<string>();
        comboText.Add(string.Empty);
        comboText.Add(string.Empty);
        comboText.Add("连击!");
        comboText.Add("太棒了");
        comboText.Add("哇哦!");
        comboText.Add("什么!?"); comboText.Add("不可思议"); comboText.Add("截张图吧");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!"); comboText.Add("哇哦!");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!");
        comboText.Add("哇哦!"); comboText.Add("哇哦!");
        lockList = new List<bool>();
        // Default width weights (ten 1s, six 2s, four 3s); a uniform draw from the list makes
        // repetition act as weight.
        randomPool = new List<int>();
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(1);
        randomPool.Add(2);
        randomPool.Add(2);
        randomPool.Add(2);
        randomPool.Add(2);
        randomPool.Add(2);
        randomPool.Add(2);
        randomPool.Add(3);
        randomPool.Add(3); randomPool.Add(3);
        randomPool.Add(3);
        // Default color pool; values are 1-based and are reduced by one before use as a color.
        colorPool = new List<int>();
        colorPool.Add(1);
        colorPool.Add(2);
        colorPool.Add(3);
        colorPool.Add(4);
        colorPool.Add(5);
        colorPool.Add(6);
        // Two fixed preview rows for the start of the first lesson, each covering eight cells with
        // zeros counted as single empty cells.
        moreFill = new List<List<int>>();
        List<int> firstFill = new List<int>();
        firstFill.Add(3);
        firstFill.Add(0);
        firstFill.Add(0);
        firstFill.Add(0);
        firstFill.Add(2);
        moreFill.Add(firstFill);
        List<int> secondFill = new List<int>();
        secondFill.Add(2);
        secondFill.Add(3); secondFill.Add(0);
        secondFill.Add(2);
        moreFill.Add(secondFill);
        label = string.Empty;
    }
    int comboTime;
    List<int> comboPoint;
    List<string> comboText;
    /// <summary>
    /// Moves a quarter of the pending points, at least one, into the displayed score per call.
    /// Example: 10 pending gives 2, then 2, then 1 and so on, so the counter runs up over several
    /// frames instead of jumping.
    /// </summary>
    private void scoreGuard()
    {
        if (scoreStage > 0) {
            var t = Mathf.Max(scoreStage / 4, 1);
            scoreStage -= t;
            ApplicationModel.Curr_score += t;
        }
    }

    /// <summary>
    /// Shows the extra header and footer images only when the iphoneX flag is set.
    /// </summary>
    private void tryToActiveHeaderIphoneX()
    {
        if (!iphoneX)
        {
            return;
        }

        iphoneXHeaderImg.SetActive(true);
        iphoneXBottomImg.SetActive(true);
    }

    /// <summary>
    /// Hides the reward-video ready marker; public so other UI can call it.
    /// </summary>
    public void DeActiveVideoFlag() {
        videoReadyFlag.SetActive(false);
    }
    /// <summary>
    /// Subscriptions made here must be removed in OnDisable, or the static events keep calling a
    /// destroyed manager. The ready marker is also shown here when the countdown is already zero,
    /// covering the state before any countdown event arrives.
    /// </summary>
    void OnEnable()
    {
        ApplicationModel.OnScoreChange += onScoreChange;
        ApplicationModel.OnLevelChange += onLevelChange;
        ApplicationModel.OnRewardVideoCntDownReady += videoCntDownReady;
        if (ApplicationModel.VideoCntDown == 0) {
            videoReadyFlag.SetActive(true);
        }
    }

    void OnDisable()
    {
        ApplicationModel.OnScoreChange -= onScoreChange;
        ApplicationModel.OnLevelChange -= onLevelChange;
        ApplicationModel.OnRewardVideoCntDownReady -= videoCntDownReady;
    }

    /// <summary>
    /// Mirrors the ready flag onto the marker.
    /// </summary>
    void videoCntDownReady(bool ready) {
        if (ready) {
            videoReadyFlag.SetActive(true);
        } else {
            videoReadyFlag.SetActive(false);
        }

    }

    /// <summary>
    /// Handler for ApplicationModel.OnLevelChange: reports the finished and started level to
    /// analytics, picks the background by level modulo the sprite count, reloads the level's pools
    /// and floats a level banner. Example: with 4 background sprites, level 6 uses sprite 2.
    /// </summary>
    void onLevelChange(int level)
    {
        Umeng.GA.FinishLevel(level - 1 + string.Empty);
        Umeng.GA.StartLevel(level + string.Empty);

        bgImage.GetComponent<SpriteRenderer>().sprite = bgList[level % bgList.Count];
        if (iphoneXHeaderImg.activeSelf)
        {
            iphoneXHeaderImg.GetComponent<SpriteRenderer>().sprite = iphoneXHeader[level % iphoneXHeader.Count];
        }

        // Reloading the pools makes rows generated from now on use the new level's ratios; the
        // preview already in nextSymbol keeps the old ones.
        setNumerical();
        var levelObj = GameObject.Instantiate(level_desp, canvas.transform);
        levelObj.GetComponent<TextMeshProUGUI>().text = I18n.Instance.__("关卡 {0}", level) + "!";
        levelObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "x" + level + I18n.Instance.__("分数");
        // From here every cleared cell is worth the level number times the combo multiplier.
        levelPointFactor = level;

        levelObj.transform.DOScale(1.2f, 0.8f);
        levelObj.transform.DOLocalMoveY(300.0f, 2f).SetEase(Ease.OutSine).SetDelay(0.8f);
        levelObj.GetComponent<TextMeshProUGUI>().DOFade(0.2f, 1.0f).SetDelay(0.5f);
        levelObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().DOFade(0.2f, 1.0f).SetDelay(0.5f);
        // The banner is destroyed after its 2.5 s animation.
        Destroy(levelObj, 2.5f);
    }

    /// <summary>
    /// Slides a text pop-up in from 1000 units left of its prefab position and destroys it after
    /// 1.8 s; used for the best score, GO and the end-of-round praise.
    /// </summary>
    public void showInfo(string text)
    {
        var info = GameObject.Instantiate(popDesp, canvas.transform);
        info.GetComponent<TextMeshProUGUI>().text = text;
        Debug.Log("_best_score anchored pos is :" + info.GetComponent<RectTransform>().anchoredPosition);
        info.GetComponent<RectTransform>().anchoredPosition = info.GetComponent<RectTransform>().anchoredPosition + Vector2.left * 1000f;
        info.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutSine);
        Destroy(info, 1.8f);
    }

    /// <summary>
    /// Start-of-round captions; skipped while the next-row tip is open so they do not cover it.
    /// </summary>
    IEnumerator _startInfo()
    {
        if (nextLineTipOn)
        {
            yield break;
        }

        //显示最好分数
        this.showInfo("BEST: " + ApplicationModel.BestScore.ToString());
        yield return new WaitForSeconds(1.6f);
        this.showInfo("GO!");
    }

    public void playStartSound() {
        if (fromTutorial)
        {
            t_hand2.SetActive(true);
        }
        MasterAudio.PlaySound("LevelStartLite");
    }

    public void startDespPopStart()
    {
        playStartSound();
        StartCoroutine(_startInfo());
    }

    /// <summary>
    /// Counts non-empty bricks per color 0–4, skipping color 5, and returns the most frequent. Each
    /// brick counts once whatever its width; because the comparison is &gt;=, a tie goes to the
    /// higher color, and an empty grid returns 4.
    /// </summary>
    int getMaxCntColor()
    {
        List<int> cntList = new List<int> {0,0,0,0,0};
        foreach (var line in mat)
        {
            foreach (var brick in line)
            {
                if (brick.type == 5)
                {
                    continue;
                }

                if (!brick.Empty)
                {
                    cntList[brick.type] += 1;
                }
            }
        }

        int max = 0;
        int maxcnt = 0;

        maxcnt = cntList[0];
        for (int i = 0; i < cntList.Count; i++)
        {
            if (cntList[i] >= maxcnt)
            {
                max = i;
                maxcnt = cntList[i];
            }
        }

        return max;

    }

    /// <summary>
    /// Runs for the life of the manager, started in Start: every ten seconds it retargets the
    /// picker to the most common color and shows that color on the picker button.
    /// </summary>
    IEnumerator changeSpriteOfFoxey()
    {
        while (true)
        {
            yield return new WaitForSeconds(10);
            var index = getMaxCntColor();
            Debug.Log("change fox sprite : " + index);
            prop3.transform.GetChild(1).GetComponent<Image>().sprite =  pickerSprite[index];
            foxeyIndex = index;
        }
    }

    /// <summary>
    /// Advances the level once the running score reaches the current level's target score.
    /// </summary>
    void onScoreChange(int score)
    {
        if (score >= ApplicationModel.CurrentLevel.score)
        {
            ApplicationModel.NextLevel();
        }
    }

    /// <summary>
    /// Opens the pause panel by moving its content 500 units right and sliding it back to x 0 over
    /// 0.3 s.
    /// </summary>
    public void OnPauseBtnClicked()
    {
        //暂停
        pause.transform.GetChild(0).transform.localPosition = pause.transform.GetChild(0).transform.localPosition + Vector3.right * 500;
        pause.SetActive(true);
        pause.transform.GetChild(0).DOLocalMoveX(0f, .3f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Slides the pause content off to x 1000 and deactivates the panel only when the tween
    /// finishes.
    /// </summary>
    public void OnPauseCloseBtnClick()
    {
        pause.transform.GetChild(0).DOLocalMoveX(1000f, .3f).SetEase(Ease.InSine).
            OnComplete(() =>
            {
                pause.SetActive(false);
            });
    }

    /// <summary>
    /// Places the store content at x -1000 and slides it to 0; the close handler hides it at once
    /// without a tween.
    /// </summary>
    public void OnStoreBtnClicked()
    {
        store.transform.GetChild(0).transform.localPosition = new Vector3(-1000, store.transform.GetChild(0).transform.localPosition.y,
                                                                          store.transform.GetChild(0).transform.localPosition.z);
        store.SetActive(true);
        store.transform.GetChild(0).transform.DOLocalMoveX(0f, .3f).SetEase(Ease.OutSine);
    }


    public void OnStoreCloseBtnClicked()
    {

        store.SetActive(false);

    }

    /// <summary>
    /// Leaves the round: saves, adds levelId - 1 to ExpStaged as waitToShowGameOver also does,
    /// hides the banner and loads the Start scene.
    /// </summary>
    public void OnExitBtnClicked()
    {
        Umeng.Analytics.Event("exitbtn");

        ApplicationModel.SavePrefab();
        ApplicationModel.ExpStaged += ApplicationModel.CurrentLevel.levelId - 1;
        AdController.Instance.HideBanner();
        SceneManager.LoadScene("Start");


    }

    public void OnResumeBtnClicked()
    {
        pause.SetActive(false);
    }

    /// <summary>
    /// Returns the widest non-empty brick, scanning from the bottom row left to right, where the
    /// first one found wins ties. It starts from mat[0][0], so an empty mat throws, and when every
    /// brick is width 1 the result stays that first entry.
    /// </summary>
    private BrickDesp GetBigestBrick()
    {

        BrickDesp bigestBrick = mat[0][0];
        foreach (var l in mat)
        {
            foreach (var b in l)
            {
                if (bigestBrick.size < b.size && !(b.Empty))
                {
                    bigestBrick = b;
                }
            }
        }

        return bigestBrick;
    }

    /// <summary>
    /// After the delay, finds the row holding desp, removes it and inserts desp.size new width-1
    /// bricks of the same color at the same columns, so a width-3 brick at col 2 becomes bricks at
    /// cols 2, 3 and 4. If desp is in no row, nothing happens.
    /// </summary>
    IEnumerator waitTimeToBreak(BrickDesp desp, float time)
    {
        yield return new WaitForSeconds(time);


        List<BrickDesp> theLine = new List<BrickDesp>();
        for (int i = 0; i < mat.Count; i++)
        {
            if (mat[i].IndexOf(desp) != -1)
            {
                theLine = mat[i];
            }
        }

        int index = theLine.IndexOf(desp);
        if (index != -1)
        {
            theLine.Remove(desp);
            Destroy(desp.go);
            for (int i = 0; i < desp.size; i++)
            {
                // Width-1 prefabs occupy indices 0–5, so the color alone picks the prefab.
                var go = GameObject.Instantiate(brickPrefabs[desp.type], grid.transform);
                go.transform.localPosition = getLocalPosFromColAndRow(desp.Col + i, desp.Row, 1);
                BrickDesp bricDesp = new BrickDesp();
                bricDesp.type = desp.type;
                bricDesp.Col = desp.Col + i;
                bricDesp.Row = desp.Row;
                bricDesp.go = go;
                bricDesp.ToRow = bricDesp.Row;
                bricDesp.ToCol = bricDesp.Col;
                bricDesp.size = 1;
                bricDesp.Empty = false;
                theLine.Insert(i + index, bricDesp);
            }
        }
    }


    /// <summary>
    /// One hammer knock per call: it decrements times, moves the hammer to the widest brick and
    /// triggers the knock animation; the HammerController's OnStateChange handler splits that brick
    /// and OnHammerBack calls this method again. Starting from 3 gives three knocks and the fourth
    /// call ends it; it ends early when the widest brick is already width 1. Each ending destroys
    /// the hammer and runs checkAndFall, whose callback clears duringBigMove.
    /// </summary>
    public void _BigMoveHammer(GameObject go, int times)
    {

        if (--times < 0)
        {
            Destroy(go);
            checkAndFall(() =>
            {
                duringBigMove = false;
            });
            return;
        }

        var bigestBrick = GetBigestBrick();
        if (bigestBrick == null || bigestBrick.size == 1)
        {
            Destroy(go);
            checkAndFall(() =>
            {
                duringBigMove = false;

            });
            return;
        }

        // Aim slightly below and to the right of the brick's center.
        var destPos = getLocalPosFromColAndRow(bigestBrick.Col, bigestBrick.Row, bigestBrick.size);
        destPos -= Vector3.up * 0.1f;
        destPos += Vector3.right * 0.5f;

        go.GetComponent<HammerController>().OnStateChange += () =>
        {
            StartCoroutine(waitTimeToBreak(bigestBrick, 0f));
        };

        go.GetComponent<HammerController>().OnHammerBack += () =>
        {
            _BigMoveHammer(go, times);
        };

        go.transform.DOLocalMove(destPos, 0.3f).OnComplete(() =>
        {
            go.GetComponent<Animator>().SetTrigger("knock");
        });
    }

    /// <summary>
    /// Collects the non-empty bricks touching desp: the entries just left and right in its row, and
    /// any brick in the rows above and below whose span [Col, Col + size) overlaps desp's. Example:
    /// desp at col 2, width 2 covers cols 2–3; a brick above at col 3, width 3 overlaps because 3
    /// &lt; 4 and 6 &gt; 2. desp must be in mat, otherwise lst stays null and IndexOf throws.
    /// </summary>
    private List<BrickDesp> _getNeighbor(BrickDesp desp)
    {
        var buf = new List<BrickDesp>();

        List<BrickDesp> lst = null;
        int rowIndex = 0;
        for (int i = 0; i < mat.Count; i++)
        {
            if (mat[i].IndexOf(desp) != -1)
            {
                rowIndex = i;
                lst = mat[i];
            }
        }

        int index = lst.IndexOf(desp);
        if (index > 0)
        {
            //相邻的左边
            var leftNeighbor = lst[index - 1];
            if (!leftNeighbor.Empty)
            {
                buf.Add(leftNeighbor);
            }
        }
        if (index < lst.Count - 1)
        {
            //相邻的右边
            var rightNeigh = lst[index + 1];
            if (!rightNeigh.Empty)
            {
                buf.Add(rightNeigh);
            }
        }

        if (rowIndex < mat.Count - 1)
        {
            //上边
            var topMat = mat[rowIndex + 1];
            foreach (var f in topMat)
            {
                if (!f.Empty)
                {
                    if (f.Col < desp.Col + desp.size && f.Col + f.size > desp.Col)
                    {
                        buf.Add(f);
                    }
                }
            }
        }

        if (rowIndex > 0)
        {
            //下边
            var downMat = mat[rowIndex - 1];
            foreach (var f in downMat)
            {
                if (!f.Empty)
                {
                    if (f.Col < desp.Col + desp.size && f.Col + f.size > desp.Col)
                    {
                        buf.Add(f);
                    }
                }
            }
        }

        return buf;

    }

    /// <summary>
    /// Plays the lightning sound, waits, then replaces every listed brick with width-1 empty cells
    /// in its own row so the cells above can fall, and ends with checkAndFall, which clears
    /// duringBigMove.
    /// </summary>
    IEnumerator _BigMoveLightingRemove(List<BrickDesp> neighbors, float waitTime)
    {
        MasterAudio.PlaySound("BlowingEffect3");
        yield return new WaitForSeconds(waitTime);

        foreach(var n in neighbors) {

            foreach (var l in mat)
            {
                if (l.IndexOf(n) != -1)
                {
                    var index = l.IndexOf(n);
                    l.Remove(n);
                    Destroy(n.go);
                    for (int i = 0; i < n.size; i++)
                    {
                        var tem = new BrickDesp();
                        tem.Empty = true;
                        tem.Col = n.Col + i;
                        tem.Row = n.Row;
                        tem.ToCol = tem.Col;
                        tem.ToRow = tem.Row;
                        tem.size = 1;
                        tem.go = new GameObject();
                        l.Insert(index + i, tem);
                    }
                }
            }

        }

        checkAndFall(() =>
        {
            duringBigMove = false;
        });
    }

    /// <summary>
    /// All non-empty bricks of the given color, bottom row first.
    /// </summary>
    List<BrickDesp> getTypeList(int type)
    {
        List<BrickDesp> buf = new List<BrickDesp>();

        foreach (var l in mat)
        {
            foreach (var b in l)
            {
                if (b.Empty)
                {
                    continue;
                }

                if (b.type == type)
                {
                    buf.Add(b);
                }
            }
        }

        return buf;

    }

    /// <summary>
    /// Takes the color of the first non-empty brick that is not color 5, scanning from the bottom
    /// row, and returns all bricks of that color; with no such brick it uses color 0.
    /// </summary>
    List<BrickDesp> getTypeList()
    {
        List<BrickDesp> buf = new List<BrickDesp>();

        var firstType = 0;

        bool foundFlag = false;
        foreach (var l in mat)
        {
            if (foundFlag)
            {
                break;
            }
            foreach (var b in l)
            {
                if (!b.Empty && b.type != 5)
                {
                    firstType = b.type;
                    foundFlag = true;
                    break;
                }
            }
        }

        foreach (var l in mat)
        {
            foreach (var b in l)
            {
                if (b.Empty)
                {
                    continue;
                }

                if (b.type == firstType)
                {
                    buf.Add(b);
                }
            }
        }

        return buf;

    }


    /// <summary>
    /// Second stage of a picker: shows the effect on the target for 2 s, removes the picker, then
    /// 0.2 s later destroys the target's visuals, leaves a five-times-scaled explosion for 2 s and
    /// runs checkAndFall. The target has already left mat, so only its GameObject is cleaned up
    /// here.
    /// </summary>
    IEnumerator __BigMovePicker(GameObject go, BrickDesp target)
    {
        var pickerEff = GameObject.Instantiate(eff_picker, target.go.transform.position, Quaternion.identity);
        MasterAudio.PlaySound("pickerEff", 1f, null, 0f, null, false, false);
        yield return new WaitForSeconds(2f);
        MasterAudio.PlaySound("pickerexplode", 1f, null, 0f, null, false, false);
        Destroy(go);
        yield return new WaitForSeconds(0.2f);
        Destroy(pickerEff);
        Destroy(target.go);
        // Destroy takes effect at the end of the frame, so the target's position can still be read
        // here.
        var go1 = GameObject.Instantiate(boom_eff, target.go.transform.position, Quaternion.identity);
        go1.transform.localScale = Vector3.one * 5.0f;
        Destroy(go1, 2.0f);
        checkAndFall(() =>
        {
            duringBigMove = false;
        });
    }

    /// <summary>
    /// Flies one picker to its target over 1 s; on arrival it starts the explosion coroutine and at
    /// once swaps the target for width-1 empty cells in mat, so the grid model changes before the
    /// visuals are destroyed.
    /// </summary>
    void _BigMovePicker(GameObject go, BrickDesp target)
    {
        MasterAudio.PlaySound("CollectorGhost");
        var destPos = getLocalPosFromColAndRow(target.Col, target.Row, target.size);
        destPos += Vector3.left * 0.5f;
        go.GetComponent<SpriteRenderer>().DOFade(0.7f, 0.5f);

        go.transform.DOLocalMove(destPos, 1f).OnComplete(() =>
        {
            StartCoroutine(__BigMovePicker(go, target));
            //删除看到的待删除item
            foreach (var l in mat) {
                if (l.IndexOf(target) != -1) {
                    var index = l.IndexOf(target);
                    l.Remove(target);
                    for (int i = 0; i < target.size;i++){
                        var tem = new BrickDesp();
                        tem.Empty = true;
                        tem.Col = target.Col + i;
                        tem.Row = target.Row;
                        tem.ToCol = tem.Col;
                        tem.ToRow = tem.Row;
                        tem.size = 1;
                        tem.go = new GameObject();
                        l.Insert(index + i, tem);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Number of distinct colors among non-empty bricks, not counting color 5.
    /// </summary>
    int ColorCnt() {
        var buff = new HashSet<int>();
        foreach (var l in mat) {
            foreach (var b in l) {
                if (!b.Empty && b.type != 5) {
                    buff.Add(b.type);
                }
            }
        }
        return buff.Count;
    }

    /// <summary>
    /// Picker special: removes every brick of the foxeyIndex color. It does nothing when fewer than
    /// two colors remain or none of that color is present, refuses while another special runs, and
    /// with no charges left opens the convert panel in mode 2 instead. Otherwise it spends one
    /// charge and sends one picker per target brick from the button. Every picker's coroutine calls
    /// checkAndFall, so the first to finish clears duringBigMove.
    /// </summary>
    public void BigMovePicker()
    {
        Umeng.Analytics.Event("picker");
        var typeList = getTypeList(foxeyIndex);
        if (ColorCnt() < 2) {
            return;
        }

        if (typeList.Count == 0)
        {
            return;
        }

        if (ApplicationModel.ThirdBigMoveCnt > 0)
        {
            if (!duringBigMove)
            {
                duringBigMove = true;
                ApplicationModel.ThirdBigMoveCnt--;
            }
            else
            {
                return;
            }
        }
        else
        {
            //弹出转换的界面
            convertPanel.SetActive(true);

            convertPanel.GetComponent<ConvertController>().ChangeType(2);

            return;

        }

        // The button's screen position is converted to world space and z flattened so the sprite
        // spawns on the grid plane.
        var worldPos = Camera.main.ScreenToWorldPoint(pickerBtn.GetComponent<RectTransform>().position);
        worldPos.z = 0;
        foreach (var item in typeList)
        {
            var _go = GameObject.Instantiate(picker, worldPos, Quaternion.identity);
            _go.GetComponent<SpriteRenderer>().sprite = pickerSprite[foxeyIndex];
            _go.transform.parent = grid.transform;
            _go.transform.localScale = Vector3.one;
            _BigMovePicker(_go, item);
        }
    }

    /// <summary>
    /// Marks desp and its neighbors with the lightning particle, its box widened and its rate set
    /// to 75 per cell of width, then removes them all after 1 s.
    /// </summary>
    void _BigMoveLightingRemove(BrickDesp desp)
    {
        var neighbors = _getNeighbor(desp);
        neighbors.Add(desp);
        //引导特效和粒子
        foreach (var n in neighbors)
        {
            var eff = GameObject.Instantiate(light_eff, n.go.transform);
            var p = eff.GetComponent<ParticleSystem>();
            var shape = p.shape;
            shape.scale = new Vector3(n.size, 1);

            var em = p.emission;
            em.rateOverTime = 75 * n.size;
        }


        StartCoroutine(_BigMoveLightingRemove(neighbors, 1.0f));

    }

    /// <summary>
    /// Grows the lightning to five times its size at the grid center, then shrinks it onto the
    /// widest brick; on arrival it is destroyed and the area removal starts. The target is chosen
    /// before the flight, which lasts over two seconds.
    /// </summary>
    void _BigMoveLighting(GameObject lighting)
    {
        var bigest = GetBigestBrick();

        lighting.transform.DOLocalMove(Vector3.zero, 1f);
        lighting.transform.DOScale(Vector3.one * 5f, 1f).OnComplete(() =>
        {
            lighting.transform.DOLocalMove(getLocalPosFromColAndRow(bigest.Col, bigest.Row, bigest.size), 1f).SetDelay(0.3f).OnComplete(() =>
                {
                    GameObject.Destroy(lighting);
                    _BigMoveLightingRemove(bigest);
                });
            lighting.transform.DOScale(Vector3.one, 1f).SetDelay(0.3f);
        });
    }

    /// <summary>
    /// Lightning special: needs at least two rows, refuses while another special runs, opens the
    /// convert panel in mode 1 when no charges are left, and otherwise spends one charge and
    /// launches from the lightning button.
    /// </summary>
    public void BigMoveLighting()
    {
        Umeng.Analytics.Event("cloud");

        if (mat.Count < 2)
        {
            return;
        }

        if (ApplicationModel.SecondBigMoveCnt > 0)
        {
            if (!duringBigMove)
            {
                duringBigMove = true;
                ApplicationModel.SecondBigMoveCnt--;
            }
            else
            {
                return;
            }
        }
        else
        {
            //弹出转换的界面
            convertPanel.SetActive(true);

            convertPanel.GetComponent<ConvertController>().ChangeType(1);
            return;

        }


        MasterAudio.PlaySound("elect");

        var worldPos = Camera.main.ScreenToWorldPoint(lightingBtn.GetComponent<RectTransform>().position);
        worldPos.z = 0;
        var go = GameObject.Instantiate(lighting, worldPos, Quaternion.identity);
        go.transform.parent = grid.transform;
        go.transform.localScale = Vector3.one;
        _BigMoveLighting(go);
    }

    /// <summary>
    /// Hammer special: spends a charge unless one special is already running, or opens the convert
    /// panel in mode 0 when none are left; then spawns the hammer at its button, pops it to 3x and
    /// back to 1.3x, and starts three knocks.
    /// </summary>
    public void BigMoveHammer()
    {
        Umeng.Analytics.Event("hammer");
        if (ApplicationModel.FirstBigMoveCnt > 0)
        {
            //不能叠加
            if (!duringBigMove)
            {
                duringBigMove = true;
                ApplicationModel.FirstBigMoveCnt--;
            }
            else
            {
                return;
            }
        }
        else
        {
            //弹出转换的界面
            convertPanel.SetActive(true);

            convertPanel.GetComponent<ConvertController>().ChangeType(0);
            return;
        }
        MasterAudio.PlaySound("hammerStart");

        var worldPos = Camera.main.ScreenToWorldPoint(hammerBtn.GetComponent<RectTransform>().position);
        worldPos.z = 0;
        var go = GameObject.Instantiate(hammer, worldPos, Quaternion.identity);
        go.transform.parent = grid.transform;
        go.transform.localScale = Vector3.one;
        go.transform.DOScale(3f, 0.3f).OnComplete(() =>
        {
            go.transform.DOScale(1.3f, 0.2f);
        });

        _BigMoveHammer(go, 3);

    }

    /// <summary>
    /// Loads the current level's pools from comma-separated strings, accepting either an ASCII or a
    /// full-width comma. Draws pick uniformly from a pool, so repeats weight the outcome:
    /// lengthRatio "1,1,2" gives width 1 two times in three. int.Parse throws on any entry that is
    /// not a number. A pending ApplicationModel.Tutorial flag is also moved into the local tutorial
    /// field and cleared.
    /// </summary>
    void setNumerical()
    {
        var lengthDesp = ApplicationModel.CurrentLevel.lengthRatio;
        Debug.LogWarning("lengthDesp is " + lengthDesp + "currentlevel is " + ApplicationModel.CurrentLevel.levelId);

        if (ApplicationModel.Tutorial)
        {
            tutorial = true;
            ApplicationModel.Tutorial = false;
        }

        randomPool = new List<int>();
        var lengths = lengthDesp.Split(new char[] { ',', '，' });
        foreach (var l in lengths)
        {
            randomPool.Add(int.Parse(l));
        }

        var colorDesp = ApplicationModel.CurrentLevel.colorRatio;
        Debug.LogWarning("colorDesp is " + colorDesp);
        colorPool = new List<int>();
        var colors = colorDesp.Split(new char[] { ',', '，' });
        foreach (var c in colors)
        {
            colorPool.Add(int.Parse(c));
        }

        var emptyDesp = ApplicationModel.CurrentLevel.emptyRatio;
        emptyPool = new List<int>();
        var emptyLengths = emptyDesp.Split(new char[] { ',', '，' });
        foreach (var l in emptyLengths)
        {
            emptyPool.Add(int.Parse(l));
        }
    }

    /// <summary>
    /// Registers the first instance, resets to the first level and zero score, and loads that
    /// level's pools before Start draws any row.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        ApplicationModel.CurrentLevel = ApplicationModel.levels[0];
        Debug.Log(" awak");
        ApplicationModel.Curr_score = 0;
        setNumerical();
    }

    List<List<int>> moreFill = new List<List<int>> {

        new List<int> {3,0,0,0,2},
        new List<int> {2,3,0,2},

    };

    /// <summary>
    /// extraFilled limits the combo bonus rows to once per player move; it is reset with comboTime
    /// when a move succeeds.
    /// </summary>
    bool extraFilled = false;
    /// <summary>
    /// Set when a move clears more than two rows; reset on the next successful move.
    /// </summary>
    bool comboGT2 = false;

    string label;

    /// <summary>
    /// Returns the row list that holds desp, compared by reference, or null when it is in no row.
    /// </summary>
    List<BrickDesp> getRowFromBrickDesp(BrickDesp desp)
    {
        for (int i = 0; i < mat.Count; i++)
        {
            var buf = mat[i];
            for (int j = 0; j < buf.Count; j++)
            {
                if (buf[j] == desp)
                {
                    return buf;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Downloads the level table as JSON, replaces ApplicationModel.levels and reloads the Game
    /// scene after three seconds; on a network error it logs and stops, leaving the levels
    /// unchanged. label carries the status text.
    /// </summary>
    IEnumerator loadAdInfoCoroutine()
    {
        label = "开始更新";
        WWW www = new WWW("http://game-config.example/api/brick.json");
        Debug.Log(www.url);
        yield return www;
        if (www.error != null && www.error != "")
        {
            Debug.LogError(www.error);
            yield break;
        }
        else
        {
            string infoStr = www.text;
            Debug.Log(infoStr);
            yield return null;
            ApplicationModel.levels = JsonConvert.DeserializeObject<List<Level>>(infoStr);
        }
        label = "更新完毕! 3秒后重启游戏";
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("Game");
    }

    List<int> randomPool = new List<int>();
    List<int> colorPool = new List<int>();
    /// <summary>
    /// Weights for how many single empty cells a new row starts with, loaded by setNumerical.
    /// </summary>
    List<int> emptyPool;
    private bool isGameOver = false;

    List<GameObject> placeHolders = new List<GameObject>();
    /// <summary>
    /// Widths of the row shown as the preview below the grid; _generateNewLine turns it into the
    /// next real row and draws a fresh one.
    /// </summary>
    List<int> nextSymbol;

    void placeBlockWithSymbols(List<int> symbols)
    {
    }

    /// <summary>
    /// Builds a row description: widths where 0 is one empty cell and n is a brick n cells wide,
    /// covering eight cells. In the first lesson the fixed moreFill rows come first. Otherwise it
    /// adds a weighted number of zeros, draws widths, keeps those that still fit and discards any
    /// that would pass eight, then shuffles. Example: two empties, then 3 (total 5) and 3 (total 8)
    /// give [0,0,3,3] before shuffling. The loop ends only when the draws land exactly on eight.
    /// </summary>
    List<int> GenerateNewLineSymbol()
    {
        if (fromTutorial && moreFill.Count > 0)
        {
            // Each fixed row is removed as it is used, so it is served once.
            var ret = moreFill[0];
            moreFill.RemoveAt(0);
            Debug.LogWarning("get symbol from more fill" + ret);
            return ret;
        }

        List<int> symbol = new List<int>();
        //随机选空的个数
        var emptyCnt = emptyPool[UnityEngine.Random.Range(0, emptyPool.Count)];
        var symbolOffset = 0;
        for (int i = 0; i < emptyCnt; i++)
        {
            symbol.Add(0);
            symbolOffset++;
        }

        while (symbolOffset < 8)
        {
            var offset = randomPool[UnityEngine.Random.Range(0, randomPool.Count)];


            if (symbolOffset + offset < 8)
            {
                symbolOffset += offset;
                symbol.Add(offset);
            }
            else
            {
                if (symbolOffset + offset == 8)
                {
                    symbol.Add(offset);
                    symbolOffset += offset;
                }
            }
        }


        Shuffle(symbol);
        return symbol;
    }

    private static System.Random rng = new System.Random();

    /// <summary>
    /// In-place Fisher–Yates shuffle: each position from the end swaps with a random index at or
    /// before it, giving every order an equal chance.
    /// </summary>
    private void Shuffle(List<int> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            int tem = list[k];
            list[k] = list[n];
            list[n] = tem;
        }
    }

    /// <summary>
    /// Variant that fills eight cells first, then turns one random item into that many zeros and a
    /// second random non-zero item likewise. Example: [3,2,2,1] with the first pick at index 1
    /// becomes [3,0,0,2,1], still covering eight cells.
    /// </summary>
    List<int> GenerateNewLineSymbolOld()
    {
        List<int> symbol = new List<int>();
        var symbolOffset = 0;
        while (symbolOffset < 8)
        {
            var offset = randomPool[UnityEngine.Random.Range(0, randomPool.Count)];


            if (symbolOffset + offset < 8)
            {
                symbolOffset += offset;
                symbol.Add(offset);
            }
            else
            {
                if (symbolOffset + offset == 8)
                {
                    symbol.Add(offset);
                    symbolOffset += offset;
                }
            }
        }

        //随机取得List的一个item变换为好几个0
        var rd = UnityEngine.Random.Range(0, symbol.Count);
        var rdItem = symbol[rd];
        symbol.RemoveAt(rd);
        for (int i = 0; i < rdItem; i++)
        {
            symbol.Insert(rd, 0);
        }

        //在插入1个0
        rd = UnityEngine.Random.Range(0, symbol.Count);
        rdItem = symbol[rd];
        if (rdItem != 0)
        {
            symbol.RemoveAt(rd);
            for (int i = 0; i < rdItem; i++)
            {
                symbol.Insert(rd, 0);
            }
        };


        string ret = string.Empty;
        for (int i = 0; i < symbol.Count; i++)
        {
            ret += "," + symbol[i];
        }
        return symbol;
    }

    /// <summary>
    /// Sets every brick's target step rows higher without moving it; DoMoveBrickBricks later
    /// animates and commits the change.
    /// </summary>
    private void MarkAllBrickMoveUpRows(int step)
    {
        for (int i = 0; i < mat.Count; i++)
        {
            List<BrickDesp> rowBrickDespList = mat[i];
            for (int j = 0; j < rowBrickDespList.Count; j++)
            {
                rowBrickDespList[j].ToCol = rowBrickDespList[j].Col;
                rowBrickDespList[j].ToRow = rowBrickDespList[j].Row + step;
            }
        }
    }

    /// <summary>
    /// Sets a target step rows lower for each entry of one row; used after clearing rows.
    /// </summary>
    private void markRowStepDown(List<BrickDesp> l, int step)
    {
        for (int j = 0; j < l.Count; j++)
        {
            l[j].ToCol = l[j].Col;
            l[j].ToRow = l[j].Row - step;
        }
    }

    /// <summary>
    /// Converts a grid column and row into the local position of a brick's center: x is START_X
    /// plus CELL_W times (col + size / 2), and y is START_Y plus CELL_H times (row + 0.5). Example:
    /// col 2, size 3 gives START_X + 3.5 cells; a fractional row such as -0.7 places the preview
    /// just below row 0.
    /// </summary>
    private Vector3 getLocalPosFromColAndRow(float col, float row, int size)
    {
        var x_suppose = ApplicationModel.START_X + ApplicationModel.CELL_W * (col + size / 2.0f);
        var y_suppose = ApplicationModel.START_Y + ApplicationModel.CELL_H * (row + 0.5f);
        return new Vector3(x_suppose, y_suppose, 0);

    }

    /// <summary>
    /// Commits a dragged brick's new column, animates it there and hides the tutorial hands. When
    /// the brick actually moved (change not 0), after the tween it resolves falls and clears, then
    /// pushes a new row, ends the first lesson by lifting its mask, and shows the danger tip the
    /// first time the stack passes nine rows.
    /// </summary>
    private void DoMoveOneBrick(BrickDesp desp, float duration, int change)
    {
        if (tutorial)
        {
            t_hand.SetActive(false);
        }
        if (t_hand2.activeSelf)
        {
            t_hand2.SetActive(false);
        }

        desp.Col = desp.ToCol;
        desp.Row = desp.ToRow;
        desp.go.transform.DOLocalMove(getLocalPosFromColAndRow(desp.ToCol, desp.ToRow, desp.size), duration).OnComplete(() =>
        {
            if (change != 0)
            {
                checkAndFall(() =>
                {
                    generateNewLine();
                    if (tutorial)
                    {
                        removeMask();
                        tutorial = false;
                    }

                    if (!ApplicationModel.dangeTipShowed && mat.Count > 9)
                    {
                        ApplicationModel.dangeTipShowed = true;
                        showDangeTip();
                    }
                });
            }

        });
    }

    /// <summary>
    /// True when a row has no empty cell, which is what qualifies it for clearing.
    /// </summary>
    bool lineFilled(List<BrickDesp> despList)
    {
        for (int i = 0; i < despList.Count; i++)
        {
            if (despList[i].Empty)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Finds every full row and, if there are any, runs the clear animation, then resolves falls
    /// again (which can clear more rows and so chain combos) before calling back and releasing the
    /// lock that eliminateLines added. With no full row it calls back at once.
    /// </summary>
    void CheckAndRemove(Action callbackAfterCheckAndMove)
    {
        //总共要删除几行,从下往上的index
        List<List<BrickDesp>> removeList = new List<List<BrickDesp>>();

        //遍历
        for (int i = 0; i < mat.Count; i++)
        {
            var brickDespList = mat[i];
            if (lineFilled(brickDespList))
            {
                Debug.Log(" we should eliminate line " + i);
                removeList.Add(brickDespList);
            }
        }

        if (removeList.Count != 0)
        {
            Debug.Log(" remove cnt is not 0 will do elmiate line");
            StartCoroutine(eliminateLines(removeList, () =>
                                          {
                //然后下落
                checkAndFall(() =>
                                   {
                    callbackAfterCheckAndMove();
                    // Drops the lockList entry pushed by eliminateLines; input stays blocked until
                    // every entry is gone.
                    lockList.RemoveAt(0);

                });

            }));
        }
        else
        {
            Debug.Log(" removeList is 0 and will not elmiate line");
            callbackAfterCheckAndMove();
        }

    }

    private void markCellsNextRowPos()
    {
        for (int i = 0; i < mat.Count; i++)
        {
            List<BrickDesp> theLine = mat[i];
        }
    }

    /// <summary>
    /// Counts running move and clear sequences: DoMoveBrickBricks and eliminateLines each add an
    /// entry and remove one when they finish, and CheckPC accepts no input while any entry remains.
    /// </summary>
    List<bool> lockList = new List<bool>();

    /// <summary>
    /// Whether desp sits in any of the given rows, compared by reference.
    /// </summary>
    bool brickDespInListOfList(List<List<BrickDesp>> lst, BrickDesp desp)
    {
        foreach (var item in lst)
        {
            if (item.Contains(desp))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Bonus rows after a big combo: once per move, if more than two rows were cleared it pushes
    /// comboTime - 1 extra rows, so a three-row combo adds two rows.
    /// </summary>
    void CheckIfNeedFill()
    {
        if (extraFilled)
        {
            return;
        }
        if (comboTime > 2)
        {
            extraFilled = true;
            StartCoroutine(_generateNewLine(comboTime - 1));
        }
    }

    /// <summary>
    /// Replaces each brick flagged shouldRemoveByEle with width-1 empty cells in its row at once,
    /// while its visuals play the lightning effect, fade after 1.2 s and are destroyed at 1.7 s.
    /// Returns whether anything was removed, which makes eliminateLines wait longer before its
    /// callback.
    /// </summary>
    bool removeBrickByEle()
    {
        bool removed = false;
        for (int i = 0; i < mat.Count; i++)
        {
            var lst = mat[i];

            for (int j = 0; j < lst.Count; j++)
            {
                var desp = lst[j];
                if (desp.shouldRemoveByEle)
                {
                    removed = true;
                    //配置特效
                    var eff = GameObject.Instantiate(light_eff, desp.go.transform);
                    var p = eff.GetComponent<ParticleSystem>();
                    var em = p.emission;
                    em.rateOverTime = 75 * desp.size;
                    var shape = p.shape;
                    shape.scale = new Vector3(desp.size, 1);

                    // The following iterations visit the inserted empties, which are never
                    // flagged.
                    lst.RemoveAt(j);
                    SpriteRenderer[] sprds = desp.go.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in sprds)
                    {
                        item.DOFade(0.1f, 0.5f).SetDelay(1.2f);
                    }
                    Destroy(desp.go, 1.7f);
                    for (int k = 0; k < desp.size; k++)
                    {
                        var tem = new BrickDesp();
                        tem.Empty = true;
                        tem.Col = desp.Col + k;
                        tem.Row = desp.Row;
                        tem.ToCol = tem.Col;
                        tem.ToRow = tem.Row;
                        tem.size = 1;
                        tem.go = new GameObject();
                        lst.Insert(j + k, tem);
                    }
                }
            }

        }

        return removed;
    }

    /// <summary>
    /// Clears the given full rows in stages: bricks touching a color-5 brick in those rows are
    /// removed too, surviving rows are retargeted down by the number of cleared rows beneath them,
    /// the rows leave mat and comboTime rises by one per row, then effects, diamonds and score
    /// pop-ups play. After about 1.2 s of highlighting and shaking the bricks are destroyed and
    /// their points added to scoreStage; the callback runs 0.7 s later still when lightning removed
    /// bricks.
    /// </summary>
    IEnumerator eliminateLines(List<List<BrickDesp>> linesToRemove, Action callback)
    {
        MasterAudio.PlaySound("cpmboEffect1");
        lockList.Add(true);
        var brickShouldBeRemovedSet = new HashSet<BrickDesp>();
        foreach (var lst in linesToRemove)
        {
            foreach (var desp in lst)
            {
                // Color 5 is the electric color: its touching bricks outside the cleared rows are
                // flagged for removal.
                if (desp.type == 5)
                {
                    var neighbors = _getNeighbor(desp);
                    brickShouldBeRemovedSet.UnionWith(neighbors);

                }
            }
        }

        foreach (var desp in brickShouldBeRemovedSet)
        {
            if (!brickDespInListOfList(linesToRemove, desp))
            {
                {
                    desp.shouldRemoveByEle = true;
                }
            }
        }

        bool EleRm = removeBrickByEle();
        if (EleRm)
        {
            MasterAudio.PlaySound("BlowingEffect3", 1f, null, 0.5f, null, false, false);
        }
        List<int> rowNumToRemove = new List<int>();
        foreach (var item in linesToRemove)
        {
            rowNumToRemove.Add(mat.IndexOf(item));
        }

        // Sorts the row indices from highest to lowest.
        rowNumToRemove.Sort((a, b) =>
                          {
            return (a * -1).CompareTo(b * -1);
        });

        // For each surviving row, the number of cleared rows beneath it is how far it drops.
        // Example: clearing rows 1 and 3 moves row 4 down 2, row 2 down 1, and leaves row 0 in
        // place.
        Dictionary<int, int> downCnt = new Dictionary<int, int>();
        foreach (var line in mat)
        {
            var index = mat.IndexOf(line);
            if (!rowNumToRemove.Contains(index))
            {
                int cnt = 0;
                for (int i = 0; i < rowNumToRemove.Count; i++)
                {
                    if (index > rowNumToRemove[i])
                    {
                        cnt++;
                    }
                }

                downCnt.Add(index, cnt);
            }
            else
            {
                downCnt.Add(index, 0);
            }

        }

        foreach (var line in mat)
        {
            var index = mat.IndexOf(line);
            markRowStepDown(line, downCnt[index]);
        }

        // Every cleared row counts toward the combo, so clearing two rows in one move raises
        // comboTime from 0 to 2.
        foreach (var line in linesToRemove)
        {
            comboTime += 1;
            mat.Remove(line);
        }
        Debug.LogWarning("combo time :" + comboTime);
        //right here we should generate two pluseone
        if (comboTime > 1)
        {
            var lastLine = linesToRemove[linesToRemove.Count - 1];
            var p1 = lastLine[0].go.transform.localPosition;
            var p2 = lastLine[lastLine.Count - 1].go.transform.localPosition;

            var _plus1 = GameObject.Instantiate(plus_eff, grid.transform);
            _plus1.transform.localPosition = p1;
            _plus1.transform.DOMove(scorePanelWorldPos, 1f).SetEase(Ease.InBack).OnComplete(() =>
                                                                                        {
                Destroy(_plus1);

            });

            var _plus2 = GameObject.Instantiate(plus_eff, grid.transform);
            _plus2.transform.localPosition = p2;
            _plus2.transform.DOMove(scorePanelWorldPos, 1f).SetEase(Ease.InBack).OnComplete(() =>
                                                                                        {
                Destroy(_plus2);

            });

            if (comboTime > 2)
            {
                comboGT2 = true;
                var _fireworks = GameObject.Instantiate(fireworks);
                Destroy(_fireworks, 2f);
                MasterAudio.PlaySound("comboEffect1");
            }

            Color _cor;
            // Banner color and word are clamped to their lists' last entries for long combos.
            ColorUtility.TryParseHtmlString("#" + score_pop_color[Mathf.Min(comboTime, score_pop_color.Count - 1)], out _cor);
            var _combo = GameObject.Instantiate(combo_text, canvas.transform);
            _combo.GetComponent<TextMeshProUGUI>().text = "x" + comboPoint[comboTime] + " " + I18n.Instance.__(comboText[Mathf.Min(comboTime, comboText.Count - 1)]);
            _combo.GetComponent<TextMeshProUGUI>().color = _cor;
            _combo.transform.localScale = Vector3.zero;
            _combo.transform.DOScale(1.2f, 0.3f).OnComplete(() =>
                                                        {
                _combo.transform.DOScale(0f, 0.3f).SetDelay(0.8f);
            }).SetEase(Ease.OutBack);
            Destroy(_combo, 2f);
        }

        for (int i = 0; i < linesToRemove.Count; i++)
        {
            var bufLine = linesToRemove[i];

            for (int j = 0; j < bufLine.Count; j++)
            {
                var _remove = GameObject.Instantiate(removePs, bufLine[j].go.transform);
                var shape = _remove.transform.GetChild(0).GetComponent<ParticleSystem>().shape;
                shape.scale = new Vector3(bufLine[j].size * 5, 1.5f, 1);

                var shape2 = _remove.transform.GetChild(1).GetComponent<ParticleSystem>().shape;

                var toSetPs = _remove.transform.GetChild(1).GetComponent<ParticleSystem>();
                var em = toSetPs.emission;
                em.type = ParticleSystemEmissionType.Time;
                em.SetBurst(0, new ParticleSystem.Burst(0.5f, bufLine[j].size * 10));

                shape2.scale = new Vector3(bufLine[j].size * 3, 1.5f, 1);
                // A diamond brick flies its marker to the diamond panel and adds one diamond when
                // it arrives.
                if (bufLine[j].go.tag == "diamond")
                {
                    var fly_d = GameObject.Instantiate(fly_dimaond, grid.transform);
                    fly_d.transform.localPosition = bufLine[j].go.transform.localPosition;
                    var worldPos = Camera.main.ScreenToWorldPoint(diamondPanel.GetComponent<RectTransform>().position);
                    fly_d.transform.DOMove(worldPos, 1.5f).SetEase(Ease.InBack).SetDelay(0.4f).OnComplete(() =>
                                                                                                      {
                        Destroy(fly_d, 1f);
                        ApplicationModel.Diamond += 1;
                        diamondGet += 1;
                    });

                }


                var pop = GameObject.Instantiate(score_pop, canvas.transform);
                // Viewport coordinates from 0 to 1 scaled by the canvas size give the pop-up's
                // anchored position just under the brick.
                Vector3 unit = Camera.main.WorldToViewportPoint(bufLine[j].go.transform.position + Vector3.down * 0.9f);

                pop.GetComponent<RectTransform>().anchoredPosition = new Vector2(unit.x * canvas.GetComponent<RectTransform>().rect.width, unit.y * canvas.GetComponent<RectTransform>().rect.height);

                pop.transform.DOLocalMoveY(pop.transform.localPosition.y + 110, 1).SetEase(Ease.OutSine).SetDelay(0.2f);
                Color c1;
                ColorUtility.TryParseHtmlString("#" + score_color[bufLine[j].type], out c1);
                pop.GetComponent<TextMeshProUGUI>().color = c1;
                // Shown points are level times combo multiplier times width. Example: level 3,
                // comboTime 2 and width 3 give 3 × 2 × 3 = 18.
                pop.GetComponent<TextMeshProUGUI>().text = levelPointFactor * comboPoint[comboTime] * bufLine[j].size + string.Empty;
                pop.GetComponent<TextMeshProUGUI>().DOFade(0.0f, 1f).SetEase(Ease.InSine).SetDelay(0.4f);
                Destroy(pop, 1f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < linesToRemove.Count; i++)
        {
            var bufLine = linesToRemove[i];
            for (int j = 0; j < bufLine.Count; j++)
            {
                bufLine[j].go.transform.DOShakePosition(0.4f, new Vector3(0.5f, 0, 0), 20, 90.0f);
            }
        }
        MasterAudio.PlaySound("RowHighlight");
        yield return new WaitForSeconds(0.7f);

        foreach (var line in linesToRemove)
        {
            //每一行的数量可能不同

            foreach (var brickDesp in line)
            {
                // Points are added only here, after the animation; every brick in this call uses
                // its final comboTime, so rows cleared together score at the same multiplier.
                scoreStage += brickDesp.size * comboPoint[comboTime] * levelPointFactor;
                Destroy(brickDesp.go);
            }
        }

        if (EleRm)
        {
            yield return new WaitForSeconds(0.7f);
        }

        callback();

    }

    /// <summary>
    /// Works on a copy of the preview widths: for each non-empty brick of the bottom row it looks
    /// for zeros starting where the running offset equals the brick's column, and marks that many
    /// as 1 when the run is long enough. It returns true only when no zero is left, and false for
    /// an empty grid.
    /// </summary>
    bool checkIfNextCanRemove()
    {
        if (mat.Count > 0)
        {
            var copyList = new List<int>(nextSymbol);

            var firstMat = mat[0];
            //首先遍历第一行
            foreach (var desp in firstMat)
            {
                var offset = 0;
                //是空的话 就跳过
                if (desp.Empty)
                {
                    continue;
                }
                bool _found = false;
                var col = desp.Col;//该块的col
                var size = desp.size;
                var canPlaceCnt = 0;
                var placeIndex = 0;
                for (int i = 0; i < copyList.Count; i++)
                {
                    if (offset == col)
                    {
                        _found = true;
                        placeIndex = i;
                    }

                    if (_found)
                    {
                        if (copyList[i] == 0)
                        {
                            canPlaceCnt += 1;
                        }
                        else
                        {
                            _found = false;
                            if (canPlaceCnt >= size)
                            {
                                for (int j = 0; j < size; j++)
                                {
                                    copyList[placeIndex + j] = 1;
                                }
                            }
                        }
                    }



                }
            }
            for (int i = 0; i < copyList.Count; i++)
            {
                if (copyList[i] == 0)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Animates every brick whose target differs from its position, joined into one DOTween
    /// sequence, and commits Col and Row immediately so the model runs ahead of the visuals. Upward
    /// moves are linear; downward moves bounce, staggered 1 ms per row index. The sequence adds a
    /// lockList entry and sets duringMove, both released after the callback when it completes.
    /// </summary>
    Sequence DoMoveBrickBricks(Action callbackAfterMovement)
    {
        Sequence gSeq = DOTween.Sequence();
        lockList.Add(true);
        duringMove = true;
        gSeq.OnComplete(() =>
                        {

            if (callbackAfterMovement != null)
            {
                callbackAfterMovement();
            }

            lockList.RemoveAt(0);

            duringMove = false;
            
        });

        for (int i = 0; i < mat.Count; i++)
        {
            var lt = mat[i];
            for (int j = 0; j < lt.Count; j++)
            {
                if (lt[j].ToCol != lt[j].Col || lt[j].ToRow != lt[j].Row)
                {

                    var desp = lt[j];
                    if (lt[j].ToRow > lt[j].Row)
                    {
                        gSeq.Join(lt[j].go.transform.DOLocalMove(getLocalPosFromColAndRow(lt[j].ToCol, lt[j].ToRow, lt[j].size), 0.3f));
                    }
                    else
                    {
                        gSeq.Join(lt[j].go.transform.DOLocalMove(getLocalPosFromColAndRow(lt[j].ToCol, lt[j].ToRow, lt[j].size), 0.3f).SetEase(Ease.OutBounce, 0.5f, 0.5f).SetDelay(0.001f * i));
                    }
                    desp.Col = desp.ToCol;
                    desp.Row = desp.ToRow;
                }
            }
        }

        return gSeq;
    }

    /// <summary>
    /// Removes rows holding no bricks at all and destroys their empty-cell GameObjects, so empty
    /// rows do not count toward the height before new rows are pushed.
    /// </summary>
    void destoryOldEmptyLine()
    {
        List<List<BrickDesp>> removed = new List<List<BrickDesp>>();
        for (int i = 0; i < mat.Count; i++)
        {
            var _line = mat[i];
            bool _empty = true;
            for (int j = 0; j < _line.Count; j++)
            {
                if (!_line[j].Empty)
                {
                    _empty = false;
                    break;
                }
            }
            if (_empty)
            {
                removed.Add(_line);
            }
        }

        foreach (var _line in removed)
        {
            foreach (var _desp in _line)
            {
                if (_desp.go != null)
                {
                    Destroy(_desp.go);
                }
            }
            mat.Remove(_line);
        }

    }

    /// <summary>
    /// Pushes the given number of rows in from the bottom: each round lifts every brick one row,
    /// turns the preview into row 0 with random colors from colorPool, color-5 effects and a
    /// level-controlled diamond chance, then draws and lays out the next preview and animates.
    /// After the last row it resolves falls and clears and then checks for bonus rows.
    /// </summary>
    IEnumerator _generateNewLine(int lines)
    {
        while (lines > 0)
        {
            MarkAllBrickMoveUpRows(1);
            List<BrickDesp> brickDespList = new List<BrickDesp>();
            List<int> symboles = nextSymbol;
            nextSymbol = GenerateNewLineSymbol();
            int margin = 0;
            for (int i = 0; i < symboles.Count; i++)
            {
                var type = symboles[i];
                // colorPool holds 1-based values, shifted to 0–5 here.
                var colorType = colorPool[UnityEngine.Random.Range(0, colorPool.Count)];
                colorType -= 1;
                var desp = new BrickDesp();
                GameObject go;
                if (type != 0)
                {
                    // Prefab index is (width - 1) * 6 + color; width 3 with color 2 gives 14.
                    go = GameObject.Instantiate(brickPrefabs[(type - 1) * 6 + colorType], grid.transform);
                    desp.Empty = false;
                }
                else
                {
                    go = new GameObject();
                    go.transform.parent = grid.transform;
                    desp.Empty = true;
                }
                desp.go = go;
                desp.Col = margin;
                desp.ToCol = margin;
                desp.Row = 0;
                desp.ToRow = 0;
                desp.type = colorType;

                //            resetPos
                if (type == 0)
                {
                    desp.size = 1;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, 0, desp.size);
                    margin += 1;
                }
                else
                {
                    desp.size = type;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, 0, desp.size);
                    margin += type;
                }

                // Color-5 bricks carry the lightning particle, sized by width.
                if (colorType == 5 && type != 0)
                {
                    var lightEff = GameObject.Instantiate(light_eff, go.transform);
                    var p = lightEff.GetComponent<ParticleSystem>();
                    var shape = p.shape;
                    shape.scale = new Vector3(desp.size, 1);

                    var em = p.emission;
                    em.rateOverTime = 75 * desp.size;
                }

                // Diamonds never go on color-5 bricks or empties; the chance per brick is the
                // level's diamondRatio.
                if (colorType != 5 && UnityEngine.Random.Range(0f, 1f) < ApplicationModel.CurrentLevel.diamondRatio && type != 0)
                {
                    go.tag = "diamond";
                    var eff = GameObject.Instantiate(eff_diamond, go.transform);
                    var p = eff.GetComponent<ParticleSystem>();
                    var shape = p.shape;
                    shape.scale = new Vector3(desp.size * 2, 2);

                    var em = p.emission;
                    em.rateOverTime = 3 * desp.size;
                }

                brickDespList.Add(desp);

            }

            // The new row becomes index 0; the other rows were already retargeted one row up.
            mat.Insert(0, brickDespList);

            //production for next row
            foreach (var item in placeHolders)
            {
                Destroy(item);
            }
            placeHolders = new List<GameObject>();
            //生成placeHolder
            margin = 0;
            for (int i = 0; i < nextSymbol.Count; i++)
            {
                int item = nextSymbol[i];

                GameObject create;
                if (item != 0)
                {
                    create = GameObject.Instantiate(holders[item - 1], grid.transform);
                }
                else
                {
                    create = new GameObject();
                    create.transform.parent = grid.transform;
                }
                placeHolders.Add(create);

                var size = 0;
                if (item == 0)
                {
                    size = 1;
                    // The preview sits 0.7 rows below row 0.
                    create.transform.localPosition = getLocalPosFromColAndRow(margin, -0.7f, size);
                    margin += 1;
                }
                else
                {
                    size = item;
                    create.transform.localPosition = getLocalPosFromColAndRow(margin, -0.7f, size);
                    margin += item;
                }
            }

            // Rows before the last get no callback, only a pause slightly longer than the 0.3 s
            // move, so they stack up one by one.
            if (lines > 1)
            {

                DoMoveBrickBricks(() =>
                {
                });
                yield return new WaitForSeconds(0.32f);
            }
            else
            {
                DoMoveBrickBricks(() =>
                {
                    checkAndFall(() =>
                    {
                        CheckIfNeedFill();
                    });
                });
            }

            lines -= 1;
        }

        yield return null;
    }

    /// <summary>
    /// Drops fully empty rows, then pushes one row, or enough to reach three when fewer than two
    /// remain: one row left gives two new rows, none gives three.
    /// </summary>
    void generateNewLine()
    {
        destoryOldEmptyLine();
        if (mat.Count >= 2)
        {
            StartCoroutine(_generateNewLine(1));
        }
        else
        {
            StartCoroutine(_generateNewLine(3 - mat.Count));
        }
    }

    /// <summary>
    /// Started in Start for a normal round: every 0.5 s it adds rows until the grid has at least
    /// two, then stops.
    /// </summary>
    IEnumerator _generateNewLineCor()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (mat.Count >= 2)
            {
                yield break;
            }

            generateNewLine();
        }
    }

    /// <summary>
    /// Maps a hit GameObject back to its BrickDesp, or null when it belongs to no row, as with a
    /// preview or an effect.
    /// </summary>
    BrickDesp GetBrickDespByGo(GameObject go)
    {
        for (int i = 0; i < mat.Count; i++)
        {
            List<BrickDesp> lst = mat[i];
            for (int j = 0; j < lst.Count; j++)
            {
                if (lst[j].go == go)
                {
                    return lst[j];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Counts consecutive empty cells directly right of index, stopping at the first brick; each
    /// empty is one column, so the count is how many columns the brick may slide right.
    /// </summary>
    int rightEmptyCnt(List<BrickDesp> despList, int index)
    {
        int cnt = 0;
        if (index == despList.Count - 1)
        {
            return cnt;
        }
        for (int i = index + 1; i < despList.Count; i++)
        {
            if (despList[i].Empty)
            {
                cnt++;
            }
            else
            {
                break;
            }
        }
        Debug.Log("right empty cnt is :" + cnt);

        return cnt;
    }

    /// <summary>
    /// Same count leftward, returned negative so it can serve as the lower clamp bound.
    /// </summary>
    int leftEmptyCnt(List<BrickDesp> despList, int index)
    {
        int cnt = 0;
        if (index == 0)
        {
            return cnt;
        }
        for (int i = index - 1; i >= 0; i--)
        {
            if (despList[i].Empty)
            {

                cnt++;
            }
            else
            {
                break;
            }
        }

        return -cnt;
    }

    /// <summary>
    /// Limits a horizontal drag to the empty columns around the brick, then snaps it: a part-cell
    /// under 30% snaps back, over 70% snaps on to the next cell, and anything between stays.
    /// Example with a 1-unit cell: 2.2 becomes 2.0, 1.8 becomes 2.0, -1.8 (remainder -0.8) becomes
    /// -2.0, and 1.5 stays.
    /// </summary>
    private Vector3 diffClipNew(BrickDesp desp, Vector3 diff)
    {
        Debug.LogWarning("diff before clamp :" + diff);
        if (desp == null)
        {
            return Vector3.zero;
        }
        // Cell width in world units, since the grid may be scaled.
        var cell_unit = ApplicationModel.CELL_W * grid.transform.lossyScale.x;

        //必须判断该行空余位置
        var line = getRowFromBrickDesp(desp);
        int index = line.IndexOf(desp);

        int left_ec = leftEmptyCnt(line, index);
        int right_ec = rightEmptyCnt(line, index);


        var diffx = Mathf.Clamp(diff.x, left_ec * cell_unit, right_ec * cell_unit);

        //对diffx 再次进行判定   左右70%的地方进行边界判定
        var dd = diffx % cell_unit;
        if (Mathf.Abs(dd) < cell_unit * 0.3f)
        {
            diffx -= dd;
        }
        else if (Mathf.Abs(dd) > cell_unit * 0.7f)
        {
            if (dd > 0)
            {
                diffx += cell_unit - dd;
            }
            else
            {
                diffx -= cell_unit + dd;
            }
        }

        var _diff = new Vector3(diffx, 0, 0);
        Debug.LogWarning(" diff after clamp :" + _diff);
        return _diff;
    }

    /// <summary>
    /// True when the pointer is over UI and some UI element is selected.
    /// </summary>
    private bool IsPointerOverGameObject(int fingerId)
    {
        EventSystem eventSystem = EventSystem.current;
        return eventSystem.IsPointerOverGameObject(fingerId) && eventSystem.currentSelectedGameObject != null;
    }

    /// <summary>
    /// Per-frame input: cancels any drag while the grid is busy, ignores clicks on UI, starts a
    /// drag on mouse down over a brick or fires the fox, follows the pointer horizontally while
    /// held, and commits the move on release. A committed move resets the combo state and counts
    /// toward the fox charge.
    /// </summary>
    void CheckPC()
    {
        if (isGameOver)
        {
            return;
        }

        // Busy grid: the drag and its helper objects are dropped so a stale brick cannot be
        // committed later.
        if (lockList.Count != 0 || duringBigMove)
        {
            holdBrick = null;
            hold = false;
            if (whiteLineInstance != null)
            {
                Destroy(whiteLineInstance);
            }
            if (shadowBrick != null)
            {
                Destroy(shadowBrick);
            }

            return;
        }


        // While the next-row tip is showing, any click closes it.
        if (nextLineTipOn && Input.GetMouseButtonDown(0))
        {
            removeMask2();
        }


        if (Input.touchCount > 0)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {

                return;
            }
        }
        else
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                //UI
                return;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 direction = Vector2.zero;
            RaycastHit2D hit = Physics2D.Raycast(worldPoint, direction);
            if (hit)
            {
                // The fox takes the tap; when charged it either finishes the fox lesson step or
                // fires the special.
                if (hit.collider.gameObject.CompareTag("fox"))
                {
                    if (bigMoveFoxReady)
                    {
                        if (hand3.activeSelf)
                        {
                            removeMask3();
                            return;
                        }
                        foxBigMove();
                    }

                    return;
                }


                originPos = worldPoint;
                // In the first lesson only tutorial bricks respond.
                if (tutorial && !hit.collider.gameObject.CompareTag("tbrick"))
                {
                    return;
                }
                holdBrick = GetBrickDespByGo(hit.collider.gameObject);
                if (holdBrick == null)
                {
                    return;
                }
                hold = true;
                if (shadowBrick != null)
                {
                    Destroy(shadowBrick);
                }
                // Faded copy of the brick at its start position, alpha 0.2.
                shadowBrick = GameObject.Instantiate(holdBrick.go, grid.transform);

                shadowBrick.transform.localPosition = holdBrick.go.transform.localPosition;

                SpriteRenderer[] sprds = shadowBrick.GetComponentsInChildren<SpriteRenderer>();
                foreach (var item in sprds)
                {
                    var c = item.color;
                    c.a = 0.2f;
                    item.color = c;
                }
                originBrickPos = hit.collider.gameObject.transform.position;
                // Guide line as wide as the brick, following its x while dragged.
                whiteLineInstance = GameObject.Instantiate(white_line, grid.transform);
                whiteLineInstance.transform.localScale = new Vector3(holdBrick.size, 1);
                whiteLineInstance.transform.localPosition = new Vector3(holdBrick.go.transform.localPosition.x, whiteLineInstance.transform.localPosition.y, 0);
            }
        }

        if (hold)
        {
            Vector3 neWPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only horizontal movement counts; the brick moves from its press position by the
            // clipped offset.
            var diff = neWPos - originPos;
            diff = new Vector3(diff.x, 0, 0);
            diff = diffClipNew(holdBrick, diff);
            holdBrick.go.transform.position = originBrickPos + diff;
            whiteLineInstance.transform.position = new Vector3(holdBrick.go.transform.position.x, whiteLineInstance.transform.position.y, whiteLineInstance.transform.position.z);
        }

        if (Input.GetMouseButtonUp(0) && hold)
        {
            if (whiteLineInstance != null)
            {
                Destroy(whiteLineInstance, 0.1f);
            }
            if (shadowBrick != null)
            {
                Destroy(shadowBrick, 0.1f);
            }

            hold = false;
            // A move of zero columns returns false and plays the no-move sound; only a real move
            // resets combo counters and advances the fox step.
            if (checkAndSetNewPos(holdBrick))
            {
                MasterAudio.PlaySound("BlockRelease", 1, null, 0.2f);
                comboTime = 0;
                comboGT2 = false;
                extraFilled = false;
                tryToReadyFoxBigMove();
            }
            else
            {
                MasterAudio.PlaySound("BlockNoMove");
            }
        }
    }

    //foxey move

    int step = 0;


    /// <summary>
    /// Returns -1 when the brick in this row can drop one row, else 0. It walks the row below
    /// adding widths until the offset reaches the brick's column, then counts empty cells up to the
    /// next brick; enough empties for the brick's width means it can drop. Example: widths [2, E,
    /// E, 3, E] below give offsets 0, 2, 3, 4, 7; a width-2 brick at col 2 finds two empties and
    /// drops, while one at col 1 never meets an offset and stays. row must be at least 1.
    /// </summary>
    int shouldFall(BrickDesp desp, int row)
    {
        if (desp.Empty)
        {
            return 0;
        }

        var nextRowIndex = row - 1;
        var nextLine = mat[nextRowIndex];

        var col = desp.Col;
        var size = desp.size;
        int offset = 0;
        int emptyCnt = 0;
        bool _found = false;

        for (int i = 0; i < nextLine.Count; i++)
        {
            //判断该次Col有没有开始了
            if (offset == col)
            {
                _found = true;
            }


            if (_found)
            {
                if (nextLine[i].Empty)
                {
                    emptyCnt++;
                }
                else
                {
                    _found = false;

                    if (emptyCnt >= size)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            offset += nextLine[i].size;

        }

        if (emptyCnt >= size)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Moves desp into the row fallStep below (fallStep is -1): it takes the size entries at desp's
    /// column from that row, moves them up into desp's old slot with Row raised by one, and inserts
    /// desp in their place. shouldFall has found those entries empty, so both rows keep covering
    /// eight columns.
    /// </summary>
    void makeCellFall(BrickDesp desp, int fallStep, int row)
    {
        //先从当前行删除此项
        var thisRowList = getRowFromBrickDesp(desp);
        var index = thisRowList.IndexOf(desp);

        // Only ToRow changes here; DoMoveBrickBricks commits Row when it animates.
        desp.ToRow += fallStep;
        thisRowList.Remove(desp);

        var nextRow = mat[row + fallStep];
        var col = desp.Col;
        var bias = 0;
        bool found = false;
        var offset = 0;
        var _l = new List<BrickDesp>();
        for (int i = 0; i < nextRow.Count; i++)
        {
            if (offset == col)
            {
                found = true;
            }

            if (found)
            {
                bias += 1;
                _l.Add(nextRow[i]);
            }

            if (bias == desp.size)
            {
                found = false;
                break;
            }
            offset += nextRow[i].size;
        }

        int nexIndex = 0;
        if (_l.Count != 0)
        {
            nexIndex = nextRow.IndexOf(_l[0]);
        }


        for (int i = 0; i < _l.Count; i++)
        {
            _l[i].Row -= fallStep;
            nextRow.Remove(_l[i]);
            thisRowList.Insert(index, _l[i]);
        }

        nextRow.Insert(nexIndex, desp);

    }

    /// <summary>
    /// One pass over every row except the bottom one, dropping each brick that has room by one row;
    /// returns whether anything moved. A brick drops at most one row per pass, so checkAndFall
    /// repeats passes.
    /// </summary>
    bool _checkAndFall()
    {
        bool changed = false;
        for (int i = 0; i < mat.Count; i++)
        {
            if (i == 0)
            {
                continue;
            }


            var line = mat[i];
            for (int j = 0; j < line.Count; j++)
            {
                var despItem = line[j];
                var bias = shouldFall(despItem, i);
                if (bias != 0)
                {
                    changed = true;
                    makeCellFall(despItem, bias, i);
                }
            }
        }

        return changed;
    }



    /// <summary>
    /// Settles the grid: repeats fall passes until none changes anything, capped at 100, animates
    /// the result, then clears any full rows and calls back. Clearing calls checkAndFall again, so
    /// chained clears finish before callback runs.
    /// </summary>
    void checkAndFall(Action callback)
    {
        int _tryTime = 0;

        while (_checkAndFall())
        {
            _tryTime += 1;

            if (_tryTime >= 100)
            {
                break;
            }
        }

        DoMoveBrickBricks(() =>
        {

            CheckAndRemove(() =>
            {
                callback();
            });
        });
    }

    /// <summary>
    /// Turns the released drag into a column change: order is the dragged distance in cells,
    /// rounded. The brick takes Col + order, and each empty cell it passed moves to the other side
    /// by the brick's width. Example: a width-2 brick at index 1, col 1, moved 2 right swaps with
    /// the empties at cols 3 and 4, which shift to cols 1 and 2 while the brick goes to col 3.
    /// Returns false for no brick, no row or a zero move; in the first lesson any move other than
    /// two left counts as zero.
    /// </summary>
    bool checkAndSetNewPos(BrickDesp desp)
    {
        if (desp == null)
        {
            return false;
        }
        var row = getRowFromBrickDesp(desp);
        if (row == null)
        {
            return false;
        }

        var _prevPos = originBrickPos.x;
        var _inFlightPos = desp.go.transform.position.x;

        var _diff = _inFlightPos - _prevPos;

        var cellDiff = _diff / (ApplicationModel.CELL_W * grid.transform.lossyScale.x);

        var order = Mathf.RoundToInt(cellDiff);

        if (tutorial && order != -2)
        {
            order = 0;
        }

        var despIndex = row.IndexOf(desp);


        desp.ToCol = desp.Col + order;

        // Called before the row is rearranged; for a nonzero move its tween later starts the fall,
        // clear and new-row chain.
        DoMoveOneBrick(desp, 0.1f, order);
        if (order == 0)
        {
            return false;
        }
        if (order > 0)
        {
            for (int i = 1; i <= order; i++)
            {
                var item = row[despIndex + i];

                row.RemoveAt(despIndex + i);
                row.Insert(despIndex + i - 1, item);


                item.Col -= desp.size;
                item.ToCol = item.Col;
                item.go.transform.localPosition -= new Vector3(ApplicationModel.CELL_W * (desp.size), 0);

            }
        }
        else
        {
            for (int i = 1; i <= -order; i++)
            {
                var item = row[despIndex - i];

                row.RemoveAt(despIndex - i);
                row.Insert(despIndex - (i - 1), item);


                item.Col += desp.size;
                item.ToCol = item.Col;
                item.go.transform.localPosition += new Vector3(ApplicationModel.CELL_W * (desp.size), 0);
            }
        }

        return true;
    }

    /// <summary>
    /// First lesson setup: marks fromTutorial and builds the fixed layout.
    /// </summary>
    void SetUpTutorial()
    {
        fromTutorial = true;
        _SetUpTutorial(true);
    }

    /// <summary>
    /// Builds a fixed four-row layout instead of random rows, drawing the preview first. Values
    /// over 10 mark the tutorial brick (tag tbrick) of width value % 10, so 12 in matrix1 is a
    /// width-2 brick at cols 4–5 that must move two columns left into the empties. Patterns are
    /// listed top row first and each is inserted at index 0, so matrix0 ends as mat[0] at row 0.
    /// With first set the mask slides up and the hand hint appears; the other variant is the fox
    /// lesson with a fuller top row.
    /// </summary>
    void _SetUpTutorial(bool first)
    {
        nextSymbol = GenerateNewLineSymbol();

        List<List<int>> matrix = new List<List<int>>();

        List<int> matrix0 = new List<int> { 3, 1, 2, 1, 0 };
        //matrix1
        List<int> matrix1 = new List<int> { 2, 0, 0, (10 + 2), 0, 0 };

        List<int> matrix2 = new List<int> { 3, 0, 4 };

        //matrix3
        List<int> matrix3 = new List<int> { 1, 0, 0, 0, 0, 0, 0, 1 };
        if (!first)
        {
            matrix3 = new List<int> { 1, 2, 0, 3, 1 };
        }

        matrix.Add(matrix3);
        matrix.Add(matrix2);
        matrix.Add(matrix1);
        matrix.Add(matrix0);

        for (int i = 0; i < matrix.Count; i++)
        {
            List<BrickDesp> brickDespList = new List<BrickDesp>();

            int margin = 0;

            var lst = matrix[i];
            for (int j = 0; j < lst.Count; j++)
            {
                var type = lst[j];
                var colorType = colorPool[UnityEngine.Random.Range(0, colorPool.Count)];
                colorType -= 1;
                var desp = new BrickDesp();
                GameObject go;
                if (type != 0)
                {
                    // type % 10 strips the tutorial marker before the width-based prefab index.
                    go = GameObject.Instantiate(brickPrefabs[(type % 10 - 1) * 6 + colorType], grid.transform);
                    desp.Empty = false;
                }
                else
                {
                    go = new GameObject();
                    go.transform.parent = grid.transform;
                    desp.Empty = true;
                }
                desp.go = go;
                desp.Col = margin;
                desp.ToCol = margin;
                desp.Row = matrix.Count - i - 1;
                desp.ToRow = matrix.Count - i - 1;
                desp.type = colorType;
                if (type > 10)
                {
                    go.tag = "tbrick";
                }

                //            resetPos
                if (type == 0)
                {
                    desp.size = 1;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, matrix.Count - i - 1, desp.size);
                    margin += 1;
                }
                else
                {
                    desp.size = type % 10;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, matrix.Count - i - 1, desp.size);
                    margin += desp.size;
                }

                brickDespList.Add(desp);

            }

            mat.Insert(0, brickDespList);

            //production for next row
            foreach (var item in placeHolders)
            {
                Destroy(item);
            }
            placeHolders = new List<GameObject>();
            //生成placeHolder
            margin = 0;
            for (int j = 0; j < nextSymbol.Count; j++)
            {
                int item = nextSymbol[j];

                GameObject go;
                if (item != 0)
                {
                    go = GameObject.Instantiate(holders[item - 1], grid.transform);
                }
                else
                {
                    go = new GameObject();
                    go.transform.parent = grid.transform;
                }
                placeHolders.Add(go);

                var size = 0;
                if (item == 0)
                {
                    size = 1;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, -0.6f, size);
                    margin += 1;
                }
                else
                {
                    size = item;
                    go.transform.localPosition = getLocalPosFromColAndRow(margin, -0.6f, size);
                    margin += item;
                }
            }
        }

        if (first)
        {
            up_mask.transform.DOBlendableLocalMoveBy(Vector3.up * 800f, 1f).SetEase(Ease.OutBack).OnComplete(() =>
                                                                                                         {
                upMaskDesp.SetActive(true);
                t_hand.SetActive(true);
            });
        }
    }

    /// <summary>
    /// Ends the fox lesson step: hides the hand, slides the masks away and fires the fox once the
    /// top mask is off.
    /// </summary>
    void removeMask3()
    {
        hand3.SetActive(false);
        upmask2.transform.DOLocalMoveY(3000f, 1f).OnComplete(() =>
                                                               {
            foxBigMove();
        });
        downmask2.transform.DOLocalMoveY(-3000f, 1f);

    }
    /// <summary>
    /// Closes the next-row tip: saves and slides both masks off screen.
    /// </summary>
    void removeMask2()
    {
        ApplicationModel.SavePrefab();
        nextLineTip.SetActive(false);
        up_mask.transform.DOLocalMoveY(3000f, 1f).OnComplete(() =>
                                                               {

                                                               });
        down_mask.transform.DOLocalMoveY(-3000f, 1f);

    }

    /// <summary>
    /// Ends the first lesson: saves, shows the helper mask, slides the masks away and then slides
    /// in the tutorial pop-up.
    /// </summary>
    void removeMask()
    {
        t_hand.SetActive(false);
        ApplicationModel.SavePrefab();
        mask_helper.SetActive(true);
        up_mask.transform.DOLocalMoveY(3000f, 1f).OnComplete(() =>
                                                               {
            var _p = tutorialPop.transform.GetChild(0);
            _p.localPosition += Vector3.left * 1000;
            tutorialPop.SetActive(true);
            _p.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutBack);
        });
        down_mask.transform.DOLocalMoveY(-3000f, 1f);
    }

    /// <summary>
    /// Called after each successful move: step counts up to 30, and the call that finds it at 30
    /// charges the fox if not already charged and resets it, so the charge comes on the 31st move
    /// after a reset.
    /// </summary>
    void tryToReadyFoxBigMove()
    {
        if (step >= 30)
        {
            if (!bigMoveFoxReady)
            {
                Umeng.Analytics.Event("foxeyready");
                bigMoveFoxReady = true;
                if (bigMoveFoxReadyInstance != null)
                {
                    Destroy(bigMoveFoxReadyInstance);
                }

                bigMoveFoxReadyInstance = GameObject.Instantiate(Eff_Ready_bigMoveFox, fox.transform);
            }
            step = 0;
        }
        else
        {
            step += 1;
        }
    }

    /// <summary>
    /// Removes the top row: its bricks fly up and are destroyed, the row leaves mat at once, and
    /// the fox returns to idle when all have flown. Empty rows are dropped first, so the removed
    /// row is the highest one holding bricks.
    /// </summary>
    void _bigMoveFox()
    {
        destoryOldEmptyLine();

        var seq = DOTween.Sequence();

        seq.OnComplete(() =>
                       {
            if (bigMoveFoxInstance != null)
            {
                Destroy(bigMoveFoxInstance);

            }
            fox.GetComponent<Animator>().SetTrigger("idel");
        });
        foreach (var item in mat[mat.Count - 1])
        {
            seq.Join(item.go.transform.DOLocalMoveY(4.5f, 2f).OnComplete(() =>
                                                                     {
                Destroy(item.go);
            }));
        }
        mat.RemoveAt(mat.Count - 1);
    }

    IEnumerator waitToEffBigMoveFoxeyEff1()
    {
        bigMoveFoxInstance = GameObject.Instantiate(Eff_bigMoveFox);

        yield return new WaitForSeconds(3.0f);
        Destroy(bigMoveFoxInstance);
    }

    /// <summary>
    /// Fox special: needs more than one row; clears the ready marker and the charge, plays the 3 s
    /// fox effect and removes the top row, and step restarts from zero.
    /// </summary>
    void foxBigMove()
    {
        Umeng.Analytics.Event("foxey");
        if (mat.Count <= 1)
        {
            return;
        }
        if (bigMoveFoxReadyInstance != null)
        {
            Destroy(bigMoveFoxReadyInstance);
        }
        StartCoroutine(waitToEffBigMoveFoxeyEff1());
        bigMoveFoxReady = false;
        _bigMoveFox();
        step = 0;
    }

    //tutorial controll

    [SerializeField] GameObject tutorialOne;

    /// <summary>
    /// Public entry for the first lesson: hides the intro, shows the masks, marks the player as
    /// having learned and builds the lesson grid.
    /// </summary>
    public void TutorialStartStageOne()
    {
        tutorialOne.SetActive(false);
        up_mask.SetActive(true);
        down_mask.SetActive(true);
        tutorial = true;
        fromTutorial = true;
        ApplicationModel.Learned = true;
        SetUpTutorial();
    }

    [SerializeField] GameObject nextLineTip;
    bool nextLineTipOn = false;
    /// <summary>
    /// Counts this launch, starts the picker color timer, empties the grid and resets the level. A
    /// pending or unlearned tutorial shows the lesson intro; the third launch builds the fox lesson
    /// grid; otherwise the preview is drawn, the start captions play and rows are pushed until two
    /// exist.
    /// </summary>
    void Start()
    {
        ApplicationModel.StartTimes += 1;
        ApplicationModel.SavePrefab();

        StartCoroutine(changeSpriteOfFoxey());

        scorePanelWorldPos = Camera.main.ScreenToWorldPoint(scorePanel.GetComponent<RectTransform>().position);
        Debug.LogWarning("scorePanelWorldPos  RectTransform pos is :" + scorePanel.transform.GetChild(0).GetComponent<RectTransform>().position);
        mat = new List<List<BrickDesp>>();
        ApplicationModel.CurrentLevel = ApplicationModel.levels[0];
        Umeng.GA.StartLevel(ApplicationModel.CurrentLevel.levelId + string.Empty);
        Umeng.Analytics.Event("startlevel");

        tryToActiveHeaderIphoneX();

        // Second launch after learning: show the next-row tip; nextLineTipOn also suppresses the
        // start captions and lets any click in CheckPC close it.
        if (ApplicationModel.StartTimes == 2 && !tutorial && ApplicationModel.Learned)
        {

            this.up_mask.SetActive(true);
            nextLineTipOn = true;
            this.down_mask.SetActive(true);
            this.up_mask.transform.DOBlendableLocalMoveBy(Vector3.up * 800, 1f).SetEase(Ease.OutBack).OnComplete(() =>
                                                                                                             {


                nextLineTip.SetActive(true);
            });
        }

        bool overTutorial = false;

        // Third launch after learning: fox lesson, with the fox charged at once and hand3 waiting
        // for the tap.
        if (ApplicationModel.StartTimes == 3 && !tutorial && ApplicationModel.Learned)
        {
            overTutorial = true;
            upmask2.SetActive(true);
            downmask2.SetActive(true);
            hand3.SetActive(true);
            bigMoveFoxReady = true;
            if (bigMoveFoxReadyInstance != null)
            {
                Destroy(bigMoveFoxReadyInstance);
            }

            bigMoveFoxReadyInstance = GameObject.Instantiate(Eff_Ready_bigMoveFox, fox.transform );
        }


        
        if (tutorial || !ApplicationModel.Learned)
        {
            tutorialOne.SetActive(true);
        }
        else if (overTutorial)
        {
            //teach you use fox  and it wont quit 
            _SetUpTutorial(false);
        }
        else
        {
            nextSymbol = GenerateNewLineSymbol();
            startDespPopStart();
            StartCoroutine(_generateNewLineCor());
        }
    }

    /// <summary>
    /// End of round: adds levelId - 1 to ExpStaged, shows praise above 2000 points, reports level
    /// failure, score, diamonds and play time to analytics and saves. On the very first launch it
    /// returns to the Start scene; otherwise it hides the banner and opens the game-over panel.
    /// </summary>
    IEnumerator waitToShowGameOver()
    {
        ApplicationModel.ExpStaged += ApplicationModel.CurrentLevel.levelId - 1;
        yield return new WaitForSeconds(0.5f);
        MasterAudio.PlaySound("LevelOverText");

        if (ApplicationModel.Curr_score > 2000)
        {
            this.showInfo("Awesome!");
            yield return new WaitForSeconds(2f);
        }


        Umeng.GA.FailLevel(ApplicationModel.CurrentLevel.levelId + string.Empty);


        Umeng.Analytics.Event("userLevelScore", new Dictionary<string, string> { { "userLevelScore", ApplicationModel.Curr_score + string.Empty } }, ApplicationModel.Curr_score);
        Umeng.Analytics.Event("diamondGet", new Dictionary<string, string> { { "diamondGet", diamondGet + string.Empty } }, diamondGet);
        Umeng.Analytics.Event("timethisround", new Dictionary<string, string> { { "timethisround", (int)Time.timeSinceLevelLoad + string.Empty } }, (int)Time.timeSinceLevelLoad);

        ApplicationModel.SavePrefab();

        if (ApplicationModel.StartTimes == 1) {
            SceneManager.LoadScene("Start");
            yield break;
        }
        AdController.Instance.HideBanner();
        gameover.SetActive(true);



    }

    /// <summary>
    /// Game-over sweep, first called with the top row index: the row's bricks fly up and are
    /// destroyed with its end bricks nudged inward, and when the row's sequence completes the next
    /// lower row follows, down to row 0, after which sound stops and the end screen runs. mat
    /// itself is left unchanged.
    /// </summary>
    void moveAndRemove(int line)
    {
        MasterAudio.PlaySound("BlockEat2");
        var _temLine = mat[line];

        Sequence _seqTem = DOTween.Sequence();
        var _count = 0;
        foreach (var item in _temLine)
        {
            if (_count == 0)
            {
                item.go.transform.DOBlendableLocalMoveBy(Vector3.right * 1f, 0.15f);
            }

            if (_count == _temLine.Count - 1)
            {
                item.go.transform.DOBlendableLocalMoveBy(Vector3.left * 1f, 0.15f);
            }
            _seqTem.Join(item.go.transform.DOMoveY(12f, 0.15f).SetSpeedBased()
            .OnComplete(() =>
            {
                Destroy(item.go);
            }));
            _count += 1;
        }

        _seqTem.OnComplete(() =>
        {
            if (line > 0)
            {
                line -= 1;
                moveAndRemove(line);
            }
            else
            {
                MasterAudio.StopBus("sound");
                StartCoroutine(waitToShowGameOver());
            }
        });

    }

    [SerializeField] GameObject tutorialPop;
    [SerializeField] GameObject mouse;
    [SerializeField] GameObject level_desp;

    /// <summary>
    /// Slides in the danger tip and points it at the first special with charges left, checking
    /// hammer, then lightning, then picker; with none it shows the hammer.
    /// </summary>
    void showDangeTip() {
        dangerTip.SetActive(true);
        dangerTip.transform.GetChild(0).localPosition = new Vector3(-1000, dangerTip.transform.GetChild(0).localPosition.y, dangerTip.transform.GetChild(0).localPosition.z);
        dangerTip.transform.GetChild(0).DOLocalMoveX(0.0f, 0.5f);

        if (ApplicationModel.FirstBigMoveCnt > 0) {
            Debug.Log(" first big move cnt > 0");
            dangerTip.GetComponent<DangerTipController>().setType(BigMoveTipType.Hammer);
        } else if (ApplicationModel.SecondBigMoveCnt > 0) {
            Debug.Log(" second big move cnt > 0");
            dangerTip.GetComponent<DangerTipController>().setType(BigMoveTipType.Cloud);
        }
        else if (ApplicationModel.ThirdBigMoveCnt > 0) {
            Debug.Log(" third big move cnt > 0");
            dangerTip.GetComponent<DangerTipController>().setType(BigMoveTipType.Picker);
        }
        else {
            Debug.Log(" none big move cnt > 0");
            dangerTip.GetComponent<DangerTipController>().setType(BigMoveTipType.Hammer);
        }
    }

    [SerializeField] GameObject plus_eff;
    /// <summary>
    /// The round is lost once the grid holds 11 rows; isGameOver makes this fire once and stops
    /// input in CheckPC.
    /// </summary>
    void checkIfGameOver()
    {
        if (!isGameOver)
        {
            if (mat.Count >= 11)
            {
                isGameOver = true;
                mouse.GetComponent<Animator>().SetTrigger("eat");
                MasterAudio.PlaySound("MonsterEat");
                moveAndRemove(mat.Count - 1);
            }
        }
       
    }

    [SerializeField] GameObject videoReadyFlag;

    // Update is called once per frame
    void Update()
    {

        // Input first, then the height check, then one step of score draining.
        CheckPC();

        checkIfGameOver();
        scoreGuard();
    }
}
