using System.Collections;
using UnityEngine;

/// <summary>
/// Camera effects on the camera's transform.
/// </summary>
public class CameraSettings : MonoBehaviour
{
    private static CameraSettings _singleton;

    public static CameraSettings Instance {
        get {
            if (_singleton == null) {
                _singleton = FindObjectOfType<CameraSettings>();
            }
            return _singleton;
        }
    }

    public float shakeDuration = 0.1f;
    public float shakeStrength = 0.05f;

    private Vector3 shakeOffset;

    /// <summary>
    /// Moves the camera by small random offsets for shakeDuration, then takes the offset away
    /// again, so a camera moved meanwhile keeps its new position.
    /// </summary>
    public void Shake()
    {
        StopAllCoroutines();
        transform.position -= shakeOffset;
        shakeOffset = Vector3.zero;
        StartCoroutine(ShakeCoroutine());
    }

    private IEnumerator ShakeCoroutine()
    {
        for (float t = 0f; t < shakeDuration; t += Time.deltaTime) {
            Vector3 offset = new Vector3(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength), 0f);
            transform.position += offset - shakeOffset;
            shakeOffset = offset;
            yield return null;
        }
        transform.position -= shakeOffset;
        shakeOffset = Vector3.zero;
    }
}
