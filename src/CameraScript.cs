/*
 * Drives the main camera. Each frame it cross-fades the camera's clear color and a background
 * sprite between random color pairs, and stretches that sprite to fill the view. While an object
 * is live and IsBrig is off, it also lets the player pinch to zoom or drag to pan. Cam, Tr,
 * CamSize, MaxZoom and MinZoom are static, so ObjectManager can set per-object zoom limits and
 * call CamReset without a reference. Start must run before any CamReset call so that Cam and Tr
 * are assigned, and it calls ColorChange so the fade pairs exist before Update lerps them.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public float orthoZoomSpeed = 0.5f;//orthographic zoom speed
    public float mouseSensitivity = 1.0f;
    /// <summary>
    /// Static so that the static CamReset can reach it; it stays null until Start runs.
    /// </summary>
    private static Camera Cam;
    private Vector3 lastPosition;
    private Rigidbody2D CamRgd;
    /// <summary>
    /// ObjectManager.Start overwrites these with the loaded object's values; Start only seeds
    /// CamSize with 5.
    /// </summary>
    public static float CamSize;
    public static float MaxZoom;
    public static float MinZoom;
    private static Transform Tr;
    public GameObject BackGround;
    private SpriteRenderer BackSprite;

    private Color CurrentCamColor;
    private Color TargetCamColor;
    private Color CurrentBackColor;
    private Color TargetBackColor;

    Color lerpedColorBack = Color.white;
    /// <summary>
    /// The lerp position, moving back and forth between about 0 and 1; flagBack true means it is
    /// counting down.
    /// </summary>
    float tBack;
    public float durationBack = 5.0f;
    bool flagBack = false;

    Color lerpedColorCam = Color.white;
    float tCam;
    public float durationCam = 7.0f;
    bool flagCam = false;

    float worldScreenHeight;
    float worldScreenWidth;

    void Start ()
    {
        Tr = this.transform;
        CamSize = 5f;
        Cam = GetComponent<Camera>();
        BackSprite = BackGround.GetComponent<SpriteRenderer>();
        CamReset();
        ColorChange();
    }
	
	void Update ()
    {
        SurroundColorBack();
        SurroundColorCam();
        // Runs every frame, so the background keeps matching the current zoom.
        BackAyarla();

        if (Input.touchCount == 2)
        {
            if (GameManager.IsPlayer && !GameManager.IsBrig)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Each previous finger position is rebuilt from this frame's delta, so the finger
                // spread can be compared across one frame.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float preTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // The value is positive when the fingers move together, so pinching in grows
                // orthographicSize and zooms out. For example, a spread going from 300 to 200 px
                // gives 10, and times orthoZoomSpeed 0.5 that adds 5 to the size.
                float deltaMagDiff = (preTouchDeltaMag - touchDeltaMag) * 0.1f;

                // orthographic mod
                if (Cam.orthographic)
                {
                // The size only changes while it is inside [MinZoom, MaxZoom]. One step can push
                // it past a bound, and the next pinch frame snaps it back: at size 9.8 with a max
                // of 10, adding 5 gives 14.8, and the next frame sets 10.
                if (Cam.orthographicSize >= MinZoom && Cam.orthographicSize <= MaxZoom) {
                    Cam.orthographicSize += deltaMagDiff * orthoZoomSpeed;
                    // Keeps the size at least 0.1, whatever MinZoom is.
                    Cam.orthographicSize = Mathf.Max(Cam.orthographicSize, 0.1f);
                }
                    else
                    {
                        if (Cam.orthographicSize < MinZoom)
                        {
                            Cam.orthographicSize = MinZoom;
                        }
                        if (Cam.orthographicSize > MaxZoom)
                        {
                            Cam.orthographicSize = MaxZoom;
                        }
                    }
                }
            }

        }

        else
        {
            if (GameManager.IsPlayer && !GameManager.IsBrig)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Anchors the drag at the press, so the first held frame moves from this
                    // point.
                    lastPosition = Input.mousePosition;
                }
                if (Input.GetMouseButton(0))
                {
                    // Panning only happens inside x -5.5..5.5 and y -8..6. One step can overshoot
                    // the box, and the following held frames clamp instead of moving.
                    if (transform.position.x <= 5.5f && transform.position.x >= -5.5f && transform.position.y >= -8f && transform.position.y <= 6f)
                    {
                        Vector3 delta = Input.mousePosition - lastPosition;
                        // Mouse delta in pixels times mouseSensitivity is applied as world units
                        // in the camera's local space, so at the default of 1 a 10 px drag moves
                        // 10 units.
                        transform.Translate(delta.x * mouseSensitivity, delta.y * mouseSensitivity, 0);
                        lastPosition = Input.mousePosition;
                    }
                    else
                    {
                        // ne olursa olsun sınırlar içinde olsunnn
                        if (transform.position.x > 5.5f)
                        {
                            // Each clamp also forces z to -10, the same depth CamReset uses.
                            transform.position = new Vector3(5.5f,transform.position.y,-10f);
                        }
                        if (transform.position.x < -5.5f)
                        {
                            transform.position = new Vector3(-5.5f, transform.position.y, -10f);
                        }
                        if (transform.position.y < -8f)
                        {
                            transform.position = new Vector3(transform.position.x, -8f, -10f);
                        }
                        if (transform.position.y > 6f)
                        {
                            transform.position = new Vector3(transform.position.x, 6f, -10f);
                        }
                    }
                }
            }
        }
    }

    public void Reset()
    {
        CamReset();
        ColorChange();
    }

    public static void CamReset()
    {
        // Restores the per-object size and puts the camera at the origin, 10 units in front of the
        // z = 0 plane.
        Cam.orthographicSize = CamSize;
        Tr.position = new Vector3(0, 0, -10);
    }

    public void ColorChange()
    {
        // Each channel is uniform in 0..1 with full alpha. tBack and tCam are not reset, so each
        // fade continues from its current position within the new pair.
        CurrentCamColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1.0f);
        TargetCamColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1.0f);
        CurrentBackColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1.0f);
        TargetBackColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1.0f);
        BackSprite.color = CurrentBackColor;
        Cam.backgroundColor = CurrentCamColor;
    }

    void SurroundColorBack()
    {
        // Color.Lerp clamps t to 0..1, so a small overshoot past 0.99 or 0.01 still gives an end
        // color.
        lerpedColorBack = Color.Lerp(CurrentBackColor, TargetBackColor, tBack);
        BackSprite.color = lerpedColorBack;

        if (flagBack == true)
        {
            // Each frame moves t by deltaTime/durationBack, so one sweep takes about durationBack
            // seconds (5 by default). The direction flips once t drops below 0.01 or passes 0.99.
            tBack -= Time.deltaTime / durationBack;
            if (tBack < 0.01f)
            {
                flagBack = false;
            }
        }
        else if (flagBack == false)
        {
            tBack += Time.deltaTime / durationBack;
            if (tBack > 0.99f)
            {
                flagBack = true;
            }
        }
    }

    /// <summary>
    /// Uses the same back-and-forth fade as SurroundColorBack, applied to the camera's clear color
    /// with its own timer and a 7-second default.
    /// </summary>
    void SurroundColorCam()
    {
        lerpedColorCam = Color.Lerp(CurrentCamColor, TargetCamColor, tCam);
        Cam.backgroundColor = lerpedColorCam;

        if (flagCam == true)
        {
            tCam -= Time.deltaTime / durationCam;
            if (tCam < 0.01f)
            {
                flagCam = false;
            }
        }
        else if (flagCam == false)
        {
            tCam += Time.deltaTime / durationCam;
            if (tCam > 0.99f)
            {
                flagCam = true;
            }
        }
    }

    void BackAyarla()
    {
        // Reads Camera.main rather than Cam. An orthographic size is half the visible height in
        // world units.
        worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        // Example: size 5 on a 1080x1920 portrait screen gives a height of 10 and a width of 10 /
        // 1920 * 1080 = 5.625.
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        // Dividing the view size by the sprite's unscaled bounds makes the sprite cover exactly
        // the view. In the example above, a 2x2-unit sprite gets a scale of (2.8125, 5, 1).
        BackGround.transform.localScale = new Vector3(worldScreenWidth / BackSprite.sprite.bounds.size.x, worldScreenHeight / BackSprite.sprite.bounds.size.y, 1);
    }
}
