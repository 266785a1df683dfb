/*
 * Vector helpers: a signed angle in degrees of a direction around an axis measured from an up
 * vector, and a test of whether a vector lies along a direction.
 */
using UnityEngine;

public static class CustomStaticMethods
{
    public static float GetAngleAroundAxis(Vector3 axis, Vector3 up, Vector3 rotationNormal)
    {
        Vector3 rotationProjection = Vector3.ProjectOnPlane(rotationNormal, axis).normalized;
        // For unit vectors, |a−b|² = 2 − 2cosθ, so this recovers θ; perpendicular vectors give
        // |a−b|² = 2 and 90°.
        float angle = Mathf.Acos((2 - (rotationProjection - up.normalized).sqrMagnitude) / 2);
        Vector3 normal = Vector3.ProjectOnPlane(axis, up).normalized;
        if (VectorPointsInDirection(Vector3.Cross(up,normal).normalized, rotationProjection)) {
            angle *= -1;
        }
        angle = angle * Mathf.Rad2Deg;
        angle = Mathf.Round(angle * 100f) / 100f;
        return angle;
    }

    public static bool VectorPointsInDirection(Vector3 direction, Vector3 vector) {
        // True when the projection points along direction or is zero, so perpendicular vectors
        // pass and opposite ones fail.
        if (Vector3.Project(vector, direction).normalized != direction.normalized && Vector3.Project(vector, direction).normalized != Vector3.zero) {
            return false;
        }
        return true;
    }
}
