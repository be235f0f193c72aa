// Stand-in for Unity's Bounds.Intersects: two axis-aligned boxes overlap on every axis.
namespace UnityEngine
{
    public partial struct Bounds
    {
        public bool Intersects(Bounds bounds)
        {
            return min.x <= bounds.max.x && max.x >= bounds.min.x
                && min.y <= bounds.max.y && max.y >= bounds.min.y
                && min.z <= bounds.max.z && max.z >= bounds.min.z;
        }
    }
}
