/*
 * Static vector-maths helpers that hold no state: clamping, projecting a point onto a line or
 * plane, unclamped interpolation, rounding, per-component operations, a 2D line intersection, and
 * a test of a ray span against a sphere.
 */
using UnityEngine;

public class VectorUtils 
{
    public static Vector3 Clamp(Vector3 vec, Vector3 min, Vector3 max)
    {
        // Works per component. For example, vec (5,-2,0) with min (0,0,0) and max (3,3,3) gives
        // (3,0,0). If min exceeds max on an axis, min wins on that axis.
        return Vector3.Max(min, Vector3.Min(vec, max));
    }
    
    public static Vector3 PointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        // u is the point's projection as a fraction of start-to-end along the infinite line, and
        // it is not clamped. Start (0,0,0), end (2,0,0) and point (3,1,0) give u = 6/4 = 1.5 and
        // the result (3,0,0). Equal endpoints give 0/0, so every component becomes NaN.
        float u = ( ( ( point.x - lineStart.x ) * ( lineEnd.x - lineStart.x ) ) +
                    ( ( point.y - lineStart.y ) * ( lineEnd.y - lineStart.y ) ) +
                    ( ( point.z - lineStart.z ) * ( lineEnd.z - lineStart.z ) ) ) /
                  ( Vector3.SqrMagnitude(lineEnd - lineStart));
        
        Vector3 newPoint = new Vector3();
        newPoint.x = lineStart.x + (u * (lineEnd.x - lineStart.x));
        newPoint.y = lineStart.y + (u * (lineEnd.y - lineStart.y));
        newPoint.z = lineStart.z + (u * (lineEnd.z - lineStart.z));
        
