/*
 * Shows or hides one toy object by its index in _toys.
 */
using UnityEngine;

public class ChristmasTreeView : MonoBehaviour
{
    [SerializeField] private GameObject[] _toys;

    public void Hide(int index)
    {
        _toys[index].SetActive(false);
    }

    public void Show(int index)
    {
        _toys[index].SetActive(true);
    }
}
