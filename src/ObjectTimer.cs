/*
 * Deactivates its GameObject once it has been active for more than ShowTime seconds; the counter
 * is cleared so reactivating starts a fresh count.
 */
using UnityEngine;

public class ObjectTimer : MonoBehaviour {
    public float ShowTime         = 2f;
    private float _now_time       = 0f;

    void Start () {
        _now_time = 0f;
    }
	
	// Update is called once per frame
	void Update () {
        _now_time += Time.deltaTime;
        if (_now_time > ShowTime) {
            gameObject.SetActive(false);
            _now_time = 0;
        }

	}
}
