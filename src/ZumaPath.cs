using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;

public class ZumaPath : MonoBehaviour
{
    [System.Serializable]
    public class PathPoint
    {
        /// <summary>
        /// From this point... go to the next one
        /// </summary>
        public Transform pointToObject;

        /// <summary>
        /// A reference to the next point
        /// </summary>
        public Transform nextPoint;
    }

    /// <summary>
    /// Static reference
    /// </summary>
    public static ZumaPath instance;

    /// <summary>
    /// The path at multiple points
    /// </summary>
    public List<PathPoint> pathes;

    /// <summary>
    /// Object responsable for drawing...
    /// </summary>
    public LineRenderer lineRenderer;

    /// <summary>
    /// Unity function
    /// </summary>
    public void Awake()
    {
        instance = this;
        Setup();
    }

    /// <summary>
    /// Sets the path to the LinerRenderer
    /// </summary>
    private void Setup()
    {
        lineRenderer.positionCount = pathes.Count;

        for (int i = 0; i < pathes.Count; i++)
        {
            lineRenderer.SetPosition(i, pathes[i].pointToObject.position);
        }

        lineRenderer.SetPosition(pathes.Count - 1, pathes[pathes.Count - 1].pointToObject.position);
    }

    /// <summary>
    /// Find the point of a fiven path point..
    /// </summary>
    /// <param name="point">The given point</param>
    public Transform FindNextPoint(Transform point)
    {
        PathPoint result = pathes.Find(x => x.pointToObject == point);
        if (result == null)
            return null;
        return result.nextPoint;
    }
}
