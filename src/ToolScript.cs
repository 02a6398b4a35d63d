using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToolScript : MonoBehaviour {
    public float ToolTime;
    public int ToolKat;
    public GameObject IronFract;
    public GameObject LiteralFract;
    public void Hit()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }

    public void Break()
    {
        Instantiate(IronFract, IronFract.transform.position, Quaternion.identity);
    }

    public void ThrowFlame()
    {
        // Looping keeps emitting while held; turning it off lets the current cycle end, not a hard
        // stop.
        GetComponent<ParticleSystem>().loop = true; 
    }

    public void StopFlame()
    {
        GetComponent<ParticleSystem>().loop = false;
    }

    /// <summary>
    /// The 0.55 second delay lines the fragments up with the tool animation.
    /// </summary>
    public IEnumerator _LiteralBreakDest()
    {
        yield return new WaitForSeconds(0.55f);
        Instantiate(LiteralFract, LiteralFract.transform.position, Quaternion.identity);
    }
}
