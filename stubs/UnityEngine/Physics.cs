// Stand-in for the Unity engine: 2D colliders and the point raycast; there are no 3D colliders.
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		internal abstract bool Contains(Vector2 theLocal);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal override bool Contains(Vector2 theLocal)
		{
			return Mathf.Abs(theLocal.x) <= size.x / 2 && Mathf.Abs(theLocal.y) <= size.y / 2;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		// Even-odd rule over the polygon's edges.
		internal override bool Contains(Vector2 theLocal)
		{
			bool isInside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				if ((points[i].y > theLocal.y) != (points[j].y > theLocal.y)
				&& theLocal.x < (points[j].x - points[i].x) * (theLocal.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
				{
					isInside = !isInside;
				}
			}
			return isInside;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// Only the zero direction is used: the enabled collider that contains the point, nearest the camera (lowest z) first.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			var theHit = Engine.itsComponents.OfType<Collider2D>()
				.Where(c => c.enabled && c.gameObject.activeInHierarchy && c.Contains(c.transform.InverseTransformPoint(origin)))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
			return new RaycastHit2D { collider = theHit };
		}
	}

	public abstract class Collider : Component { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return false;
		}
	}
}
