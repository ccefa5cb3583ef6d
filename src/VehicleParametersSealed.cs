/*
 * Holds a vehicle's handling values as min and max ranges, plus the current values.
 */
using UnityEngine;

public struct VehicleParametersSealed
{
    public float turnSpeedMin;
    public float turnSpeedMax;

    public float maxTurnAngleMin;
    public float maxTurnAngleMax;

    public float driftMin;
    public float driftMax;

    public float suspension;

    public float turnSpeed;
    public float maxTurnAngle;
    public float hitSlowdown;
    public float drifting;
    public float beastModeFill;

    /// <summary>
    /// Every min and max starts equal, so each range has zero width. The current values and
    /// beastModeFill start at 0.
    /// </summary>
    public VehicleParametersSealed(float ts, float mta, float dr, float susp)
    {
        turnSpeedMin = ts;
        turnSpeedMax = ts;

        maxTurnAngleMin = mta;
        maxTurnAngleMax = mta;

        driftMin = dr;
        driftMax = dr;

        suspension = susp;

        beastModeFill = 0.0f;

        turnSpeed = maxTurnAngle = hitSlowdown = drifting = 0;
    }
}
