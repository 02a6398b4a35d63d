/*
 * Controls the breakable object. Taps and tool hits raise GameManager.ClickSay. Update moves
 * GameManager.CrackStatus forward a stage as ClickSay passes each threshold in Cracks, swapping
 * the crack sprite and playing sound and animation. At the last threshold it clears IsPlayer and
 * runs the break sequence, which shows fragments and calls GameManager.OpenPlayer. Start picks the
 * starting stage from the current count and pushes the object's zoom limits into CameraScript.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour {
    public GameObject Crack;
    public GameObject Fract;
    public GameObject Main;
    public GameObject Main2;
    public GameObject objExpo;
    public GameObject FlareObj;
    public Sprite[] CrackSprs;
    /// <summary>
    /// Ascending hit thresholds that Update reads at indices 1 to 6. CrackSprs needs at least as
    /// many entries, because Start indexes it for every threshold.
    /// </summary>
    public int[] Cracks;
    public int PlayerClickSay;
    public float objCamSize;
    public float objMaxZoom;
    public float objMinZoom;
    public bool[] IsToolOpen;

    private bool IsFlameStart;

    private Animator ClickAnim;
    private SpriteRenderer CrackSpr;
    private AudioSource ClickSound;
    private AudioSource BreakSound;
    private AudioSource CrackSound;

    void Start ()
    {
        IsFlameStart = false;
        ClickAnim = GetComponent<Animator>();
        BreakSound = Fract.GetComponent<AudioSource>();
        ClickSound = GetComponent<AudioSource>();
        CrackSound = Crack.GetComponent<AudioSource>();
        CrackSpr = Crack.GetComponent<SpriteRenderer>();
        // The last threshold at or below ClickSay wins: with thresholds 0, 50, 100 and so on, 120
        // hits gives stage 2. If none match, CrackStatus keeps its earlier value.
        for (int i = 0; i < Cracks.Length; i++)
        {
            if (GameManager.ClickSay >= Cracks[i])
            {
                GameManager.CrackStatus = i;
                CrackSpr.sprite = CrackSprs[i];
            }
        }
        CameraScript.CamSize = objCamSize;
        CameraScript.MaxZoom = objMaxZoom;
        CameraScript.MinZoom = objMinZoom;
        CameraScript.CamReset();
    }
	
	void Update ()
    {
	    // The checks run in order, and each one needs the stage the previous check sets. A big
	    // jump in ClickSay can therefore pass several stages in one frame, replaying the sound and
	    // sprite for each.
	    if (GameManager.ClickSay >= Cracks[1] && GameManager.CrackStatus == 0)
        {
            ClickAnim.SetTrigger("Crack");
            PlayCrackSound();
            CrackSpr.sprite = CrackSprs[1];
            GameManager.CrackStatus = 1;
        }

        if (GameManager.ClickSay >= Cracks[2] && GameManager.CrackStatus == 1)
        {
            ClickAnim.SetTrigger("Crack");
            PlayCrackSound();
            CrackSpr.sprite = CrackSprs[2];
            GameManager.CrackStatus = 2;
        }

        if (GameManager.ClickSay >= Cracks[3] && GameManager.CrackStatus == 2)
        {
            ClickAnim.SetTrigger("Crack");
            PlayCrackSound();
            CrackSpr.sprite = CrackSprs[3];
            GameManager.CrackStatus = 3;
        }

        if (GameManager.ClickSay >= Cracks[4] && GameManager.CrackStatus == 3)
        {
            ClickAnim.SetTrigger("Crack");
            PlayCrackSound();
            CrackSpr.sprite = CrackSprs[4];
            GameManager.CrackStatus = 4;
        }

        // Stage 5 swaps the sprite and plays the sound without firing the Crack trigger.
        if (GameManager.ClickSay >= Cracks[5] && GameManager.CrackStatus == 4)
        {
            PlayCrackSound();
            CrackSpr.sprite = CrackSprs[5];
            GameManager.CrackStatus = 5;
        }

        if (GameManager.ClickSay >= Cracks[6] && GameManager.CrackStatus == 5)
        {
            // Clearing IsPlayer stops further input here and lets GameManager.Update later bring
            // the select panel back.
            GameManager.CrackStatus = 6;
            GameManager.IsPlayer = false;
            if (GameManager.IsBrig)
            {
                StartCoroutine(_BrigExpo());
            }
            else
            {
                StartCoroutine(_Expo()); 
            }
        }
    }
   
    /// <summary>
    /// The 0.5-second wait lets the Expo animation play before the swap. This path also shows
    /// FlareObj and hides Main2 where _Expo hides Main.
    /// </summary>
    IEnumerator _BrigExpo()
    {
        ClickAnim.SetTrigger("Expo");
        yield return new WaitForSeconds(0.5f);
        FlareObj.SetActive(true);
        Main2.SetActive(false);
        Crack.SetActive(false);
        Fract.SetActive(true);
        objExpo.SetActive(true);
        PlayBreakSound();
        GameManager.OpenPlayer();
    }

    IEnumerator _Expo()
    {
        ClickAnim.SetTrigger("Expo");
        yield return new WaitForSeconds(0.5f);
        Main.SetActive(false);
        Crack.SetActive(false);
        Fract.SetActive(true);
        objExpo.SetActive(true);
        PlayBreakSound();
        GameManager.OpenPlayer();
    }

    IEnumerator _DeletePlayer()
    {
        yield return new WaitForSeconds(2);
        GameManager.CrackStatus = 0;
        Destroy(gameObject);
    }

    void OnMouseDown()
    {
        // Acts only while an object is live and the select panel is closed. A bare tap adds 1 and
        // spawns STPart at the pointer. A non-flame tool adds its ToolKat, and the flame tool
        // starts repeating hits for as long as the press lasts.
        if (GameManager.IsPlayer && !GameManager.IsCanvas)
        {
            if (GameManager.IsTool)
            {
                if (GameManager.IsFlame)
                {
                    IsFlameStart = true;
                    GameManager.STtool.GetComponent<ToolScript>().ThrowFlame();
                    // Started by name so that StopCoroutine with the same name in OnMouseUp can
                    // stop it.
                    StartCoroutine("_Flame");
                    ClickAnim.SetBool("Burn", true);
                }
                else
                {
                    GameManager.ClickSay += GameManager.STtool.GetComponent<ToolScript>().ToolKat; //kat
                    GameManager.STtool.GetComponent<ToolScript>().Hit();
                    if (!GameManager.IsBrig)
                    {
                        ClickAnim.SetTrigger("Click");
                    }
                    PlayClickSound();
                }
            }
            else
            {
                // ScreenToWorldPoint keeps the camera's depth, so z is forced to 0 to place the
                // effect on the sprite plane.
                GameObject destr = Instantiate(GameManager.STPart, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0), Quaternion.identity);
                Destroy(destr, 1);
                GameManager.ClickSay++;
                PlayClickSound();
                if (!GameManager.IsBrig)
                {
                    ClickAnim.SetTrigger("Click");
                }
                else
                {
                    ClickAnim.SetTrigger("BirgClick");
                }
                
            }
        }
    }

    void OnMouseUp()
    {
        if (GameManager.IsFlame)
        {
            IsFlameStart = false;
            GameManager.STtool.GetComponent<ToolScript>().StopFlame();
            StopCoroutine("_Flame");
            ClickAnim.SetBool("Burn", false);
        }
    }
    /// <summary>
    /// Adds one hit every 0.3 seconds, and each run starts the next, so a 3-second hold gives about
    /// 10 hits. The chain stops when the press ends or the object breaks.
    /// </summary>
    IEnumerator _Flame()
    {
        yield return new WaitForSeconds(0.3f);
        GameManager.ClickSay++;
        if (IsFlameStart && GameManager.IsPlayer)
        {
            StartCoroutine("_Flame");
        }
        else
        {
            IsFlameStart = false;
            GameManager.STtool.GetComponent<ToolScript>().StopFlame();
            ClickAnim.SetBool("Burn", false);
        }
    }
    void PlayBreakSound()
    {
        if (GameManager.IsSound)
        {
            BreakSound.Play();
        }
    }

    void PlayClickSound()
    {
        if (GameManager.IsSound)
        {
            // A small random pitch shift keeps repeated clicks from sounding identical.
            ClickSound.pitch = Random.Range(0.95f,1.05f);
            ClickSound.Play();
        }
    }

    void PlayCrackSound()
    {
        if (GameManager.IsSound)
        {
            CrackSound.pitch = Random.Range(0.75f, 1.25f);
            CrackSound.Play();
        }
    }
}
