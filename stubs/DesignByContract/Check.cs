// Stand-in for the outside DesignByContract library's Check class: only Require(bool), which the
// persistency data manager calls. Written from that call.
namespace DesignByContract
{
    public static class Check
    {
        public static void Require(bool bCondition)
        {
            if (!bCondition)
            {
                throw new System.InvalidOperationException("Precondition failed.");
            }
        }
    }
}
