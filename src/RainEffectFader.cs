/*
 * Turns rain emission off when the closeness value is zero or less; otherwise turns it on and
 * tints start color between farColor and closeColor.
 */
using UnityEngine;

public class RainEffectFader : MonoBehaviour
{
    public ParticleSystem system;
    public Color farColor;
    public Color closeColor;

	public void DoUpdate (float closestVal) 
    {
        ParticleSystem.EmissionModule em = system.emission;

        if (closestVal > 0)
        {
            em.enabled = true;
            system.startColor = Color.Lerp(farColor, closeColor, closestVal);
        }
        else
        {
            em.enabled = false;
        }
    }

}
