/*
 * Spawns a radial menu for an interactable at the current pointer position, and exposes itself
 * through a static instance that the latest Awake sets.
 */
using UnityEngine;

public class RadialMenuSpawner : MonoBehaviour
{
    public static RadialMenuSpawner instance;
    public RadialMenu menuPrefab;

    private void Awake()
    {
        instance = this;
    }

    public void SpawnMenu(Interactable _object)
    {
        RadialMenu newMenu = Instantiate(menuPrefab);
        newMenu.transform.SetParent(transform, false);
        newMenu.transform.position = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            // A touch overrides the mouse position, so on touch screens the menu opens under the
            // finger.
            newMenu.transform.position = Input.GetTouch(0).position;
        }
        newMenu.SpawnButtons(_object);
        newMenu.label.text = _object.title.ToUpper();
    }
}