        return newPoint;
	}
    
    public static Vector3 PercentBetween(Vector3 start, Vector3 end, float percent)
    {
        Vector3 newPoint = new Vector3();
        // This is an unclamped lerp: percent 0.25 between (0,0,0) and (4,8,0) gives (1,2,0), and
        // values outside 0..1 extend past the ends.
        newPoint.x = (end.x - start.x) * percent + start.x;
        newPoint.y = (end.y - start.y) * percent + start.y;
        newPoint.z = (end.z - start.z) * percent + start.z;
        return newPoint;
    }
    
    public static float PlaneSqrDistance(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        // The distance stays squared, with no square root, so compare it with a squared threshold.
        return Vector3.SqrMagnitude(point - NearestPointOnPlane(planeNormal, planePoint, point));
    }
    
    public static Vector3 NearestPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        float t;
        // The normal need not be unit length, because dividing by its squared length corrects the
        // scale. Normal (0,2,0), plane point at the origin and point (1,3,0) give d = -6, div = 4,
        // t = -1.5 and the result (1,0,0). A zero normal gives 0/0.
        float d = -Vector3.Dot( planeNormal, point-planePoint);
        float div = Vector3.Dot(planeNormal, planeNormal);
        t = d / div;
        return point + t * planeNormal;
    }
    
    //returns the largest component of the vector
    public static float xyzMax(Vector3 v)
    {
        return Mathf.Max(v.x,Mathf.Max(v.y,v.z));
    }
    
    //Rounds the values of the vector to the given number of decimal places
    public static Vector3 Round(Vector3 v, int places)
    {
        // With places 2 the factor is 100, so 1.234 becomes round(123.4)/100 = 1.23. Negative
        // places round to tens and beyond, and Mathf.Round sends exact halves to the even
        // neighbour.
        float factor = Mathf.Pow(10, places);
        v.x = Mathf.Round(v.x*factor)/factor;
        v.y = Mathf.Round(v.y*factor)/factor;
        v.z = Mathf.Round(v.z*factor)/factor;
        return v;  
    }
    
    /// <summary>
    /// v is passed by value, so results come back only through the three out parameters. Halves
    /// round to even, as in Round.
    /// </summary>
    public static void RoundToInt(Vector3 v, out int x, out int y, out int z)
    {
        x = Mathf.RoundToInt(v.x);
        y = Mathf.RoundToInt(v.y);
        z = Mathf.RoundToInt(v.z);
    }
    
    public static bool Approximately(Vector3 v1, Vector3 v2)
    {
        // Each axis gets its own Mathf.Approximately check with a tiny tolerance. This is not a
        // distance threshold, so (0,0,0) and (0.001,0,0) are not equal.
        return Mathf.Approximately(v1.x, v2.x) && Mathf.Approximately(v1.y, v2.y) && Mathf.Approximately(v1.z, v2.z);
    }
    
    //http://en.wikipedia.org/wiki/Line%E2%80%93line_intersection
    public static Vector2 LineIntersection2D(Vector2 point1, Vector2 point2, Vector3 point3, Vector2 point4)
    {
        // point3 is a Vector3, but only its x and y are read. The lines are treated as infinite,
        // so the result can lie outside both segments. For (0,0)-(2,2) against (0,2)-(2,0):
        // denominator = -8, first = 0, second = -4, which gives (1,1).
        float denominator = ((point1.x - point2.x) * (point3.y - point4.y)) - ((point1.y - point2.y) * (point3.x-point4.x));
        
        // Only an exact zero is caught, so nearly parallel lines return very large coordinates.
        // Parallel and coincident lines both return (0,0), the same value as a real crossing at
        // the origin.
        if(denominator == 0)
        {
            Debug.LogWarning("Lines were parallel");
            return new Vector2(0,0);
        }
        
        float first = (point1.x * point2.y) - (point1.y * point2.x);
        float second = (point3.x * point4.y) - (point3.y * point4.x);
        float x = (first * (point3.x - point4.x) - (point1.x - point2.x) * second) / denominator;
        float y = (first * (point3.y - point4.y) - (point1.y - point2.y) * second) / denominator;
        
        return new Vector2(x, y); //This line segment intersects at (x,y)
    }
    
    public static Vector4 Multiply(Vector4 a, Vector4 b)
    {
        // This is the per-component product, not a dot product.
        return new Vector4(a.x * b.x, a.y * b.y , a.z * b.z, a.w * b.w);
    }
    
    //gluttonous check to see if we intersect the given sphere with a given ray (raycast)
    public static bool CheckRaySphere(Ray r, float distance, Vector3 spherePosition, float sphereRadius)
    {
        // Scaling the direction by distance makes the quadratic's parameter run from 0 at the
        // origin to 1 at the given distance. If the direction or distance is zero, a is 0, the
        // divisions below give NaN and the test returns false, even from inside the sphere.
        Vector3 vector = r.direction * distance;
                
        // a is the squared length of the scaled vector.
        float a = (vector.x * vector.x) + (vector.y * vector.y) + (vector.z * vector.z);
        float b = (2.0f * vector.x * (r.origin.x - spherePosition.x)) + (2.0f * vector.y * (r.origin.y - spherePosition.y)) + (2.0f * vector.z * (r.origin.z - spherePosition.z));
        float c = (spherePosition.x * spherePosition.x) + (spherePosition.y * spherePosition.y) + (spherePosition.z * spherePosition.z) + (r.origin.x * r.origin.x) + (r.origin.y * r.origin.y) + (r.origin.z * r.origin.z) + (-2.0f * ((spherePosition.x * r.origin.x) + (spherePosition.y * r.origin.y) + (spherePosition.z * r.origin.z))) - (sphereRadius * sphereRadius);
        
        // c is the squared origin-to-centre distance minus the squared radius. A discriminant of
        // zero or more meets the line; it is a hit when the span between the two roots, in
        // lengths of the vector, overlaps 0..1: from the origin to the given distance.
        float discriminant = (b * b) - (4 * a * c);
        
        if(discriminant >= 0)
        {
            float root = Mathf.Sqrt(discriminant);
            // Example: origin (0,0,0), direction (1,0,0), distance 10, sphere at (5,0,0) with
            // radius 1. Then a = 100, b = -100, c = 24 and the discriminant is 400. The roots are
            // 0.4 and 0.6, so this is a hit.
            return (-b - root) / (2 * a) <= 1 && (-b + root) / (2 * a) >= 0;
        }
        else
            return false;
    }
    
    public static Vector3 PerpXY(Vector3 v)
    {
        // Rotates a quarter turn counter-clockwise in the XY plane and leaves z unchanged: (1,0,5)
        // becomes (0,1,5).
        float temp = v.x;
        v.x = -v.y;
        v.y = temp;
        return v;
    }
    

    public static Vector3 Add(Vector3 v, float f)
    {
        // Adds f to every component: (1,2,3) with 0.5 gives (1.5,2.5,3.5).
        v.x += f;
        v.y += f;
        v.z += f;
        return v;
    }
}
