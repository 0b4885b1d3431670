using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Player magnet launched by pulling it back against a spring to an anchor.
/// </summary>
public class Magnet_Player : Magnet
{
    #region Variables

    public GameObject magnetSpawnArea;
    public GameObject resetButton;
    public GameObject arrowMarker;
    /// <summary>
    /// Furthest the magnet may be dragged from the anchor, in world units.
    /// </summary>
    public float maxStretch = 3.0f;// changed the max stretch to 3

    public MagnetManager magnetManager;
    public StageParameters abilities;


    GameObject startPosition;

    public Rigidbody2D rb;                 // player rigidbody
    public GameObject anchorPosition;


    SpringJoint2D spring;
    Vector2 prevVelocity;

    Vector3 markerPosition;

    bool clickedOn;
    bool touched; // for touch screens
    Ray rayToMouse;
    [SerializeField] private float maxStretchSqr;
    [SerializeField] private float markerTimer = 0.35f;

    AudioSource launchAudio;
    AudioSource collisionAudio;

    #endregion

    #region Player Controls

    void Awake()
    {
        spring = GetComponent<SpringJoint2D>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
        startPosition = GameObject.FindGameObjectWithTag("Start");
        // Players use a far smaller multiplier than the 10000 default, so their pull on each other
        // stays weak.
        SetForceMultiplier(15.0f);

        transform.position = startPosition.transform.position;

        #region Audio

        launchAudio = GameObject.FindGameObjectWithTag("LaunchSfx").GetComponent<AudioSource>();
        collisionAudio = GameObject.FindGameObjectWithTag("CollisionSfx").GetComponent<AudioSource>();

        #endregion

        magnetManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<MagnetManager>();

        abilities = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<StageParameters>();

        rb = this.gameObject.GetComponent<Rigidbody2D>();

        rayToMouse = new Ray(anchorPosition.GetComponent<Rigidbody2D>().position, Vector3.zero);
        // Squared once so drag checks can compare sqrMagnitude without a square root.
        maxStretchSqr = maxStretch * maxStretch;

        markerPosition = arrowMarker.transform.position;
        arrowMarker.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        // Touch input is ignored while paused; mouse down checks the pause flag itself.
        if ((magnetManager.isPaused == false) && Input.touchCount > 0)
        {
            //Store the position of the touch in the world.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

            //Right, so if the position of the touch is hovering over this magnet, then do the OnTouchDown function.
            if (GetComponent<Collider2D>().OverlapPoint(pos))
                OnTouchDown();
        }

        //If the player has stopped touching the screen.
        if (Input.touchCount == 0)
        {
            //If the magnet was being touched before, i.e. they just stopped touching the screen.
            if (touched)
                OnTouchUp();
        }

        //if clicked on, it's being pulled.
        if (clickedOn)
            MouseDragging();

        //if touched on, it's being pulled
        if (touched)
            TouchDragging();


        //if Spring exists (i.e. The magnet has been grabbed)
        if (spring != null)
        {
            //If the object isn't kinematic (i.e. The magnet's not being pulled). This checks if the velocity is less than the previous velocity.
            if (!rb.isKinematic && prevVelocity.sqrMagnitude > rb.velocity.sqrMagnitude)
            {
                //Stop the spring object and keep moving at that velocity.
                Destroy(GetComponent<SpringJoint2D>());
                rb.velocity = prevVelocity;
            }

            // While dragging the body is moved by hand, so its velocity is not a launch speed to
            // remember.
            if (!clickedOn)
                prevVelocity = rb.velocity;
        }

    }

    private void FixedUpdate()
    {
        // Rewinds the arrow marker timer once it has run out.
        if (markerTimer < 0)
            markerTimer = 0.35f;
    }

    // Releases the spring so the object 
    //  follows the mouse while it is dragged
    void OnMouseDown()
    {
        if (magnetManager.isPaused == false)
        {
            spring.enabled = false;
            clickedOn = true;
        }
    }

    // Releases the mouse, loads 
    //  up the rigidbody physics 
    //  and launches the object
    void OnMouseUp()
    {
        // Only a release that ends a drag launches; a press made while paused started none.
        if (clickedOn == false) return;

        // Release re-enables the spring so it pulls the magnet back toward the anchor and flings
        // it.
        spring.enabled = true;
        rb.isKinematic = false;
        clickedOn = false;
        magnetManager.OnLaunch();

        arrowMarker.SetActive(false);

        launchAudio.Play();
    }

    //Mobile Controls

    // Releases the spring so the object 
    //  follows the touch while it is dragged
    void OnTouchDown()
    {
        spring.enabled = false;
        touched = true;
    }

    void OnTouchUp()
    {
        spring.enabled = true;
        rb.isKinematic = false;
        touched = false;
        magnetManager.OnLaunch();

        arrowMarker.SetActive(false);

        launchAudio.Play();
    }


    void MouseDragging()
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 deltaPos = worldPosition - anchorPosition.transform.position;

        // Beyond the reach, the position is clamped onto the ray from the anchor at maxStretch,
        // keeping the drag direction.
        if (deltaPos.sqrMagnitude > maxStretchSqr)
        {
            rayToMouse.direction = deltaPos;
            worldPosition =     rayToMouse.GetPoint(maxStretch);
        }

        // Camera conversion keeps the camera's z; flattening keeps the magnet in the 2D plane.
        worldPosition.z = 0f;
        transform.position = worldPosition;

        #region New Aiming System

        markerTimer -= (Time.deltaTime);

        arrowMarker.SetActive(true);

        // For the first 0.35 seconds the marker is offset opposite the magnet's local position,
        // then snaps back to where it started.
        if (markerTimer > 0)
        {
            arrowMarker.transform.position = arrowMarker.transform.position - transform.localPosition;
        }
        else
        {
            arrowMarker.transform.position = markerPosition;
        }

        #endregion
    }

    void TouchDragging()
    {
        //Stores the touch
        Vector3 touchPosition = Input.GetTouch(0).position;

        //Converts the touch to a world space
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touchPosition);

        //Calculates the direction of the drag for the magnet.
        Vector2 deltaPos = worldPosition - anchorPosition.transform.position;

        if (deltaPos.sqrMagnitude > maxStretchSqr)
        {
            rayToMouse.direction = deltaPos;
            worldPosition = rayToMouse.GetPoint(maxStretch);
        }

        worldPosition.z = 0f;
        transform.position = worldPosition;

        #region New Aiming System

        markerTimer -= (Time.deltaTime);

        arrowMarker.SetActive(true);

        if (markerTimer > 0)
        {
            arrowMarker.transform.position = arrowMarker.transform.position - transform.localPosition;
        }
        else
        {
            arrowMarker.transform.position = markerPosition;
        }

        #endregion
    }

    void OnTriggerEnter2D(Collider2D _object)
    {
        if (_object.tag == "Goal")
        {
            magnetManager.StageEnded();
            rb.velocity = Vector3.zero;
        }

        if (_object.tag == "Pitfall")
        {
            magnetManager.Reset();
        }
    }

    void OnCollisionEnter2D(Collision2D _object)
    {
        if (_object.gameObject.tag == "Level")
        {
            collisionAudio.Play();
        }
    }

    #endregion

    /// <summary>
    /// Reloads the whole scene, discarding all level state.
    /// </summary>
    public void Reset()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
