namespace Acme.AbTest
{
    // A/B tests: this build always runs test group 0, so the first variant of each data set is used.
    public class AbTestManager
    {
        public int Group => 0;

        public T GetGroupData<T>(T[] variants)
        {
            if (variants == null || variants.Length == 0)
            {
                return default(T);
            }
            return variants[Group < variants.Length ? Group : 0];
        }
    }
}
