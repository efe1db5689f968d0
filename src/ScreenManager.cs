/*
 * Drives the move between the title and play screens. Two cover panels and a play-button box slide
 * apart with DOTween to open play and slide back together to close it. Each tween's completion
 * callback starts, tutors or resets the game on game_manager and then sets CURRENT_SCREEN.
 * CURRENT_SCREEN stays NONE while a transition or the continue popup is up, so Escape does nothing
 * then. On game over the persisted play counter goes up, achievements may be recorded, and the
 * covers close onto a game-over or new-record panel whose score counts up from zero.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour {
    /// <summary>
    /// Read by KeyController and OnTutorial to decide what a press does; NONE means input should be
    /// ignored.
    /// </summary>
    public SCREEN_EVENT_TYPE CURRENT_SCREEN;

    public GameController game_manager;
    public UIPop Popup_manager;

    public Transform CoverUp;
    public Transform CoverDown;
    public Transform PlayButtonOutBox;

    /// <summary>
    /// Indexed by SCREEN_EVENT_TYPE values cast to int, so the list order in the scene must match
    /// that enum.
    /// </summary>
    public List<GameObject> ResultObjs = new List<GameObject>();

    public GameObject PlayButtonInBox;
    public GameObject BtnStart;
    public GameObject ReBtnStart;

    /// <summary>
    /// Min values are the closed cover positions and Max values the open ones, as local Y
    /// coordinates.
    /// </summary>
    float CoverUpPosY_Min = 200f;
    float CoverDownPosY_Min = -201f;
    float CoverUpPosY_Max = 740f;
    float CoverDownPosY_Max = -750f;

    float PlayButtonPosY_Min = -47.5f;
    float PlayButtonPosY_Max = -597f;

    /// <summary>
    /// Duration in seconds of every cover and button slide.
    /// </summary>
    float OpenSpeed = 0.5f;

    // Use this for initialization
    void Start() 
    {
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.MAIN;
    }

    // Update is called once per frame
    void Update() 
    {
        KeyController();
    }

    /// <summary>
    /// Escape is read on key release. Popups are checked in a fixed order and only the first open
    /// one closes per press, so stacked popups close one at a time. If none is open, MAIN opens the
    /// exit popup and PLAY opens pause.
    /// </summary>
    void KeyController()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if(CURRENT_SCREEN == SCREEN_EVENT_TYPE.NONE)
            {
                return;
            }
            else if(CURRENT_SCREEN == SCREEN_EVENT_TYPE.MAIN)
            {
                // PopupObjs is indexed by POP_EVENT_TYPE values cast to int.
                if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.ALERT_2].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.ALERT_2);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.RATE_US].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RATE_US);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.RANKING].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RANKING);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.CREDIT].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.CREDIT);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.GAME_EXIT].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.GAME_EXIT);
                }
                else
                {
                    Popup_manager.OpenPopup((int)POP_EVENT_TYPE.GAME_EXIT);
                }
            }
            else if(CURRENT_SCREEN == SCREEN_EVENT_TYPE.PLAY)
            {
                if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.ALERT_2].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.ALERT_2);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.RATE_US].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RATE_US);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.RANKING].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RANKING);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.TITLE_EXIT].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.TITLE_EXIT);
                }
                else if(Popup_manager.PopupObjs[(int)POP_EVENT_TYPE.PAUSE].activeSelf)
                {
                    SingletonComponent<SoundManager>.Instance.SystemSound(2);
                    Popup_manager.ClosePopup((int)POP_EVENT_TYPE.PAUSE);
                }
                else
                {
                    Popup_manager.OpenPopup((int)POP_EVENT_TYPE.PAUSE);
                }
            }
        }
    }

    public void OnBtnStart(Button obj)
    {
        // The Boolean result is not used; the rate popup may open alongside the screen transition.
        OnReview();
        obj.enabled = false;
        // Keeps the pressed button off for 0.6 s, a little longer than the 0.5 s slide, so a
        // double tap cannot start a second transition.
        StartCoroutine(EnableButton(obj));
        SingletonComponent<SoundManager>.Instance.GameSound(10);
        OpenScreen();
    }

    public void OnBtnReStart(Button obj)
    {
        OnReview();
        obj.enabled = false;
        StartCoroutine(EnableButton(obj));
        SingletonComponent<SoundManager>.Instance.GameSound(9);
        OpenScreen();
    }

    IEnumerator EnableButton(Button obj)
    {
        yield return new WaitForSeconds(0.6f);
        obj.enabled = true;
    }

    public void OpenScreen()
    {
        // Both start buttons stay disabled until CompleteOpenScreen re-enables them, which blocks
        // re-entry during the slide.
        BtnStart.GetComponent<Button>().enabled = false;
        ReBtnStart.GetComponent<Button>().enabled = false;

        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;

        PlayButtonInBox.GetComponent<Animator>().enabled = false;
        CoverUp.DOLocalMoveY(CoverUpPosY_Max, OpenSpeed).SetEase(Ease.OutBack);
        CoverDown.DOLocalMoveY(CoverDownPosY_Max, OpenSpeed).SetEase(Ease.OutBack);
        // All three tweens share OpenSpeed, so hooking the callback on one of them fires it when
        // the whole open motion ends.
        PlayButtonOutBox.DOLocalMoveY(PlayButtonPosY_Max, OpenSpeed).SetEase(Ease.OutBack).OnComplete(CompleteOpenScreen);
    }

    void CompleteOpenScreen()
    {
        BtnStart.GetComponent<Button>().enabled = true;
        ReBtnStart.GetComponent<Button>().enabled = true;

        // 아이템 A는 활성화가 안되면서 튜토리얼을 안해봤을때 나오는 공지팝업. 이후 아이템A는 활성화됨.
        if (Entity.IsItemMagneticAble == 0 && Entity.IsTutorial != 0)
        {
            Popup_manager.OpenPopup((int)POP_EVENT_TYPE.ALERT_2);
            // Storing a nonzero value keeps later openings from showing this alert while the
            // stored value stays nonzero.
            Entity.IsItemMagneticAble = 10;
            PlayerPrefs.SetInt("IsItemMagneticAble", Entity.IsItemMagneticAble);
        }

        // Passing PLAY shows the play panel and the plain start button, not the restart one.
        ScreenChanger((int)SCREEN_EVENT_TYPE.PLAY);
        game_manager.StartGame();
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.PLAY;
    }

    public void OnTutorial()
    {
        // 누르는 화면에 따라 다른 동작.
        if (CURRENT_SCREEN == SCREEN_EVENT_TYPE.MAIN)
        {
            BtnStart.GetComponent<Button>().enabled = false;
            ReBtnStart.GetComponent<Button>().enabled = false;
            Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RANKING);
            Popup_manager.ClosePopup((int)POP_EVENT_TYPE.CREDIT);
            // Invoke looks the method up by name, so renaming OpenTutorialScreen would silently
            // stop this call.
            Invoke("OpenTutorialScreen", 0.4f);
        }
        else if(CURRENT_SCREEN == SCREEN_EVENT_TYPE.PLAY)
        {
            Popup_manager.ClosePopup((int)POP_EVENT_TYPE.RANKING);
            Popup_manager.ClosePopup((int)POP_EVENT_TYPE.PAUSE);
            // Already in play, so no covers move; the tutorial starts straight away.
            game_manager.DoTutorial();
        }
    }

    // 튜토리얼을 위한 화면(메인 화면>튜토리얼 화면)
    public void OpenTutorialScreen()
    {

        SingletonComponent<SoundManager>.Instance.GameSound(10);

        BtnStart.GetComponent<Button>().enabled = false;
        ReBtnStart.GetComponent<Button>().enabled = false;

        // Same sequence as OpenScreen; only the sound and the completion callback differ.
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;

        PlayButtonInBox.GetComponent<Animator>().enabled = false;
        CoverUp.DOLocalMoveY(CoverUpPosY_Max, OpenSpeed).SetEase(Ease.OutBack);
        CoverDown.DOLocalMoveY(CoverDownPosY_Max, OpenSpeed).SetEase(Ease.OutBack);
        PlayButtonOutBox.DOLocalMoveY(PlayButtonPosY_Max, OpenSpeed).SetEase(Ease.OutBack).OnComplete(CompleteOpenTutorialScreen);
    }

    void CompleteOpenTutorialScreen()
    {
        BtnStart.GetComponent<Button>().enabled = true;
        ReBtnStart.GetComponent<Button>().enabled = true;

        // 튜토리얼 시작까지
        ScreenChanger((int)SCREEN_EVENT_TYPE.PLAY);
        // Runs the tutorial instead of StartGame, with the same screen state as a normal start.
        game_manager.DoTutorial();
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.PLAY;
    }

    public void CloseScreenGameover()
    {
        SingletonComponent<SoundManager>.Instance.GameSound(11);

        //결과팝업 숫자 초기화
        ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].transform.Find("TextBest").GetComponent<Text>().text = "0";
        ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].transform.Find("TextScore").GetComponent<Text>().text = "0";

        ScreenChanger((int)SCREEN_EVENT_TYPE.GAMEOVER);

        // Escape stays blocked until CompleteCloseScreenGameover sets MAIN.
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;

        CoverUp.DOLocalMoveY(CoverUpPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        CoverDown.DOLocalMoveY(CoverDownPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        PlayButtonOutBox.DOLocalMoveY(PlayButtonPosY_Min, OpenSpeed).SetEase(Ease.OutCubic).OnComplete(CompleteCloseScreenGameover);
    }

    public void CompleteCloseScreenGameover()
    {
        PlayButtonInBox.GetComponent<Animator>().enabled = true;
        // Re-enabling and restarting the Animator resumes the idle motion that OpenScreen stopped.
        PlayButtonInBox.GetComponent<Animator>().DORestart();
        // The count-up starts only after the covers have fully closed.
        ScoreCountTo();
        game_manager.ReSetGame(false);
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.MAIN;
    }

    public void CloseScreenNewRecord()
    {
        SingletonComponent<SoundManager>.Instance.GameSound(13);

        // Only the best score is shown on this panel, so only that text is reset.
        ResultObjs[(int)SCREEN_EVENT_TYPE.NEW_RECORD].transform.Find("TextBest").GetComponent<Text>().text = "0";

        ScreenChanger((int)SCREEN_EVENT_TYPE.NEW_RECORD);
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;

        CoverUp.DOLocalMoveY(CoverUpPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        CoverDown.DOLocalMoveY(CoverDownPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        PlayButtonOutBox.DOLocalMoveY(PlayButtonPosY_Min, OpenSpeed).SetEase(Ease.OutCubic).OnComplete(CompleteCloseScreenNewRecord);
    }

    public void CompleteCloseScreenNewRecord()
    {
        PlayButtonInBox.GetComponent<Animator>().enabled = true;
        PlayButtonInBox.GetComponent<Animator>().DORestart();
        BestScoreCountTo();
        game_manager.ReSetGame(false);
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.MAIN;
    }

    /// <summary>
    /// Reached through Invoke from BtnBackYes and BtnHome. It leaves the shown panel to its
    /// callers, which switch to PLAY first.
    /// </summary>
    public void CloseScreen()
    {
        SingletonComponent<SoundManager>.Instance.GameSound(14);
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;
        CoverUp.DOLocalMoveY(CoverUpPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        CoverDown.DOLocalMoveY(CoverDownPosY_Min, OpenSpeed).SetEase(Ease.OutCubic);
        PlayButtonOutBox.DOLocalMoveY(PlayButtonPosY_Min, OpenSpeed).SetEase(Ease.OutCubic).OnComplete(CompleteCloseScreen);
    }

    void CompleteCloseScreen()
    {
        PlayButtonInBox.GetComponent<Animator>().enabled = true;
        PlayButtonInBox.GetComponent<Animator>().DORestart();

        // Unlike the game-over paths, no score count runs here.
        game_manager.ReSetGame(false);
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.MAIN;
    }

    public void StartButtonDown()
    {
        // The Animator is turned off first, or it would overwrite the position the tweens set.
        PlayButtonInBox.GetComponent<Animator>().enabled = false;
        // A zero-duration tween jumps to 5, and the next one eases down to 0, giving a pressed-in
        // look.
        PlayButtonInBox.transform.DOLocalMoveY(5f, 0f);
        PlayButtonInBox.transform.DOLocalMoveY(0f, 0.3f);
    }

    public void StartButtonUp()
    {
        // Moves the box back up to 5, undoing StartButtonDown, before the idle animation resumes.
        PlayButtonInBox.transform.DOLocalMoveY(5f, 0.3f);
        PlayButtonInBox.GetComponent<Animator>().enabled = true;
        PlayButtonInBox.GetComponent<Animator>().DORestart();
    }

    public void BtnBack()
    {
        AdManagero.instance.InterstitialAd("YOUR_BACK_AD_UNIT_ID");
        Popup_manager.OpenPopup((int)POP_EVENT_TYPE.TITLE_EXIT);
    }

    public void BtnBackYes()
    {
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;
        // Selecting the PLAY panel before closing means the title shows the start button and not
        // restart.
        ScreenChanger((int)SCREEN_EVENT_TYPE.PLAY);
        Popup_manager.ClosePopup((int)POP_EVENT_TYPE.TITLE_EXIT);
        // The 0.4 s delay lets the popup close before the covers start moving.
        Invoke("CloseScreen", 0.4f);
    }

    public void BtnHome()
    {
        AdManagero.instance.InterstitialAd("YOUR_BACK_AD_UNIT_ID");

        for (int i = 0; i < game_manager.UI_Tutorial_Cover.Count; i++)
        {
            // Fades any tutorial overlays so none stay visible on the title screen.
            game_manager.UI_Tutorial_Cover[i].GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
        }

        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;
        ScreenChanger((int)SCREEN_EVENT_TYPE.PLAY);
        Popup_manager.ClosePopup((int)POP_EVENT_TYPE.PAUSE);
        Invoke("CloseScreen", 0.4f);
    }

    public void BtnReStart()
    {
        AdManagero.instance.fullVideoAd("YOUR_RETRY_AD_UNIT_ID");
        for (int i = 0; i < game_manager.UI_Tutorial_Cover.Count; i++)
        {
            game_manager.UI_Tutorial_Cover[i].GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
        }
        Popup_manager.ClosePopup((int)POP_EVENT_TYPE.PAUSE);
        game_manager.ReStart();
    }

    public void OpenContinuePop()
    {
        // NONE stops Escape from closing or stacking popups while the player chooses to continue
        // or not.
        CURRENT_SCREEN = SCREEN_EVENT_TYPE.NONE;
        Popup_manager.OpenPopup((int)POP_EVENT_TYPE.SCORE_GUARD);
    }

    public void NoContinuePop()
    {
        // The countdown is stopped before the popup closes, so the countdown cannot act after this
        // choice has been made.
        Popup_manager.KillContinueCounter();
        Popup_manager.ClosePopup((int)POP_EVENT_TYPE.SCORE_GUARD);
        // After the delay, the game ends through game_manager.GameFinal.
        Invoke("DoGameFinalInvoke", 0.4f);
    }

    public void YesRewordWatch()
    {
    }

    public void YesContinuePop()
    {
        Popup_manager.KillContinueCounter();
        Popup_manager.ClosePopup((int)POP_EVENT_TYPE.SCORE_GUARD);
        // After the delay, play resumes through game_manager.DoContinue.
        Invoke("DoContinueInvoke", 0.4f);
    }

    void DoGameFinalInvoke()
    {
        game_manager.GameFinal();
    }

    void DoContinueInvoke()
    {
        game_manager.DoContinue();
    }

    public void GameOver(bool new_flag)
    {
        AdManagero.instance.fullVideoAd("YOUR_GAMEOVER_AD_UNIT_ID");

        // 죽은 뒤 플레이 횟수 증가
        Entity.PlayCounter++;
        PlayerPrefs.SetInt("PlayCounter", Entity.PlayCounter);

        // Each range covers five values because the counter rises by one per game over. For
        // example, 102 records the first achievement, while 105 records nothing.
        if (Entity.PlayCounter >= 100 && Entity.PlayCounter < 105)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_thank_you();
        }
        else if (Entity.PlayCounter >= 500 && Entity.PlayCounter < 505)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_god_bless_you();
        }
        else if (Entity.PlayCounter >= 1000 && Entity.PlayCounter < 1005)
        {
            SingletonComponent<Global>.Instance.RecordAchievement_achievement_we_love_you_so_much();
        }
        

        // True shows the new-record panel, false shows the ordinary game-over panel.
        if(new_flag)
        {
            CloseScreenNewRecord();
        }
        else
        {
            CloseScreenGameover();
        }
    }

    /// <summary>
    /// Returns false only when it opens the rate popup, which needs IsRateUsAble at or below 0 and
    /// PlayCounter exactly 5, 10, 20 or 30. For example, a counter of 7 returns true with no popup.
    /// </summary>
    public bool OnReview()
    {
        if (Entity.IsRateUsAble <= 0)
        {
            if (Entity.PlayCounter == 5)
            {
                Popup_manager.OpenPopup((int)POP_EVENT_TYPE.RATE_US);
                return false;
            }
            else if (Entity.PlayCounter == 10)
            {
                Popup_manager.OpenPopup((int)POP_EVENT_TYPE.RATE_US);
                return false;
            }
            else if (Entity.PlayCounter == 20)
            {
                Popup_manager.OpenPopup((int)POP_EVENT_TYPE.RATE_US);
                return false;
            }
            else if (Entity.PlayCounter == 30)
            {
                Popup_manager.OpenPopup((int)POP_EVENT_TYPE.RATE_US);
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    public void OnGoMarket()
    {
        #region RateUS
        // Any value above 0 makes OnReview stop offering the rate popup.
        Entity.IsRateUsAble = 100;
        PlayerPrefs.SetInt("IsRateUsAble", Entity.IsRateUsAble);
        #endregion RateUS
        SingletonComponent<Global>.Instance.go_market();
    }

    void ScreenChanger(int index)
    {
        // Exactly one result panel is active after this. An index outside the list throws from the
        // List indexer.
        for (int i = 0; i < ResultObjs.Count; i++)
        {
            ResultObjs[i].SetActive(false);    
        }

        ResultObjs[index].SetActive(true);

        //결과랑 새로운 기록 때만 재시작 버튼 키고 나머지는 시작 버튼 킨다.
        if(index == (int)SCREEN_EVENT_TYPE.PLAY)
        {
            BtnStart.SetActive(true);
            ReBtnStart.SetActive(false);
        }
        else
        {
            ReBtnStart.SetActive(true);
            BtnStart.SetActive(false);
        }
    }

    void ScoreCountTo()
    {
        // Stopping by name only affects coroutines started by name, so both calls use the string.
        // Restarting cancels any count still running.
        StopCoroutine("CountTo");
        StartCoroutine("CountTo");
    }

    IEnumerator CountTo()
    {
        Text _UI_BestScore = ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].transform.Find("TextBest").GetComponent<Text>();
        Text _UI_CurrentScore = ResultObjs[(int)SCREEN_EVENT_TYPE.GAMEOVER].transform.Find("TextScore").GetComponent<Text>();

        float _duration = 0.5f;
        int _target = Entity.CurrentScore;
        int _start = 0;
        int _end = 0;

        _UI_BestScore.text = Entity.BestScore.ToString();

        float _timer = 0f;
        // Progress rises from 0 toward 1. With a target of 200 and progress 0.5 the text reads
        // 100. The loop exits before reaching 1, so the exact target is written after it.
        while (_timer < _duration)
        {
            float _progress = _timer / _duration;
            _end = (int)Mathf.Lerp(_start, _target, _progress);
            _UI_CurrentScore.text = _end.ToString();
            yield return new WaitForSeconds(0.03f);
            SingletonComponent<SoundManager>.Instance.GameSound(15);
            // The timer grows by one frame's delta after each 0.03 s wait, so the number of steps
            // depends on the frame rate.
            _timer += Time.deltaTime;
        }

        _UI_CurrentScore.text = _target.ToString();

        if (Entity.PlayCounter > 1)
        {
            yield return new WaitForSeconds(0.2f);
        }
    }

    void BestScoreCountTo()
    {
        StopCoroutine("BestCountTo");
        StartCoroutine("BestCountTo");
    }

    IEnumerator BestCountTo()
    {
        Text _UI_BestScore = ResultObjs[(int)SCREEN_EVENT_TYPE.NEW_RECORD].transform.Find("TextBest").GetComponent<Text>();

        float _duration = 0.5f;
        int _target = Entity.BestScore;
        int _start = 0;
        int _end = 0;

        // The text is set to the final value first, then the loop overwrites it counting up from
        // 0.
        _UI_BestScore.text = Entity.BestScore.ToString();

        float _timer = 0f;
        while (_timer < _duration)
        {
            float _progress = _timer / _duration;
            _end = (int)Mathf.Lerp(_start, _target, _progress);
            _UI_BestScore.text = _end.ToString();
            yield return new WaitForSeconds(0.03f);
            SingletonComponent<SoundManager>.Instance.GameSound(15);
            _timer += Time.deltaTime;
        }

        _UI_BestScore.text = _target.ToString();

        // From the second play on, an ad is shown through AdsControl 0.2 s after the count
        // finishes.
        if (Entity.PlayCounter > 1)
        {
            yield return new WaitForSeconds(0.2f);
            AdsControl.Instance.showAds();
        }
    }
}
