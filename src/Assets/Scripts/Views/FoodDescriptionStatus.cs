/*
 * Shows or hides its object, and writes a count into a text with a plus sign in front when the
 * count is positive.
 */
using Survival.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FoodDescriptionStatus : MonoBehaviour {

    [SerializeField] private Text _count;
 
    public void Show(bool cond)
    {
        gameObject.SetActive(cond);
    }

    public void SetText(int count)
    {
        _count.text = count <= 0 ? string.Empty : "+";
        _count.text += count;
    }
}
