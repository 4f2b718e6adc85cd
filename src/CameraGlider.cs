/*
 * Lowers this object by 2 units along an animation curve. The sibling CameraEffectHandlerNEW is
 * disabled during the move, so its per-frame rotation and follow do not fight it.
 */
using UnityEngine;
using System.Collections;

public class CameraGlider : MonoBehaviour
{
    public AnimationCurve Curve;
    public float LerpSpeed = 1f; 
    
    private CameraEffectHandlerNEW CameraEffectHandlerNEW;

    void Start()
    {
      CameraEffectHandlerNEW = gameObject.GetComponent<CameraEffectHandlerNEW>();
    }

    public IEnumerator MoveAlongCurve()
    {
        CameraEffectHandlerNEW.enabled = false;
        Vector3 startPoint = this.transform.position;
        Vector3 endPoint = this.transform.position + new Vector3(0, -2, 0);

        float time = 0f;
        // time grows by deltaTime times LerpSpeed each frame, so the glide takes about 1 /
        // LerpSpeed seconds.
        while (time < 1f)
        {
            this.transform.position = Vector3.Lerp(startPoint, endPoint, Curve.Evaluate(time));
            time += Time.deltaTime * LerpSpeed;
            yield return null;
        }
        CameraEffectHandlerNEW.enabled = true;
    }
}
