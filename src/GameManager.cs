/*
 * Runs the game's UI and session state. It restores the level, the selected object, the hit count
 * and the sound setting from PlayerPrefs, instantiates the selected object, and shows hit progress
 * as a bar and a percentage. It also times tool use and the cooldown that follows. Most state is
 * static so ObjectManager, CameraScript and the tools read and change it directly: ClickSay counts
 * hits, IsPlayer marks a live object, IsCanvas marks the select panel as up, and IsTool and
 * IsFlame mark an active tool. Hit counts are stored per object under "ClickSay" followed by the
 * object index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public GameObject[] Players;
    public GameObject PanelSelect;
    public GameObject PanelTop;
    public GameObject PanelTools;
    public GameObject PanelWatch;
    public GameObject LoadingPanel;
    public GameObject ExitPanel;
    public GameObject PlayerLevelSay;

    public GameObject objExpo;

    public GameObject[] Tools;
    public Button[] btnTools;
    public Image[] ImgbtnTools;
    public GameObject WatchTop;
    public GameObject WatchBottom;
    public GameObject btnToolMain;
    public GameObject Part;
    public Image ImgWatchTop;
    public Image ImgWatchBottom;
    public Text txtMeasure;
    public static GameObject CurrentPlayer;
    public static GameObject STExpo;
    public static GameObject STtool;
    public static GameObject STPart;

    public static int ClickSay;
    public static int CrackStatus;

    public static float CamSize;

    public static bool IsSound;
    public static bool IsTool;
    public static bool IsFlame;
    public static bool IsBrig;

    public static int GameLevel;
    public static int SelectedPlayer;
    public static bool IsPlayer;
    public static bool IsCanvas;

    private int ToolNo;

    private float Final;
    private float Oran;

    private float WatchRoolTime;
    private float WatchRoolTime2;
    private bool IsToolTiming;
    public GameObject SoundOf;
    public GameObject SoundOn;
    private AudioSource btnClick;

    void Awake()
    {
        // Starts the repeating interstitial loop as soon as the manager wakes.
        StartCoroutine(_ReklamGoster());
        IsFlame = false;
        STExpo = objExpo;
        STPart = Part;
        IsPlayer = false;
        IsCanvas = false;
        /////PlayerPrefs prepare
        GameLevel = PlayerPrefs.GetInt("GameLevel");
        SelectedPlayer = PlayerPrefs.GetInt("SelectedPlayer");
        ClickSay = PlayerPrefs.GetInt("ClickSay" + SelectedPlayer);
        btnClick = GetComponent<AudioSource>();
        // A stored 1 means sound off. Any other value, including the 0 read for a missing key,
        // means sound on.
        if (PlayerPrefs.GetInt("IsSound") == 1)
        {
            IsSound = false;
            SoundOf.SetActive(true);
            SoundOn.SetActive(false);
        }
        else
        {
            IsSound = true;
            SoundOf.SetActive(false);
            SoundOn.SetActive(true);
        }
    }	
	
	void Update ()
    {
        PressBack();
        ////Play Say
        if (!IsPlayer)
        {
            if (!IsCanvas)
            {
                // _ReOpenPanel sets IsCanvas before its first wait, so this starts once per idle
                // stretch rather than every frame.
                StartCoroutine(_ReOpenPanel());
            }
            txtMeasure.text = "% 0";
        }
        else
        {
            // Final is the object's last threshold, so Oran reaches 1 when the object breaks. For
            // example, 150 hits of 600 gives 0.25: a quarter-width bar, the text "%  25" and a
            // color of (1, 0.75, 0.75).
            Oran = ClickSay / Final;
            PlayerLevelSay.transform.localScale = new Vector2(Oran, 1);
            if (ClickSay != 0)
            {
                // The "#.##" format drops a leading zero, so 0.5 formats as ".5" and the prefix
                // makes it read "% 0.5".
                if (Oran * 100 < 1f)
                {
                    txtMeasure.text = "% 0" + (Oran * 100).ToString("#.##");
                }
                else
                {
                    txtMeasure.text = "%  " + (Oran * 100).ToString("#.##");
                }
                PlayerLevelSay.GetComponent<Image>().color = new Color(1, 1 - Oran, 1 - Oran);
            }
            else
            {
                txtMeasure.text = "% 0";
            }
            
        }

        /////Watch
        if (IsTool)
        {
            // Counts down from the tool's ToolTime. The top scale 1/t rises toward 1 and the
            // bottom scale 1-1/t falls toward 0, so t = 4 gives 0.25 and 0.75. When t reaches 1,
            // CloseTool ends the tool, about ToolTime - 1 seconds after it opened.
            WatchRoolTime = WatchRoolTime - Time.deltaTime;
            if (WatchRoolTime > 1)
            {
                WatchTop.transform.localScale = new Vector3(1, 1 / WatchRoolTime, 1);
                WatchBottom.transform.localScale = new Vector3(1, 1 - 1 / WatchRoolTime, 1);
            }
            else
            {
                CloseTool();
            }
        }
        // The cooldown glass uses the same scaling from 10 down to 1. The _ToolsActivate
        // coroutine, not this block, ends the cooldown.
        if (IsToolTiming)
        {
            WatchRoolTime2 = WatchRoolTime2 - Time.deltaTime;
            if (WatchRoolTime2 > 1)
            {
                WatchTop.transform.localScale = new Vector3(1, 1 / WatchRoolTime2, 1);
                WatchBottom.transform.localScale = new Vector3(1, 1 - 1 / WatchRoolTime2, 1);
            }
        }
    }

    /// <summary>
    /// Waits 2 seconds, or 5 when IsBrig is set, then hides the loading panel and opens the select
    /// panel if it is closed. IsCanvas is left true, so Update does not start this again.
    /// </summary>
    IEnumerator _ReOpenPanel()
    {
        IsCanvas = true;
        yield return new WaitForSeconds(2);
        if (IsBrig)
        {
            yield return new WaitForSeconds(3);
        }
        LoadingPanel.SetActive(false);
        if (!PanelSelect.activeSelf)
        {
            ActSelectPanel();
        }
        
    }

    void OnApplicationQuit()
    {
        // Saving happens on both quit and pause, so the count survives either way the app stops.
        PlayerPrefs.SetInt("ClickSay" + SelectedPlayer, ClickSay);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        PlayerPrefs.SetInt("ClickSay" + SelectedPlayer, ClickSay);
    }

    /// <summary>
    /// Builds the scene for SelectedPlayer, which ChangePlayer sets before calling this. It first
    /// copies every prefab's saved count into its PlayerClickSay and closes any active tool.
    /// </summary>
    void ScreenPrepare()
    {
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].GetComponent<ObjectManager>().PlayerClickSay = PlayerPrefs.GetInt("ClickSay" + i);
        }
        if (STtool != null)
        {
            CloseTool();
        }

        CurrentPlayer = Instantiate(Players[SelectedPlayer],Players[SelectedPlayer].transform.position, Quaternion.identity); //player objesi oluştur
        // Reads the break threshold from the prefab, index 6, which is the last stage
        // ObjectManager checks.
        Final = Players[SelectedPlayer].GetComponent<ObjectManager>().Cracks[6];
        // Index 17 is the one object that sets IsBrig, which changes panel timing, camera input
        // and the animations and break sequence ObjectManager uses.
        if (SelectedPlayer == 17)
        {
            IsBrig = true;
        }
        else
        {
            IsBrig = false;
        }
        IsPlayer = true;
        // The new object's ObjectManager.Start runs after this method returns, so it sees this
        // reloaded count when choosing its starting crack stage.
        ClickSay = PlayerPrefs.GetInt("ClickSay" + SelectedPlayer); //player

        for (int i = 0; i < btnTools.Length; i++)
        {
            // Tool buttons are indexed directly into the new object's IsToolOpen, so that array
            // needs at least btnTools.Length entries. Locked tools are disabled and shown dimmed.
            if (CurrentPlayer.GetComponent<ObjectManager>().IsToolOpen[i])
            {
                btnTools[i].enabled = true;
                ImgbtnTools[i].color = new Color(1, 1, 1, 1);
            }
            else
            {
                btnTools[i].enabled = false;
                ImgbtnTools[i].color = new Color(0, 0, 0, 0.5f);
            }
        }
        Camera.main.GetComponent<CameraScript>().ColorChange();
    }

    public void ActToolsPanel()
    {
        PlaybtnClick();
        if (PanelTools.activeSelf)
        {
            PanelTools.SetActive(false);
        }
        else
        {
            PanelTools.SetActive(true);
        }
    }

    public void OpenTool(int No)
    {
        PlaybtnClick();
        ToolNo = No;
        STtool = Instantiate(Tools[ToolNo], Tools[ToolNo].transform.position, Quaternion.identity);
        // Tool index 3 is the flame tool: with IsFlame set, ObjectManager turns a hold into
        // repeated hits.
        if (ToolNo == 3)
        {
            IsFlame = true;
        }
        float toolTime = STtool.GetComponent<ToolScript>().ToolTime;
        WatchRoolTime = toolTime;
        IsTool = true;
        // Update's watch countdown usually closes the tool first; CloseTool cancels this Invoke.
        Invoke("CloseTool", toolTime);
        PanelTools.SetActive(false);
        btnToolMain.SetActive(false);
    }

    /// <summary>
    /// Reached from Update's countdown, the timed Invoke or ScreenPrepare. Every path destroys the
    /// tool and starts the cooldown before the tool button returns.
    /// </summary>
    public void CloseTool()
    {
        CancelInvoke("CloseTool");
        IsTool = false;
        if (IsFlame)
        {
            IsFlame = false;
        }
        Destroy(STtool);
        StartCoroutine(_ToolsActivate());
    }
    /// <summary>
    /// Resets the watch glass, tints it dark red and animates it in. After the cooldown it brings
    /// back the main tool button and returns the glass to grey.
    /// </summary>
    IEnumerator _ToolsActivate()
    {
        WatchTop.transform.localScale = new Vector3(1, 0, 1);
        WatchBottom.transform.localScale = new Vector3(1, 1, 1);
        WatchRoolTime2 = 10; //mola
        IsToolTiming = true;
        ImgWatchTop.color = new Color(0.529f, 0, 0, 1);
        ImgWatchBottom.color = new Color(0.529f, 0, 0, 1);
        PanelWatch.GetComponent<Animator>().SetTrigger("Roll");
        // WaitForSeconds takes WatchRoolTime2 once, when it is created, so Update's decrement does
        // not shorten the 10-second wait.
        yield return new WaitForSeconds(WatchRoolTime2);
        IsToolTiming = false;
        btnToolMain.SetActive(true);
        PanelWatch.GetComponent<Animator>().SetTrigger("Roll");
        WatchTop.transform.localScale = new Vector3(1, 0, 1);
        WatchBottom.transform.localScale = new Vector3(1, 1, 1);   
        ImgWatchTop.color = new Color(0.801f, 0.8f, 0.8f, 1);
        ImgWatchBottom.color = new Color(0.801f, 0.8f, 0.8f, 1);
    }

    public static void OpenPlayer()
    {
        // The next level unlocks only when the object just broken is the highest unlocked one, so
        // breaking an older object does not skip ahead. Its hit count is then zeroed in memory and
        // in storage.
        if (GameLevel == SelectedPlayer)
        {
            GameLevel++;
        }
        PlayerPrefs.SetInt("GameLevel", GameLevel);
        ClickSay = 0;
        PlayerPrefs.SetInt("ClickSay" + SelectedPlayer, 0);
    }

    public void ChangePlayer(int PlayerNo)
    { 
        // Saves the outgoing object's count first, because ScreenPrepare reloads ClickSay from the
        // new object's key.
        PlayerPrefs.SetInt("ClickSay" + SelectedPlayer, ClickSay); 
        SelectedPlayer = PlayerNo;
        PlayerPrefs.SetInt("SelectedPlayer", SelectedPlayer);
        if (CurrentPlayer != null)
        {
            Destroy(CurrentPlayer);
        }
        ScreenPrepare();
    }

    public void ActSelectPanel()
    {
        PlaybtnClick();
        // Closing the panel clears IsCanvas and shows the top bar only when an object is live.
        // Opening it hides the tools and top panels and refreshes the list through Prepare.
        if (PanelSelect.activeSelf)
        {
            PanelSelect.SetActive(false);
            IsCanvas = false;
            if (IsPlayer)
            {
                PanelTop.SetActive(true);
            }
        }
        else
        {
            if (PanelTools.activeSelf)
            {
                PanelTools.SetActive(false);
            }
            PanelTop.SetActive(false);
            PanelSelect.SetActive(true);
            PanelSelect.GetComponent<SelectPanelScript>().Prepare();
            IsCanvas = true;
        }
    }

    public void ActExitPanel()
    {
        PlaybtnClick();
        if (ExitPanel.activeSelf)
        {
            ExitPanel.SetActive(false);
        }
        else
        {
            ExitPanel.SetActive(true);
        }
    }

    public void PlaybtnClick()
    {
        if (IsSound)
        {
            btnClick.Play();
        }
    }

    public void ExitGame()
    {
        PlaybtnClick();
        Application.Quit();
    }

    public void ActSound()
    {
        // Sound off is stored as 1, so the default of 0 means on. The click plays after the
        // switch, so it is heard only when turning sound on.
        if (IsSound)
        {
            SoundOf.SetActive(true);
            SoundOn.SetActive(false);
            IsSound = false;
            PlayerPrefs.SetInt("IsSound", 1);
        }
        else
        {
            SoundOf.SetActive(false);
            SoundOn.SetActive(true);
            IsSound = true;
            PlayerPrefs.SetInt("IsSound", 0);
        }
        PlaybtnClick();        
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back button, closes the exit panel first,
    /// then the tools panel, and otherwise toggles the select panel.
    /// </summary>
    void PressBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ExitPanel.activeSelf)
            {
                ActExitPanel();
            }
            else
            {
                if (PanelTools.activeSelf)
                {
                    ActToolsPanel();
                }
                else
                {
                    ActSelectPanel();
                }
            }
        }
    }

    /// <summary>
    /// Waits 60 to 149 seconds, since the int overload excludes 150, then asks for an interstitial
    /// and restarts itself, for as long as this object is alive.
    /// </summary>
    IEnumerator _ReklamGoster()
    {
        yield return new WaitForSeconds(Random.Range(60, 150));
        GetComponent<ReklamScript>().ReklamGosterInterstitial();
        StartCoroutine(_ReklamGoster());
    }

    public void PrivacyLink()
    {
        Application.OpenURL("http://apps.example/?page_id=35");
    }
}
