/*
 * Pins a chosen joint in place during set windows of an animation by moving the parent against the
 * joint's drift, then passing the result to VectorUtils.PointOnLine with two given points. Each
 * StickyPoint maps animation names to windows in normalized time, and a window whose start exceeds
 * its end wraps past the loop end. StickyFingers keeps at most one active point, switches when
 * another point's window starts, and drops it when its window ends. Initialize must run first, and
 * SetAnimation whenever an animation starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class AnimationStickRange
{
    public string animationName;
    public float startTime;
    public float endTime;
}


[Serializable]
public class StickyPoint
{
    public Transform joint;
    public AnimationStickRange[] ranges;
    
    Dictionary<string, AnimationStickRange> _organizedRanges;
    AnimationStickRange _current;
    bool _wrap;

    public void Initialize()
    {
        _organizedRanges = new Dictionary<string,AnimationStickRange>(ranges.Length);
        for (int i = 0; i < ranges.Length; i++)
        {
            // Indexer assignment, so a repeated animation name keeps the last range.
            _organizedRanges[ranges[i].animationName] = ranges[i];
        }
    }

    public void SetCurrentAnimation(string animation)
    {
        if (_organizedRanges.ContainsKey(animation) == false)
        {
            _current = null;
            return;
        }
        _current = _organizedRanges[animation];
        // Example: start 0.8 and end 0.2 wrap, so 0.9 and 0.1 fall inside.
        _wrap = _current.startTime > _current.endTime;
    }


    public bool CheckInRange(float currentTime)
    {
        if (_current == null)
            return false;
        if(_wrap == false)
            return _current.startTime < currentTime && _current.endTime > currentTime;
        return _current.startTime < currentTime || _current.endTime > currentTime;
    }

    public bool CheckStartRange(float currentTime, float lastTime)
    {
        if (_current == null)
            return false;
        // True only on the step where the start falls strictly between lastTime and currentTime.
        return _current.startTime < currentTime && _current.startTime > lastTime;
    }

    public bool CheckEndRange(float currentTime)
    {
        // An animation with no range counts as ended, so an active point is dropped.
        if (_current == null)
            return true;
        if(_wrap == false)
            return _current.endTime < currentTime || _current.startTime > currentTime;
        return _current.startTime > currentTime && _current.endTime < currentTime;
    }

    public AnimationStickRange this[string s]
    {
        get
        {
            // Unknown names throw KeyNotFoundException, unlike in SetCurrentAnimation.
            return _organizedRanges[s];
        }
    }
}

[Serializable]
public class StickyFingers
{
    public StickyPoint[] points;
    StickyPoint _current;
    Vector3 _anchorPoint;
    float _lastAnimationTime;
    
    Transform _parent;

    public void Initialize(Transform parent)
    {
        for (int i = 0; i < points.Length; i++)
        {
            points[i].Initialize();
        }
        _parent = parent;
    }

    public void LateUpdate(float currentTime, Vector3 p1, Vector3 p2)
    {
        if (_current != null)
        {
            if (_current.CheckEndRange(currentTime) == true)
            {
                _current = null;
            }
        }

        // With no active point, the first point found inside its window is taken. After that, a
        // later point in the array replaces it only if its start is crossed on this step.
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i] == _current)
                continue;
            if (_current != null)
            {
                if (points[i].CheckStartRange(currentTime, _lastAnimationTime) == true)
                {
                    _current = points[i];
                    _anchorPoint = points[i].joint.position;
                }
            }
            else
            {
                if (points[i].CheckInRange(currentTime) == true)
                {
                    _current = points[i];
                    _anchorPoint = points[i].joint.position;
                }
            }
        }
        if (_current != null)
        {
            // The anchor is the joint's position when the point became active, so moving the
            // parent by the opposite of the joint's drift holds the joint there.
            Vector3 jointOffset = _current.joint.position - _anchorPoint;
            Vector3 targetPosition = _parent.position - jointOffset;
            _parent.position = VectorUtils.PointOnLine(p1, p2, targetPosition);
        }
        _lastAnimationTime = currentTime;
    }


    public void SetAnimation(AnimationState anim)
    {
        for (int i = 0; i < points.Length; i++)
        {
            points[i].SetCurrentAnimation(anim.name);
        }
        // Starting lastTime at the animation's current time keeps a start already passed from
        // firing.
        _lastAnimationTime = anim.normalizedTime;
        _current = null;
    }

    public void Reset()
    {
        _current = null;
    }
}
