/*
 * Scrolls the renderer's main texture upward by _distance every _timePeriod seconds while the
 * object stays active, making the lights appear to change. Start takes the renderer from a child
 * and launches the loop.
 */
using System.Collections;
using UnityEngine;

public class ChristmasLights : MonoBehaviour {

    [SerializeField] private float _timePeriod;
    [SerializeField] private float _distance;

    private Material _material;
    private Vector2 _offset;

	void Start () 
    {
        _material = GetComponentInChildren<Renderer>().material;
        _offset = Vector2.zero;
        StartCoroutine(Light());
	}


    private IEnumerator Switch()
    {
        yield return new WaitForSeconds(_timePeriod);
        _offset += Vector2.up * _distance;
        _material.SetTextureOffset("_MainTex", _offset);
    }

    private IEnumerator Light()
    {
        // Waits until the object is active, then runs one delay-and-shift step per pass while it
        // stays active.
        yield return new WaitWhile(() => gameObject.activeSelf == false);
        while (gameObject.activeSelf)
            yield return Switch();
    }

    private void OnDisable()
    {
        StopCoroutine(Light());
    }
}
