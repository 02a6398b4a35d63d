/*
 * Holds a tool's duration in seconds, which GameManager uses as the tool timer, and ToolKat, the
 * amount ObjectManager adds to the hit count per hit. Break spawns the IronFract prefab at once,
 * and _LiteralBreakDest spawns the LiteralFract prefab after 0.55 seconds, each at the prefab's
 * own position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class ToolScript : MonoBehaviour {
    public float ToolTime;
    public int ToolKat;
    public GameObject IronFract;
    public GameObject LiteralFract;
    public void Break()
    {
        Instantiate(IronFract, IronFract.transform.position, Quaternion.identity);
    }

    public IEnumerator _LiteralBreakDest()
    {
        yield return new WaitForSeconds(0.55f);
        Instantiate(LiteralFract, LiteralFract.transform.position, Quaternion.identity);
    }
}
