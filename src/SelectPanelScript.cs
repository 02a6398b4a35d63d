/*
 * Runs a character-selection screen whose player buttons are spread over several pages. Start
 * works out which page holds the currently selected player, then Prepare shows that page and marks
 * each button as locked or unlocked by comparing its index with GameManager.GameLevel, drawing a
 * level bar on each unlocked one. SelectPlayer moves the check mark and remembers the choice.
 * NextPanel and PreviousPanel step between pages, and PlayGame passes the remembered index to the
 * GameManager. All game state is read from, and handed to, the GameManager component on
 * objGameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPanelScript : MonoBehaviour {

    private int PanelNo;
   /// <summary>
   /// Prepare fills this with 1 for an unlocked player and 0 for a locked one, with one slot per
   /// entry of GameManager.Players.
   /// </summary>
   [HideInInspector] public int[] OpenedPlayers;

    public GameObject[] Panels;
    public GameObject BtnNext;
    public GameObject BtnPrevious;
    public GameObject[] PlayerButtons;
    public GameObject objGameManager;
    private float ClickS;
    private int CurrentPlayerNo;

	// Use this for initialization
	void Start () {

        OpenedPlayers = new int[objGameManager.GetComponent<GameManager>().Players.Length];
        CurrentPlayerNo = GameManager.SelectedPlayer;
        // Page ranges are 0–8 for page 0, 9–17 for page 1, 18–36 for page 2, and anything else for
        // page 3; for example, player 20 opens on page 2.
        if (CurrentPlayerNo<9)
        {
            PanelNo = 0;
        }else if (CurrentPlayerNo>8 && CurrentPlayerNo<18)
        {
            PanelNo = 1;
        }else if (CurrentPlayerNo>17 && CurrentPlayerNo<37)
        {
            PanelNo = 2;
        }
        else
        {
            PanelNo = 3;
        }
        
		Prepare();
	}

    // Update is called once per frame
    void Update()
    {
       
   
	}
    /// <summary>
    /// Shows only page No and hides every other page. Previous is hidden on the first page, Next on
    /// the last, and both show in between. If No matches no page, all pages are hidden and the
    /// arrows keep their old state.
    /// </summary>
    void PanelAyarla(int No)
    {
        objGameManager.GetComponent<GameManager>().PlaybtnClick();

        for (int i = 0; i < Panels.Length; i++)
        {
            if (i==No)
            {
                Panels[i].SetActive(true);
                
                if (i==0)
                {
                    BtnPrevious.SetActive(false);
                    BtnNext.SetActive(true);
                }
                else if(i==(Panels.Length-1))
                {
                    BtnPrevious.SetActive(true);
                    BtnNext.SetActive(false);
                }
                else
                {
                    BtnPrevious.SetActive(true);
                    BtnNext.SetActive(true);
                }
                
            }
            else
            {
                Panels[i].SetActive(false);
            }
        }
    }

    public void Prepare()
    {
        PanelAyarla(PanelNo);

        for (int i = 0; i < OpenedPlayers.Length; i++)
        {
            
                // Player i is open once GameLevel reaches i, so at level 3 players 0 to 3 are
                // open.
                if (GameManager.GameLevel >= i)
                {
                    OpenedPlayers[i] = 1;
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageLock.SetActive(false);
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayer.SetActive(true);
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayerLevel.SetActive(true);
                    PlayerButtons[i].GetComponent<Button>().enabled = true;
                    if (i== GameManager.SelectedPlayer)
                    {
                        // The selected player's bar uses the global GameManager.ClickSay, while
                        // every other player uses the PlayerClickSay stored on its own
                        // ObjectManager.
                        ClickS = GameManager.ClickSay;
                        PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageCheck.SetActive(true);
                    }
                    else
                    {
                        ClickS = objGameManager.GetComponent<GameManager>().Players[i].GetComponent<ObjectManager>().PlayerClickSay;
                        PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageCheck.SetActive(false);
                    }
                    float maxClickRate;
                    float ratio;
                    maxClickRate = objGameManager.GetComponent<GameManager>().Players[i].GetComponent<ObjectManager>().Cracks[6];


                    // The bar fills by ClickS over Cracks[6]. For example, 5 / 20 gives 0.25, so
                    // the bar is a quarter wide and tinted (1, 0.75, 0.75); it turns redder as the
                    // ratio nears 1.
                    ratio = ClickS / maxClickRate;

                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayerLevel.transform.localScale = new Vector2(ratio, 1);
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayerLevel.GetComponent<Image>().color = new Color(1, 1 - ratio, 1 - ratio);


                }
                else
                {
                    OpenedPlayers[i] = 0;
                    PlayerButtons[i].GetComponent<Button>().enabled = false;
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageLock.SetActive(true);
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayer.SetActive(false);
                    PlayerButtons[i].GetComponent<PlayerButtonScript>().ImagePlayerLevel.SetActive(false);
                }

                // Buttons past the number of players always stay locked. This loop sits inside the
                // outer loop, so it reruns for each player with the same result.
                for (int j = OpenedPlayers.Length; j < PlayerButtons.Length; j++)
                {
                    PlayerButtons[j].GetComponent<Button>().enabled = false;
                    PlayerButtons[j].GetComponent<PlayerButtonScript>().ImageLock.SetActive(true);
                    PlayerButtons[j].GetComponent<PlayerButtonScript>().ImagePlayer.SetActive(false);
                    PlayerButtons[j].GetComponent<PlayerButtonScript>().ImagePlayerLevel.SetActive(false);
                }


        }
    }

    /// <summary>
    /// Only the check marks and CurrentPlayerNo change here; GameManager learns of the choice only
    /// in PlayGame.
    /// </summary>
    public void SelectPlayer(int PlayerNo)
    {
        objGameManager.GetComponent<GameManager>().PlaybtnClick();
        
        CurrentPlayerNo = PlayerNo;
        for (int i = 0;i < PlayerButtons.Length; i ++)
        {
            if(i==PlayerNo)
            {
                PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageCheck.SetActive(true);
            }
            else
            {
                PlayerButtons[i].GetComponent<PlayerButtonScript>().ImageCheck.SetActive(false);
            }
        }

    }

    /// <summary>
    /// PanelNo is not clamped here. It stays in range because PanelAyarla hides Next on the last
    /// page and Previous on the first.
    /// </summary>
    public void NextPanel()
    {

        PanelNo = PanelNo + 1;
        PanelAyarla(PanelNo);
        

    }

    public void PreviousPanel()
    {
        PanelNo = PanelNo - 1;
        PanelAyarla(PanelNo);

    }

    public void PlayGame()
    {
       
            // The player is switched before ActSelectPanel is called with the chosen index.
            objGameManager.GetComponent<GameManager>().ChangePlayer(CurrentPlayerNo);
            objGameManager.GetComponent<GameManager>().ActSelectPanel();       
        
    }
}
