/*
 * Two-bone inverse kinematics for a chain of three transforms. Initialize measures the bone
 * lengths from the current pose and must run before UpdateIK. UpdateIK uses the law of cosines to
 * find the top joint's angle toward a target in the XY plane, then re-aims both joints by changing
 * only their up vectors.
 */
using UnityEngine;

[System.Serializable]
public class IK3Point
{
    // Transforms to align
    public Transform topJoint;
    public Transform middleJoint;
    public Transform endJoint;

    public BendMode bendMode;

    // Calculating joint fields
    float _topMiddleDistance = 0;
    float _middleEndDistance = 0;

    float _minDistance = 0;
    float _maxDistance = 0;

    Vector3 tForward;
    Vector3 mForward;

    public void Initialize()
    {
        _topMiddleDistance = Vector3.Distance(topJoint.position, middleJoint.position);
        _middleEndDistance = Vector3.Distance(middleJoint.position, endJoint.position);
        // Reach range with a 0.05 margin, e.g. bones 1.0 and 0.8 give 0.25 to 1.75; clamping into
        // it keeps the triangle solvable.
        _minDistance = Mathf.Max(_topMiddleDistance - _middleEndDistance, 0f) + 0.05f;
        _maxDistance = _topMiddleDistance + _middleEndDistance - 0.05f;
    }

    public void UpdateIK(Vector3 newEndPos)
    {
        // CLAMP
        float currentDistanceFromNewEndPosToTop = Vector3.Distance(topJoint.position, newEndPos);
        currentDistanceFromNewEndPosToTop = Mathf.Clamp(currentDistanceFromNewEndPosToTop, _minDistance, _maxDistance);



        // STORE FORWARD VECTORS FOR SUBSEQUENT LookAt calls
        tForward = topJoint.forward;
        mForward = middleJoint.forward;



        // CALCULATE THE COSINES OF THE TRIANGLE'S ANGLES
        float cosA ;
        float cosB ;
        float cosC=0;

        // Sides are passed so cosA is the angle at the top joint, between the upper bone and the
        // line to the target; e.g. sides 0.8, 1.0, 1.0 give cosA 0.68.
        CalcTriangleCosines(_middleEndDistance, currentDistanceFromNewEndPosToTop, _topMiddleDistance, out cosA, out cosB, out cosC);



        // CALCULATE THE ANGLE A FOR THE TOP JOINT ROTATION
        var newEndPosVector = (newEndPos - topJoint.position).normalized;

        // Turns the target direction into a full angle measured from -X: below the top joint it is
        // acos of the dot, above it 2π minus that.
        float dot = Vector3.Dot(Vector3.left, newEndPosVector);

        if (Vector3.Dot(Vector3.up, newEndPosVector) < 0)
            dot = Mathf.Acos(dot);
        else
            dot = (Mathf.PI * 2) - Mathf.Acos(dot);

        float tAngleRad = Mathf.Acos(cosA) + dot;

        // The bend mode picks which side of the target line the middle joint ends on, by adding or
        // subtracting the triangle angle.
        if (bendMode == BendMode.Back)
            tAngleRad = dot - Mathf.Acos(cosA);



        // CLAMP ANGLE TO 360
        if (tAngleRad > (Mathf.PI * 2))
            tAngleRad -= Mathf.PI * 2;

        if (tAngleRad < 0)
            tAngleRad = (Mathf.PI * 2) - tAngleRad;

        int rotationDirection = 1;
        if (tAngleRad > Mathf.PI)
            rotationDirection = -1;

        // Rebuilds a unit vector from the angle's cosine, taking the sign of the sine from
        // rotationDirection.
        tAngleRad = Mathf.Cos(tAngleRad);


        var newVector = new Vector3(tAngleRad, Mathf.Sqrt(1 - tAngleRad * tAngleRad) * rotationDirection, 0);
        newVector = VectorUtils.PerpXY(newVector);


        // MAKE THE TOP JOINT LOOK AT THE NEW POS
        // with the newly calculated angle
        topJoint.LookAt(topJoint.position + tForward, newVector * tForward.z);


        // ROTATE THE MIDDLE JOINT
        var middleUp = (newEndPos - middleJoint.position).normalized;
        middleUp = -middleUp;
        middleUp = VectorUtils.PerpXY(middleUp);

        // LookAt with the forward stored before any rotation keeps each joint facing the same way,
        // so only the up hint changes; multiplying by forward z flips that hint when the joint
        // faces -Z.
        middleJoint.LookAt(middleJoint.position + mForward, middleUp * mForward.z);
    }

    void CalcTriangleCosines(float a, float b, float c, out float A, out float B, out float C)
    {
        a = Mathf.Abs(a);
        b = Mathf.Abs(b);
        c = Mathf.Abs(c);


        A = (b * b + c * c - a * a) / (2f * b * c);
        B = (a * a + c * c - b * b) / (2f * a * c);
        C = (a * a + b * b - c * c) / (2f * a * b);
    }
}
