/*
 * A fragment that shrinks and fades at 0.5 per second until its x scale reaches 0. It gets a
 * random push when it collides with an object named "Fract", and its polygon collider turns into a
 * trigger half a second after Start.
 */
using UnityEngine;

public class FractureScript : MonoBehaviour {
    private SpriteRenderer Sp;
    public int JumpPower;
    void Start ()
    {
        Sp = GetComponent<SpriteRenderer>();      
        // Once the collider is a trigger, it no longer raises OnCollisionEnter2D, so the pushes
        // only happen in the first half second.
        Invoke("SpReset", 0.5f);
    }
	
	void Update ()
    {
	    if (transform.localScale.x > 0)
        {
            transform.localScale = new Vector2(transform.localScale.x - Time.deltaTime * 0.5f, transform.localScale.y - Time.deltaTime * 0.5f);
            // Fades at the same 0.5 per second as it shrinks.
            Sp.color = new Color(1, 1, 1, Sp.color.a - Time.deltaTime * 0.5f);
        }
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.name == "Fract")
        {
            // With the int overload, x is a whole number from -JumpPower up to JumpPower - 1. y is
            // a float between half of JumpPower and JumpPower, so the push always points upward.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-JumpPower, JumpPower), Random.Range(JumpPower * 0.5f, JumpPower)));
        }
    }

    void SpReset()
    {
        GetComponent<PolygonCollider2D>().isTrigger = true;
    }
}
