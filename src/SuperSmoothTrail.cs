/*
 * Fakes a moving trail on a TrailRenderer. Start lays pointCount points in a line behind the
 * object. Each frame, Update moves every point forward, adds a sine and cosine wobble, clears the
 * trail and re-adds all the points by hand.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class SuperSmoothTrail : MonoBehaviour
{
    private TrailRenderer trail;
    [Header("Иллюзия движения")]
    public float speed = 12f;
    public float trailLength = 5f;
    public int pointCount = 100;
    public float spacing = 0.03f;
    public float shakeAmount = 0.15f;
    List<Vector3> trailPoints = new List<Vector3>();
    void Start()
    {
        trail = GetComponent<TrailRenderer>();
        trail.time = 0f;
        trail.startWidth = 0.6f;
        trail.endWidth = 0.08f;
        trail.minVertexDistance = 0.01f;

        for (int i = 0; i < pointCount; i++)
        {
            // t runs from 0 to 1, so the points span trailLength behind the object; 100 points
            // over 5 units sit about 0.05 apart. A pointCount of 1 gives the float 0/0, which is
            // NaN.
            float t = (float)i / (pointCount - 1);
            Vector3 point = transform.position -
                            transform.forward * (t * trailLength);
            trailPoints.Add(point);
        }

        trail.Clear();
    }

    void Update()
    {
         for (int i = 0; i < trailPoints.Count; i++)
        {
            Vector3 p = trailPoints[i];
            // Points are stored in world space, and all of them move the same speed units per
            // second along the object's current forward.
            p += transform.forward * speed * Time.deltaTime;

            // The 0.1 phase step per index keeps neighbouring points slightly out of step, so the
            // line ripples rather than shaking rigidly. Side sway uses half of shakeAmount at 5
            // rad/s; vertical sway uses 0.3 of it at 3 rad/s.
            float offset = i * 0.1f;
            p += transform.right * Mathf.Sin(Time.time * 5f + offset) * shakeAmount * 0.5f;
            p += transform.up * Mathf.Cos(Time.time * 3f + offset) * shakeAmount * 0.3f;

            trailPoints[i] = p;
        }

        // Clearing before re-adding stops points from earlier frames from piling up.
        trail.Clear();
        foreach (var p in trailPoints)
        {
            trail.AddPosition(p);
        }
    }
}
