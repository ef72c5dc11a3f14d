/*
 * Computes a head-bob offset from a time value by sampling one wave-shaped curve for both axes,
 * with separate horizontal and vertical ranges, and shrinks the result while crouching. checkPaso
 * reports a footstep when the curve's magnitude passes StepFire.
 */
using UnityEngine;

public class modernoHeadBob : MonoBehaviour
{
    public float HorizontalBobRange = 0.08f;
    public float VerticalBobRange = 0.16f;
    public float agachadosuave= 2f;
    public AnimationCurve actualCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f), new Keyframe(1.25f, 1f), new Keyframe(1.5f, 0f), new Keyframe(1.75f, -1f), new Keyframe(2f, 0f));
    public float StepFire = 0.95f;
    public Vector3 movemento;

    public Vector3 doHeadBob(float time, bool agachado)
    {
        //running headbob
        time *= 2;

        movemento.x = actualCurve.Evaluate(time) * HorizontalBobRange;
        movemento.y = actualCurve.Evaluate(time) * VerticalBobRange;

        // Past one, the sideways sway is mirrored: input 0.625 becomes 1.25, the curve gives 1,
        // and x becomes -0.08.
        if (time > 1)
        {
            movemento.x *= -1;
        }
        
        if (agachado)
        {
            // With agachadosuave at 2, crouching halves both offsets.
            movemento /= agachadosuave;
        }
        
        return movemento;
    }

    public bool checkPaso(float time)
    {
        // Time is not doubled here, so the curve peaks at 0.25, 0.75 and so on.
        if (Mathf.Abs(actualCurve.Evaluate(time)) > StepFire)
        {
            return true;
        }
      return false;
    }


}
