/*
 * Holds references to a selection button's lock, check, picture and level images; its Start and
 * Update are empty.
 */
using UnityEngine;

public class PlayerButtonScript : MonoBehaviour {

    public GameObject ImageLock;
    public GameObject ImageCheck;
    public GameObject ImagePlayer;
    public GameObject ImagePlayerLevel;

    void Start ()
    {
	
	}
	
	void Update () {
	
	}
}
