/*
 * Defines a pair of distances around its transform, from (inner, 3 by default) and to (outer, 20
 * by default), and converts a point's distance into a 0 to 1 value. It draws both radii as editor
 * gizmos.
 */
using UnityEngine;

public class RangeDefinition : MonoBehaviour
{
    private Transform transformReference;
    public float from = 3f;
    public float to = 20f;

    public Transform TransformReference
    {
        get
        {
            // Lazily caches the component's own transform.
            if( transformReference == null )
            {
                transformReference = transform;
            }
            return transformReference;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Color defaultColor = Gizmos.color;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(TransformReference.position, from);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(TransformReference.position, to);
        Gizmos.color = defaultColor;
    }

    public float GetValueForPoint(Vector3 pointPos)
    {
        float dist = Vector3.Distance(pointPos, TransformReference.position);
        // The range ends are passed as to then from against 0 then 1, so the value is keyed to the
        // outer radius at 0 and the inner radius at 1.
        return MathUtils.ConvertBetweenRanges(dist, to, from, 0.0f, 1.0f, true );
    }
}
