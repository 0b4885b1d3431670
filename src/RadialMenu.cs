/*
 * A radial pop-up menu for one interactable object that places new magnets, switches an
 * electromagnet's charge or removes a magnet. The spawner positions it at the pointer and calls
 * SpawnButtons, which caches scene managers and audio by tag and starts a coroutine that lays
 * buttons in a circle. Update then watches for a touch or a mouse-button release. When one comes,
 * it acts on the selected button's title, either creating a magnet through the Create methods or
 * changing the current object through Selected. It then destroys the menu. Stock counts on
 * StageParameters and the magnet list on MagnetManager are shared and updated here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadialMenu : MonoBehaviour
{
    /// <summary>
    /// Radius, in local units, from the menu centre to every button.
    /// </summary>
    public float distance = 50f;
    /// <summary>
    /// Delay in seconds between one button appearing and the next.
    /// </summary>
    public float cycle = 0.06f;
    public Text label;

    public RadialButton buttonPrefab;
    /// <summary>
    /// Nothing in this class assigns it; Update and Selected only read its title to pick an action.
    /// </summary>
    public RadialButton selected;

    /// <summary>
    /// Screen position recorded at spawn time; it becomes the x and y of the point where new
    /// magnets are placed.
    /// </summary>
    public Vector2 currentMousePos;

    public Interactable currentObject;

    public MagnetManager magnetManager;
    public StageParameters powerUps;

    public bool hasTouch = false;

    public Magnet createNorth;
    public Magnet createSouth;
    public Magnet createElectroMagnet;

    private AudioSource switchAudio;
    private AudioSource removeAudio;
    private AudioSource placeAudio;

    public void SpawnButtons(Interactable _object)
    {
        StartCoroutine(AnimateButtons(_object));
        // The spawner sets the menu's position to the pointer before calling this, so this
        // captures that position.
        currentMousePos = GetComponentInParent<Transform>().position;
        magnetManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<MagnetManager>();
        powerUps = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<StageParameters>();
        switchAudio = GameObject.FindGameObjectWithTag("SwitchAudio").GetComponent<AudioSource>();
        removeAudio = GameObject.FindGameObjectWithTag("RemoveAudio").GetComponent<AudioSource>();
        placeAudio = GameObject.FindGameObjectWithTag("PlaceAudio").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Creates one button per option, waiting cycle seconds between buttons so they appear in
    /// sequence; the option's colour, sprite and title are copied onto the button.
    /// </summary>
    IEnumerator AnimateButtons(Interactable _object)
    {
        for(int i = 0; i < _object.options.Length; i++)
        {
            RadialButton newButton = Instantiate(buttonPrefab);
            newButton.transform.SetParent(transform, false);

            // Angles start at the top and go clockwise, because sin gives x and cos gives y; with
            // 4 options, i = 1 gives theta = π/2, so the button sits at (1, 0) × 50 = (50, 0), to
            // the right.
            float theta = (2 * Mathf.PI) / _object.options.Length * i;
            float xPos = Mathf.Sin(theta);
            float yPos = Mathf.Cos(theta);

            newButton.transform.localPosition = new Vector3(xPos, yPos, 0f) * distance;

            newButton.circle.color = _object.options[i].color;
            newButton.icon.sprite = _object.options[i].sprite;
            newButton.title = _object.options[i].title;
            newButton.Animate();
            newButton.myMenu = this;

            currentObject = _object;

            yield return new WaitForSeconds(cycle);
            


        }
    }

    // Update is called once per frame
    private void Update()
    {
        
        if (selected != null)
        {
            label.text = selected.title;
        }
        else
        {
            label.text = "Menu";
        }

        // Any touch while a button is selected commits the choice; a touch with nothing selected
        // leaves the menu open.
        if (Input.touchCount > 0)
        {
            Vector3 touchPos = Input.GetTouch(0).position;
            touchPos.x = currentMousePos.x;
            touchPos.y = currentMousePos.y;
             // ScreenToWorldPoint uses z as the distance in front of the camera, so magnets spawn
             // 10 units from it.
             touchPos.z = 10f;

            if (selected)
            {

                // Titles are matched as exact strings, and North and South draw on the same
                // static-magnet stock; an empty stock skips creation silently.
                if (selected.title == "North" && powerUps.staticMagnetCount > 0)
                {
                    
                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(touchPos);
                    CreateNorth(spawnMouse);

                }

                if (selected.title == "South" && powerUps.staticMagnetCount > 0)
                {
                    
                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(touchPos);
                    CreateSouth(spawnMouse);

                }

                if (selected.title == "ElectroMagnet" && powerUps.electroMagnetCount > 0)
                {
                    

                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(touchPos);
                    CreateElectroMagnet(spawnMouse);

                }

                // Runs for every selected title; titles not handled there simply fall through with
                // no effect.
                Selected();

                Destroy(gameObject);
                
                

            }

        }

        // A mouse release always closes the menu, whether or not a button was selected.
        if (Input.GetMouseButtonUp(0))
        {
            if (selected)
            {
                Debug.Log(selected.title + " was selected");
                if (selected.title == "North" && powerUps.staticMagnetCount > 0)
                {
                    Vector3 mousePos = Input.mousePosition;
                    mousePos.x = currentMousePos.x;
                    mousePos.y = currentMousePos.y;
                    mousePos.z = 10f;
                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(mousePos);
                    CreateNorth(spawnMouse);
                        
                }

                if (selected.title == "South" && powerUps.staticMagnetCount > 0)
                {
                    Vector3 mousePos = Input.mousePosition;
                    mousePos.x = transform.position.x;
                    mousePos.y = transform.position.y;
                    mousePos.z = 10f;
                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(mousePos);
                    CreateSouth(spawnMouse);
                        
                }

                if (selected.title == "ElectroMagnet" && powerUps.electroMagnetCount > 0)
                {
                    Vector3 mousePos = Input.mousePosition;
                    mousePos.x = transform.position.x;
                    mousePos.y = transform.position.y;
                    mousePos.z = 10f;
                    Vector3 spawnMouse = Camera.main.ScreenToWorldPoint(mousePos);
                    CreateElectroMagnet(spawnMouse);
                }

                Selected();
                    
            }

            Destroy(gameObject);
        }
                
    }

    /// <summary>
    /// Spawns the prefab, registers it with the magnet manager and spends one unit of stock;
    /// callers check the stock is above zero first, so it does not go negative here.
    /// </summary>
    private void CreateNorth(Vector3 _position)
    {
        Magnet northMagnet = Instantiate(createNorth, _position, Quaternion.identity);
        magnetManager.storedMagnets.Add(northMagnet);
        magnetManager.numberOfMagnets++;
        powerUps.staticMagnetCount--;
        placeAudio.Play();
    }

    private void CreateSouth(Vector3 _position)
    {
        Magnet southMagnet = Instantiate(createSouth, _position, Quaternion.identity);
        magnetManager.storedMagnets.Add(southMagnet);
        magnetManager.numberOfMagnets++;
        powerUps.staticMagnetCount--;
        placeAudio.Play();
    }

    private void CreateElectroMagnet(Vector3 _position)
    {
        Magnet electroMagnet = Instantiate(createElectroMagnet, _position, Quaternion.identity);
        magnetManager.storedMagnets.Add(electroMagnet);
        magnetManager.numberOfMagnets++;
        powerUps.electroMagnetCount--;
        placeAudio.Play();
    }

    /// <summary>
    /// Applies actions that change the existing object: the Electro titles set the Magnet's charge
    /// to 1, -1 or 0, and Remove destroys it. Callers only invoke it when selected is set.
    /// </summary>
    private void Selected()
    {
        if (selected.title == "ElectroNorth")
        {
            currentObject.GetComponent<Magnet>().charge = 1;
            switchAudio.Play();
        }

        if (selected.title == "ElectroSouth")
        {
            currentObject.GetComponent<Magnet>().charge = -1;
            switchAudio.Play();
        }

        if(selected.title == "ElectroOff")
        {
            currentObject.GetComponent<Magnet>().charge = 0;
            switchAudio.Play();
        }

        if(selected.title == "Remove")
        {
            // Removing a magnet refunds one unit to the stock matching its tag, so it can be
            // placed again.
            if(currentObject.gameObject.tag == "ElectroMagnet")
            {
                powerUps.electroMagnetCount++;
            }

            if (currentObject.gameObject.tag == "StaticMagnet")
            {
                powerUps.staticMagnetCount++;
            }

            // The placed-magnet count only goes down before launch; once launched, a removal
            // leaves it unchanged.
            if(!magnetManager.hasLaunched)
            {
                magnetManager.numberOfMagnets--;
            }
            

            Destroy(currentObject.gameObject);

            removeAudio.Play();
        }

    }
}
