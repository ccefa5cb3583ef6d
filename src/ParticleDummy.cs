/*
 * Marks a nitro or shift effect spot and lists the part types that deny it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleDummy : MonoBehaviour 
{
    public enum eParticleType
    {
        NitroFX,
        ShiftFX
    }

    public eParticleType type;

    public List<ePartType> denyingParts = new List<ePartType>();
}
