/*
 * Moves and spins an object each frame, but only while MagnetManager is neither paused nor ended.
 * When hasBoundingLimit is set, boundingLimit holds max x, min x, max y and min y in that order.
 * Crossing any of these limits flips that axis of velocityValue, so the object bounces back.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    public Vector3 velocityValue;
    public Vector3 rotationValue;
    public float[] boundingLimit;
    public bool hasBoundingLimit;

    private MagnetManager magnetManager;

    // Start is called before the first frame update
    void Start()
    {
        magnetManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<MagnetManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (magnetManager.isPaused == false)
        {
            if (magnetManager.StageHasEnded() == false)
            {
                if (hasBoundingLimit == true)
                {
                    // The array needs at least four entries when the limit is on. Example: with
                    // limits {5, -5, 3, -3}, an object at x = 5.05 moving at 0.1 flips to -0.1 and
                    // heads back toward the range.
                    if (transform.position.x > boundingLimit[0])
                    {
                        velocityValue.x = -velocityValue.x;
                    }

                    if (transform.position.x < boundingLimit[1])
                    {
                        velocityValue.x = -velocityValue.x;
                    }

                    if (transform.position.y > boundingLimit[2])
                    {
                        velocityValue.y = -velocityValue.y;
                    }

                    if (transform.position.y < boundingLimit[3])
                    {
                        velocityValue.y = -velocityValue.y;
                    }

                }
                transform.Translate(velocityValue);
                transform.Rotate(rotationValue);
                transform.Translate(velocityValue.x, velocityValue.y, 0);
            }
        }
    }
}
