/*
 * Plays a tool's effects. Hit fires animator triggers and a particle burst, and ThrowFlame and
 * StopFlame start and stop a looping particle effect. Sound plays only while GameManager.IsSound
 * is true. The methods rely on the components cached in Start.
 */
using UnityEngine;

public partial class ToolScript : MonoBehaviour {

    private Animator ToolAnim;
    private ParticleSystem Part;
    public GameObject PartObj;

    private AudioSource ToolSound;

	// Use this for initialization
	void Start () {
        Part = PartObj.GetComponent<ParticleSystem>();
        ToolSound = GetComponent<AudioSource>();
        ToolAnim = GetComponent<Animator>(); 
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void Hit()
    {
        ToolAnim.SetTrigger("Hit");
        GetComponent<Animator>().SetTrigger("Close");
        Part.Play();
        if(GameManager.IsSound==true)
        {
            ToolSound.Play();
        }
    }

    public void ThrowFlame()
    {
        // The loop flag is set on this object's own ParticleSystem, whereas Part belongs to
        // PartObj.
        GetComponent<ParticleSystem>().loop = true; 
        Part.Play();
        if (GameManager.IsSound == true)
        {
            ToolSound.Play();
        }
    }

    public void StopFlame()
    {
        GetComponent<ParticleSystem>().loop = false;

        Part.Stop();
        if (GameManager.IsSound == true)
        {
            ToolSound.Stop();
        }
    }
}
