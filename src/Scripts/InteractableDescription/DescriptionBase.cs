/*
 * Asset holding Description entries keyed by ID. Entries are looked up by ID and filled in bulk,
 * and incoming entries replace stored ones with the same ID.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;

[CreateAssetMenu(fileName = "LinksBase", menuName = "Description/LinksBase")]
public class DescriptionBase : DownloadableScriptableObject
{
    [SerializeField]
    private List<Description> _descriptions;

    public Description GetDescription(string id)
    {
        // Returns the first entry with this ID, or null if none matches.
        return _descriptions.Find(f => f.ID == id);
    }

    public override void Clear()
    {

        _descriptions.Clear();
    }

    public void AddData(IEnumerable<Description> array)
    {
        foreach (Description description in array)
        {
            // Upsert: two incoming entries with ID A leave one entry A, and the later one wins.
            int index = _descriptions.FindIndex(f => f.ID == description.ID);

            if (index != -1)
            {
                _descriptions[index] = description;
            }
            else
            {
                _descriptions.Add(description);
            }
        }
    }
}
