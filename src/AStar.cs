using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid A* toward a target. Cells are cellSize squares, searched up to range cells each way from
/// this object; a cell is blocked when its centre lies in a solid (non-trigger) BoxCollider2D with
/// no Rigidbody2D above it, i.e. walls, not characters. Re-planned whenever the target enters
/// another cell; an unreachable target is approached through the nearest reachable cell.
/// </summary>
public class AStar : MonoBehaviour
{
    [SerializeField]
    private float cellSize = 0.5f;

    [SerializeField]
    private int range = 30;

    private GameObject target;
    private (int x, int y) targetCell;
    private List<Vector3> path = new List<Vector3>();
    private List<Collider2D> walls = new List<Collider2D>();
    private Dictionary<(int x, int y), bool> blocked = new Dictionary<(int x, int y), bool>();

    public void SetTarget(GameObject obj)
    {
        target = obj;
        Plan();
    }

    void Update()
    {
        if (target != null && Cell(target.transform.position) != targetCell)
        {
            Plan();
        }
    }

    /// <summary>
    /// The next waypoint not yet reached, or the target's position once the path is walked (or
    /// there is none).
    /// </summary>
    public Vector3 GetNextPos()
    {
        while (path.Count > 0 && Vector2.Distance(transform.position, path[0]) < cellSize * 0.5f)
        {
            path.RemoveAt(0);
        }
        if (path.Count > 0)
        {
            return path[0];
        }
        return target != null ? target.transform.position : transform.position;
    }

    /// <summary>
    /// Drops the target and path and stops re-planning, before the owner is destroyed.
    /// </summary>
    public void Killself()
    {
        target = null;
        path.Clear();
        enabled = false;
    }

    (int x, int y) Cell(Vector3 pos)
    {
        return (Mathf.FloorToInt(pos.x / cellSize), Mathf.FloorToInt(pos.y / cellSize));
    }

    Vector3 Center((int x, int y) c)
    {
        return new Vector3((c.x + 0.5f) * cellSize, (c.y + 0.5f) * cellSize, transform.position.z);
    }

    float Estimate((int x, int y) a, (int x, int y) b)
    {
        return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    bool Blocked((int x, int y) c)
    {
        if (!blocked.TryGetValue(c, out bool b))
        {
            Vector2 p = Center(c);
            b = walls.Exists(w => w.OverlapPoint(p));
            blocked[c] = b;
        }
        return b;
    }

    void Plan()
    {
        path.Clear();
        blocked.Clear();
        walls.Clear();
        foreach (BoxCollider2D box in FindObjectsOfType<BoxCollider2D>())
        {
            if (box.enabled && !box.isTrigger && box.GetComponentInParent<Rigidbody2D>() == null)
            {
                walls.Add(box);
            }
        }
        (int x, int y) start = Cell(transform.position);
        targetCell = Cell(target.transform.position);
        // The start and target cells are never blocked, so standing against a wall still plans.
        blocked[start] = false;
        blocked[targetCell] = false;

        Dictionary<(int x, int y), float> cost = new Dictionary<(int x, int y), float>();
        Dictionary<(int x, int y), (int x, int y)> from = new Dictionary<(int x, int y), (int x, int y)>();
        List<(int x, int y)> open = new List<(int x, int y)>();
        HashSet<(int x, int y)> closed = new HashSet<(int x, int y)>();
        cost[start] = 0;
        open.Add(start);
        (int x, int y) best = start;
        while (open.Count > 0)
        {
            (int x, int y) cur = open[0];
            foreach ((int x, int y) c in open)
            {
                if (cost[c] + Estimate(c, targetCell) < cost[cur] + Estimate(cur, targetCell))
                {
                    cur = c;
                }
            }
            if (Estimate(cur, targetCell) < Estimate(best, targetCell))
            {
                best = cur;
            }
            if (cur == targetCell)
            {
                break;
            }
            open.Remove(cur);
            closed.Add(cur);
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    (int x, int y) next = (cur.x + dx, cur.y + dy);
                    // Diagonal steps need both side cells free, so the path never cuts a corner.
                    if (closed.Contains(next) || Mathf.Abs(next.x - start.x) > range || Mathf.Abs(next.y - start.y) > range
                        || Blocked(next) || Blocked((cur.x + dx, cur.y)) || Blocked((cur.x, cur.y + dy)))
                    {
                        continue;
                    }
                    float g = cost[cur] + (dx != 0 && dy != 0 ? 1.414f : 1f);
                    if (cost.TryGetValue(next, out float old) && old <= g)
                    {
                        continue;
                    }
                    cost[next] = g;
                    from[next] = cur;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }
        }
        // Waypoints are the cell centres between start and goal; the goal itself is the target.
        (int x, int y) goal = from.ContainsKey(targetCell) ? targetCell : best;
        if (goal != targetCell && goal != start)
        {
            path.Add(Center(goal));
        }
        for ((int x, int y) c = goal; from.ContainsKey(c) && from[c] != start; c = from[c])
        {
            path.Insert(0, Center(from[c]));
        }
    }
}
