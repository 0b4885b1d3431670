using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial overlay that freezes game time until it is clicked through or disabled by the
/// "Tutorial" preference.
/// </summary>
public class Dialogue : MonoBehaviour
{
    Text dialogueText;
    [SerializeField] public int dialogueIndex;
    [SerializeField] public int dialogueEndIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Time stays frozen until EndDialogue restores it, so physics and timed coroutines wait
        // behind the overlay.
        Time.timeScale = 0;

        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A stored value of 0 skips the tutorial on the first frame; the key defaults to 1 when
        // absent.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            EndDialogue();
        }

        #region Controls

        if (Input.touchCount > 0)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

            // A tap advances once, in the frame the finger goes down.
            if (Input.GetTouch(0).phase == TouchPhase.Began && GetComponent<Collider2D>().OverlapPoint(pos))
            {
                ClickNextDialogue();
            }
        }
        // Any mouse click advances, not only clicks on this object's collider; the click that a
        // touch simulates is not counted again.
        else if (Input.GetMouseButtonDown(0))
        {
            ClickNextDialogue();
        }

        #endregion
    }

    public void ClickNextDialogue()
    {
        dialogueIndex++;

        // With index equal to end index, one more click closes the dialogue.
        if (dialogueIndex > dialogueEndIndex)
        {
            EndDialogue();
        }
    }

    public void EndDialogue()
    {
        Time.timeScale = 1;
        Destroy(gameObject);
    }

}
