/*
 * Describes a clickable object for a radial menu. Its title falls back to the GameObject's name,
 * and it holds an array of colored, sprite-labeled options. A mouse press on it passes the object
 * to RadialMenuSpawner.instance.SpawnMenu.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public string title;

    [System.Serializable]
    public class Action
    {
        public Color color;
        public Sprite sprite;
        public string title;
    }

    public Action[] options;

    void Start()
    {
        if (title == string.Empty || title == null)
        {
            title = gameObject.name;
        }
    }

    #region ClickingObject
    private void OnMouseDown()
    {
        RadialMenuSpawner.instance.SpawnMenu(this);
    }


    #endregion

    #region Buttons

    private void OnTouch()
    {
        
    }

    #endregion
}
