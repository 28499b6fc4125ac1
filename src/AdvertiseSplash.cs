using UnityEngine;

// The cover shown while an ad opens; PauseManager keeps a field of it.
public class AdvertiseSplash : MonoBehaviour
{
}
