/*
 * Shakes a transform by jittering its local position around the position captured in OnEnable,
 * then restores that position. Shake starts a coroutine that waits waitTime, then offsets the
 * transform randomly within shakeAmount once per frame.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;

    private Vector3 originalPos;

	void Awake ()
    {
        Instance = this;


	    if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
	}
	
	void OnEnable ()
    {
        // Every shake returns the transform to this position, so any local move made while the
        // object stays enabled is undone by the next shake.
        originalPos = camTransform.localPosition;
	}

    public void Shake(float shakeTime = 0.05f, float waitTime = 0, float shakeAmount = 0.1f, float decreaseFactor = 0.2f)
    {
        StartCoroutine(StartShakeEnumerator(shakeTime, waitTime, shakeAmount, decreaseFactor));
    }

    IEnumerator StartShakeEnumerator(float shakeTime, float waitTime = 0, float shakeAmount = 0.1f, float decreaseFactor = 0.2f)
    {
        WaitForSeconds wTime = new WaitForSeconds(waitTime);
        yield return wTime;

        while (shakeTime > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // shakeTime drains at decreaseFactor per second, so the defaults last 0.05 / 0.2 =
            // 0.25 s.
            shakeTime -= Time.deltaTime * decreaseFactor;
            yield return null;
        }
        shakeTime = 0f;
        camTransform.localPosition = originalPos;
    }
}
