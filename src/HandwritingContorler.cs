using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Magink;

/// <summary>
/// The ultimate's drawing panel. start_drawing opens it (TimeSlow stops time, ImageController shows
/// the panel); the next stroke drawn on this panel is matched against the three signs and the
/// matching element's ultimate is cast. Any stroke ends the drawing; a scribble casts nothing.
/// The signs, one stroke each, either direction (templates below, y up):
///   fire      - a 'W' flame: down, up, down, up, going right;
///   ice       - an icicle '7': a line to the right, then straight down;
///   lightning - a 'Z' bolt: a line to the right, diagonally down-left, a line to the right.
/// Matching: both strokes are resampled to 32 evenly spaced points and stretched to a unit box;
/// the sign with the smallest mean point distance wins if it is under threshold.
/// </summary>
public class HandwritingContorler : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public bool startDrawing;

    [SerializeField]
    private Vector2[] lightningSign = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };

    [SerializeField]
    private Vector2[] fireSign = { new Vector2(0, 1), new Vector2(0.25f, 0), new Vector2(0.5f, 1), new Vector2(0.75f, 0), new Vector2(1, 1) };

    [SerializeField]
    private Vector2[] iceSign = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    //平均距離超過此值視為亂畫
    [SerializeField]
    private float threshold = 0.25f;

    private const int N = 32;
    private List<Vector2> stroke = new List<Vector2>();

    public void start_drawing()
    {
        stroke.Clear();
        startDrawing = true;
    }

    public void OnPointerDown(PointerEventData ped)
    {
        stroke.Clear();
        if (startDrawing)
        {
            stroke.Add(ped.position);
        }
    }

    public void OnDrag(PointerEventData ped)
    {
        if (startDrawing)
        {
            stroke.Add(ped.position);
        }
    }

    public void OnPointerUp(PointerEventData ped)
    {
        if (!startDrawing)
        {
            return;
        }
        stroke.Add(ped.position);
        startDrawing = false;
        SkillType sign = Recognise(Normalise(stroke));
        if (sign != SkillType.nothing)
        {
            PlayerController.getInstance().SpellUltraSkill(sign);
        }
    }

    /// <summary>
    /// Distances are indexed like SkillType: lightning 0, fire 1, ice 2.
    /// </summary>
    SkillType Recognise(List<Vector2> drawn)
    {
        if (drawn == null)
        {
            return SkillType.nothing;
        }
        float[] dist = { Distance(drawn, lightningSign), Distance(drawn, fireSign), Distance(drawn, iceSign) };
        int best = 0;
        for (int i = 1; i < dist.Length; i++)
        {
            if (dist[i] < dist[best])
            {
                best = i;
            }
        }
        return dist[best] < threshold ? (SkillType)best : SkillType.nothing;
    }

    /// <summary>
    /// Mean point distance to the template, drawn forwards or backwards, whichever is closer.
    /// </summary>
    float Distance(List<Vector2> drawn, Vector2[] sign)
    {
        List<Vector2> t = Normalise(new List<Vector2>(sign));
        float forward = 0, backward = 0;
        for (int i = 0; i < N; i++)
        {
            forward += Vector2.Distance(drawn[i], t[i]);
            backward += Vector2.Distance(drawn[N - 1 - i], t[i]);
        }
        return Mathf.Min(forward, backward) / N;
    }

    /// <summary>
    /// N points evenly spaced along the stroke, stretched to the unit box (a thin axis is stretched
    /// at most 5 times as much as the long one); null for a stroke without length.
    /// </summary>
    List<Vector2> Normalise(List<Vector2> points)
    {
        float length = 0;
        for (int i = 1; i < points.Count; i++)
        {
            length += Vector2.Distance(points[i - 1], points[i]);
        }
        if (length <= 0)
        {
            return null;
        }
        float step = length / (N - 1), walked = 0;
        Vector2 prev = points[0];
        List<Vector2> res = new List<Vector2> { prev };
        for (int i = 1; i < points.Count && res.Count < N;)
        {
            float d = Vector2.Distance(prev, points[i]);
            if (d > 0 && walked + d >= step)
            {
                prev = Vector2.Lerp(prev, points[i], (step - walked) / d);
                res.Add(prev);
                walked = 0;
            }
            else
            {
                walked += d;
                prev = points[i++];
            }
        }
        while (res.Count < N)
        {
            res.Add(points[points.Count - 1]);
        }
        Vector2 min = res[0], max = res[0];
        foreach (Vector2 p in res)
        {
            min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
            max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
        }
        float big = Mathf.Max(max.x - min.x, max.y - min.y) * 0.2f;
        Vector2 size = new Vector2(Mathf.Max(max.x - min.x, big), Mathf.Max(max.y - min.y, big));
        for (int i = 0; i < N; i++)
        {
            res[i] = new Vector2((res[i].x - min.x) / size.x, (res[i].y - min.y) / size.y);
        }
        return res;
    }
}
