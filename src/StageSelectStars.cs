/*
 * Shows a stage-select entry's saved star rating. The rating is read from PlayerPrefs under
 * levelName, which must equal the stage's scene name to match what StageParameters saves. Every
 * frame all three star objects are hidden, then the one matching 1, 2 or 3 is shown; any other
 * value shows none.
 */
using UnityEngine;

public class StageSelectStars : MonoBehaviour {

    public string levelName;

    public GameObject oneStar;
    public GameObject twoStars;
    public GameObject threeStars;

	// Use this for initialization
	void Start ()
    {
        // Writes a zero rating for stages never played so the read in Update finds a stored value.
        if(PlayerPrefs.HasKey(levelName) == false)
        {
            PlayerPrefs.SetInt(levelName, 0);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        CycleDisableObjects();

        switch(PlayerPrefs.GetInt(levelName))
        {
            case 0:
                break;

            case 1:
                oneStar.SetActive(true);
                break;

            case 2:
                twoStars.SetActive(true);
                break;

            case 3:
                threeStars.SetActive(true);
                break;
        }
	}

    private void CycleDisableObjects()
    {
        oneStar.SetActive(false);
        twoStars.SetActive(false);
        threeStars.SetActive(false);
    }
}
