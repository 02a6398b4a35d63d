using UnityEngine;

public class ToolScript : MonoBehaviour {

    [HideInInspector] public int ToolKat;
    private Animator ToolAnim;
    private ParticleSystem Part;
    public GameObject PartObj;
    [HideInInspector] public int ToolTime;

    private AudioSource ToolSound;

	// Use this for initialization
	void Start () {
        // Cached here, so calling Hit, ThrowFlame or StopFlame before Start finds these null.
        Part = PartObj.GetComponent<ParticleSystem>();
        ToolSound = GetComponent<AudioSource>();
        ToolAnim = GetComponent<Animator>(); 
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// Animation and particles always play; the sound plays only when GameManager.IsSound is set.
    /// </summary>
    public void Hit()
    {
        ToolAnim.SetTrigger("Hit");
        Part.Play();
        if(GameManager.IsSound==true)
        {
            ToolSound.Play();
        }
    }

    public void ThrowFlame()
    {
        Part.Play();
        if (GameManager.IsSound == true)
        {
            ToolSound.Play();
        }
    }

    public void StopFlame()
    {

        Part.Stop();
        if (GameManager.IsSound == true)
        {
            ToolSound.Stop();
        }
    }
}
