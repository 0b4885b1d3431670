/*
 * Holds a magnet's charge, pull range and force strength, which MagnetManager reads when pushing
 * the player. For any magnet not tagged Player, it also animates a range ring. Each frame the
 * ring's scale sweeps from 0 to 1 for positive charge, from 1 to 0 for negative charge, or stays
 * at 0 when uncharged. Clicking an ElectroMagnet flips the sign of its charge, which reverses both
 * the sweep and the force.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{

    #region Variables

    public float charge = 1.0f;
    //how far the magnet pulls other magnets
    public float distanceEffect = 3.0f;
    [SerializeField] private float forceMultiplier = 10000.0f;

    //Animation stuff
    public float rangeImageScaleValue;
    public GameObject rangeFinderImage;
    public Vector2 size;
    private float imageScaleResetValue;

    #endregion

    #region Animation
    private void Start()
    {
        imageScaleResetValue = rangeImageScaleValue;
    }

    // Update is called once per frame
    void Update()
    {
        if (tag != "Player")
        {
            #region Charge appropriate animation
            if (charge > 0)
            {
                // At 0.5 per second, one sweep from 0 to 1 takes two seconds and then wraps back
                // to 0, so the ring pulses outward; a negative charge runs the same loop inward.
                rangeImageScaleValue += Time.deltaTime * 0.5f;

                if (rangeImageScaleValue > 1)
                {
                    rangeImageScaleValue = 0;

                }
            }
            else if (charge < 0)
            {
                rangeImageScaleValue -= Time.deltaTime * 0.5f;

                if (rangeImageScaleValue < 0)
                {
                    rangeImageScaleValue = 1;

                }
            }
            else if (charge == 0)
            {
                rangeImageScaleValue = 0;
            }

            #endregion


            size.x = rangeImageScaleValue;
            size.y = rangeImageScaleValue;
            // The same value sets x and y, so the ring scales evenly; converting the Vector2 sets
            // the z scale to 0.
            rangeFinderImage.GetComponent<Transform>().localScale = size;
        }
    }

    public void OnClick()
    {
        if (tag == "ElectroMagnet")
        {
            charge *= -1;
        }
    }
    #endregion

    public float GetForceMultiplier() { return forceMultiplier; }

    public void SetForceMultiplier(float _value)
    {
        forceMultiplier = _value;
    }
}
